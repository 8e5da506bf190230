/*
 * Tests partner selection, the culture start-up and the Home page by rendering components in an
 * AppTestContext. Each test reads and writes the context's fake browser LocalStorage and its JS
 * call log, and looks partner names up in the back-end Store. The culture tests change
 * process-wide default cultures, so they run alone and restore those cultures after each test.
 */
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Blazored.LocalStorage;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using SolsaLio.WebApp.BlazorUserInterface.Components.Shared;
using SolsaLio.WebApp.BlazorUserInterface.Extensions;
using SolsaLio.WebApp.BlazorUserInterface.Notifications;
using SolsaLio.WebApp.BlazorUserInterface.Pages;
using VelmelixApi;

namespace SolsaLio.WebApp.BlazorUserInterface.Tests;

public class PartnerSelectionTests
{
    /// <summary>
    /// Leaves room for components that load their data asynchronously after the first render.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// The three cases are: nothing stored gives the default P1, a stored P2 that is still valid is
    /// kept, and a stored P3 falls back to P1.
    /// </summary>
    [Theory]
    [InlineData(null, "P1")]
    [InlineData("P2", "P2")]
    [InlineData("P3", "P1")] // stored, but no longer one of the user's partners
    public void The_top_bar_selects_the_stored_or_else_the_default_partner_and_stores_it(string? stored, string chosen)
    {
        using var ctx = new AppTestContext(partnerSelected: false);
        // Storage is seeded before rendering because the bar reads it while initializing.
        if (stored != null) ctx.Browser.LocalStorage["SelectedPartnerId"] = stored;

        var bar = ctx.Render<UserPartnersSelection>();

        // The select gets its value only after the partners load, so the check is retried until
        // the wait runs out.
        bar.WaitForAssertion(() => Assert.Equal(chosen, bar.Find("select").GetAttribute("value")), Wait);
        Assert.Equal(chosen, ctx.Browser.LocalStorage["SelectedPartnerId"]);
        Assert.Equal(PartnerName(ctx, chosen), ctx.Browser.LocalStorage["SelectedPartnerName"]);
        // The bar must also mark the shared notification as Selected, because that is what other
        // pages react to.
        Assert.Equal(PartnerChangedStateNotification.SelectionState.Selected,
            ctx.Services.GetRequiredService<PartnerChangedStateNotification>().State);
    }

    [Fact]
    public void Picking_another_partner_stores_it_and_the_order_list_reloads_for_it()
    {
        using var ctx = new AppTestContext(partnerSelected: false);
        // Both components render in one fragment so that a change in the bar reaches the live
        // order list.
        var cut = ctx.Render(b =>
        {
            b.OpenComponent<UserPartnersSelection>(0);
            b.CloseComponent();
            b.OpenComponent<OrderList>(1);
            b.CloseComponent();
        });
        // ORD-000001 comes from the default partner P1, so the first load is finished before the
        // selection changes.
        cut.WaitForAssertion(() => Assert.Contains("ORD-000001", cut.Markup), Wait);

        // Raises the select's change event, the same path a user choice takes.
        cut.Find("select").Change("P2");

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("ORD-000004", cut.Markup);
            Assert.DoesNotContain("ORD-000001", cut.Markup);
        }, Wait);
        Assert.Equal("P2", ctx.Browser.LocalStorage["SelectedPartnerId"]);
        Assert.Equal(PartnerName(ctx, "P2"), ctx.Browser.LocalStorage["SelectedPartnerName"]);
    }

    [Fact]
    public async Task Pages_that_were_left_no_longer_reload_on_a_partner_change()
    {
        using var ctx = new AppTestContext();
        var cut = ctx.Render(b =>
        {
            b.OpenComponent<OrderList>(0);
            b.CloseComponent();
            b.OpenComponent<CreateOrder>(1);
            b.CloseComponent();
        });
        cut.WaitForAssertion(() => Assert.Contains("ORD-000001", cut.Markup), Wait);
        // CreateOrder's articles must be loaded too, so both pages have subscribed before they are
        // disposed.
        cut.WaitForElement(".article", Wait);
        await ctx.DisposeComponentsAsync();
        // Snapshot of the JS calls so far; a page that still listened would add a storage read.
        var calls = ctx.Browser.Calls.Count;

        // Raising the notification directly simulates a partner change with no component alive.
        ctx.Services.GetRequiredService<PartnerChangedStateNotification>()
            .SetStateAndNotify(PartnerChangedStateNotification.SelectionState.Selected);

        Assert.Equal(calls, ctx.Browser.Calls.Count); // no page read the stored partner again
    }

    /// <summary>
    /// Names come from the back-end Store, so the assertions follow its seed data.
    /// </summary>
    private static string PartnerName(AppTestContext ctx, string id) =>
        ctx.Api.Services.GetRequiredService<Store>().Data.Partners.Single(p => p.Id == id).Name;
}

