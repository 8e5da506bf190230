/*
 * Shows an authorized user at the site root the orders of the partner whose id is in browser local
 * storage, and lets them pick orders to see their item lines grouped by order barcode, with weight
 * and price totals. GetOrders is the only loader. It runs at startup when a partner is already
 * selected, on each partner-selected notification and from the filter panel's search button, and
 * it refills OrderItems and the per-order Orders list from the API. Every selection handler then
 * rebuilds SelectedOrderItems and its grouping from OrderItems and SelectedOrderIds.
 * BuildRenderTree reads only these collections, the filter model and the two flags. The
 * notification handler is attached at the end of initialization and removed in Dispose.
 */
using System.Linq.Expressions;
using Ardalis.GuardClauses;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using SolsaLio.Model.Order;
using SolsaLio.WebApp.BlazorUserInterface.ApiServices;
using SolsaLio.WebApp.BlazorUserInterface.Extensions;
using SolsaLio.WebApp.BlazorUserInterface.Features.Orders.FilterOrder;
using SolsaLio.WebApp.BlazorUserInterface.Helpers;
using SolsaLio.WebApp.BlazorUserInterface.Localization;
using SolsaLio.WebApp.BlazorUserInterface.Notifications;
using SolsaLio.WebApp.BlazorUserInterface.Services;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Spinner;

namespace SolsaLio.WebApp.BlazorUserInterface.Pages;

[Authorize]
[Route("/")]
public class OrderList : ComponentBase, IDisposable
{
    /// <summary>
    /// Holds the filter inputs. The date pickers and text boxes write into it through their
    /// ValueChanged callbacks, but nothing is fetched until GetOrders runs. Every later load uses
    /// whatever values it holds at that moment, including a load started by a partner change.
    /// </summary>
    private readonly FilterOrderModel filterOrderModel = new FilterOrderModel();
    /// <summary>
    /// Every item line from the last successful fetch, usually several per order. Orders, the
    /// selection lists and the grouping are all derived from it. Any edit here must be followed by
    /// a regrouping, or the detail column and totals fall out of step.
    /// </summary>
    private readonly List<GetOrderItemsResponse> OrderItems = new List<GetOrderItemsResponse>();
    /// <summary>
    /// One entry per OrderId: the first item line of each order, in fetch order. Each order card's
    /// barcode, status, dates, partner and address come from that line. The left list view uses
    /// this same list instance as its data source.
    /// </summary>
    private readonly List<GetOrderItemsResponse> Orders = new List<GetOrderItemsResponse>();

    /// <summary>
    /// Item lines whose OrderId is in SelectedOrderIds, kept in OrderItems order. Its count decides
    /// whether the detail column and the totals bar render, and its sums feed the totals.
    /// </summary>
    private readonly List<GetOrderItemsResponse> SelectedOrderItems = new List<GetOrderItemsResponse>();

    /// <summary>
    /// The selected lines grouped by OrderBarcode, one detail card per group. Lines of different
    /// orders that share a barcode end up in the same group and the same card.
    /// </summary>
    private readonly List<IGrouping<string, GetOrderItemsResponse>> SelectedOrderItemsGrouped =
        new List<IGrouping<string, GetOrderItemsResponse>>();

    /// <summary>
    /// The checked orders. Because it is a set, adding an id twice or removing an id that is absent
    /// changes nothing.
    /// </summary>
    private HashSet<int> SelectedOrderIds = new HashSet<int>();
    [Inject] private UserTokenDataService UserTokenDataService { get; set; }

    /// <summary>
    /// Holds the partner id that GetOrders reads under the SelectedPartnerId key.
    /// </summary>
    [Inject] private ILocalStorageService LocalStorageService { get; set; }

    [Inject] private IOrderApiService OrderApiService { get; set; }

    [Inject] private IStringLocalizer<SharedResource> SharedResource { get; set; }
    /// <summary>
    /// Supplies the partner selection state read once at startup, and the OnStateChanged event that
    /// this page listens to afterwards.
    /// </summary>
    [Inject] private PartnerChangedStateNotification PartnerChangedNotification { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    /// <summary>
    /// Starts false, so the filter panel opens collapsed.
    /// </summary>
    private bool IsExpanded { get; set; }

    /// <summary>
    /// Collapsed gives the up chevron and expanded the down chevron. The value is appended after
    /// "bi " to form the toggle button's icon class.
    /// </summary>
    private string FilterPanelChevronClass {
        get { return IsExpanded ? "bi-chevron-down" : "bi-chevron-up"; }
    }

    /// <summary>
    /// Empty when collapsed, so the panel's class is then "filter-panel " with a trailing space and
    /// no extra class.
    /// </summary>
    private string FilterPanelExpandedClass {
        get { return IsExpanded ? "filter-panel-expanded" : ""; }
    }

    /// <summary>
    /// Drives the spinner's Visible parameter. Initialization, the notification handler, GetOrders
    /// and ApplyFilters all set it.
    /// </summary>
    private bool LoadingSpinnerVisible { get; set; }

    /// <summary>
    /// Chooses the first view from the notification's current state. Selected loads orders at once.
    /// Loading only shows the spinner and leaves the load to the later Selected event. Any other
    /// state leaves the lists empty until a notification arrives or the search button is used.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (PartnerChangedNotification.State == PartnerChangedStateNotification.SelectionState.Selected)
        {
            await GetOrders();
        }
        else if (PartnerChangedNotification.State == PartnerChangedStateNotification.SelectionState.Loading)
        {
            // No fetch happens here. The spinner stays up until the handler receives Selected or
            // NoneSelected.
            LoadingSpinnerVisible = true;
        }

        // Runs only after the awaited initial load has finished without throwing. If GetOrders
        // throws during startup, the page is not subscribed. Dispose removes this same handler.
        PartnerChangedNotification.OnStateChanged += PartnerChangedNotification_OnStateChanged;
    }

    /// <summary>
    /// A page that was left stops listening, so it no longer reloads orders on a partner change.
    /// </summary>
    public void Dispose()
    {
        PartnerChangedNotification.OnStateChanged -= PartnerChangedNotification_OnStateChanged;
    }

    /// <summary>
    /// Reacts to the partner selector. The Selected state reloads orders, and GetOrders clears the
    /// spinner itself. The extra clear after the await only matters if GetOrders returns some other
    /// way. A state not listed here leaves the page unchanged. The event does not come through the
    /// renderer, so the page renders itself afterwards.
    /// </summary>
    private async Task PartnerChangedNotification_OnStateChanged(PartnerChangedStateNotification.SelectionState state)
    {
        switch (state)
        {
            case PartnerChangedStateNotification.SelectionState.Loading:
                LoadingSpinnerVisible = true;
                break;
            case PartnerChangedStateNotification.SelectionState.NoneSelected:
                LoadingSpinnerVisible = false;
                break;
            case PartnerChangedStateNotification.SelectionState.Selected:
                await GetOrders();
                LoadingSpinnerVisible = false;
                break;
        }

        await InvokeAsync(StateHasChanged);
    }

