/*
 * Formats 1 as the culture's currency with no decimals and swaps the "1" for the value with up to
 * five decimals. It then makes the spaces non-breaking.
 */
using System.Globalization;

namespace SolsaLio.WebApp.BlazorUserInterface.Helpers {
  public static class ToStringFormatHelper {
    public static string ToCurrencyFormat(decimal value, string cultureName = "hu-HU") {
      var culture = CultureInfo.CreateSpecificCulture(cultureName);
      return 1.ToString("C0", culture).Replace("1", value.ToString("#,0.#####", culture)).Replace(' ', '\u00A0');
    }
  }
}