/// <summary>
/// xUnit runs tests in this collection one after another, never in parallel with other tests.
/// </summary>
[CollectionDefinition(nameof(CultureTests), DisableParallelization = true)]
public class CultureCollection;

/// <summary>The default cultures are process-wide: these run alone and put them back.</summary>
[Collection(nameof(CultureTests))]
public sealed class CultureTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the cultures are captured before each test and
    /// Dispose restores them after it.
    /// </summary>
    private readonly CultureInfo? culture = CultureInfo.DefaultThreadCurrentCulture;
    private readonly CultureInfo? uiCulture = CultureInfo.DefaultThreadCurrentUICulture;

    public void Dispose()
    {
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
    }

    /// <summary>
    /// A stored hu-HU is applied as stored; with nothing stored, en-US is applied and also written
    /// back.
    /// </summary>
    [Theory]
    [InlineData("hu-HU", "hu-HU")]
    [InlineData(null, "en-US")]
    public async Task The_start_applies_the_stored_culture_or_else_stores_en_US(string? stored, string applied)
    {
        var browser = new BrowserJSRuntime();
        if (stored != null) browser.LocalStorage["BlazorCulture"] = stored;
        // A minimal provider: Blazored local storage on top of the fake JS runtime, so
        // RegisterLocalization reads the seeded key.
        var services = new ServiceCollection().AddBlazoredLocalStorage().AddSingleton<IJSRuntime>(browser).BuildServiceProvider();
        // The host as WebAssemblyHostBuilder.Build() leaves it, which needs a browser to run.
        var builder = (WebAssemblyHostBuilder)RuntimeHelpers.GetUninitializedObject(typeof(WebAssemblyHostBuilder));
        // Calls the host's non-public constructor with the uninitialized builder, the provider and
        // a scope created from it.
        var host = (WebAssemblyHost)Activator.CreateInstance(typeof(WebAssemblyHost), BindingFlags.NonPublic | BindingFlags.Instance,
            null, [builder, services, services.CreateAsyncScope(), null], null)!;

        await host.RegisterLocalization();

        Assert.Equal(applied, CultureInfo.DefaultThreadCurrentCulture?.Name);
        Assert.Equal(applied, CultureInfo.DefaultThreadCurrentUICulture?.Name);
        Assert.Equal(applied, browser.LocalStorage["BlazorCulture"]);
    }

    [Fact]
    public void Home_lists_the_users_claims_and_a_picked_culture_is_stored_and_the_page_reloaded()
    {
        using var ctx = new AppTestContext();
        var home = ctx.Render<Home>();
        // The test user's name claim shows up as one of the dd entries.
        Assert.Contains(home.FindAll("dd"), dd => dd.TextContent == "Anna Kovacs");

        home.Find("select").Change("de-DE");

        Assert.Equal("de-DE", ctx.Browser.LocalStorage["BlazorCulture"]);
        // The cast gives access to bUnit's navigation history.
        var navigation = (BunitNavigationManager)ctx.Services.GetRequiredService<NavigationManager>();
        var reload = Assert.Single(navigation.History);
        // ForceLoad means a full page reload, which lets the newly stored culture take effect at
        // start-up.
        Assert.True(reload.Options.ForceLoad);
        // The reload targets the page's own current address.
        Assert.Equal(navigation.Uri, navigation.ToAbsoluteUri(reload.Uri).ToString());
    }
}
