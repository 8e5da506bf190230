/*
 * Creates a product through MediatR: a Command sent via the mediator reaches Handler, which passes
 * it unchanged to the Refit ICreateProduct client and returns that call's Result. ViewModel holds
 * the form input and validates it with messages looked up by resource name in SharedResource.
 */
using System.ComponentModel.DataAnnotations;
using Ardalis.Result;
using MediatR;
using Refit;
using SolsaLio.WebApp.BlazorUserInterface.Localization;

namespace SolsaLio.WebApp.BlazorUserInterface.Features.Products;

/// <summary>
/// Refit contract for storing a new product, called by the handler below.
/// </summary>
public interface ICreateProduct
{
    [Post("/api/products")]
    Task<Result> CreateProduct(CreateProduct.Command command);
}

public static class CreateProduct
{
    public record Command(string Name, int Count, decimal Price) : IRequest<Result>;

    /// <summary>
    /// Forwards the command straight to the API, as GetProducts does with its query.
    /// </summary>
    internal sealed class Handler : IRequestHandler<Command, Result>
    {
        private readonly ICreateProduct _apiService;

        public Handler(ICreateProduct apiService)
        {
            _apiService = apiService;
        }

        public async Task<Result> Handle(Command request, CancellationToken cancellationToken)
        {
            // The Result from the API is returned as is, with no mapping or extra checks here.
            return await _apiService.CreateProduct(request);
        }
    }

    public class ViewModel
    {
        /// <summary>
        /// Name must be present and at least 3 characters long; both error messages come from
        /// SharedResource.
        /// </summary>
        [Required(
            ErrorMessageResourceName = "WC_Validation_Required",
            ErrorMessageResourceType = typeof(SharedResource))]
        [MinLength(
            3,
            ErrorMessageResourceName = "WC_Validation_Required_Chars",
            ErrorMessageResourceType = typeof(SharedResource))]
        public string? Name { get; set; }

        /// <summary>
        /// Count is a non-nullable int and is never null, so Required is satisfied by the default
        /// 0.
        /// </summary>
        [Required(
            ErrorMessageResourceName = "WC_Validation_Required",
            ErrorMessageResourceType = typeof(SharedResource))]
        public int Count { get; set; }

        /// <summary>
        /// Price behaves like Count: as a non-nullable decimal it defaults to 0, which satisfies
        /// Required.
        /// </summary>
        [Required(
            ErrorMessageResourceName = "WC_Validation_Required",
            ErrorMessageResourceType = typeof(SharedResource))]
        public decimal Price { get; set; }
    }
}
