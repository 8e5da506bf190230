using System.ComponentModel.DataAnnotations;
using SolsaLio.WebApp.BlazorUserInterface.Localization;

namespace SolsaLio.WebApp.BlazorUserInterface.Features.Products;

public static class CreateProduct
{
    public class ViewModel
    {
        /// <summary>
        /// The message resources are looked up by name in SharedResource, so renaming a resource
        /// key breaks validation text.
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
        /// Required has no effect on a non-nullable int, since 0 already counts as a value.
        /// </summary>
        [Required(
            ErrorMessageResourceName = "WC_Validation_Required",
            ErrorMessageResourceType = typeof(SharedResource))]
        public int Count { get; set; }

        /// <summary>
        /// As with Count, a decimal always holds a value, so a price of 0 passes this check.
        /// </summary>
        [Required(
            ErrorMessageResourceName = "WC_Validation_Required",
            ErrorMessageResourceType = typeof(SharedResource))]
        public decimal Price { get; set; }
    }
}
