// Stand-in for the Syncfusion Blazor library (not served by any registry here): only what this project uses.
namespace Syncfusion.Blazor.Data;

/// <summary>Where-predicates a grid sends with every data request (all AND-ed).</summary>
public class Query
{
  internal List<WhereFilter> Predicates { get; } = new();

  /// <summary>Adds a predicate and returns this query. ignoreAccent is accepted but not applied.</summary>
  public Query Where(string field, string @operator, object value, bool ignoreCase, bool ignoreAccent)
  {
    Predicates.Add(new WhereFilter { Field = field, Operator = @operator, Value = value, IgnoreCase = ignoreCase });
    return this;
  }
}
