/*
 * Same MediatR-to-Refit pass-through as GetProducts, but it calls /api/products/list and returns a
 * mutable List, with its own ApiResponse record of the same shape.
 */
using Ardalis.Result;
using MediatR;
using Refit;

namespace SolsaLio.WebApp.BlazorUserInterface.Features.Products;

public interface IGetProductsGrid
{
    [Get("/api/products/list")]
    Task<Result<List<GetProductsGrid.ApiResponse>>> GetProducts();
}

public static class GetProductsGrid
{
    public record Query : IRequest<Result<List<ApiResponse>>>;

    /// <summary>
    /// Declared separately from GetProducts.ApiResponse, so the two types are not interchangeable
    /// despite their identical fields.
    /// </summary>
    public record ApiResponse(
        Guid Id,
        string Name,
        int Count,
        decimal Price,
        bool IsActive,
        DateTime ManufacturedDate);

    internal sealed class Handler : IRequestHandler<Query, Result<List<ApiResponse>>>
    {
        private readonly IGetProductsGrid _apiService;

        public Handler(IGetProductsGrid apiService)
        {
            _apiService = apiService;
        }

        public async Task<Result<List<ApiResponse>>> Handle(Query request, CancellationToken cancellationToken)
        {
            return await _apiService.GetProducts();
        }
    }
}
