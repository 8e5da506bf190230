/*
 * Tests the OrderList page against the in-process API's seed orders for the selected partner.
 * Loaded waits until the three orders are listed. Card, Check and Click find an order's card or
 * checkbox by order id, or a button by its exact text. Totals reads the selection bar as
 * whitespace-normalised text. Expected builds the same text from the API store's item rows, so
 * totals are checked against back-end data, not fixed numbers. Recorder sits in the HTTP pipeline
 * and keeps the path and query of every order-item request, so a test can see which filters the
 * page sent.
 */
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using SolsaLio.Model.Order;
using SolsaLio.WebApp.BlazorUserInterface.Helpers;
using SolsaLio.WebApp.BlazorUserInterface.Pages;
using VelmelixApi;

namespace SolsaLio.WebApp.BlazorUserInterface.Tests;

public class OrderListTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task The_partners_orders_are_listed_and_select_all_gives_the_totals()
    {
        using var ctx = new AppTestContext();
        var page = await Loaded(ctx);

        await Click(page, "Select all");

        Assert.Equal(Expected(ctx, 1, 2, 3), Totals(page));
    }

    /// <summary>
    /// The columns are the filter label, input index (0 from, 1 to), the typed value, the orders
    /// listed in order, the item count after Select all, and the filter keys sent.
    /// </summary>
    [Theory]
    [InlineData("Order date", 0, "2026-12-03", "ORD-000003 ORD-000002", 4, "FilterDateCreateFrom")]
    [InlineData("Order date", 1, "2026-12-03", "ORD-000002 ORD-000001", 5, "FilterDateCreateTo")] // order 2 was made at 14:30 that day
    [InlineData("Article name", 0, "rye", "ORD-000003 ORD-000002", 2, "FilterArticleName")]
    [InlineData("Barcode", 0, "   ", "ORD-000003 ORD-000002 ORD-000001", 6, "")]
    public async Task The_search_button_applies_the_filter_and_a_blank_text_applies_none(
        string filter, int input, string value, string orders, int items, string filtersSent)
    {
        // The partner is not selected yet because selecting it resolves services. The recorder
        // must be registered before that first lookup.
        using var ctx = new AppTestContext(partnerSelected: false);
        var sent = new ConcurrentQueue<string>();
        // Additional handlers run before the primary in-process handler, so Recorder sees every
        // request.
        ctx.Services.ConfigureAll<HttpClientFactoryOptions>(o => o.HttpMessageHandlerBuilderActions.Add(
            b => b.AdditionalHandlers.Add(new Recorder(sent))));
        ctx.SelectDefaultPartner();
        var page = await Loaded(ctx);

        // The filter is matched by the start of its label, and the input index picks the from or
        // to field of the date filter.
        await page.FindAll(".filter-item").Single(f => f.QuerySelector("label")!.TextContent.StartsWith(filter))
            .QuerySelectorAll("input")[input].ChangeAsync(new ChangeEventArgs { Value = value });
        // The search button has no text, so it is found through its icon's parent.
        await page.Find(".bi-search").ParentElement!.ClickAsync(new MouseEventArgs());

        page.WaitForAssertion(() => Assert.Equal(orders.Split(' '), Listed(page)), Wait);
        // The back end ignores blank filters as well, so the request shows the page's own rule.
        var query = QueryHelpers.ParseQuery(new Uri("http://x" + sent.Last()).Query);
        // Only keys with a non-empty value count, so the blank barcode case expects none.
        Assert.Equal(filtersSent.Split(' ', StringSplitOptions.RemoveEmptyEntries),
            query.Where(q => q.Key.StartsWith("Filter") && q.Value.ToString() != "").Select(q => q.Key));
        await Click(page, "Select all");
        Assert.StartsWith($"{items} Items", Totals(page));
    }

    [Fact]
    public async Task A_failed_search_reaches_the_renderer_and_hides_the_spinner()
    {
        using var ctx = new AppTestContext();
        var page = await Loaded(ctx);
        // Changed after loading so only the search hits the unknown partner.
        ctx.Browser.LocalStorage["SelectedPartnerId"] = "P3"; // not one of anna's partners: the back end answers NotFound

        await page.Find(".bi-search").ParentElement!.ClickAsync(new MouseEventArgs());

        // The page's failure reaches the renderer as an unhandled InvalidOperationException.
        Assert.IsType<InvalidOperationException>(await ctx.Renderer.UnhandledException.WaitAsync(Wait));
        Assert.Empty(page.FindAll(".e-spinner-pane"));
    }

    [Fact]
    public async Task The_trash_button_removes_an_order_from_the_back_end_the_list_and_the_totals()
    {
        using var ctx = new AppTestContext();
        var page = await Loaded(ctx);
        var expected = Expected(ctx, 1, 3);
        await Click(page, "Select all");

        await Card(page, 2).QuerySelector("button.e-danger")!.ClickAsync(new MouseEventArgs());

        // Cards are listed with the highest order id first.
        Assert.Equal(["ORD-000003", "ORD-000001"], Listed(page));
        Assert.Equal(expected, Totals(page));
        Assert.DoesNotContain(ctx.Api.Services.GetRequiredService<Store>().Data.Orders, o => o.Id == 2);
        // Delivered (status 7) orders cannot be removed.
        Assert.Null(Card(page, 1).QuerySelector("button.e-danger"));
        Assert.NotNull(Card(page, 3).QuerySelector("button.e-danger"));
    }

    [Fact]
    public async Task Checkboxes_add_and_remove_orders_select_takes_one_and_unselect_all_clears()
    {
        using var ctx = new AppTestContext();
        var page = await Loaded(ctx);
        // With nothing selected the totals bar is not rendered, and Totals gives an empty string.
        Assert.Equal("", Totals(page));

        await Check(page, 2, true);
        await Check(page, 3, true);
        Assert.Equal(Expected(ctx, 2, 3), Totals(page));

        await Check(page, 2, false);
        Assert.Equal(Expected(ctx, 3), Totals(page));

        // The card's Select button replaces the whole selection with that one order.
        await Card(page, 1).QuerySelectorAll("button").Single(b => b.TextContent == "Select").ClickAsync(new MouseEventArgs());
        Assert.Equal(Expected(ctx, 1), Totals(page));
        // Checkbox ids are order ids, so only order 1 remains checked.
        Assert.Equal(["1"], page.FindAll("input[type=checkbox]").Where(c => c.HasAttribute("checked")).Select(c => c.Id));

        await Click(page, "Unselect all");
        Assert.Equal("", Totals(page));
    }

    /// <summary>The page once the orders are listed and its start has settled.</summary>
    private static async Task<IRenderedComponent<OrderList>> Loaded(AppTestContext ctx)
    {
        var page = ctx.Render<OrderList>();
        page.WaitForAssertion(() => Assert.Equal(["ORD-000003", "ORD-000002", "ORD-000001"], Listed(page)), Wait);
        // Queued behind the rest of the page's start (its last render), so events go to the final markup.
        await page.InvokeAsync(() => { });
        return page;
    }

    /// <summary>
    /// Only list items with a checkbox are order cards; their .text-wrap holds the order number.
    /// </summary>
    private static IEnumerable<string> Listed(IRenderedComponent<OrderList> page) =>
        page.FindAll("li.e-list-item").Where(li => li.QuerySelector(".form-check") != null)
            .Select(li => li.QuerySelector(".text-wrap")!.TextContent).ToList();

    /// <summary>
    /// Single throws unless exactly one card has that checkbox id.
    /// </summary>
    private static IElement Card(IRenderedComponent<OrderList> page, int orderId) =>
        page.FindAll("li.e-list-item").Single(li => li.QuerySelector($"input[id='{orderId}']") != null);

    private static Task Check(IRenderedComponent<OrderList> page, int orderId, bool on) =>
        page.Find($"input[id='{orderId}']").ChangeAsync(new ChangeEventArgs { Value = on });

    private static Task Click(IRenderedComponent<OrderList> page, string text) =>
        page.FindAll("button").Single(b => b.TextContent == text).ClickAsync(new MouseEventArgs());

    /// <summary>
    /// SingleOrDefault gives an empty string when the bar is absent. Normal collapses markup
    /// whitespace so only the words and numbers are compared.
    /// </summary>
    private static string Totals(IRenderedComponent<OrderList> page) =>
        Normal(page.FindAll(".orders-count-items-bar.gap-3").SingleOrDefault()?.TextContent ?? "");

    /// <summary>The totals bar for the given seed orders, from the back end's own item rows.</summary>
    private static string Expected(AppTestContext ctx, params int[] orderIds)
    {
        var store = ctx.Api.Services.GetRequiredService<Store>();
        // store.Rows yields an order's item rows in the same response shape the page receives.
        List<GetOrderItemsResponse> rows = store.Data.Orders.Where(o => orderIds.Contains(o.Id)).SelectMany(store.Rows).ToList();
        // Formatted as the bar is: count, weight with N0 digit grouping, then net and gross
        // through the app's currency helper.
        return Normal($"{rows.Count} Items Sum weight: {rows.Sum(r => r.QuantityKg):N0} kg " +
            $"Net price: {ToStringFormatHelper.ToCurrencyFormat(rows.Sum(r => r.NettoValue))} " +
            $"Gross price: {ToStringFormatHelper.ToCurrencyFormat(rows.Sum(r => r.BruttoValue))}");
    }

    private static string Normal(string text) => Regex.Replace(text, @"\s+", " ").Trim();

    private sealed class Recorder(ConcurrentQueue<string> sent) : DelegatingHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            // Only the order-item list endpoint is recorded, without scheme and host.
            if (request.RequestUri!.AbsolutePath == "/api/order/order-item") sent.Enqueue(request.RequestUri.PathAndQuery);
            return base.SendAsync(request, token);
        }
    }
}
