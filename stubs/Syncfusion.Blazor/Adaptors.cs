// Stand-in for the Syncfusion Blazor library (not served by any registry here): only what this project uses.
namespace Syncfusion.Blazor;

/// <summary>How a data manager talks to its server. UrlAdaptor: POST the data request as JSON to the Url.</summary>
public enum Adaptors
{
  UrlAdaptor,
}
