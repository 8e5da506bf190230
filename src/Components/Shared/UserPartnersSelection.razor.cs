/*
 * Partner picker for authorized users: on start it announces Loading, waits two seconds and then
 * fetches the user's partners. It picks the partner saved in local storage, or else the first
 * default partner, and writes its id and name back under "SelectedPartnerId" and
 * "SelectedPartnerName". It then announces Selected, or NoneSelected if no partner was chosen or
 * the call failed. The dropdown is built by hand in the render tree, and each user change rewrites
 * both storage keys and announces Selected again, so other components track the choice through
 * local storage and the injected notification.
 */
using System.Linq.Expressions;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using SolsaLio.Model.User;
using SolsaLio.WebApp.BlazorUserInterface.ApiServices;
using SolsaLio.WebApp.BlazorUserInterface.Notifications;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;

namespace SolsaLio.WebApp.BlazorUserInterface.Components.Shared;

[Authorize]
public class UserPartnersSelection : ComponentBase
{
    [Inject] private ILocalStorageService LocalStorageService { get; set; } = null!;
    [Inject] private IUserApiService UserApiService { get; set; } = null!;
    /// <summary>
    /// Receives every selection state change this component makes: Loading, Selected and
    /// NoneSelected.
    /// </summary>
    [Inject] private PartnerChangedStateNotification PartnerChangedNotification { get; set; } = null!;

    [CascadingParameter] private Task<AuthenticationState>? AuthenticationState { get; set; }

    /// <summary>
    /// Partners sorted by name for the dropdown; stays null unless initialization picked a partner,
    /// and while null the selector draws nothing.
    /// </summary>
    private IReadOnlyList<GetUserPartnersResponse>? UserPartners { get; set; }

    /// <summary>
    /// Bound two-way to the dropdown Value; the ValueChanged callback writes the new id back here.
    /// </summary>
    private string? SelectedPartnerId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Loading is announced before the first await, so listeners see it for the whole delay and
        // API call.
        PartnerChangedNotification.SetStateAndNotify(PartnerChangedStateNotification.SelectionState.Loading);

        // Simulate loading delay
        await Task.Delay(2000);

        // Get a list of partners that the currently logged-in user has access to
        var partnersResult = await UserApiService.GetUserPartners();

