/*
 * Fetches all products through MediatR: sending Query reaches Handler, which calls the Refit GET
 * on /api/products and returns its Result, a read-only list of ApiResponse records, unchanged.
 */
using Ardalis.Result;
using MediatR;
using Refit;

namespace SolsaLio.WebApp.BlazorUserInterface.Features.Products;

public interface IGetProducts
{
    [Get("/api/products")]
    Task<Result<IReadOnlyList<GetProducts.ApiResponse>>> GetProducts();
}

public static class GetProducts
{
    public record Query : IRequest<Result<IReadOnlyList<ApiResponse>>>;

    /// <summary>
    /// Positional record whose property names must match the JSON returned by the endpoint.
    /// </summary>
    public record ApiResponse(
        Guid Id,
        string Name,
        int Count,
        decimal Price,
        bool IsActive,
        DateTime ManufacturedDate);

    internal sealed class Handler : IRequestHandler<Query, Result<IReadOnlyList<ApiResponse>>>
    {
        private readonly IGetProducts _apiService;

        public Handler(IGetProducts apiService)
        {
            _apiService = apiService;
        }

        public async Task<Result<IReadOnlyList<ApiResponse>>> Handle(Query request, CancellationToken cancellationToken)
        {
            return await _apiService.GetProducts();
        }
    }
}
