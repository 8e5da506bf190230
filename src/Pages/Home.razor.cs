/*
 * Lets a signed-in user pick a display culture and apply it. The choice starts as the current
 * culture; applying a different one saves its name to browser local storage and forces a full page
 * reload.
 */
using System.Globalization;

using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using SolsaLio.WebApp.BlazorUserInterface.Localization;


namespace SolsaLio.WebApp.BlazorUserInterface.Pages
{
    [Authorize]
    public partial class Home
    {
        private CultureInfo selectedCulture;

        [Inject] private NavigationManager Navigation { get; set; }

        [Inject] private ILocalStorageService LocalStorageService { get; set; }

        /// <summary>
        /// Only these three cultures are offered for selection.
        /// </summary>
        private CultureInfo[] supportedCultures =
[
    new CultureInfo("en-US"),
    new CultureInfo("hu-HU"),
     new CultureInfo("de-DE"),
];

        protected override void OnInitialized()
        {
            // Initialize with the current culture
            selectedCulture = CultureInfo.CurrentCulture;
        }

        private async Task ApplySelectedCultureAsync()
        {
            // Check if the selected culture is different from the current culture
            if (CultureInfo.CurrentCulture != selectedCulture)
            {
                // The culture is saved by name, for example "hu-HU", under the "BlazorCulture"
                // key.
                await LocalStorageService.SetItemAsStringAsync("BlazorCulture", selectedCulture.Name);

                // Reload the current page to apply the new culture
                Navigation.NavigateTo(Navigation.Uri, forceLoad: true);

            }
        }
    }
}
