/*
 * Turns null, empty or whitespace-only strings into null, and returns any other string unchanged.
 */
namespace SolsaLio.WebApp.BlazorUserInterface.Extensions;

public static class StringExtensions {
  public static string? NullIfWhiteSpace(this string value) {
    return string.IsNullOrWhiteSpace(value) ? null : value;
  }
}
