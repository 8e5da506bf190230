/*
 * Looks up display text in a static in-memory list keyed by code and culture. When no entry
 * matches, it returns the code itself.
 */
namespace SolsaLio.WebApp.BlazorUserInterface.Services
{
	public class ProductResource
	{
		public string Code { get; set; }
		public string Culture { get; set; }
		public string Translation { get; set; }

		public static string GetString(string code,string cultue) {
			// Both code and culture must match exactly and case-sensitively. The first match wins,
			// so a later entry with the same pair is never returned.
			var item = Resourcs.FirstOrDefault(r => r.Code == code && r.Culture == cultue);
			if (item == null)
			{
				// For example, GetString("wc-name", "fr-FR") finds nothing and returns "wc-name".
				return code;
			} 
			return item.Translation;
		}


		/// <summary>
		/// One public mutable list shared by all callers. Each of the three codes has an en-US, a
		/// de-DE and a hu-HU entry.
		/// </summary>
		public static List<ProductResource> Resourcs = new()
		{
			new ProductResource
			{
				Code = "wc-name",
				Culture = "en-US",
				Translation = "E Name"

			}
			,
			new ProductResource
			{
				Code = "wc-name",
				Culture = "de-DE",
				Translation = "G Name"

			}
			,
			new ProductResource
			{
				Code = "wc-name",
				Culture = "hu-HU",
				Translation = "H Name"
			},
			new ProductResource
			{
				Code = "wc-count",
				Culture = "en-US",
				Translation = "E Count"
			}
			,
			new ProductResource
			{
				Code = "wc-count",
				Culture = "de-DE",
				Translation = "G Count"
			}
			,
			new ProductResource
			{
				Code = "wc-count",
				Culture = "hu-HU",
				Translation = "H Count"
			}
			,
			new ProductResource
			{
				Code = "wc-price",
				Culture = "en-US",
				Translation = "E Price"
			}
			,
			new ProductResource
			{
				Code = "wc-price",
				Culture = "de-DE",
				Translation = "G Price"
			}
			,
			new ProductResource
			{
				Code = "wc-price",
				Culture = "hu-HU",
				Translation = "H Price"
			}
		}; 
	}
}
