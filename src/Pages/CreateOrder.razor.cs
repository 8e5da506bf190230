/*
 * Code-behind for a page where a user builds an order for the partner whose id and name are stored
 * in local storage. It loads that partner's addresses, article groups and per-article quantity
 * units, works out the allowed delivery modes, fills a basket of order items and sends it to the
 * order API. The form is built only once the injected partner-selection notification reports
 * Selected: either at init, or later through its OnStateChanged event, which the page subscribes
 * to on init and drops in Dispose. An OrderId query value copies an existing order's lines into
 * the basket after the form is built, because the copies are priced against the loaded quantity
 * units. Articles are added through a quantity-unit modal that keeps units and kilograms in step
 * and computes netto, brutto and VAT before the line joins the basket.
 */
using Ardalis.GuardClauses;
using Ardalis.Result;
using Ardalis.SmartEnum;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Primitives;
using Microsoft.JSInterop;
using SolsaLio.Model.Article;
using SolsaLio.Model.Delivery;
using SolsaLio.Model.Order;
using SolsaLio.Model.Partner;
using SolsaLio.Model.User;
using SolsaLio.WebApp.BlazorUserInterface.ApiServices;
using SolsaLio.WebApp.BlazorUserInterface.Components.Shared;
using SolsaLio.WebApp.BlazorUserInterface.Features.Orders.CreateOrder;
using SolsaLio.WebApp.BlazorUserInterface.Helpers;
using SolsaLio.WebApp.BlazorUserInterface.Localization;
using SolsaLio.WebApp.BlazorUserInterface.Notifications;
using SolsaLio.WebApp.BlazorUserInterface.Services;
using static SolsaLio.WebApp.BlazorUserInterface.Notifications.PartnerChangedStateNotification;
using Syncfusion.Blazor.DataForm;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Text.Json;

namespace SolsaLio.WebApp.BlazorUserInterface.Pages;

[Authorize]
[Route("/CreateOrder")]
public partial class CreateOrder : ComponentBase, IDisposable
{
	/// <summary>
	/// Bound to the order form; its OrderItems list is the basket that is submitted, and
	/// InitCreateOrderForm replaces the whole object.
	/// </summary>
	private CreateOrderViewModel OrderViewModel = new();

	/// <summary>
	/// Input model of the quantity-unit modal, replaced by a fresh instance after each successful
	/// add so the next article starts empty.
	/// </summary>
	private OrderItemViewModel OrderItemViewModel = new();

	private GetPartnerByIdResponse Partner = new();

	private List<GetLogisticProviderPartnersResponse> LogisticPartners = new();

	/// <summary>
	/// One group per article id, each holding that article's article-group rows.
	/// </summary>
	private List<IGrouping<string, GetArticleArticleGroupsResponse>> ArticleArticleGroups = new();

	/// <summary>
	/// Every quantity unit of every article for the partner, with price, VAT percent and kilogram
	/// factor; the source for both basket pricing and copied orders.
	/// </summary>
	private List<GetPartnerArticleQuantityUnitsResponse> PartnerArticleQuantityUnits = new();

	/// <summary>
	/// Null until a unit is picked in the modal; the add and blur handlers do nothing useful while
	/// it is null.
	/// </summary>
	private GetPartnerArticleQuantityUnitsResponse SelectedQuantityUnit;
	private List<DeliveryMode> DeliveryModes = new();

	private string SelectedArticleId = string.Empty;

	private string SelectedArticleName = string.Empty;

	/// <summary>
	/// The subset of PartnerArticleQuantityUnits for the article whose modal is open.
	/// </summary>
	private List<GetPartnerArticleQuantityUnitsResponse> SelectedArticleQuantityUnits = new();

	/// <summary>
	/// True only while ExternalDelivery is the chosen delivery mode.
	/// </summary>
	private bool IsLogisticPartnerNeeded = false;

	private bool IsQuantityUnitModalVisible = false;

	private Toast _toast;

	private SfNumericTextBox<decimal> txtQuantity;

	[Inject]
	private ILocalStorageService LocalStorageService { get; set; }

	[Inject]
	private IPartnerApiService PartnerApiService { get; set; }

	[Inject]
	private IOrderApiService OrderApiService { get; set; }

	[Inject]
	private IArticleApiService ArticleApiService { get; set; }

	[Inject]
	private IJSRuntime JsRuntime { get; set; }

	[Inject]
	private UserTokenDataService UserTokenDataService { get; set; }

	[Inject]
	private PartnerChangedStateNotification PartnerChangedNotification { get; set; }

