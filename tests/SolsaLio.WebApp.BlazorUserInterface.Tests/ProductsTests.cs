/*
 * Tests the Products page against the in-process API. Open waits until the product table has all
 * 25 seeded rows and the grid shows its first 10. Helpers read names from the table and the grid
 * and click elements by trimmed text. Because bUnit raises only the event it is asked for,
 * ClickCreate submits the form the dialog's Create button points to. Results are checked both in
 * the markup and in the API's stored products.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using SolsaLio.WebApp.BlazorUserInterface.Pages;

namespace SolsaLio.WebApp.BlazorUserInterface.Tests;

public class ProductsTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>The page once the product table and the grid's first page are in.</summary>
    private static async Task<IRenderedComponent<Products>> Open(AppTestContext ctx)
    {
        var cut = ctx.Render<Products>();
        cut.WaitForAssertion(() =>
        {
            // 25 is the seeded product count and 10 is the grid's first page.
            Assert.Equal(25, TableNames(cut).Length);
            Assert.Equal(10, GridNames(cut).Length);
        }, Wait);
        // Queued behind the rest of the grid's load, so events go to the final markup.
        await cut.InvokeAsync(() => { });
        return cut;
    }

    /// <summary>
    /// Skip(1) drops the header row, and the second cell holds the name.
    /// </summary>
    private static string[] TableNames(IRenderedComponent<Products> cut) =>
        cut.FindAll("table.table tr").Skip(1).Select(r => r.Children[1].TextContent).ToArray();

    private static string[] GridNames(IRenderedComponent<Products> cut) =>
        cut.FindAll("tr.e-row").Select(r => r.Children[0].TextContent).ToArray();

    private static Task Click(IRenderedComponent<Products> cut, string text, string selector = "button") =>
        cut.FindAll(selector).First(b => b.TextContent.Trim() == text).ClickAsync(new MouseEventArgs());

    /// <summary>A click on the dialog's Create button as the browser takes it: a submit of the form the button names.</summary>
    private static Task ClickCreate(IRenderedComponent<Products> cut)
    {
        var button = cut.FindAll(".e-footer-content button").First(b => b.TextContent.Trim() == "Create");
        // The click is replaced by a submit, so this assertion makes sure the button really is a
        // submit button.
        Assert.Equal("submit", button.GetAttribute("type"));
        return cut.Find($"form#{button.GetAttribute("form")}").SubmitAsync();
    }

    private static Task Change(IElement input, string value) => input.ChangeAsync(new ChangeEventArgs { Value = value });

    private static VelmelixApi.Store Store(AppTestContext ctx) => ctx.Api.Services.GetRequiredService<VelmelixApi.Store>();

    [Fact]
    public async Task The_table_lists_the_products_and_a_created_product_shows_in_it()
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);
        Assert.Equal(Store(ctx).Data.Products.Select(p => p.Name), TableNames(cut));

        await Click(cut, "Create Product");
        await Change(cut.Find("#MyForm input[type=text]"), "Fairphone 5");
        await Change(cut.FindAll("#MyForm input[type=number]")[0], "7");
        // The first number input is the count and the second is the price.
        await Change(cut.FindAll("#MyForm input[type=number]")[1], "599.5");
        await ClickCreate(cut);

        var stored = Store(ctx).Data.Products.Single(p => p.Name == "Fairphone 5");
        // IsActive is not entered in the form, yet it is stored as true.
        Assert.Equal((7, 599.5m, true), (stored.Count, stored.Price, stored.IsActive));
        // The dialog's form is gone once creation succeeds.
        Assert.Empty(cut.FindAll("#MyForm"));
        Assert.Equal(Store(ctx).Data.Products.Select(p => p.Name), TableNames(cut));
        Assert.Equal("Fairphone 5", TableNames(cut)[^1]);
    }

    [Fact]
    public async Task Add_Filter_narrows_the_grid_to_Iphone_11_and_Clear_Filter_drops_it_and_the_column_filters()
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);

        // Add Filter narrows the grid to a single product.
        await Click(cut, "Add Filter");
        Assert.Equal(["Iphone 11"], GridNames(cut));

        await cut.Find("button[title='Filter Name']").ClickAsync(new MouseEventArgs());
        // The Name column filter is added on top of the existing one, so no row matches both.
        await Change(cut.Find(".e-filter-popup input"), "Galaxy");
        await Click(cut, "Filter", ".e-filter-popup button");
        Assert.Empty(GridNames(cut));

        // Clear Filter drops both filters, the grid returns to its first ten products, and no
        // column stays marked as filtered.
        await Click(cut, "Clear Filter");
        Assert.Equal(Store(ctx).Data.Products.Take(10).Select(p => p.Name), GridNames(cut));
        Assert.Empty(cut.FindAll(".e-filtered"));
    }

    [Theory]
    [InlineData("", "This field is required!")]
    [InlineData("ab", "This field is required and needs to contain at least 8 characters!")]
    public async Task An_invalid_name_shows_the_inline_message_and_creates_nothing(string name, string message)
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);

        await Click(cut, "Create Product");
        await Change(cut.Find("#MyForm input[type=text]"), name);
        await ClickCreate(cut);

        Assert.Equal(message, cut.Find("#MyForm .validation-message").TextContent);
        // The store still holds exactly the seeded 25 products.
        Assert.Equal(25, Store(ctx).Data.Products.Count);
    }
}
