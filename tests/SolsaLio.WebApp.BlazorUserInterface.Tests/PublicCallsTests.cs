/*
 * Checks public helpers and one full request path: currency formatting with a default and an
 * explicit culture, the blank-text-to-null extension, product resource lookup, and the
 * products-grid query. The last test sends a MediatR query through the app's own services and
 * compares the result with the data seeded in the back-end's Store.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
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
        // With no culture argument the forint format is used: 1234.50m drops its trailing zero to
        // 1 234,5, and the separators are non-breaking spaces.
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
        // An exact code-and-culture pair gives its text; the neutral en has no entry of its own,
        // so the code comes back unchanged.
        Assert.Equal("G Name", ProductResource.GetString("wc-name", "de-DE"));
        Assert.Equal("wc-name", ProductResource.GetString("wc-name", "en"));
    }

    [Fact]
    public async Task GetProductsGrid_sent_through_the_apps_services_returns_the_back_ends_products()
    {
        using var ctx = new AppTestContext();
        var seed = ctx.Api.Services.GetRequiredService<VelmelixApi.Store>().Data.Products;
        var iphone = seed.Single(p => p.Name == "Iphone 11");

        var result = await ctx.Services.GetRequiredService<ISender>().Send(new GetProductsGrid.Query());

        Assert.True(result.IsSuccess);
        Assert.Equal(seed.Count, result.Value.Count);
        // Contains with a freshly built response depends on ApiResponse comparing by value.
        Assert.Contains(new GetProductsGrid.ApiResponse(iphone.Id, iphone.Name, iphone.Count, iphone.Price,
            iphone.IsActive, iphone.ManufacturedDate), result.Value);
    }
}