	[Inject]
	private SfDialogService DialogService { get; set; }

	[Inject]
	private IStringLocalizer<SharedResource> SharedResource { get; set; }

	[Inject]
	NavigationManager NavigationManager { get; set; }

	private bool LoadingSpinnerVisible { get; set; } = false;
	/// <summary>
	/// Set from the OrderId query value; zero means no order is copied.
	/// </summary>
	public int OrderIdToCopy { get; set; }

	protected override async Task OnInitializedAsync()
	{
		// Subscribing before the state check means a selection that finishes later still reaches
		// the page through the handler.
		PartnerChangedNotification.OnStateChanged += PartnerChangedNotification_OnStateChanged;
		if (PartnerChangedNotification.State == PartnerChangedStateNotification.SelectionState.Selected)
		{
			await InitCreateOrderForm();
			// The copy runs only on this init path, after the form is built, because it needs the
			// partner id and quantity units loaded there.
			await RestoreCopy();
		}
		else if (PartnerChangedNotification.State == PartnerChangedStateNotification.SelectionState.Loading)
		{
			// While the partner is loading, the page only shows the spinner and waits for the
			// Selected event to build the form.
			LoadingSpinnerVisible = true;
		}
	}

	/// <summary>
	/// A page that was left stops listening, so it no longer rebuilds the form on a partner change.
	/// </summary>
	public void Dispose()
	{
		PartnerChangedNotification.OnStateChanged -= PartnerChangedNotification_OnStateChanged;
	}

