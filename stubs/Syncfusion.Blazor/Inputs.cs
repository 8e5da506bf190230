// Stand-in for the Syncfusion Blazor inputs SfTextBox and SfNumericTextBox (plain <input>/<textarea>).
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Inputs;

public class SfTextBox : SfInputBase<string>
{
    /// <summary>Renders a textarea instead of a one-line input.</summary>
    [Parameter] public bool Multiline { get; set; }

    protected override string Tag => Multiline ? "textarea" : "input";
    protected override string? InputType => Multiline ? null : "text";
    protected override string? Cleared => "";

    protected override bool TryParse(string? text, out string value)
    {
        value = text ?? "";
        return true;
    }
}

/// <summary>An input type=number; text that is no number leaves Value as it was.</summary>
public class SfNumericTextBox<TValue> : SfInputBase<TValue>
{
    protected override string? InputType => "number";
}