    private async Task GetOrders()
    {
        // Read as the raw stored string, with no JSON deserialization. The key must match the one
        // under which the partner id is written.
        string? selectedPartnerId = await LocalStorageService.GetItemAsStringAsync("SelectedPartnerId");
        // Throws when no partner id is stored or it is blank. This happens before anything is
        // cleared, so the previous lists, selection and spinner flag stay exactly as they were.
        Guard.Against.NullOrWhiteSpace(selectedPartnerId);

        // Clearing everything and rendering before the request removes the old cards at once and
        // shows the spinner while the request runs. InvokeAsync lets this render request work
        // whether GetOrders was reached from a UI event or from the notification event.
        LoadingSpinnerVisible = true;

        this.OrderItems.Clear();
        Orders.Clear();
        SelectedOrderIds.Clear();
        SelectedOrderItems.Clear();
        SelectedOrderItemsGrouped.Clear();
        await InvokeAsync(StateHasChanged);

        // Each To date is moved to the last millisecond of its day, so the chosen day counts as
        // included. A To value at midnight becomes 23:59:59.999 of that same day, while a From
        // value stays at midnight. An unset date stays null. Each text filter goes through
        // NullIfWhiteSpace before it is sent.
        GetOrderItemsRequest getOrderItemsRequest = new GetOrderItemsRequest()
        {
            PartnerId = selectedPartnerId,
            FilterDateCustomerDeliveryFrom = this.filterOrderModel.DateCustomerDeliveryFrom,
            FilterDateCustomerDeliveryTo = this.filterOrderModel.DateCustomerDeliveryTo is not null
                ? this.filterOrderModel.DateCustomerDeliveryTo.Value.AddDays(1).AddMilliseconds(-1)
                : null,
            FilterDateCreateFrom = this.filterOrderModel.DateCreateFrom,
            FilterDateCreateTo = this.filterOrderModel.DateCreateTo is not null
                ? this.filterOrderModel.DateCreateTo.Value.AddDays(1).AddMilliseconds(-1)
                : null,
            FilterPartnerDeliveryAddress = this.filterOrderModel.PartnerDeliveryAddress.NullIfWhiteSpace(),
            FilterOrderBarcode = this.filterOrderModel.OrderBarcode.NullIfWhiteSpace(),
            FilterProcessStatusDescription = this.filterOrderModel.ProcessStatusDescription.NullIfWhiteSpace(),
            FilterArticleName = this.filterOrderModel.ArticleName.NullIfWhiteSpace()
        };
        // Sends one request carrying the partner and all filters. The result reports IsSuccess
        // and, on success, holds the matching item lines in Value.
        var orderItemsResult = await OrderApiService.GetOrderItems(getOrderItemsRequest);
        // A failed fetch throws here, so the spinner is left as it was (ApplyFilters hides it) and
        // the lists stay empty.
        if (!orderItemsResult.IsSuccess)
        {
            throw new InvalidOperationException("Something went wrong fetching order items.");
        }

        // The fetched lines go into lists that were emptied above, so no lines from an earlier
        // load or partner remain.
        this.OrderItems.AddRange(orderItemsResult.Value);
        // DistinctBy keeps the first line of each OrderId. For example, lines for orders 5, 5 and
        // 8 give two cards: one built from the first line of order 5 and one from the line of
        // order 8.
        Orders.AddRange(this.OrderItems.DistinctBy(oi => oi.OrderId).ToList());

        // Preselect serves to focus for attention
        if (Orders.Count == 1)
        {
            // With exactly one order, that order is checked and its lines are shown straight away.
            // With none, or with two or more, nothing is preselected and the detail column stays
            // empty.
            var orderId = Orders[0].OrderId;
            this.SelectedOrderIds.Add(orderId);
            GroupSelectedOrderItems(this.OrderItems.Where(oi => oi.OrderId == orderId));
        }

        // Hides the spinner and renders the filled lists together with any preselection made
        // above.
        LoadingSpinnerVisible = false;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Replaces both selection lists from coll. Callers pass a lazy query over OrderItems, which is
    /// enumerated twice: once for the flat list and once for GroupBy. Both passes therefore read
    /// the same state. GroupBy orders the groups by where each barcode first appears in coll.
    /// </summary>
    private void GroupSelectedOrderItems(IEnumerable<GetOrderItemsResponse> coll)
    {
        SelectedOrderItems.Clear();
        SelectedOrderItems.AddRange(coll);
        SelectedOrderItemsGrouped.Clear();
        SelectedOrderItemsGrouped.AddRange(coll.GroupBy(x => x.OrderBarcode));
    }

    /// <summary>
    /// Called for each order card's checkbox during rendering. The checked state is therefore
    /// redrawn from SelectedOrderIds after every handler.
    /// </summary>
    private bool IsItemSelected(int orderId)
    {
        return SelectedOrderIds.Contains(orderId);
    }

    /// <summary>
    /// Updates the set from the checkbox, then rebuilds the selection from OrderItems instead of
    /// adding or removing single lines. The detail list therefore follows OrderItems order, not
    /// click order. For example, checking order 8 and then order 5 still lists order 5's lines
    /// first if they come first in OrderItems.
    /// </summary>
    private void ToggleOrderSelection(int orderId, bool isSelected)
    {
        if (isSelected)
        {
            SelectedOrderIds.Add(orderId);
        }
        else
        {
            SelectedOrderIds.Remove(orderId);
        }

        GroupSelectedOrderItems(this.OrderItems.Where(oi => SelectedOrderIds.Contains(oi.OrderId)));

        StateHasChanged();
    }

    /// <summary>
    /// The Select button makes a single-order selection. It clears every other checked order, so
    /// only this order's checkbox stays checked and only its lines appear in the details.
    /// </summary>
    private void HandleSelectOrderClick(int orderId)
    {
        SelectedOrderIds.Clear();
        SelectedOrderIds.Add(orderId);

        GroupSelectedOrderItems(this.OrderItems.Where(oi => oi.OrderId == orderId));

        StateHasChanged();
    }

    /// <summary>
    /// Removes the order on the server first. Only on success are its id, its lines and its card
    /// dropped here and the selection regrouped. A failed result changes nothing on the page and
    /// shows no message.
    /// </summary>
    private async Task HandleOnRemoveOrderClick(int orderId)
    {
        var result = await OrderApiService.RemoveOrder(orderId);
        if (result.IsSuccess)
        {
            SelectedOrderIds.Remove(orderId);

            OrderItems.RemoveAll(x => x.OrderId == orderId);
            Orders.RemoveAll(x => x.OrderId == orderId);

            // Regrouping from the shortened OrderItems takes the removed order's lines out of the
            // details and totals, even if that order was checked.
            GroupSelectedOrderItems(this.OrderItems.Where(oi => SelectedOrderIds.Contains(oi.OrderId)));

            StateHasChanged();
        }
    }

    /// <summary>
    /// Passes the order id to the create-order page as the OrderId query value. Nothing on this
    /// page changes before it navigates.
    /// </summary>
    private void HandleOnCopyOrderClick(int orderId)
    {
        NavigationManager.NavigateTo($"/CreateOrder?OrderId={orderId}");
    }

    /// <summary>
    /// Checks every order present in OrderItems. These are the same orders as the cards in Orders,
    /// because both come from the same lines.
    /// </summary>
    private void HandleSelectAllClick()
    {
        this.SelectedOrderIds.Clear();

        foreach (var orderId in this.OrderItems.DistinctBy(oi => oi.OrderId).Select(oi => oi.OrderId).ToList())
        {
            this.SelectedOrderIds.Add(orderId);
        }

        // Every line now belongs to a checked order, so the whole of OrderItems is grouped without
        // filtering.
        GroupSelectedOrderItems(this.OrderItems);

        StateHasChanged();
    }

    /// <summary>
    /// Clearing the three collections directly gives the same result as regrouping an empty
    /// selection. The detail column and the totals bar disappear on the next render.
    /// </summary>
    private void HandleUnselectAllClick()
    {
        this.SelectedOrderIds.Clear();
        this.SelectedOrderItems.Clear();
        this.SelectedOrderItemsGrouped.Clear();

        StateHasChanged();
    }

    /// <summary>
    /// Only flips the flag. The button's event callback re-renders the page, which swaps the
    /// chevron and the panel class.
    /// </summary>
    private void ToggleFilterPanel()
    {
        IsExpanded = !IsExpanded;
    }

    /// <summary>
    /// Bound as a click handler. An exception from GetOrders, such as no partner being stored or a
    /// failed fetch, goes on to the renderer, and the spinner is hidden either way.
    /// </summary>
    private async Task ApplyFilters()
    {
        try
        {
            await GetOrders();
        }
        finally
        {
            LoadingSpinnerVisible = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Builds the page by hand. It has one root div holding a two-column row (orders on the left,
    /// selected items on the right) and the spinner, followed by the filter panel and a style
    /// block. The renderer matches frames between renders by their fixed sequence numbers, so the
    /// numbers must stay unique and in source order. Every OpenElement or OpenComponent needs its
    /// matching Close call at the same nesting level.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column min-height-0 flex-grow-1");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row mb-1 min-height-0 flex-grow-1 gx-1");

        // Orders column
        builder.OpenElement(4, "div");
        // Left column: heading, select buttons, order list, spacer and order count.
        builder.AddAttribute(5, "class", "col-6 min-height-0 h-100 d-flex flex-column flex-grow-1");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "p-2");
        builder.OpenElement(8, "h4");
        builder.AddAttribute(9, "class", "m-0");
        builder.AddContent(10, SharedResource["WC_CreateOrder_OrderList"].Value);
        builder.CloseElement();
        builder.CloseElement();
        // Without orders, the select buttons and the list are not rendered, and neither is the
        // count bar below. Only the heading and the spacer remain.
        if (Orders.Count > 0)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "m-2 text-end");
            builder.OpenComponent<SfButton>(13);
            builder.AddComponentParameter(14, "CssClass", "e-success velmelix-button-withtext velmelix-button-withtext-padding");
            // Select all and Unselect all act on every loaded order at once.
            builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleSelectAllClick));
            builder.AddComponentParameter(16, "ChildContent", new RenderFragment(buttonBuilder =>
                buttonBuilder.AddContent(17, SharedResource["WC_CreateOrder_SelectAll"].Value)));
            builder.CloseComponent();
            builder.AddMarkupContent(18, " ");
            builder.OpenComponent<SfButton>(19);
            builder.AddComponentParameter(20, "CssClass", "e-success velmelix-button-withtext velmelix-button-withtext-padding");
            builder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUnselectAllClick));
            builder.AddComponentParameter(22, "ChildContent", new RenderFragment(buttonBuilder =>
                buttonBuilder.AddContent(23, SharedResource["WC_CreateOrder_UnselectAll"].Value)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(24, " ");

            // Passes the Orders list itself, so reloads and removals show on the next render
            // without assigning a new source.
            builder.OpenComponent<SfListView<GetOrderItemsResponse>>(25);
            builder.AddComponentParameter(26, "DataSource", Orders);
            builder.AddComponentParameter(27, "CssClass", "e-list-template ui-list");
            // Virtualization keeps the list view to rendering the cards near the visible area,
            // which matters for long order lists.
            builder.AddComponentParameter(28, "EnableVirtualization", true);
            builder.AddComponentParameter(29, "ChildContent", new RenderFragment(listBuilder =>
            {
                // Field settings are given no parameters. The item layout comes entirely from the
                // Template below.
                listBuilder.OpenComponent<ListViewFieldSettings<GetOrderItemsResponse>>(30);
                listBuilder.CloseComponent();
                listBuilder.OpenComponent<ListViewTemplates<GetOrderItemsResponse>>(31);
                // The template receives one order record. Every lambda inside it captures that
                // record, so each card's copy, remove, select and checkbox controls act on that
                // card's own OrderId.
                listBuilder.AddComponentParameter(32, "Template", new RenderFragment<GetOrderItemsResponse>(order => orderBuilder =>
                {
                    orderBuilder.OpenElement(33, "div");
                    orderBuilder.AddAttribute(34, "class", "e-list-wrapper e-list-multi-line");
                    orderBuilder.OpenElement(35, "div");
                    orderBuilder.AddAttribute(36, "class");
                    orderBuilder.OpenElement(37, "div");
                    orderBuilder.AddAttribute(38, "class", "card-body");
                    orderBuilder.OpenElement(39, "p");

                    orderBuilder.OpenElement(40, "span");
                    orderBuilder.AddAttribute(41, "class", "mx-1 text-nowrap");
                    orderBuilder.AddMarkupContent(42, "<i class=\"bi bi-upc\"></i>");
                    orderBuilder.OpenElement(43, "span");
                    orderBuilder.AddAttribute(44, "class", "text-wrap px-1");
                    orderBuilder.AddContent(45, order.OrderBarcode);
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.AddMarkupContent(46, " ");

                    orderBuilder.OpenElement(47, "span");
                    orderBuilder.AddAttribute(48, "class", "mx-1 text-nowrap");
                    orderBuilder.AddMarkupContent(49, "<i class=\"bi bi-bar-chart-fill\"></i>");
                    orderBuilder.OpenElement(50, "span");
                    orderBuilder.AddAttribute(51, "class", "text-wrap px-1");
                    orderBuilder.AddContent(52, order.ProcessStatusDescription);
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.AddMarkupContent(53, " ");

                    orderBuilder.OpenElement(54, "span");
                    orderBuilder.AddAttribute(55, "class", "mx-1 text-nowrap");
                    orderBuilder.AddMarkupContent(56, "<i class=\"bi bi-clock-history\"></i>");
                    orderBuilder.OpenElement(57, "span");
                    orderBuilder.AddAttribute(58, "class", "text-wrap px-1");
                    orderBuilder.AddContent(59, SharedResource["WC_CreateOrder_OrderDate"].Value);
                    orderBuilder.AddContent(60, ": ");
                    // "d" is the short date pattern of the current culture, so the time part is
                    // never shown.
                    orderBuilder.AddContent(61, order.DateCreate.ToString("d"));
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.AddMarkupContent(62, " ");

                    orderBuilder.OpenElement(63, "span");
                    orderBuilder.AddAttribute(64, "class", "mx-1 text-nowrap");
                    orderBuilder.AddMarkupContent(65, "<i class=\"bi bi-calendar-fill\"></i>");
                    orderBuilder.OpenElement(66, "span");
                    orderBuilder.AddAttribute(67, "class", "text-wrap px-1");
                    orderBuilder.AddContent(68, SharedResource["WC_CreateOrder_DeliveryDate"].Value);
                    orderBuilder.AddContent(69, ": ");
                    orderBuilder.AddContent(70, order.DateCustomerDelivery.ToString("d"));
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();

                    orderBuilder.OpenElement(71, "h4");
                    orderBuilder.AddMarkupContent(72, "<i class=\"bi bi-person-circle\"></i> ");
                    orderBuilder.AddContent(73, order.PartnerName);
                    orderBuilder.CloseElement();
                    orderBuilder.OpenElement(74, "h4");
                    orderBuilder.AddMarkupContent(75, "<i class=\"bi bi-truck\"></i> ");
                    orderBuilder.AddContent(76, order.PartnerDeliveryAddress);
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();

                    orderBuilder.OpenElement(77, "div");
                    orderBuilder.AddAttribute(78, "class", "card-footer bg-velmelix-bar");
                    orderBuilder.OpenElement(79, "div");
                    orderBuilder.AddAttribute(80, "class", "my-2 d-flex justify-content-between align-items-center");
                    orderBuilder.OpenElement(81, "span");
                    orderBuilder.AddAttribute(82, "style", "width: 130px");
                    orderBuilder.OpenComponent<SfButton>(83);
                    orderBuilder.AddComponentParameter(84, "CssClass", "e-success lh-1 velmelix-button-withicon velmelix-button-withicon-padding");
                    // Copy leaves this page for the create-order page with this order's id.
                    orderBuilder.AddComponentParameter(85, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleOnCopyOrderClick(order.OrderId)));
                    orderBuilder.AddComponentParameter(86, "ChildContent", new RenderFragment(iconBuilder =>
                    {
                        iconBuilder.OpenComponent<SfIcon>(87);
                        iconBuilder.AddComponentParameter(88, "Name", IconName.Copy);
                        iconBuilder.AddComponentParameter(89, "Size", IconSize.Large);
                        iconBuilder.CloseComponent();
                    }));
                    orderBuilder.CloseComponent();
                    // The remove button appears only for orders whose ProcessStatusId is below 7.
                    // Higher values show only the copy button in this slot.
                    if (order.ProcessStatusId < 7)
                    {
                        orderBuilder.OpenComponent<SfButton>(90);
                        orderBuilder.AddComponentParameter(91, "CssClass", "mx-2 lh-1 e-danger velmelix-button-withicon-padding");
                        orderBuilder.AddComponentParameter(92, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleOnRemoveOrderClick(order.OrderId)));
                        orderBuilder.AddComponentParameter(93, "ChildContent", new RenderFragment(iconBuilder =>
                        {
                            iconBuilder.OpenComponent<SfIcon>(94);
                            iconBuilder.AddComponentParameter(95, "Name", IconName.Trash);
                            iconBuilder.AddComponentParameter(96, "Size", IconSize.Large);
                            iconBuilder.CloseComponent();
                        }));
                        orderBuilder.CloseComponent();
                    }
                    orderBuilder.CloseElement();
                    orderBuilder.AddMarkupContent(97, " ");

                    orderBuilder.OpenComponent<SfButton>(98);
                    orderBuilder.AddComponentParameter(99, "CssClass", "e-success velmelix-button-withtext velmelix-button-withtext-padding");
                    // Select replaces the whole selection with this one order. The checkbox next
                    // to it adds or removes the order instead.
                    orderBuilder.AddComponentParameter(100, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSelectOrderClick(order.OrderId)));
                    orderBuilder.AddComponentParameter(101, "ChildContent", new RenderFragment(buttonBuilder =>
                        buttonBuilder.AddContent(102, SharedResource["WC_CreateOrder_Select"].Value)));
                    orderBuilder.CloseComponent();
                    orderBuilder.AddMarkupContent(103, " ");

                    orderBuilder.OpenElement(104, "div");
                    orderBuilder.AddAttribute(105, "class", "form-check");
                    orderBuilder.OpenElement(106, "input");
                    orderBuilder.AddAttribute(107, "class", "form-check-input");
                    orderBuilder.AddAttribute(108, "type", "checkbox");
                    // The checkbox id and the label's for attribute both use the OrderId, so
                    // clicking the label text toggles the box.
                    orderBuilder.AddAttribute(109, "id", order.OrderId);
                    orderBuilder.AddAttribute(110, "checked", IsItemSelected(order.OrderId));
                    // A checkbox change carries a bool in e.Value. A null value counts as
                    // unchecked.
                    orderBuilder.AddAttribute(111, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                        e => ToggleOrderSelection(order.OrderId, (bool)(e.Value ?? false))));
                    orderBuilder.CloseElement();
                    orderBuilder.AddMarkupContent(112, " ");
                    orderBuilder.OpenElement(113, "label");
                    orderBuilder.AddAttribute(114, "class", "form-check-label");
                    orderBuilder.AddAttribute(115, "for", order.OrderId);
                    orderBuilder.AddContent(116, SharedResource["WC_CreateOrder_ShowItems"].Value);
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                    orderBuilder.CloseElement();
                }));
                listBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        // The flex-grow spacer pushes the count bar to the bottom of the column. It renders even
        // when there are no orders.
        builder.AddMarkupContent(117, "<div class=\"flex-grow-1\"></div>");
        if (Orders.Count > 0)
        {
            builder.OpenElement(118, "div");
            builder.AddAttribute(119, "class", "orders-count-items-bar bg-velmelix-main-darkgreen p-3");
            builder.AddAttribute(120, "style", "color: white;");
            builder.OpenElement(121, "h4");
            builder.AddAttribute(122, "class", "m-0");
            // Shows the number of orders, not of item lines.
            builder.AddContent(123, Orders.Count);
            builder.AddContent(124, " ");
            builder.AddContent(125, SharedResource["WC_CreateOrder_Items"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(126, " ");

        // Order details column
        builder.OpenElement(127, "div");
        // Right column: heading, grouped item cards, spacer and the totals bar.
        builder.AddAttribute(128, "class", "col-6 min-height-0 h-100 d-flex flex-column");
        builder.OpenElement(129, "div");
        builder.AddAttribute(130, "class", "p-2");
        builder.OpenElement(131, "h4");
        builder.AddAttribute(132, "class", "m-0");
        builder.AddContent(133, SharedResource["WC_CreateOrder_OrderDetailsList"].Value);
        builder.CloseElement();
        builder.CloseElement();
        // Renders only while a selection exists, listing one card per barcode group.
        if (SelectedOrderItems.Count > 0)
        {
            builder.OpenComponent<SfListView<IGrouping<string, GetOrderItemsResponse>>>(134);
            builder.AddComponentParameter(135, "DataSource", SelectedOrderItemsGrouped);
            builder.AddComponentParameter(136, "CssClass", "e-list-template ui-list");
            builder.AddComponentParameter(137, "EnableVirtualization", true);
            builder.AddComponentParameter(138, "ChildContent", new RenderFragment(listBuilder =>
            {
                listBuilder.OpenComponent<ListViewFieldSettings<IGrouping<string, GetOrderItemsResponse>>>(139);
                listBuilder.CloseComponent();
                listBuilder.OpenComponent<ListViewTemplates<IGrouping<string, GetOrderItemsResponse>>>(140);
                // The template receives one barcode group. Its header shows the key, and its body
                // shows one sub-card per line.
                listBuilder.AddComponentParameter(141, "Template", new RenderFragment<IGrouping<string, GetOrderItemsResponse>>(group => groupBuilder =>
                {
                    groupBuilder.OpenElement(142, "div");
                    groupBuilder.AddAttribute(143, "class", "e-list-wrapper e-list-multi-line");
                    groupBuilder.OpenElement(144, "div");
                    groupBuilder.AddAttribute(145, "class");
                    groupBuilder.OpenElement(146, "div");
                    groupBuilder.AddAttribute(147, "class", "card-header order-item-card-header bg-velmelix-bar");
                    groupBuilder.OpenElement(148, "div");
                    groupBuilder.AddAttribute(149, "class", "d-flex justify-content-between align-items-center");
                    groupBuilder.OpenElement(150, "h5");
                    groupBuilder.AddAttribute(151, "class", "my-2 text-nowrap");
                    groupBuilder.AddMarkupContent(152, "<i class=\"bi bi-upc\"></i>");
                    groupBuilder.OpenElement(153, "span");
                    groupBuilder.AddAttribute(154, "class", "text-wrap px-1");
                    groupBuilder.AddContent(155, group.Key);
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.AddMarkupContent(156, " ");

                    groupBuilder.OpenElement(157, "div");
                    groupBuilder.OpenElement(158, "h6");
                    groupBuilder.AddAttribute(159, "class", "text-end");
                    // A group produced by GroupBy always holds at least one line, so First never
                    // throws. The partner name and the two dates in the header come from that
                    // first line.
                    groupBuilder.AddContent(160, group.First().PartnerName);
                    groupBuilder.CloseElement();
                    groupBuilder.AddMarkupContent(161, " ");
                    groupBuilder.OpenElement(162, "h6");
                    groupBuilder.AddAttribute(163, "class", "text-end");
                    groupBuilder.OpenElement(164, "span");
                    groupBuilder.AddAttribute(165, "class", "mx-1 text-nowrap");
                    groupBuilder.AddMarkupContent(166, "<i class=\"bi bi-clock-history\"></i>");
                    groupBuilder.OpenElement(167, "span");
                    groupBuilder.AddAttribute(168, "class", "text-wrap px-1");
                    groupBuilder.AddContent(169, SharedResource["WC_CreateOrder_OrderDate"].Value);
                    groupBuilder.AddContent(170, ": ");
                    groupBuilder.AddContent(171, group.First().DateCreate.ToString("d"));
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.AddMarkupContent(172, " ");
                    groupBuilder.OpenElement(173, "span");
                    groupBuilder.AddAttribute(174, "class", "mx-1 text-nowrap");
                    groupBuilder.AddMarkupContent(175, "<i class=\"bi bi-calendar-fill\"></i>");
                    groupBuilder.OpenElement(176, "span");
                    groupBuilder.AddAttribute(177, "class", "text-wrap px-1");
                    groupBuilder.AddContent(178, SharedResource["WC_CreateOrder_DeliveryDate"].Value);
                    groupBuilder.AddContent(179, ": ");
                    groupBuilder.AddContent(180, group.First().DateCustomerDelivery.ToString("d"));
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.AddMarkupContent(181, " ");

                    groupBuilder.OpenElement(182, "div");
                    groupBuilder.AddAttribute(183, "class", "card-body order-item-card-body");
                    // Builds one card per item line of the group. Each card is a table row with an
                    // icon cell, a description cell, a quantity and weight cell, and a price cell.
                    foreach (GetOrderItemsResponse item in group)
                    {
                        groupBuilder.OpenElement(184, "div");
                        groupBuilder.AddAttribute(185, "class", "card");
                        groupBuilder.OpenElement(186, "div");
                        groupBuilder.AddAttribute(187, "class", "card-body");
                        groupBuilder.OpenElement(188, "table");
                        groupBuilder.AddAttribute(189, "class", "table");
                        groupBuilder.OpenElement(190, "tr");
                        groupBuilder.AddMarkupContent(191, "<td style=\"width: 40px;\"><i style=\"font-size: 28px;\" class=\"bi bi-bag-fill\"></i></td> ");

                        groupBuilder.OpenElement(192, "td");
                        groupBuilder.OpenElement(193, "p");
                        groupBuilder.AddAttribute(194, "class", "my-1");
                        groupBuilder.OpenElement(195, "span");
                        groupBuilder.AddAttribute(196, "class", "mx-1 text-nowrap");
                        groupBuilder.AddMarkupContent(197, "<i class=\"bi bi-upc\"></i>");
                        groupBuilder.OpenElement(198, "span");
                        groupBuilder.AddAttribute(199, "class", "text-wrap px-1");
                        groupBuilder.AddContent(200, item.OrderItemBarcode);
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(201, " ");
                        groupBuilder.OpenElement(202, "span");
                        groupBuilder.AddAttribute(203, "class", "mx-1 text-nowrap");
                        groupBuilder.AddMarkupContent(204, "<i class=\"bi bi-bar-chart-fill\"></i>");
                        groupBuilder.OpenElement(205, "span");
                        groupBuilder.AddAttribute(206, "class", "text-wrap px-1");
                        groupBuilder.AddContent(207, item.ProcessStatusDescription);
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(208, " ");
                        groupBuilder.OpenElement(209, "h5");
                        groupBuilder.AddAttribute(210, "class", "my-1");
                        groupBuilder.AddContent(211, item.ArticleName);
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(212, " ");
                        groupBuilder.OpenElement(213, "h6");
                        groupBuilder.AddAttribute(214, "class", "my-1");
                        groupBuilder.AddContent(215, item.QuantityUnitName);
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(216, " ");
                        groupBuilder.OpenElement(217, "p");
                        groupBuilder.AddAttribute(218, "class", "my-1");
                        groupBuilder.AddContent(219, SharedResource["WC_CreateOrder_OrderDate"].Value);
                        groupBuilder.AddContent(220, ": ");
                        groupBuilder.OpenElement(221, "span");
                        groupBuilder.AddAttribute(222, "class", "text-nowrap");
                        groupBuilder.AddContent(223, item.DateCreate.ToString("d"));
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(224, " ");

                        groupBuilder.OpenElement(225, "td");
                        groupBuilder.OpenElement(226, "div");
                        groupBuilder.AddAttribute(227, "class", "my-1");
                        groupBuilder.AddAttribute(228, "style", "text-align: right;");
                        groupBuilder.OpenElement(229, "span");
                        groupBuilder.AddContent(230, SharedResource["WC_CreateOrder_PackageWeight"].Value);
                        groupBuilder.AddContent(231, ":");
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(232, " ");
                        groupBuilder.OpenElement(233, "span");
                        groupBuilder.AddAttribute(234, "class", "text-nowrap");
                        // Shows the quantity and the unit factor side by side, not their product.
                        // "N0" rounds each to a whole number and uses the current culture's group
                        // separator; for example, 1234 shows as "1,234" under en-US.
                        groupBuilder.AddContent(235, item.Quantity.ToString("N0"));
                        groupBuilder.AddContent(236, " * ");
                        groupBuilder.AddContent(237, item.QuantityUnitFactor.ToString("N0"));
                        groupBuilder.AddContent(238, " Kg");
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(239, " ");
                        groupBuilder.OpenElement(240, "div");
                        groupBuilder.AddAttribute(241, "class", "my-1");
                        groupBuilder.AddAttribute(242, "style", "text-align: right;");
                        groupBuilder.OpenElement(243, "span");
                        groupBuilder.AddAttribute(244, "style", "width: 7rem; text-align: right;");
                        groupBuilder.AddContent(245, SharedResource["WC_CreateOrder_Quantity"].Value);
                        groupBuilder.AddContent(246, ":");
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(247, " ");
                        groupBuilder.OpenElement(248, "span");
                        groupBuilder.AddAttribute(249, "style", "font-size: 1.5rem;");
                        groupBuilder.AddAttribute(250, "class", "my-1 text-nowrap");
                        groupBuilder.AddContent(251, item.Quantity.ToString("N0"));
                        groupBuilder.AddContent(252, " ");
                        // QuantityUnitId is printed directly after the rounded quantity as its
                        // unit text.
                        groupBuilder.AddContent(253, item.QuantityUnitId);
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(254, " ");
                        groupBuilder.OpenElement(255, "div");
                        groupBuilder.AddAttribute(256, "class", "my-1");
                        groupBuilder.AddAttribute(257, "style", "text-align: right;");
                        groupBuilder.OpenElement(258, "span");
                        groupBuilder.AddAttribute(259, "style", "width: 7rem; text-align: right;");
                        groupBuilder.AddContent(260, SharedResource["WC_CreateOrder_Weight"].Value);
                        groupBuilder.AddContent(261, ":");
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(262, " ");
                        groupBuilder.OpenElement(263, "span");
                        groupBuilder.AddAttribute(264, "class", "text-nowrap");
                        // The weight shown is the line's own QuantityKg. It is not computed here
                        // from the two factors shown above it.
                        groupBuilder.AddContent(265, item.QuantityKg.ToString("N0"));
                        groupBuilder.AddContent(266, " Kg");
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(267, " ");

                        groupBuilder.OpenElement(268, "td");
                        groupBuilder.OpenElement(269, "div");
                        groupBuilder.AddAttribute(270, "class", "my-1");
                        groupBuilder.AddAttribute(271, "style", "text-align: right;");
                        groupBuilder.OpenElement(272, "span");
                        groupBuilder.AddAttribute(273, "style", "width: 7rem; text-align: right;");
                        groupBuilder.AddContent(274, SharedResource["WC_CreateOrder_UnitPrice"].Value);
                        groupBuilder.AddContent(275, ":");
                        groupBuilder.CloseElement();
                        groupBuilder.AddContent(276, " ");
                        groupBuilder.OpenElement(277, "span");
                        groupBuilder.AddAttribute(278, "class", "text-nowrap");
                        // Unit, net and gross prices all use the same "N0" whole-number format,
                        // with fixed text after each.
                        groupBuilder.AddContent(279, item.UnitPrice.ToString("N0"));
                        groupBuilder.AddContent(280, " Ft/ Kg");
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(281, " ");
                        groupBuilder.OpenElement(282, "div");
                        groupBuilder.AddAttribute(283, "class", "my-1");
                        groupBuilder.AddAttribute(284, "style", "text-align: right;");
                        groupBuilder.OpenElement(285, "span");
                        groupBuilder.AddAttribute(286, "style", "width: 7rem; text-align: right;");
                        groupBuilder.AddContent(287, SharedResource["WC_CreateOrder_NetPrice"].Value);
                        groupBuilder.AddContent(288, ":");
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(289, " ");
                        groupBuilder.OpenElement(290, "span");
                        groupBuilder.AddAttribute(291, "style", "font-size: 1.5rem");
                        groupBuilder.AddAttribute(292, "class", "my-1 text-nowrap font-weight-bold");
                        groupBuilder.AddContent(293, item.NettoValue.ToString("N0"));
                        groupBuilder.AddContent(294, " Ft");
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(295, " ");
                        groupBuilder.OpenElement(296, "div");
                        groupBuilder.AddAttribute(297, "class", "my-1");
                        groupBuilder.AddAttribute(298, "style", "text-align: right;");
                        groupBuilder.OpenElement(299, "span");
                        groupBuilder.AddAttribute(300, "style", "width: 7rem; text-align: right;");
                        groupBuilder.AddContent(301, SharedResource["WC_CreateOrder_GrossPrice"].Value);
                        groupBuilder.AddContent(302, ":");
                        groupBuilder.CloseElement();
                        groupBuilder.AddMarkupContent(303, " ");
                        groupBuilder.OpenElement(304, "span");
                        groupBuilder.AddAttribute(305, "class", "text-nowrap");
                        groupBuilder.AddContent(306, item.BruttoValue.ToString("N0"));
                        groupBuilder.AddContent(307, " Ft");
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                        groupBuilder.CloseElement();
                    }
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                    groupBuilder.CloseElement();
                }));
                listBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.AddMarkupContent(308, "<div class=\"flex-grow-1\"></div>");
        // Totals bar for the current selection, shown only while at least one line is selected.
        if (SelectedOrderItems.Count > 0)
        {
            builder.OpenElement(309, "div");
            builder.AddAttribute(310, "class", "orders-count-items-bar bg-velmelix-main-darkgreen p-3 gap-3 d-flex justify-content-between align-items-center");
            builder.AddAttribute(311, "style", "color: white;");
            builder.OpenElement(312, "div");
            builder.OpenElement(313, "h4");
            // Counts the selected item lines, not orders. For example, two checked orders with
            // three and two lines show 5.
            builder.AddContent(314, SelectedOrderItems.Count);
            builder.AddContent(315, " ");
            builder.AddContent(316, SharedResource["WC_CreateOrder_Items"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(317, " ");
            builder.OpenElement(318, "h4");
            builder.AddContent(319, SharedResource["WC_CreateOrder_SumWeight"].Value);
            builder.AddContent(320, ": ");
            // Sums the per-item weights of the current selection. The "#,0" format groups the
            // thousands and shows at least one digit, so a total of 5 kg prints as "5".
            builder.AddContent(321, SelectedOrderItems.Sum(oi => oi.QuantityKg).ToString("#,0"));
            builder.AddMarkupContent(322, "&nbsp;kg ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(323, " ");
            builder.OpenElement(324, "div");
            builder.OpenElement(325, "h4");
            builder.AddContent(326, SharedResource["WC_CreateOrder_NetPrice"].Value);
            builder.AddContent(327, ": ");
            // Net and gross totals sum the selected lines and are formatted through
            // ToStringFormatHelper with the fixed culture name "hu-HU". The per-line figures above
            // use the current culture instead.
            builder.AddContent(328, ToStringFormatHelper.ToCurrencyFormat(SelectedOrderItems.Sum(oi => oi.NettoValue), "hu-HU"));
            builder.CloseElement();
            builder.AddMarkupContent(329, " ");
            builder.OpenElement(330, "h4");
            builder.AddContent(331, SharedResource["WC_CreateOrder_GrossPrice"].Value);
            builder.AddContent(332, ": ");
            builder.AddContent(333, ToStringFormatHelper.ToCurrencyFormat(SelectedOrderItems.Sum(oi => oi.BruttoValue), "hu-HU"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(334, " ");

        // The spinner's Visible parameter follows LoadingSpinnerVisible on each render. Its label
        // text comes from the localized resources.
        builder.OpenComponent<SfSpinner>(335);
        builder.AddComponentParameter(336, "Size", "40");
        builder.AddComponentParameter(337, "Label", SharedResource["WC_Loading"].Value);
        builder.AddComponentParameter(338, "Type", SpinnerType.Material);
        builder.AddComponentParameter(339, "Visible", LoadingSpinnerVisible);
        builder.CloseComponent();
        // Closes the root div opened at the start of this method. The filter panel below is a
        // sibling of it, not a child.
        builder.CloseElement();
        builder.AddMarkupContent(340, " ");

        // Filter panel
        builder.OpenElement(341, "div");
        // Filter panel: a toggle button plus a panel whose classes follow IsExpanded.
        builder.OpenElement(342, "div");
        builder.AddAttribute(343, "class", "filter-panel-container");
        builder.OpenElement(344, "button");
        builder.AddAttribute(345, "class", "e-btn filter-btn velmelix-button-withtext");
        // Runs ToggleFilterPanel, which only flips IsExpanded.
        builder.AddAttribute(346, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleFilterPanel));
        builder.OpenElement(347, "div");
        builder.AddAttribute(348, "class", "d-flex flex-row align-items-center");
        builder.OpenElement(349, "span");
        builder.AddAttribute(350, "class", "flex-grow-1");
        builder.AddContent(351, SharedResource["WC_Filters"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(352, " ");
        builder.OpenElement(353, "i");
        builder.AddAttribute(354, "class", "bi " + FilterPanelChevronClass);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(355, " ");

        builder.OpenElement(356, "div");
        // The extra class is added only while expanded. How the panel then looks is left to the
        // stylesheet.
        builder.AddAttribute(357, "class", "filter-panel " + FilterPanelExpandedClass);
        builder.OpenElement(358, "div");
        builder.AddAttribute(359, "class", "filter-content");
        builder.OpenElement(360, "div");
        builder.AddAttribute(361, "class", "filter-groups");

        builder.OpenElement(362, "div");
        builder.AddAttribute(363, "class", "filter-item-group flex-grow-0");
        builder.OpenElement(364, "div");
        builder.AddAttribute(365, "class", "filter-item");
        builder.OpenElement(366, "label");
        builder.AddAttribute(367, "class", "e-form-label filter-item-header");
        builder.AddContent(368, SharedResource["WC_CreateOrder_OrderDate"].Value);
        builder.AddContent(369, ":");
        builder.CloseElement();
        builder.AddMarkupContent(370, " ");
        builder.OpenElement(371, "div");
        builder.AddAttribute(372, "class", "filter-item-body");
        builder.AddMarkupContent(373, "<i class=\"bi bi-clock-history\"></i> ");
        // Each date picker binds both ways. Value shows the model property, ValueChanged writes
        // the picked or cleared date back, and ValueExpression points at the same property.
        // Changing a date only updates filterOrderModel; orders reload only when the search button
        // is pressed.
        builder.OpenComponent<SfDatePicker<DateTime?>>(374);
        builder.AddComponentParameter(375, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(376, "Width", "12em");
        builder.AddComponentParameter(377, "Placeholder", SharedResource["WC_Date_From"].Value);
        builder.AddComponentParameter(378, "ShowClearButton", true);
        builder.AddComponentParameter(379, "Value", filterOrderModel.DateCreateFrom);
        builder.AddComponentParameter(380, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { filterOrderModel.DateCreateFrom = value; }));
        builder.AddComponentParameter(381, "ValueExpression", (Expression<Func<DateTime?>>)(() => filterOrderModel.DateCreateFrom));
        builder.CloseComponent();
        builder.AddMarkupContent(382, " <span>-</span> ");
        // The creation To date is widened to the end of its day when GetOrders builds the request,
        // so the picker itself stores just the day.
        builder.OpenComponent<SfDatePicker<DateTime?>>(383);
        builder.AddComponentParameter(384, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(385, "Width", "12em");
        builder.AddComponentParameter(386, "Placeholder", SharedResource["WC_Date_To"].Value);
        builder.AddComponentParameter(387, "ShowClearButton", true);
        builder.AddComponentParameter(388, "Value", filterOrderModel.DateCreateTo);
        builder.AddComponentParameter(389, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { filterOrderModel.DateCreateTo = value; }));
        builder.AddComponentParameter(390, "ValueExpression", (Expression<Func<DateTime?>>)(() => filterOrderModel.DateCreateTo));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(391, " ");

        builder.OpenElement(392, "div");
        builder.AddAttribute(393, "class", "filter-item mt-3");
        builder.OpenElement(394, "label");
        builder.AddAttribute(395, "class", "e-form-label filter-item-header");
        builder.AddContent(396, SharedResource["WC_CreateOrder_DeliveryDate"].Value);
        builder.AddContent(397, ":");
        builder.CloseElement();
        builder.AddMarkupContent(398, " ");
        builder.OpenElement(399, "div");
        builder.AddAttribute(400, "class", "filter-item-body");
        builder.AddMarkupContent(401, "<i class=\"bi bi-calendar-fill\"></i> ");
        builder.OpenComponent<SfDatePicker<DateTime?>>(402);
        builder.AddComponentParameter(403, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(404, "Width", "12em");
        builder.AddComponentParameter(405, "Placeholder", SharedResource["WC_Date_From"].Value);
        builder.AddComponentParameter(406, "ShowClearButton", true);
        builder.AddComponentParameter(407, "Value", filterOrderModel.DateCustomerDeliveryFrom);
        builder.AddComponentParameter(408, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { filterOrderModel.DateCustomerDeliveryFrom = value; }));
        builder.AddComponentParameter(409, "ValueExpression", (Expression<Func<DateTime?>>)(() => filterOrderModel.DateCustomerDeliveryFrom));
        builder.CloseComponent();
        builder.AddMarkupContent(410, " <span>-</span> ");
        // The delivery To date is widened to the end of its day in the same way as the creation To
        // date.
        builder.OpenComponent<SfDatePicker<DateTime?>>(411);
        builder.AddComponentParameter(412, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(413, "Width", "12em");
        builder.AddComponentParameter(414, "Placeholder", SharedResource["WC_Date_To"].Value);
        builder.AddComponentParameter(415, "ShowClearButton", true);
        builder.AddComponentParameter(416, "Value", filterOrderModel.DateCustomerDeliveryTo);
        builder.AddComponentParameter(417, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => { filterOrderModel.DateCustomerDeliveryTo = value; }));
        builder.AddComponentParameter(418, "ValueExpression", (Expression<Func<DateTime?>>)(() => filterOrderModel.DateCustomerDeliveryTo));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(419, " ");

        builder.OpenElement(420, "div");
        builder.AddAttribute(421, "class", "filter-item-group");
        builder.OpenElement(422, "div");
        builder.AddAttribute(423, "class", "filter-item");
        builder.OpenElement(424, "label");
        builder.AddAttribute(425, "class", "e-form-label filter-item-header");
        builder.AddContent(426, SharedResource["WC_CreateOrder_Status"].Value);
        builder.AddContent(427, ":");
        builder.CloseElement();
        builder.AddMarkupContent(428, " ");
        builder.OpenElement(429, "div");
        builder.AddAttribute(430, "class", "filter-item-body");
        builder.AddMarkupContent(431, "<i class=\"bi bi-bar-chart-fill\"></i> ");
        // The text boxes follow the same binding pattern as the date pickers. Typed text is stored
        // as is, and blank values are turned into absent filters only when the request is built.
        builder.OpenComponent<SfTextBox>(432);
        builder.AddComponentParameter(433, "ShowClearButton", true);
        builder.AddComponentParameter(434, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(435, "Width", "auto");
        builder.AddComponentParameter(436, "Value", filterOrderModel.ProcessStatusDescription);
        builder.AddComponentParameter(437, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { filterOrderModel.ProcessStatusDescription = value; }));
        builder.AddComponentParameter(438, "ValueExpression", (Expression<Func<string>>)(() => filterOrderModel.ProcessStatusDescription));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(439, " ");

        builder.OpenElement(440, "div");
        builder.AddAttribute(441, "class", "filter-item mt-3");
        builder.OpenElement(442, "label");
        builder.AddAttribute(443, "class", "e-form-label filter-item-header");
        builder.AddContent(444, SharedResource["WC_CreateOrder_DeliveryAddress"].Value);
        builder.AddContent(445, ":");
        builder.CloseElement();
        builder.AddMarkupContent(446, " ");
        builder.OpenElement(447, "div");
        builder.AddAttribute(448, "class", "filter-item-body");
        builder.AddMarkupContent(449, "<i class=\"bi bi-truck\"></i> ");
        builder.OpenComponent<SfTextBox>(450);
        builder.AddComponentParameter(451, "ShowClearButton", true);
        builder.AddComponentParameter(452, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(453, "Width", "auto");
        builder.AddComponentParameter(454, "Value", filterOrderModel.PartnerDeliveryAddress);
        builder.AddComponentParameter(455, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { filterOrderModel.PartnerDeliveryAddress = value; }));
        builder.AddComponentParameter(456, "ValueExpression", (Expression<Func<string>>)(() => filterOrderModel.PartnerDeliveryAddress));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(457, " ");

        builder.OpenElement(458, "div");
        builder.AddAttribute(459, "class", "filter-item-group");
        builder.OpenElement(460, "div");
        builder.AddAttribute(461, "class", "filter-item");
        builder.OpenElement(462, "label");
        builder.AddAttribute(463, "class", "e-form-label filter-item-header");
        builder.AddContent(464, SharedResource["WC_CreateOrder_ArticleName"].Value);
        builder.AddContent(465, ":");
        builder.CloseElement();
        builder.AddMarkupContent(466, " ");
        builder.OpenElement(467, "div");
        builder.AddAttribute(468, "class", "filter-item-body");
        builder.AddMarkupContent(469, "<span class=\"e-icons e-volume\"></span> ");
        builder.OpenComponent<SfTextBox>(470);
        builder.AddComponentParameter(471, "ShowClearButton", true);
        builder.AddComponentParameter(472, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(473, "Width", "auto");
        builder.AddComponentParameter(474, "Value", filterOrderModel.ArticleName);
        builder.AddComponentParameter(475, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { filterOrderModel.ArticleName = value; }));
        builder.AddComponentParameter(476, "ValueExpression", (Expression<Func<string>>)(() => filterOrderModel.ArticleName));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(477, " ");

        builder.OpenElement(478, "div");
        builder.AddAttribute(479, "class", "filter-item mt-3");
        builder.OpenElement(480, "label");
        builder.AddAttribute(481, "class", "e-form-label filter-item-header");
        builder.AddContent(482, SharedResource["WC_Barcode"].Value);
        builder.AddContent(483, ":");
        builder.CloseElement();
        builder.AddMarkupContent(484, " ");
        builder.OpenElement(485, "div");
        builder.AddAttribute(486, "class", "filter-item-body");
        builder.AddMarkupContent(487, "<i class=\"bi bi-upc\"></i> ");
        builder.OpenComponent<SfTextBox>(488);
        builder.AddComponentParameter(489, "ShowClearButton", true);
        builder.AddComponentParameter(490, "CssClass", "e-static-clear flex-grow-1");
        builder.AddComponentParameter(491, "Width", "auto");
        builder.AddComponentParameter(492, "Value", filterOrderModel.OrderBarcode);
        builder.AddComponentParameter(493, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { filterOrderModel.OrderBarcode = value; }));
        builder.AddComponentParameter(494, "ValueExpression", (Expression<Func<string>>)(() => filterOrderModel.OrderBarcode));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(495, " ");

        builder.OpenElement(496, "div");
        builder.AddAttribute(497, "class", "align-self-center");
        builder.OpenElement(498, "button");
        builder.AddAttribute(499, "style", "border-radius: 1rem");
        builder.AddAttribute(500, "class", "e-btn velmelix-button-withicon p-3");
        // Runs ApplyFilters. It reloads with the current filter values and, like every load,
        // clears the current selection.
        builder.AddAttribute(501, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyFilters));
        builder.AddMarkupContent(502, "<i class=\"bi bi-search fs-2\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(503, "\n\n");
        // Makes the list view items keep the inherited text color, cursor and font, with a
        // transparent background on hover and focus, so the cards show no list highlight. The
        // table rule keeps the inherited color inside the item tables. The block is emitted again
        // on every render.
        builder.AddMarkupContent(504, "<style>\n" +
            "    .e-listview .e-list-item {\n" +
            "        color: inherit;\n" +
            "        cursor: inherit;\n" +
            "    }\n\n" +
            "    .e-list-item .e-active {\n" +
            "    }\n\n" +
            "    .e-listview .e-list-item.e-focused {\n" +
            "        color: inherit;\n" +
            "        background-color: transparent;\n" +
            "    }\n\n" +
            "    .e-listview .e-list-item.e-hover {\n" +
            "        color: inherit;\n" +
            "        background-color: transparent;\n" +
            "        border-color: transparent;\n" +
            "    }\n\n" +
            "    .e-listview .e-icons:not(.e-primary .e-btn-icon,.e-check) {\n" +
            "        color: inherit;\n" +
            "    }\n\n" +
            "    .e-listview {\n" +
            "        font-size: inherit;\n" +
            "        font-family: inherit;\n" +
            "    }\n\n" +
            "    .table {\n" +
            "        color: inherit;\n" +
            "    }\n" +
            "</style>");
    }
}
