/*
 * Supplies Syncfusion component text from the app's SfResources set for the current UI culture,
 * falling back to the key.
 */
using SolsaLio.WebApp.BlazorUserInterface.Localization;
using Syncfusion.Blazor;
using System.Resources;

namespace SolsaLio.WebApp.BlazorUserInterface.Services
{
	public class SyncfusionLocalizer : ISyncfusionStringLocalizer
	{
		public string GetText(string key)
		{
			return ResourceManager.GetString(key) ?? key;
		}
		public ResourceManager ResourceManager => SfResources.ResourceManager;
	}

}