	/// <summary>
	/// The event does not come through the renderer, so the page renders itself afterwards.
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
				await InitCreateOrderForm();
				LoadingSpinnerVisible = false;
				break;
			default:
				break;
		}

		// InvokeAsync moves the render onto the renderer's context, which the event may not be
		// running on.
		await InvokeAsync(StateHasChanged);
	}

	/// <summary>
	/// Rebuilds the order model and all lookup lists from the API, so any basket in progress is
	/// discarded whenever the partner changes.
	/// </summary>
	private async Task InitCreateOrderForm()
	{
		var selectedPartnerId = await LocalStorageService.GetItemAsStringAsync("SelectedPartnerId");
		var selectedPartnerName = await LocalStorageService.GetItemAsStringAsync("SelectedPartnerName");

		// Both guards throw when the keys are missing or blank in local storage, so no API call is
		// made without a partner.
		Guard.Against.NullOrWhiteSpace(selectedPartnerId);
		Guard.Against.NullOrWhiteSpace(selectedPartnerName);

		// The spinner is rendered before the loads start, because they may take several round
		// trips.
		LoadingSpinnerVisible = true;
		await InvokeAsync(StateHasChanged);

		OrderViewModel = new()
		{
			PartnerId = selectedPartnerId,
			PartnerName = selectedPartnerName,
			DeliveryDate = DateTime.Now
		};

		// Each failed load below throws instead of showing partial data; the partner must also
		// have at least one address, since the first one becomes the default delivery address.
		var partnerResult = await PartnerApiService.GetPartnerById(selectedPartnerId);
		if (!partnerResult.IsSuccess || partnerResult.Value is null)
		{
			throw new InvalidOperationException("Partner is not available.");
		}

		Partner = partnerResult.Value;

		if (Partner.Addresses.Count == 0)
		{
			throw new InvalidOperationException("Partner addresses are not available.");
		}

		// Setting initial value
		OrderViewModel.DeliveryAddressId = Partner.Addresses[0].Id;
		OrderViewModel.DeliveryModeId = DeliveryMode.SelfDelivery.Value;


		var logisticPartnersResult = await PartnerApiService.GetLogisticProviderPartners();
		if (logisticPartnersResult.IsSuccess && logisticPartnersResult.Value.Count > 0)
		{
			LogisticPartners = logisticPartnersResult.Value;
			// The first logistic partner is preselected, so switching to external delivery always
			// starts with a valid choice.
			OrderViewModel.LogisticPartnerId = LogisticPartners[0].Id;
		}

		// Grouping and keeping the keys gives each article id once, even when the partner has
		// several entries for the same article.
		var articleIds = Partner.Articles
			.GroupBy(a => a.ArticleId)
			.Select(a => a.Key)
			.ToList();

		var articleArticleGroupsResult = await ArticleApiService.GetArticleArticleGroupsByIds(articleIds);
		if (!articleArticleGroupsResult.IsSuccess)
		{
			throw new InvalidOperationException("Article groups are not available.");
		}

		ArticleArticleGroups = articleArticleGroupsResult.Value
			.GroupBy(a => a.ArticleId)
			.ToList();

		var partnerArticleQuantityUnitsResult = await PartnerApiService.GetPartnerArticleQuantityUnits(selectedPartnerId);
		if (!partnerArticleQuantityUnitsResult.IsSuccess)
		{
			throw new InvalidOperationException("Partner article quantity units are not available.");
		}

		PartnerArticleQuantityUnits = partnerArticleQuantityUnitsResult.Value.ToList();

		// External delivery is offered only when the user holds that role and at least one
		// logistic partner was loaded; DeliveryModeChangedHandler relies on this when it reads
		// LogisticPartners[0].
		var userHasClearanceToLogistic = await UserTokenDataService.IsInRole(UserRightType.ExternalDelivery);

		// Cleared first so that rebuilding for another partner does not duplicate the list.
		DeliveryModes.Clear();
		foreach (var dm in DeliveryMode.List)
		{
			if (dm == DeliveryMode.ExternalDelivery && (!userHasClearanceToLogistic || LogisticPartners.Count == 0))
			{
				continue;
			}

			DeliveryModes.Add(dm);
		}

		OrderViewModel.DeliveryModeId = DeliveryMode.InternalDelivery;

		LoadingSpinnerVisible = false;
		await InvokeAsync(StateHasChanged);
	}

	private async Task RestoreCopy()
	{
		// The query string is parsed from the current absolute URI, so the copy is driven by a
		// link such as /CreateOrder?OrderId=42.
		if(QueryHelpers
			.ParseQuery(NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Query)
			.TryGetValue("OrderId", out StringValues orderIdAsParam))
		{
			OrderIdToCopy = Convert.ToInt32(orderIdAsParam);
		}

		if (OrderIdToCopy == 0)
		{
			return;
		}

		// The lookup is scoped to the selected partner's id.
		var getOrderItemsResult = await OrderApiService.GetOrderItems(new()
		{
			OrderId = OrderIdToCopy,
			PartnerId = OrderViewModel.PartnerId
		});

		if (!getOrderItemsResult.IsSuccess)
		{
			throw new InvalidOperationException("Something went wrong fetching order items.");
		}

		var orderItems = getOrderItemsResult.Value;

		// Order-level fields such as address, delivery mode, comments and expected date come from
		// the first line; First throws if the order has no lines.
		var firstOrderItem = orderItems.First();
		OrderViewModel.PartnerId = firstOrderItem.PartnerId;
		OrderViewModel.PartnerName = firstOrderItem.PartnerName;

		OrderViewModel.DeliveryAddressId = firstOrderItem.DeliveryAddressId;

		OrderViewModel.DeliveryModeId = firstOrderItem.DeliveryModeId;
		OrderViewModel.Comments = firstOrderItem.OrderComments;
		// A missing expected delivery date falls back to the current time.
		OrderViewModel.DeliveryDate = firstOrderItem.DateExpecetedDelivery ?? DateTime.Now;

		foreach (var orderItem in orderItems)
		{
			// Each copied line is matched to the first loaded unit with the same QuantityUnitId,
			// and lines with no match are left out of the basket.
			var qu = PartnerArticleQuantityUnits
				 .FirstOrDefault(q => q.QuantityUnitId == orderItem.QuantityUnitId);

			if (qu is not null)
			{
				var oi = new OrderItemViewModel
				{
					Comments = orderItem.Comments,
					DeliveryInformation = orderItem.DeliveryInfo,
					ArticleId = orderItem.ArticleId,
					Quantity = orderItem.Quantity,
					QuantityUnitId = orderItem.QuantityUnitId,
					QuantityKg = orderItem.QuantityKg,
					UnitPrice = qu.Price
				};

				// Values are recomputed from today's unit price rather than copied: for example,
				// 50 kg at price 2 gives netto 100, and a VAT percent of 20 gives brutto 120 and
				// VAT 20.
				oi.NettoValue = oi.QuantityKg * oi.UnitPrice;
				oi.BruttoValue = oi.NettoValue * (100 + qu.ArticleVatPercent) / 100;
				oi.VatValue = oi.BruttoValue - oi.NettoValue;

				OrderViewModel.OrderItems.Add(oi);
			}
		}
	}

	/// <summary>
	/// Keeps LogisticPartnerId in line with the chosen mode: it is set to the first logistic
	/// partner for external delivery and cleared for any other mode.
	/// </summary>
	public void DeliveryModeChangedHandler(ChangeEventArgs<int, DeliveryMode> args)
    {
		if(args.ItemData == DeliveryMode.ExternalDelivery)
        {
			OrderViewModel.LogisticPartnerId = LogisticPartners[0].Id;
			IsLogisticPartnerNeeded = true;
			return;
        }
		OrderViewModel.LogisticPartnerId = null;
		IsLogisticPartnerNeeded = false;
    }

	private void OrderFormUpdate(FormUpdateEventArgs args)
	{ }

	/// <summary>
	/// The validation result is only logged; the request is built from the edited model, and its
	/// lines come from the basket.
	/// </summary>
	private async Task HandleOrderFormSubmit(EditContext editContext)
	{
		var isValid = editContext.Validate();
		Console.WriteLine($"The form is valid: {isValid} {JsonSerializer.Serialize(editContext.Model)}");

		var model = editContext.Model as CreateOrderViewModel;

		var createOrderRequest = new CreateOrderRequest()
		{
			PartnerId = model!.PartnerId,
			DeliveryAddressId = model.DeliveryAddressId,
			LogisticPartnerId = model.LogisticPartnerId,
			DeliveryModeId = model.DeliveryModeId,
			DeliveryDate = model.DeliveryDate,
			Comments = model.Comments,
			OrderItems = OrderViewModel.OrderItems.Select(oi => new Model.Order.OrderItem
			{
				Comments = oi.Comments,
				ArticleId = oi.ArticleId,
				Quantity = oi.Quantity,
				BruttoValue = oi.BruttoValue,
				DeliveryInfo = oi.DeliveryInformation,
				NettoValue = oi.NettoValue,
				QuantityKg = oi.QuantityKg,
				UnitPrice = oi.UnitPrice,
				QuantityUnitId = oi.QuantityUnitId,
				VatValue = oi.VatValue,
			}).ToList()
		};

		// An empty basket is rejected with a toast before anything is sent.
		if (OrderViewModel.OrderItems.Count == 0)
		{
			await _toast.ShowError(SharedResource["WC_CreateOrder_EmptyBasket"]);
			return;
		}

		var createOrderResult = await OrderApiService.CreateOrder(createOrderRequest);

		// On success, comments, the date and the basket are reset, while the partner, address and
		// delivery mode are kept for the next order.
		if (createOrderResult.IsSuccess)
		{
			OrderViewModel.Comments = string.Empty;
			OrderViewModel.DeliveryDate = DateTime.Now;
			OrderViewModel.OrderItems.Clear();

			await _toast.ShowSuccess(SharedResource["WC_CreateOrder_OrderCreated"]);
		}
		else
		{
			// A refused order keeps the whole form, and the back end's errors are shown.
			await _toast.ShowError(string.Join(" ", createOrderResult.Errors));
		}
	}

	/// <summary>
	/// Opens the quantity-unit modal for one article, showing only that article's units.
	/// </summary>
	private void HandleArticleClick(string articleId, string articleName)
	{
		SelectedArticleId = articleId;
		SelectedArticleName = articleName;

		SelectedArticleQuantityUnits = PartnerArticleQuantityUnits
			.Where(a => a.ArticleId == articleId)
			.ToList();

		IsQuantityUnitModalVisible = true;
		// The previous unit choice is cleared, so adding to the basket requires a new pick for
		// this article.
		SelectedQuantityUnit = null;
	}

	/// <summary>
	/// First throws if the id is not among the open article's units.
	/// </summary>
	private async Task HandleArticleQuantityUnitClick(string quantityUnitId)
	{
		SelectedQuantityUnit = SelectedArticleQuantityUnits
			.First(q => q.QuantityUnitId == quantityUnitId);

		// The dialog content is scrolled down and the quantity box is focused, so the amount can
		// be typed right after picking a unit.
		await JsRuntime.InvokeVoidAsync("scrollToBottomSfDialog", "dialog-content");
		await txtQuantity.FocusAsync();
	}

	private void ArticleQuantityFormUpdate(FormUpdateEventArgs args)
	{ }

	/// <summary>
	/// Adds the modal's input to the basket, or merges it into an existing line with the same
	/// article and unit.
	/// </summary>
	private async Task HandleAddToBasketClick(EditContext editContext)
	{
		var isValid = editContext.Validate();
		Console.WriteLine($"The form is valid: {isValid} {JsonSerializer.Serialize(editContext.Model)}");

		var formOrderItem = editContext.Model as OrderItemViewModel;
		Guard.Against.Null(formOrderItem);

		if (SelectedQuantityUnit is null)
		{
			await _toast.ShowError(SharedResource["WC_CreateOrder_NoQuantityUnitSelected"]);
			return;
		}

		Guard.Against.Null(SelectedQuantityUnit);

		// A quantity of zero is refused; blank or other invalid values are not otherwise blocked
		// here.
		if (formOrderItem.Quantity == 0)
		{
			await _toast.ShowError(SharedResource["WC_CreateOrder_QuantityZero"]);
			return;
		}

		// Article and unit together identify a basket line, so the same article in two units gives
		// two lines.
		var orderItem = OrderViewModel.OrderItems
			.FirstOrDefault(oi => oi.ArticleId == SelectedArticleId && oi.QuantityUnitId == SelectedQuantityUnit.QuantityUnitId);

		if (orderItem is null)
		{
			orderItem = new OrderItemViewModel();
			OrderViewModel.OrderItems.Add(orderItem);
		}
		else
		{
			// Merging into an existing line needs the user's confirmation; cancelling leaves both
			// the basket and the modal unchanged.
			var isConfirmed = await DialogService.ConfirmAsync(SharedResource["WC_CreateOrder_ExistingItemAlert"], SharedResource["WC_CreateOrder_ExistingItemHeaderAlert"]);

			if (!isConfirmed)
			{
				return;
			}
		}

		// For a new line the old quantity is 0, so this is just the entered amount; for a merge
		// the amounts add up, while delivery information and comments are replaced.
		orderItem.Quantity = formOrderItem.Quantity + orderItem.Quantity;
		orderItem.DeliveryInformation = formOrderItem.DeliveryInformation;
		orderItem.Comments = formOrderItem.Comments;

		orderItem.QuantityUnitId = SelectedQuantityUnit.QuantityUnitId;
		orderItem.ArticleId = SelectedQuantityUnit.ArticleId;

		orderItem.UnitPrice = SelectedQuantityUnit.Price;
		// Kilograms follow from units times the unit's factor, and the price applies per kilogram:
		// 3 units with factor 25 gives 75 kg, at price 2 that is netto 150, with 20 percent VAT
		// brutto 180 and VAT 30.
		orderItem.QuantityKg = orderItem.Quantity * SelectedQuantityUnit.QuantityUnitFactor;

		orderItem.NettoValue = orderItem.QuantityKg * SelectedQuantityUnit.Price;
		orderItem.BruttoValue = orderItem.NettoValue * (100 + SelectedQuantityUnit.ArticleVatPercent) / 100;

		orderItem.VatValue = orderItem.BruttoValue - orderItem.NettoValue;

		// The modal input is replaced by a new model and the modal is closed only after a
		// successful add.
		OrderItemViewModel = new();
		IsQuantityUnitModalVisible = false;

		await _toast.ShowSuccess(SharedResource["WC_CreateOrder_ItemAddedToBasket"]);
	}

	private async Task HandleOnRemoveOrderItemClick(string articleId, string quantityUnitId)
	{
		// Lines are unique by article and unit, so this finds exactly the clicked line; First
		// throws if it is already gone.
		var orderItem = OrderViewModel.OrderItems.First(a => a.ArticleId == articleId && a.QuantityUnitId == quantityUnitId);
		OrderViewModel.OrderItems.Remove(orderItem);

		await _toast.ShowSuccess(SharedResource["WC_CreateOrder_ItemRemoved"]);
	}

	/// <summary>
	/// Derives kilograms from units on leaving the quantity box: 4 units with factor 12.5 give 50
	/// kg.
	/// </summary>
	private void HandleQuantityBlur()
	{
		if (SelectedQuantityUnit is null)
		{
			return;
		}

		OrderItemViewModel.QuantityKg = OrderItemViewModel.Quantity * SelectedQuantityUnit.QuantityUnitFactor;
	}

	private void HandleQuantityKgBlur()
	{
		if (SelectedQuantityUnit is null)
		{
			return;
		}

		// A kilogram amount that is not a whole multiple of the factor resets the input to one
		// unit: with factor 25, 60 kg becomes 1 unit and 25 kg, while 75 kg becomes 3 units.
		if (OrderItemViewModel.QuantityKg % SelectedQuantityUnit.QuantityUnitFactor > 0)
		{
			OrderItemViewModel.Quantity = 1;
			OrderItemViewModel.QuantityKg = SelectedQuantityUnit.QuantityUnitFactor;
		}
		else
		{
			OrderItemViewModel.Quantity = OrderItemViewModel.QuantityKg / SelectedQuantityUnit.QuantityUnitFactor;
		}
	}
}
