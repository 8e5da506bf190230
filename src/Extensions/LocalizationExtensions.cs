/*
 * Restores the UI culture saved in browser local storage under "BlazorCulture", or falls back to
 * en-US and saves it. It then makes that culture the default culture and UI culture for all
 * threads.
 */
using System.Globalization;

using Blazored.LocalStorage;

using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace SolsaLio.WebApp.BlazorUserInterface.Extensions;

public static class LocalizationExtensions {
  public static async Task RegisterLocalization(this WebAssemblyHost host) {
    var localStorageService = host.Services.GetRequiredService<ILocalStorageService>();
    var culture = await localStorageService.GetItemAsStringAsync("BlazorCulture");

    CultureInfo culInfo;
    if (!string.IsNullOrWhiteSpace(culture)) {
      // A stored name that is not a valid culture makes this constructor throw.
      culInfo = new CultureInfo(culture);
    } else {
      //do not use this on multilingual websites!!!!
      culInfo = new CultureInfo("en-US");
      await localStorageService.SetItemAsStringAsync("BlazorCulture", "en-US");
    }

    CultureInfo.DefaultThreadCurrentCulture = culInfo;
    CultureInfo.DefaultThreadCurrentUICulture = culInfo;
  }
}
