// Stand-in for the Syncfusion Blazor library (not served by any registry here): only what this project uses.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Data;

/// <summary>Tells the enclosing grid where and how to fetch its data. Renders nothing.</summary>
public class SfDataManager : ComponentBase
{
  [Parameter] public string? Url { get; set; }
  [Parameter] public Adaptors Adaptor { get; set; }
  /// <summary>The client the requests go through (and so its handlers, e.g. the sign-in token).</summary>
  [Parameter] public HttpClient? HttpClientInstance { get; set; }
  [CascadingParameter] internal ISfParent? Host { get; set; }

  protected override void OnInitialized() => Host?.Attach(this);
}
