// Stand-in for the Syncfusion Blazor library (not served by any registry here): only what this project uses.
// The request the grid POSTs and the answer the server sends, both as JSON with System.Text.Json web defaults.
namespace Syncfusion.Blazor.Data;

/// <summary>{ skip, take, sorted: [Sort], where: [WhereFilter], search: [SearchFilter] }</summary>
public class DataManagerRequest
{
  public int Skip { get; set; }
  /// <summary>Rows to return; 0 means all.</summary>
  public int Take { get; set; }
  public List<Sort> Sorted { get; set; } = new();
  public List<WhereFilter> Where { get; set; } = new();
  public List<SearchFilter> Search { get; set; } = new();
}

/// <summary>{ name, direction: "ascending" | "descending" }</summary>
public class Sort
{
  public string Name { get; set; } = "";
  public string Direction { get; set; } = "ascending";
}

/// <summary>{ field, operator, value, ignoreCase }; operators: equal, contains, startswith.</summary>
public class WhereFilter
{
  public string Field { get; set; } = "";
  public string Operator { get; set; } = "equal";
  public object? Value { get; set; }
  public bool IgnoreCase { get; set; }
}

/// <summary>{ fields, key, operator, ignoreCase }: a row matches when any field's text matches the key.</summary>
public class SearchFilter
{
  public List<string> Fields { get; set; } = new();
  public string Key { get; set; } = "";
  public string Operator { get; set; } = "contains";
  public bool IgnoreCase { get; set; } = true;
}

/// <summary>The answer: { result: [rows of the page], count: all matching rows }.</summary>
public class DataResult<T>
{
  public List<T> Result { get; set; } = new();
  public int Count { get; set; }
}
