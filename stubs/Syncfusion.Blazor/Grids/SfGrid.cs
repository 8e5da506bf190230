// Stand-in for the Syncfusion Blazor library (not served by any registry here): only what this project uses.
// A grid over server data: every page is asked from the SfDataManager's Url (POST of a DataManagerRequest).
using System.Globalization;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Grids;

public class SfGrid<TValue> : ComponentBase, ISfParent
{
  /// <summary>Its where-predicates go with every request, next to the column filters.</summary>
  [Parameter] public Query? Query { get; set; }
  [Parameter] public bool AllowPaging { get; set; }
  [Parameter] public bool AllowFiltering { get; set; }
  [Parameter] public bool AllowSorting { get; set; }
  [Parameter] public bool AllowGrouping { get; set; }
  /// <summary>"Search" shows a search box over all column fields.</summary>
  [Parameter] public List<string>? Toolbar { get; set; }
  [Parameter] public RenderFragment? ChildContent { get; set; }

  private readonly List<GridColumn> _columns = new();
  private readonly Dictionary<string, string> _filters = new();
  private readonly Dictionary<string, PredicateModel<string>> _models = new();
  private readonly Dictionary<string, PropertyInfo?> _properties = new();
  private SfDataManager? _manager;
  private GridFilterSettings? _filterSettings;
  private List<int> _pageSizes = new();
  private List<TValue> _rows = new();
  private string? _openMenu, _sortField, _groupField, _search, _searchDraft, _error;
  private bool _descending, _loading = true; // until the first answer
  private int _page = 1, _pageSize = 12, _count, _version;

  private int PageCount => Math.Max(1, (_count + _pageSize - 1) / _pageSize);

  void ISfParent.Attach(ComponentBase part)
  {
    switch (part)
    {
      case GridColumn column: _columns.Add(column); break;
      case SfDataManager manager: _manager = manager; break;
      case GridFilterSettings settings: _filterSettings = settings; break;
      case GridPageSettings paging:
        _pageSize = paging.PageSize > 0 ? paging.PageSize : 12;
        _pageSizes = paging.PageSizes?.ToList() ?? new();
        break;
    }
  }

  void ISfParent.Detach(ComponentBase part)
  {
    if (part is GridColumn column) _columns.Remove(column);
  }

  /// <summary>Asks the server again with the current paging, sort, filters, search and Query.</summary>
  public Task Refresh() => LoadAsync();

