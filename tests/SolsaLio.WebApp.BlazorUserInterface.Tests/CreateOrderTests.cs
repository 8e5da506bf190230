/*
 * Drives the CreateOrder page through bUnit against the in-process API, checking both the rendered
 * basket and the orders the API stores. Open renders the page next to a dialog provider and waits
 * until articles are listed. PickUnit, AddToBasket and Change click and type as a user would.
 * AddToBasket hands back the pending submit, because a repeated line opens a confirm dialog that
 * must be answered before the submit finishes. Basket reads the basket table as rows of cell text
 * for comparison.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using SolsaLio.WebApp.BlazorUserInterface.Helpers;
using SolsaLio.WebApp.BlazorUserInterface.Notifications;
using SolsaLio.WebApp.BlazorUserInterface.Pages;
using Syncfusion.Blazor.Popups;

namespace SolsaLio.WebApp.BlazorUserInterface.Tests;

public class CreateOrderTests
{
    /// <summary>
    /// Upper bound for the waits; data from the API renders only after its calls finish.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>The page with the confirm box the layout places beside it, once the partner's data is in.</summary>
    private static async Task<IRenderedComponent<IComponent>> Open(AppTestContext ctx)
    {
        var cut = ctx.Render(b =>
        {
            b.OpenComponent<CreateOrder>(0);
            b.CloseComponent();
            b.OpenComponent<SfDialogProvider>(1);
            b.CloseComponent();
        });
        // Articles appear only once the selected partner's data has loaded.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".article")), Wait);
        // Queued behind the rest of the page's start (its last render), so events go to the final markup.
        await cut.InvokeAsync(() => { });
        return cut;
    }

    /// <summary>
    /// Index 0 is the quantity in units and index 1 is kilograms; the tests expect 3 units of a 25
    /// kg bag to show 75.
    /// </summary>
    private static IElement Numeric(IRenderedComponent<IComponent> cut, int index) =>
        cut.FindAll("#quantity-form input[type=number]")[index];

    private static Task Change(IElement input, string? value) => input.ChangeAsync(new ChangeEventArgs { Value = value });

    private static async Task PickUnit(IRenderedComponent<IComponent> cut, string article, string unit)
    {
        // Clicks the article first and then one of its units, matching each by contained text;
        // First throws if nothing matches.
        await cut.FindAll(".article").First(a => a.TextContent.Contains(article)).ClickAsync(new MouseEventArgs());
        await cut.FindAll(".quantity-unit").First(u => u.TextContent.Contains(unit)).ClickAsync(new MouseEventArgs());
    }

    /// <summary>Picks the 25 kg bag of wheat flour, types the quantity and submits; the task ends with the submit.</summary>
    private static async Task<Task> AddToBasket(IRenderedComponent<IComponent> cut, string quantity)
    {
        // The submit task is returned unawaited. When no dialog opens, callers await twice: once
        // for the clicks and once for the submit.
        await PickUnit(cut, "Wheat flour BL55", "25 kg bag");
        await Change(Numeric(cut, 0), quantity);
        // The blur makes the page recompute the other field, and the kilogram value is read after
        // it.
        await Numeric(cut, 0).BlurAsync(new FocusEventArgs());
        return cut.Find("#quantity-form").SubmitAsync();
    }

    /// <summary>
    /// Skip(1) drops the header row. Take(6) keeps article, quantity with unit, kilograms, unit
    /// price, net and gross.
    /// </summary>
    private static string[][] Basket(IRenderedComponent<IComponent> cut) =>
        cut.FindAll("table.table tr").Skip(1)
            .Select(r => r.QuerySelectorAll("td").Take(6).Select(td => td.TextContent.Trim()).ToArray()).ToArray();

    [Fact]
    public async Task An_article_added_to_the_basket_is_ordered_and_the_basket_empties()
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);

        await PickUnit(cut, "Wheat flour BL55", "25 kg bag");
        // Picking the unit scrolls the dialog content through JS interop, seen here in the
        // recorded calls.
        Assert.Contains(ctx.Browser.Calls, c => c.Identifier == "scrollToBottomSfDialog" && (string?)c.Args![0] == "dialog-content");
        // Find throws if the element is absent, so this line asserts that the dialog is open.
        cut.Find("#dialog-content");
        await Change(Numeric(cut, 0), "3");
        await Numeric(cut, 0).BlurAsync(new FocusEventArgs());
        Assert.Equal("75", Numeric(cut, 1).GetAttribute("value"));
        await cut.Find("#quantity-form").SubmitAsync();

        // 75 kg at 185 gives a net of 13875, and the gross of 14568.75 is 1.05 times that.
        Assert.Equal(
            ["Wheat flour BL55", "3 25 kg bag", "75 kg", ToStringFormatHelper.ToCurrencyFormat(185m),
             ToStringFormatHelper.ToCurrencyFormat(13875m), ToStringFormatHelper.ToCurrencyFormat(14568.75m)],
            Assert.Single(Basket(cut)));
        Assert.Empty(cut.FindAll("#dialog"));

        await cut.Find("#order-form").SubmitAsync();

        Assert.Empty(Basket(cut));
        // The order is checked in the API's own store, not through the page.
        var order = ctx.Api.Services.GetRequiredService<VelmelixApi.Store>().Data.Orders.Single(o => o.Id == 6);
        Assert.Equal("P1", order.PartnerId);
        var item = Assert.Single(order.Items);
        Assert.Equal(("A1", "A1-25", 3m), (item.ArticleId, item.UnitId, item.Quantity));
    }

    [Fact]
    public async Task An_order_the_back_end_refuses_shows_its_error_and_keeps_the_basket()
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);
        await await AddToBasket(cut, "3");
        var store = ctx.Api.Services.GetRequiredService<VelmelixApi.Store>();
        // The partner is removed after the basket is filled, so the page still sends P1 and the
        // API refuses it.
        store.Data.Users.Single(u => u.UserName == "anna").Partners.RemoveAll(p => p.PartnerId == "P1"); // access taken away meanwhile

        await cut.Find("#order-form").SubmitAsync();

        Assert.Equal("Unknown partner 'P1'.", cut.Find(".e-toast-danger .e-toast-content").TextContent);
        Assert.Single(Basket(cut));
        // The seed's five orders remain, so nothing was stored.
        Assert.Equal(5, store.Data.Orders.Count);
    }

    [Theory]
    [InlineData(true, "5 25 kg bag", "125 kg")]
    [InlineData(false, "3 25 kg bag", "75 kg")]
    public async Task The_same_article_and_unit_again_adds_up_in_one_line_once_confirmed(bool confirm, string quantity, string kg)
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);
        await await AddToBasket(cut, "3");

        // A second line with the same article and unit opens a confirm dialog, and the submit
        // stays pending until a footer button is pressed.
        var submit = await AddToBasket(cut, "2");
        cut.WaitForElement(".e-footer-content button", Wait);
        // The e-primary button confirms. Confirming sums 3 and 2 bags into 5 bags of 125 kg, while
        // declining keeps 3 bags of 75 kg.
        await cut.FindAll(".e-footer-content button").First(b => b.ClassList.Contains("e-primary") == confirm).ClickAsync(new MouseEventArgs());
        await submit;

        Assert.Empty(cut.FindAll(".e-footer-content"));
        var line = Assert.Single(Basket(cut));
        Assert.Equal((quantity, kg), (line[1], line[2]));
    }

    [Theory]
    [InlineData("60", "1", "25")]
    [InlineData("75", "3", "75")]
    public async Task Typed_kilograms_not_a_multiple_of_the_unit_reset_to_one_unit(string typedKg, string quantity, string kg)
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);
        await PickUnit(cut, "Wheat flour BL55", "25 kg bag");

        // Kilograms typed directly are checked on blur: 60 is not a multiple of 25 and falls back
        // to 1 bag of 25 kg, while 75 becomes 3 bags.
        await Change(Numeric(cut, 1), typedKg);
        await Numeric(cut, 1).BlurAsync(new FocusEventArgs());

        Assert.Equal((quantity, kg), (Numeric(cut, 0).GetAttribute("value"), Numeric(cut, 1).GetAttribute("value")));
    }

    [Fact]
    public async Task An_empty_basket_is_not_ordered_and_shows_the_error()
    {
        using var ctx = new AppTestContext();
        var cut = await Open(ctx);

        await cut.Find("#order-form").SubmitAsync();

        // The text is compared exactly as the page renders it, double period included.
        Assert.Equal("The basket is empty..", cut.Find(".e-toast-danger .e-toast-content").TextContent);
        Assert.Equal(5, ctx.Api.Services.GetRequiredService<VelmelixApi.Store>().Data.Orders.Count);
    }

    [Theory]
    [InlineData("anna", "P2", true, new[] { "ExternalDelivery", "InternalDelivery", "SelfDelivery" })]
    [InlineData("bela", "P3", false, new[] { "InternalDelivery", "SelfDelivery" })]
    public async Task External_delivery_and_its_carriers_are_offered_only_with_the_right_and_modes_list_once_after_a_partner_change(
        string user, string nextPartner, bool carriers, string[] modes)
    {
        // The first user is offered ExternalDelivery and its carriers; the second user is offered
        // only the other two modes.
        using var ctx = new AppTestContext(user);
        var cut = await Open(ctx);
        // The mode select is the one whose options include InternalDelivery, which both users
        // have.
        IElement ModeSelect() => cut.FindAll("#order-form select").First(s => s.TextContent.Contains("InternalDelivery"));
        string[] Modes() => ModeSelect().QuerySelectorAll("option").Select(o => o.TextContent).ToArray();
        Assert.Equal(modes, Modes());

        // Selecting the first option picks ExternalDelivery when it is offered, and only that mode
        // brings up the carrier select.
        await Change(ModeSelect(), ModeSelect().QuerySelector("option")!.GetAttribute("value"));

        Assert.Equal(carriers, cut.FindAll("#order-form select").Any(s => s.TextContent.Contains("FastFreight Kft.") && s.TextContent.Contains("Danube Logistics Zrt.")));

        // A note is typed so that its reset on a partner change can be seen.
        await Change(cut.Find("#order-form textarea"), "before the change");
        ctx.Browser.LocalStorage["SelectedPartnerId"] = nextPartner;
        var notification = ctx.Services.GetRequiredService<PartnerChangedStateNotification>();
        // Notified on the renderer's dispatcher because the listeners re-render the page.
        await cut.InvokeAsync(() => notification.SetStateAndNotify(PartnerChangedStateNotification.SelectionState.Selected));

        cut.WaitForAssertion(() =>
        {
            // After the change the note is empty, and each mode is listed once, not appended a
            // second time.
            Assert.Equal("", cut.Find("#order-form textarea").GetAttribute("value"));
            Assert.Equal(modes, Modes());
        }, Wait);
    }

    [Fact]
    public async Task Opening_a_copy_fills_the_basket_from_that_order()
    {
        using var ctx = new AppTestContext();
        // Navigation happens before rendering, so the page finds OrderId in the query when it
        // starts.
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/CreateOrder?OrderId=2");
        var cut = await Open(ctx);

        cut.WaitForAssertion(() => Assert.Equal(
            ["Wheat flour BL55 2 1000 kg big bag", "Rye flour RL90 20 25 kg bag", "Corn grits 8 25 kg bag"],
            Basket(cut).Select(r => $"{r[0]} {r[1]}")), Wait);
        Assert.Equal("Call before arrival", cut.Find("#order-form textarea").GetAttribute("value"));
    }
}