        // On failure or a null list the state becomes NoneSelected, as with no partner to select.
        if (partnersResult is { IsSuccess: true, Value: not null })
        {
            // Fallback chain, e.g. saved "P2" in the list gives P2; saved "P9" not in the list
            // falls through to the first IsDefault partner; with no default the result stays null
            // and NoneSelected follows.
            GetUserPartnersResponse? selectedPartner = null;

            // First, retrieve the previously selected partner ID from local storage
            var savedSelectedPartnerId = await LocalStorageService.GetItemAsStringAsync("SelectedPartnerId");

            // If found, attempt to match it with one of the available partners
            if (savedSelectedPartnerId != null)
            {
                // Matching is exact string equality on PartnerId.
                selectedPartner = partnersResult.Value.FirstOrDefault(x => x.PartnerId == savedSelectedPartnerId);
            }

            // If no matching partner was found, default to the partner marked as default
            if (selectedPartner == null)
            {
                // If several partners have IsDefault set, the first in API order wins.
                selectedPartner = partnersResult.Value.FirstOrDefault(p => p.IsDefault);
            }

            if (selectedPartner != null)
            {
                // Save the currently selected partner information to local storage            
                await LocalStorageService.SetItemAsStringAsync("SelectedPartnerId", selectedPartner.PartnerId);
                // Both keys are rewritten even when the saved id matched, so the stored name
                // follows the partner's current name.
                await LocalStorageService.SetItemAsStringAsync("SelectedPartnerName", selectedPartner.PartnerName);

                // Initialize the dropdown data source and set the selected partner ID so the UI reflects the current selection
                UserPartners = partnersResult.Value.OrderBy(p => p.PartnerName).ToList();
                // UserPartners is assigned only in this branch, so when no partner is chosen it
                // stays null and no dropdown appears even if the API returned partners.
                SelectedPartnerId = selectedPartner.PartnerId;

                // Selected is announced only after storage holds the new id and name, so listeners
                // that read storage see this partner.
                PartnerChangedNotification.SetStateAndNotify(PartnerChangedStateNotification.SelectionState.Selected);
            }
            else
            {
                PartnerChangedNotification.SetStateAndNotify(PartnerChangedStateNotification.SelectionState.NoneSelected);
            }
        }
        else
        {
            PartnerChangedNotification.SetStateAndNotify(PartnerChangedStateNotification.SelectionState.NoneSelected);
        }
    }

    /// <summary>
    /// Invoked by the dropdown's ValueChange event with the chosen item, whose name is needed for
    /// storage; SelectedPartnerId itself is updated separately by the ValueChanged binding.
    /// </summary>
    public async Task UserPartnersChangedHandler(ChangeEventArgs<string, GetUserPartnersResponse> args)
    {
        await LocalStorageService.SetItemAsStringAsync("SelectedPartnerId", args.ItemData.PartnerId);
        await LocalStorageService.SetItemAsStringAsync("SelectedPartnerName", args.ItemData.PartnerName);
        PartnerChangedNotification.SetStateAndNotify(PartnerChangedStateNotification.SelectionState.Selected);
    }

    /// <summary>
    /// The selector sits inside AuthorizeView so it renders only for authorized users, while the
    /// style block after it is emitted either way; sequence numbers are fixed literals, with the
    /// selector using 2 to 23 and the style block 25 so they never collide.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        // The authentication context is ignored; BuildPartnerSelector reads component state
        // directly.
        builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildPartnerSelector));
        builder.CloseComponent();

        builder.AddMarkupContent(25,
            "<style>\n" +
            "    .e-dropdownbase .e-list-item.e-active {\n" +
            "        background-color: var(--velmelix-color-main-green);\n" +
            "    }\n" +
            "    \n" +
            "    .e-dropdownbase .e-list-item.e-active:hover {\n" +
            "        background-color: var(--velmelix-color-main-green-hover);\n" +
            "    }\n" +
            "</style>");
    }

    private void BuildPartnerSelector(RenderTreeBuilder builder)
    {
        // Nothing is drawn until initialization has chosen a partner.
        if (UserPartners == null)
        {
            return;
        }

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex align-items-center");

        builder.OpenComponent<SfIcon>(5);
        builder.AddComponentParameter(6, "Name", IconName.User);
        builder.AddComponentParameter(7, "Size", IconSize.Large);
        builder.AddComponentParameter(8, "IconCss", "px-1");
        builder.CloseComponent();

        // The generic arguments make PartnerId strings the values and GetUserPartnersResponse the
        // items.
        builder.OpenComponent<SfDropDownList<string, GetUserPartnersResponse>>(10);
        // Virtualization and filtering let long partner lists be scrolled and searched.
        builder.AddComponentParameter(11, "EnableVirtualization", true);
        builder.AddComponentParameter(12, "AllowFiltering", true);
        builder.AddComponentParameter(13, "DataSource", UserPartners);
        builder.AddComponentParameter(14, "Value", SelectedPartnerId);
        builder.AddComponentParameter(15, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => SelectedPartnerId = value));
        // ValueExpression names the bound property, which Blazor expects alongside Value and
        // ValueChanged for validation.
        builder.AddComponentParameter(16, "ValueExpression", (Expression<Func<string?>>)(() => SelectedPartnerId));
        builder.AddAttribute(17, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<DropDownListFieldSettings>(18);
            // Field settings map item properties by name: PartnerName is shown and PartnerId is
            // the value, so these strings must change if those properties are renamed.
            childBuilder.AddComponentParameter(19, "Text", "PartnerName");
            childBuilder.AddComponentParameter(20, "Value", "PartnerId");
            childBuilder.CloseComponent();

            childBuilder.OpenComponent<DropDownListEvents<string, GetUserPartnersResponse>>(22);
            // ValueChange delivers the selected item data, which UserPartnersChangedHandler needs
            // to store the partner name.
            childBuilder.AddComponentParameter(23, "ValueChange",
                EventCallback.Factory.Create<ChangeEventArgs<string, GetUserPartnersResponse>>(this, UserPartnersChangedHandler));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