  /// <summary>Clears the column filters (not the Query's predicates) and reloads.</summary>
  public Task ClearFilteringAsync()
  {
    _filters.Clear();
    foreach (var model in _models.Values) model.Value = null;
    _openMenu = null;
    _page = 1;
    return LoadAsync();
  }

  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    // The children (data manager, settings, columns) have registered during the first render.
    if (firstRender) await LoadAsync();
  }

  private async Task LoadAsync()
  {
    var version = ++_version;
    _loading = true;
    _error = null;
    await InvokeAsync(StateHasChanged);
    try
    {
      var manager = _manager ?? throw new InvalidOperationException("The grid has no SfDataManager.");
      var http = manager.HttpClientInstance ?? throw new InvalidOperationException("SfDataManager.HttpClientInstance is not set.");
      using var response = await http.PostAsJsonAsync(manager.Url, BuildRequest(), JsonSerializerOptions.Web);
      response.EnsureSuccessStatusCode();
      var answer = await response.Content.ReadFromJsonAsync<DataResult<TValue>>(JsonSerializerOptions.Web)
        ?? throw new InvalidOperationException("The server sent no data.");
      if (version != _version) return;
      _rows = answer.Result ?? new();
      _count = answer.Count;
      if (AllowPaging && _rows.Count == 0 && _count > 0 && _page > 1)
      {
        _page = PageCount; // the current page no longer exists: show the last one
        await LoadAsync();
        return;
      }
    }
    catch (Exception ex) when (version == _version)
    {
      _rows = new();
      _count = 0;
      // When a load fails, this stub writes the message into the grid body as an error row. The
      // library instead raises the grid's OnActionFailure event.
      _error = ex.Message;
    }
    catch (Exception)
    {
      return; // a newer request has replaced this one
    }
    if (version != _version) return;
    _loading = false;
    await InvokeAsync(StateHasChanged);
  }

  private DataManagerRequest BuildRequest()
  {
    var where = new List<WhereFilter>(Query?.Predicates ?? new());
    foreach (var (field, value) in _filters)
    {
      var isText = PropertyOf(field)?.PropertyType == typeof(string);
      where.Add(new WhereFilter { Field = field, Operator = isText ? "startswith" : "equal", Value = value, IgnoreCase = isText });
    }
    var request = new DataManagerRequest
    {
      Skip = AllowPaging ? (_page - 1) * _pageSize : 0,
      Take = AllowPaging ? _pageSize : 0,
      Where = where,
    };
    if (_sortField is not null)
      request.Sorted.Add(new Sort { Name = _sortField, Direction = _descending ? "descending" : "ascending" });
    if (!string.IsNullOrEmpty(_search))
      request.Search.Add(new SearchFilter { Fields = _columns.Select(c => c.Field).Where(f => f.Length > 0).ToList(), Key = _search });
    return request;
  }

  private PropertyInfo? PropertyOf(string field)
  {
    if (!_properties.TryGetValue(field, out var property))
      _properties[field] = property = typeof(TValue).GetProperty(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
    return property;
  }

  private string Display(GridColumn column, TValue row)
  {
    var value = row is null ? null : PropertyOf(column.Field)?.GetValue(row);
    if (value is null) return "";
    if (string.IsNullOrEmpty(column.Format)) return Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";
    try { return string.Format(CultureInfo.CurrentCulture, "{0:" + column.Format + "}", value); }
    catch (FormatException) { return Convert.ToString(value, CultureInfo.CurrentCulture) ?? ""; }
  }

  private static string Header(GridColumn column) => column.HeaderText ?? column.Field;

  private PredicateModel<string> Model(string field) =>
    _models.TryGetValue(field, out var model) ? model : _models[field] = new PredicateModel<string>();

  private Task Sort(GridColumn column)
  {
    // Clicking one column keeps toggling it between ascending and descending, and the sort can
    // never be cleared here. The library defaults to AllowUnsort, so its third click on a sorted
    // column removes the sort.
    _descending = _sortField == column.Field && !_descending;
    _sortField = column.Field;
    return LoadAsync();
  }

  private void ToggleMenu(GridColumn column)
  {
    _openMenu = _openMenu == column.Field ? null : column.Field;
    // Reopening shows the filter in force, not an unapplied edit.
    Model(column.Field).Value = _filters.GetValueOrDefault(column.Field);
  }

  private Task ApplyFilter(GridColumn column)
  {
    var value = Model(column.Field).Value;
    if (string.IsNullOrEmpty(value)) _filters.Remove(column.Field);
    else _filters[column.Field] = value;
    _openMenu = null;
    _page = 1;
    return LoadAsync();
  }

  private Task ApplySearch()
  {
    _search = _searchDraft?.Trim();
    _page = 1;
    return LoadAsync();
  }

  private Task GoTo(int page)
  {
    _page = Math.Clamp(page, 1, PageCount);
    return LoadAsync();
  }

  private static string Style(GridColumn column, bool withWidth)
  {
    var style = "text-align:" + column.TextAlign.ToString().ToLowerInvariant();
    if (withWidth && !string.IsNullOrEmpty(column.Width))
      style += ";width:" + SfUtil.Px(column.Width);
    return style;
  }

  protected override void BuildRenderTree(RenderTreeBuilder b)
  {
    b.OpenElement(0, "div");
    b.AddAttribute(1, "class", "e-grid");
    SfUtil.Cascade<ISfParent>(b, 2, this, ChildContent);
    if (Toolbar?.Contains("Search") == true)
    {
      b.OpenElement(6, "div");
      b.AddAttribute(7, "class", "e-toolbar");
      b.OpenElement(8, "input");
      b.AddAttribute(9, "type", "search");
      b.AddAttribute(10, "placeholder", "Search");
      b.AddAttribute(11, "value", _searchDraft);
      b.AddAttribute(12, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _searchDraft = e.Value?.ToString()));
      b.AddAttribute(13, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => e.Key == "Enter" ? ApplySearch() : Task.CompletedTask));
      b.CloseElement();
      Button(b, 14, "Search", ApplySearch);
      b.CloseElement();
    }
    // Grouping here is a plain select of one column, and the rows are grouped in the browser. The
    // library's drop area instead groups by dragging column headers into it.
    if (AllowGrouping)
    {
      b.OpenElement(15, "div");
      b.AddAttribute(16, "class", "e-groupdroparea");
      b.OpenElement(17, "label");
      b.AddContent(18, "Group by ");
      b.OpenElement(19, "select");
      b.AddAttribute(20, "value", _groupField ?? "");
      b.AddAttribute(21, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
        e => _groupField = e.Value?.ToString() is { Length: > 0 } field ? field : null));
      b.AddMarkupContent(22, "<option value=\"\">None</option>");
      foreach (var column in _columns)
      {
        b.OpenElement(23, "option");
        b.AddAttribute(24, "value", column.Field);
        b.AddContent(25, Header(column));
        b.CloseElement();
      }
      b.CloseElement();
      b.CloseElement();
      b.CloseElement();
    }
    if (_filterSettings?.ShowFilterBarStatus == true && _filters.Count > 0)
    {
      b.OpenElement(26, "div");
      b.AddAttribute(27, "class", "e-filterbarstatus");
      b.AddContent(28, "Filtered: " + string.Join("; ", _columns.Where(c => _filters.ContainsKey(c.Field))
        .Select(c => $"{Header(c)}: {_filters[c.Field]}")));
      b.CloseElement();
    }
    b.OpenElement(29, "table");
    b.AddAttribute(30, "class", "e-table");
    b.OpenElement(31, "thead");
    b.OpenElement(32, "tr");
    foreach (var column in _columns)
    {
      b.OpenRegion(33);
      BuildHeaderCell(b, column);
      b.CloseRegion();
    }
    b.CloseElement();
    b.CloseElement();
    b.OpenElement(34, "tbody");
    b.OpenRegion(35);
    BuildBody(b);
    b.CloseRegion();
    b.CloseElement();
    b.CloseElement();
    if (AllowPaging)
    {
      b.OpenRegion(36);
      BuildPager(b);
      b.CloseRegion();
    }
    b.CloseElement();
  }

  private void BuildHeaderCell(RenderTreeBuilder b, GridColumn column)
  {
    var sortable = AllowSorting && !string.IsNullOrEmpty(column.Field);
    b.OpenElement(0, "th");
    b.AddAttribute(1, "class", "e-headercell");
    b.AddAttribute(2, "style", Style(column, true));
    b.OpenElement(3, "span");
    b.AddAttribute(4, "class", "e-headertext");
    if (sortable)
    {
      b.AddAttribute(5, "style", "cursor:pointer");
      b.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, () => Sort(column)));
    }
    b.AddContent(7, Header(column));
    if (_sortField == column.Field) b.AddContent(8, _descending ? " ▼" : " ▲");
    b.CloseElement();
    // Every filterable column gets a menu button with a popup editor. In the library the default
    // filter type is the filter bar, a row of inputs under the headers.
    if (!AllowFiltering || string.IsNullOrEmpty(column.Field))
    {
      b.CloseElement();
      return;
    }
    b.OpenElement(9, "button");
    b.AddAttribute(10, "type", "button");
    b.AddAttribute(11, "class", _filters.ContainsKey(column.Field) ? "e-filtermenudiv e-filtered" : "e-filtermenudiv");
    b.AddAttribute(12, "title", "Filter " + Header(column));
    b.AddAttribute(13, "onclick", EventCallback.Factory.Create(this, () => ToggleMenu(column)));
    b.AddContent(14, _filters.ContainsKey(column.Field) ? "▾•" : "▾");
    b.CloseElement();
    if (_openMenu == column.Field)
    {
      var model = Model(column.Field);
      b.OpenElement(15, "div");
      b.AddAttribute(16, "class", "e-filter-popup");
      // Enter anywhere in the menu applies it (keyup: after the editor has passed its value on).
      b.AddAttribute(17, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this,
        e => e.Key == "Enter" ? ApplyFilter(column) : Task.CompletedTask));
      if (column.FilterTemplate is not null)
        b.AddContent(18, column.FilterTemplate(model));
      else
      {
        b.OpenElement(19, "input");
        b.AddAttribute(20, "type", "text");
        b.AddAttribute(21, "value", model.Value);
        b.AddAttribute(22, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => model.Value = e.Value?.ToString()));
        b.CloseElement();
      }
      Button(b, 23, "Filter", () => ApplyFilter(column));
      Button(b, 24, "Clear", () => { model.Value = null; return ApplyFilter(column); });
      b.CloseElement();
    }
    b.CloseElement();
  }

  private void BuildBody(RenderTreeBuilder b)
  {
    var span = Math.Max(1, _columns.Count);
    string? message = _loading ? "Loading" : _error is not null ? "Error: " + _error : _rows.Count == 0 ? "No records to display" : null;
    if (message is not null)
    {
      b.OpenElement(0, "tr");
      b.OpenElement(1, "td");
      b.AddAttribute(2, "colspan", span);
      b.AddAttribute(3, "class", _error is not null && !_loading ? "e-error" : "e-emptyrow");
      b.AddContent(4, message);
      b.CloseElement();
      b.CloseElement();
      return;
    }
    var groupColumn = _columns.FirstOrDefault(c => c.Field == _groupField);
    foreach (var group in _rows.GroupBy(row => groupColumn is null ? "" : Display(groupColumn, row)))
    {
      if (groupColumn is not null)
      {
        var n = group.Count();
        b.OpenElement(5, "tr");
        b.AddAttribute(6, "class", "e-groupcaption");
        b.OpenElement(7, "td");
        b.AddAttribute(8, "colspan", span);
        b.AddContent(9, $"{Header(groupColumn)}: {group.Key} ({n} {(n == 1 ? "item" : "items")})");
        b.CloseElement();
        b.CloseElement();
      }
      foreach (var row in group)
      {
        b.OpenElement(10, "tr");
        b.AddAttribute(11, "class", "e-row");
        foreach (var column in _columns)
        {
          b.OpenElement(12, "td");
          b.AddAttribute(13, "style", Style(column, false));
          b.AddContent(14, Display(column, row));
          b.CloseElement();
        }
        b.CloseElement();
      }
    }
  }

  private void BuildPager(RenderTreeBuilder b)
  {
    var pages = PageCount;
    // The pager shows at most five numbered buttons, kept around the current page. For example,
    // page 7 of 20 gives buttons 5 to 9. The library's GridPageSettings.PageCount defaults to
    // eight numeric items.
    var last = Math.Min(pages, Math.Max(1, _page - 2) + 4);
    var first = Math.Max(1, last - 4);
    b.OpenElement(0, "div");
    b.AddAttribute(1, "class", "e-pager");
    Button(b, 2, "«", () => GoTo(1), _page > 1, "First page");
    Button(b, 3, "‹", () => GoTo(_page - 1), _page > 1, "Previous page");
    for (var p = first; p <= last; p++)
    {
      var page = p;
      Button(b, 4, page.ToString(CultureInfo.CurrentCulture), () => GoTo(page), page != _page, "Page " + page,
        page == _page ? "e-numericitem e-currentitem" : "e-numericitem");
    }
    Button(b, 5, "›", () => GoTo(_page + 1), _page < pages, "Next page");
    Button(b, 6, "»", () => GoTo(pages), _page < pages, "Last page");
    b.OpenElement(7, "span");
    b.AddAttribute(8, "class", "e-pagecountmsg");
    b.AddContent(9, $" Page {_page} of {pages} ({_count} items) ");
    b.CloseElement();
    if (_pageSizes.Count > 0)
    {
      b.OpenElement(10, "select");
      b.AddAttribute(11, "class", "e-pagesizes");
      b.AddAttribute(12, "value", _pageSize.ToString(CultureInfo.InvariantCulture));
      b.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
      {
        if (!int.TryParse(e.Value?.ToString(), out var size) || size <= 0) return Task.CompletedTask;
        _pageSize = size;
        _page = 1;
        return LoadAsync();
      }));
      foreach (var size in _pageSizes.Contains(_pageSize) ? _pageSizes : _pageSizes.Prepend(_pageSize))
      {
        b.OpenElement(14, "option");
        b.AddAttribute(15, "value", size.ToString(CultureInfo.InvariantCulture));
        b.AddContent(16, size);
        b.CloseElement();
      }
      b.CloseElement();
      b.AddContent(17, " items per page");
    }
    b.CloseElement();
  }

  private void Button(RenderTreeBuilder b, int sequence, string text, Func<Task> onClick,
    bool enabled = true, string? title = null, string? cssClass = null)
  {
    b.OpenRegion(sequence);
    b.OpenElement(0, "button");
    b.AddAttribute(1, "type", "button");
    b.AddAttribute(2, "class", cssClass);
    b.AddAttribute(3, "title", title);
    b.AddAttribute(4, "disabled", !enabled);
    b.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, onClick));
    b.AddContent(6, text);
    b.CloseElement();
    b.CloseRegion();
  }
}
