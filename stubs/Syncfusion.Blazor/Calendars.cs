// Stand-in for the Syncfusion Blazor date picker SfDatePicker (a plain <input type="date">).
namespace Syncfusion.Blazor.Calendars;

/// <summary>For DateTime and DateTime?; the clear button sets default (null for DateTime?).</summary>
public class SfDatePicker<TValue> : SfInputBase<TValue>
{
    protected override string? InputType => "date";
}
