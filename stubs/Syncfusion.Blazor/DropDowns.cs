// Stand-in for the Syncfusion Blazor drop-down list SfDropDownList with DropDownListFieldSettings,
// DropDownListEvents and ChangeEventArgs (a plain <select>, with a filter box when AllowFiltering).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.DropDowns;

/// <summary>
/// Carries only Value and ItemData; Syncfusion's change event arguments also give the previously
/// selected item and whether the user made the change.
/// </summary>
public class ChangeEventArgs<TValue, TItem>
{
    public TValue? Value { get; set; }
    public TItem? ItemData { get; set; }
}

/// <summary>Names the item properties shown (Text) and bound (Value); read by reflection.</summary>
public class DropDownListFieldSettings : ComponentBase
{
    [Parameter] public string? Text { get; set; }
    [Parameter] public string? Value { get; set; }
    [CascadingParameter] internal ISfParent? Parent { get; set; }

    protected override void OnInitialized() => Parent?.Attach(this);
}

public class DropDownListEvents<TValue, TItem> : ComponentBase
{
    /// <summary>Fired after a pick, once Value and ValueChanged are updated.</summary>
    [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
    [CascadingParameter] internal ISfParent? Parent { get; set; }

    protected override void OnInitialized() => Parent?.Attach(this);
}

[CascadingTypeParameter(nameof(TValue))]
[CascadingTypeParameter(nameof(TItem))]
public class SfDropDownList<TValue, TItem> : ComponentBase, ISfParent
{
    private DropDownListFieldSettings? _fields;
    private DropDownListEvents<TValue, TItem>? _events;
    private string _filter = "";

    [Parameter] public IEnumerable<TItem>? DataSource { get; set; }
    [Parameter] public TValue? Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
    [Parameter] public bool AllowFiltering { get; set; }
    /// <summary>
    /// Accepted but never read here, so every item becomes an option; in Syncfusion's drop-down
    /// list it makes the popup load and render only the items in view as it scrolls.
    /// </summary>
    [Parameter] public bool EnableVirtualization { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [CascadingParameter] private EditContext? EditContext { get; set; }
    [Inject] private IServiceProvider Services { get; set; } = default!;

    void ISfParent.Attach(ComponentBase child)
    {
        _fields = child as DropDownListFieldSettings ?? _fields;
        _events = child as DropDownListEvents<TValue, TItem> ?? _events;
        StateHasChanged();
    }

    private static object? Read(TItem item, string? property) =>
        property == null ? item : item?.GetType().GetProperty(property)?.GetValue(item);

    private string ValueOf(TItem item) => SfUtil.ToText(Read(item, _fields?.Value));

    private string TextOf(TItem item) => SfUtil.ToText(Read(item, _fields?.Text ?? _fields?.Value));

    private async Task OnChangeAsync(ChangeEventArgs e)
    {
        // The item's own property value is taken as is when it is a TValue, else the option text is converted.
        var text = e.Value?.ToString() ?? "";
        var item = (DataSource ?? []).FirstOrDefault(i => ValueOf(i) == text);
        var raw = item == null ? null : Read(item, _fields?.Value);
        var value = raw is TValue v ? v : SfUtil.TryParse<TValue>(text, out var parsed) ? parsed : default;
        _filter = "";
        Value = value;
        await ValueChanged.InvokeAsync(value!);
        if (ValueExpression != null) EditContext?.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
        if (_events != null) await _events.ValueChange.InvokeAsync(new() { Value = value, ItemData = item });
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var items = DataSource?.ToList() ?? [];
        var selected = SfUtil.ToText(Value);
        var matched = items.Any(i => ValueOf(i) == selected);
        b.OpenElement(0, "span");
        b.AddAttribute(1, "class", "e-ddl e-input-group e-control-wrapper");
        b.AddAttribute(2, "style", "display:inline-flex;gap:.25rem;width:100%");
        if (AllowFiltering)
        {
            b.OpenElement(3, "input");
            b.AddAttribute(4, "type", "search");
            b.AddAttribute(5, "class", "e-input e-ddl-filter");
            b.AddAttribute(6, "style", "flex:0 1 8em;min-width:0");
            b.AddAttribute(7, "placeholder", SfUtil.Text(Services, "DropDownList_Filter", "Filter"));
            b.AddAttribute(8, "value", _filter);
            b.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => _filter = e.Value?.ToString() ?? ""));
            b.CloseElement();
        }
        b.OpenElement(10, "select");
        b.AddAttribute(12, "class", "e-control e-dropdownlist e-input");
        b.AddAttribute(13, "style", "flex:1 1 auto;min-width:0");
        b.AddAttribute(14, "value", matched ? selected : "");
        b.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeAsync));
        if (!matched)
        {
            b.OpenElement(16, "option");
            b.AddAttribute(17, "value", "");
            b.CloseElement();
        }
        foreach (var item in items)
        {
            // The filter (case-insensitive contains on the text) never hides the selected item.
            var (value, text) = (ValueOf(item), TextOf(item));
            if (_filter.Length > 0 && value != selected && !text.Contains(_filter, StringComparison.OrdinalIgnoreCase)) continue;
            b.OpenElement(19, "option");
            b.AddAttribute(20, "value", value);
            b.AddContent(21, text);
            b.CloseElement();
        }
        b.CloseElement();
        SfUtil.Cascade<ISfParent>(b, 22, this, ChildContent);
        b.CloseElement();
    }
}
