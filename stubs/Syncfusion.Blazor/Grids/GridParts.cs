// Stand-in for the Syncfusion Blazor library (not served by any registry here): only what this project uses.
// The grid's settings children; each registers itself with the enclosing SfGrid and renders nothing of its own.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Grids;

public enum TextAlign { Left, Right, Center }

public enum FilterType { Menu }

public enum FilterBarMode { OnEnter }

/// <summary>The model a column's FilterTemplate edits; its Value is what the column is filtered by.</summary>
public class PredicateModel<T>
{
  public T? Value { get; set; }
}

/// <summary>Paging: the initial page size and the choices of the pager's page-size select.</summary>
public class GridPageSettings : ComponentBase
{
  [Parameter] public int PageSize { get; set; } = 12;
  [Parameter] public IEnumerable<int>? PageSizes { get; set; }
  [CascadingParameter] internal ISfParent? Host { get; set; }

  protected override void OnInitialized() => Host?.Attach(this);
}

/// <summary>Filtering: a menu per column, applied on Enter or its Filter button.</summary>
public class GridFilterSettings : ComponentBase
{
  [Parameter] public FilterType Type { get; set; } = FilterType.Menu;
  [Parameter] public FilterBarMode Mode { get; set; } = FilterBarMode.OnEnter;
  /// <summary>Shows a line naming the active column filters above the table.</summary>
  [Parameter] public bool ShowFilterBarStatus { get; set; }
  [CascadingParameter] internal ISfParent? Host { get; set; }

  protected override void OnInitialized() => Host?.Attach(this);
}

/// <summary>Holds the GridColumn children.</summary>
public class GridColumns : ComponentBase
{
  [Parameter] public RenderFragment? ChildContent { get; set; }

  protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>One column: the TValue property named Field, shown under HeaderText.</summary>
public class GridColumn : ComponentBase, IDisposable
{
  [Parameter] public string Field { get; set; } = "";
  [Parameter] public string? HeaderText { get; set; }
  [Parameter] public TextAlign TextAlign { get; set; }
  /// <summary>A number (pixels) or a CSS width.</summary>
  [Parameter] public string? Width { get; set; }
  /// <summary>A .NET format string applied in the current culture, e.g. "C2".</summary>
  [Parameter] public string? Format { get; set; }
  /// <summary>The filter menu's editor; its context is a PredicateModel&lt;string&gt;.</summary>
  [Parameter] public RenderFragment<object>? FilterTemplate { get; set; }
  [CascadingParameter] internal ISfParent? Host { get; set; }

  protected override void OnInitialized() => Host?.Attach(this);

  public void Dispose() => Host?.Detach(this);
}
