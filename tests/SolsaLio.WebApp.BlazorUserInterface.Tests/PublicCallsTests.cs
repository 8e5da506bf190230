using System.ComponentModel.DataAnnotations;
using SolsaLio.WebApp.BlazorUserInterface.Extensions;
using SolsaLio.WebApp.BlazorUserInterface.Features.Products;
using SolsaLio.WebApp.BlazorUserInterface.Helpers;
using SolsaLio.WebApp.BlazorUserInterface.Services;

namespace SolsaLio.WebApp.BlazorUserInterface.Tests;

public class PublicCallsTests
{
    [Fact]
    public void ToCurrencyFormat_keeps_the_cultures_symbol_and_separators_with_non_breaking_spaces()
    {
        Assert.Equal("1\u00A0234,5\u00A0Ft", ToStringFormatHelper.ToCurrencyFormat(1234.50m));
        Assert.Equal("$1,234.5", ToStringFormatHelper.ToCurrencyFormat(1234.50m, "en-US"));
    }

    [Fact]
    public void NullIfWhiteSpace_turns_blank_text_into_null_and_keeps_other_text()
    {
        Assert.Null("  \t".NullIfWhiteSpace());
        Assert.Equal(" a ", " a ".NullIfWhiteSpace());
    }

    [Fact]
    public void ProductResource_GetString_finds_the_exact_code_and_culture_or_returns_the_code()
    {
        Assert.Equal("G Name", ProductResource.GetString("wc-name", "de-DE"));
        Assert.Equal("wc-name", ProductResource.GetString("wc-name", "en"));
    }

    [Theory]
    [InlineData("", "This field is required!")]
    [InlineData("ab", "This field is required and needs to contain at least 8 characters!")]
    public void CreateProduct_name_validation_gives_the_resource_texts(string name, string message)
    {
        var model = new CreateProduct.ViewModel { Name = name };
        var results = new List<ValidationResult>();

        Assert.False(Validator.TryValidateObject(model, new ValidationContext(model), results, true));
        Assert.Equal(message, Assert.Single(results).ErrorMessage);
    }
}
