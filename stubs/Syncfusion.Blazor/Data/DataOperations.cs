// Stand-in for the Syncfusion Blazor library (not served by any registry here): only what this project uses.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace Syncfusion.Blazor.Data;

/// <summary>Carries out a DataManagerRequest on an in-memory sequence (for the server side of a UrlAdaptor).</summary>
public static class DataOperations
{
  /// <summary>
  /// Only these three operators are accepted, and any other throws ArgumentException here, while
  /// Syncfusion's data operations also handle operators such as notequal, greaterthan, lessthan and
  /// endswith.
  /// </summary>
  private static readonly string[] Operators = ["equal", "contains", "startswith"];

  /// <summary>Applies where (AND), search, sort (by one column), then counts and applies skip/take.</summary>
  public static (List<T> Result, int Count) Execute<T>(IEnumerable<T> source, DataManagerRequest request)
  {
    ArgumentNullException.ThrowIfNull(source);
    ArgumentNullException.ThrowIfNull(request);
    var rows = source;
    foreach (var where in request.Where ?? [])
    {
      var property = Property(typeof(T), where.Field);
      var matches = Predicate(property, where.Operator, where.Value, where.IgnoreCase);
      rows = rows.Where(row => matches(property.GetValue(row)));
    }
    foreach (var search in request.Search ?? [])
    {
      if (string.IsNullOrEmpty(search.Key) || search.Fields is not { Count: > 0 }) continue;
      var properties = search.Fields.Select(f => Property(typeof(T), f)).ToList();
      var op = CheckOperator(search.Operator ?? "contains");
      rows = rows.Where(row => properties.Any(p => TextMatches(op, Text(p.GetValue(row)), search.Key, search.IgnoreCase)));
    }
    // Only the first sort entry is applied here; Syncfusion's sorting orders the rows by each
    // entry of the list in turn.
    if (request.Sorted?.FirstOrDefault() is { } sort)
    {
      var property = Property(typeof(T), sort.Name);
      var descending = string.Equals(sort.Direction, "descending", StringComparison.OrdinalIgnoreCase);
      Func<T, object?> key = row => property.GetValue(row);
      var comparer = Comparer<object?>.Default;
      rows = descending ? rows.OrderByDescending(key, comparer) : rows.OrderBy(key, comparer);
    }
    var all = rows.ToList();
    IEnumerable<T> page = all;
    if (request.Skip > 0) page = page.Skip(request.Skip);
    if (request.Take > 0) page = page.Take(request.Take);
    return (page.ToList(), all.Count);
  }

  private static PropertyInfo Property(Type type, string? name) =>
    type.GetProperty(name ?? "", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
    ?? throw new ArgumentException($"{type.Name} has no property '{name}'.");

  private static string CheckOperator(string op)
  {
    op = op.ToLowerInvariant();
    return Operators.Contains(op) ? op : throw new ArgumentException($"Unknown filter operator '{op}'.");
  }

  private static Func<object?, bool> Predicate(PropertyInfo property, string? @operator, object? value, bool ignoreCase)
  {
    var op = CheckOperator(@operator ?? "equal");
    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
    var text = Text(value);
    if (type == typeof(string) || op != "equal")
      return v => TextMatches(op, Text(v), text, ignoreCase);
    object? target;
    try
    {
      target = value is not JsonElement && value is not null && type.IsInstanceOfType(value) ? value
        : text is null ? null
        : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
    }
    catch (Exception)
    {
      // A value that is no valid value of the property's type ("abc" for a number) matches no row.
      return _ => false;
    }
    return v => Equals(v, target);
  }

  private static bool TextMatches(string op, string? actual, string? expected, bool ignoreCase)
  {
    var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
    actual ??= "";
    expected ??= "";
    return op switch
    {
      "equal" => string.Equals(actual, expected, comparison),
      "contains" => actual.Contains(expected, comparison),
      _ => actual.StartsWith(expected, comparison),
    };
  }

  /// <summary>The text of a value as it arrives: a JsonElement after deserialization, or a plain object.</summary>
  private static string? Text(object? value) => value switch
  {
    null => null,
    JsonElement { ValueKind: JsonValueKind.Null or JsonValueKind.Undefined } => null,
    JsonElement { ValueKind: JsonValueKind.String } e => e.GetString(),
    JsonElement e => e.GetRawText(),
    IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
    _ => value.ToString(),
  };
}
