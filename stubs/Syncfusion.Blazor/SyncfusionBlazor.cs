// Stand-in for the Syncfusion Blazor core: ISyncfusionStringLocalizer, AddSyncfusionBlazor, and
// SfInputBase, the shared part of the stand-in inputs (SfTextBox, SfNumericTextBox, SfDatePicker).
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor.Popups;

namespace Syncfusion.Blazor;

/// <summary>Gives the built-in texts of the components by key.</summary>
public interface ISyncfusionStringLocalizer
{
    string GetText(string key);
}

public static class SyncfusionBlazorServiceExtensions
{
    /// <summary>Registers what the components need: the confirm dialog service.</summary>
    public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services) =>
        services.AddScoped<SfDialogService>();
}

/// <summary>A parent component that its settings/events/position/column children register with.</summary>
internal interface ISfParent
{
    void Attach(ComponentBase child);

    /// <summary>A child that leaves (a removed grid column) unregisters; most parents keep nothing to drop.</summary>
    void Detach(ComponentBase child) { }
}

internal static class SfUtil
{
    /// <summary>The localized text of key; fallback when no localizer is registered or it only echoes the key.</summary>
    public static string Text(IServiceProvider services, string key, string fallback)
    {
        var text = services.GetService<ISyncfusionStringLocalizer>()?.GetText(key);
        return string.IsNullOrEmpty(text) || text == key ? fallback : text;
    }

    /// <summary>A value as HTML inputs and options carry it: invariant, dates as yyyy-MM-dd, the default date empty.</summary>
    public static string ToText(object? value) => value switch
    {
        null => "",
        DateTime d => d == default ? "" : d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString() ?? ""
    };

    /// <summary>Input text back to T (empty text gives default); false when the text does not parse.</summary>
    public static bool TryParse<T>(string? text, out T value)
    {
        value = default!;
        if (string.IsNullOrEmpty(text)) return true;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        try
        {
            value = (T)(type == typeof(DateTime) ? DateTime.Parse(text, CultureInfo.InvariantCulture)
                : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            return true;
        }
        catch (Exception e) when (e is FormatException or OverflowException or InvalidCastException or ArgumentException)
        {
            return false;
        }
    }

    /// <summary>A CSS length: a bare number means pixels.</summary>
    public static string? Px(string? size) => size is { Length: > 0 } && size.All(char.IsDigit) ? size + "px" : size;

    /// <summary>Renders content inside a CascadingValue of value, so that child parts find their parent.</summary>
    public static void Cascade<T>(RenderTreeBuilder b, int seq, T value, RenderFragment? content, bool isFixed = true)
    {
        b.OpenComponent<CascadingValue<T>>(seq);
        b.AddComponentParameter(seq + 1, "Value", value);
        b.AddComponentParameter(seq + 2, "IsFixed", isFixed);
        b.AddComponentParameter(seq + 3, "ChildContent", content);
        b.CloseComponent();
    }
}

/// <summary>
/// Value binding (updated on change), EditContext notification, clear button and the caller's extra
/// attributes (splatted on the input, so @onblur, id, min reach it) of the stand-in inputs.
/// </summary>
public abstract class SfInputBase<TValue> : ComponentBase
{
    private static readonly string[] Skipped = ["TValue", "ShowSpinButton"];
    private ElementReference _input;

    [Parameter] public TValue? Value { get; set; }
    [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
    [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
    [Parameter] public string? Placeholder { get; set; }
    [Parameter] public string? CssClass { get; set; }
    [Parameter] public string? Width { get; set; }
    [Parameter] public bool ShowClearButton { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object>? InputAttributes { get; set; }
    [CascadingParameter] protected EditContext? EditContext { get; set; }
    [Inject] protected IServiceProvider Services { get; set; } = default!;

    protected virtual string Tag => "input";
    protected virtual string? InputType => "text";
    protected virtual TValue? Cleared => default;
    protected virtual bool TryParse(string? text, out TValue value) => SfUtil.TryParse(text, out value);

    /// <summary>Moves the focus into the input (nothing before the first render).</summary>
    public async Task FocusAsync()
    {
        if (_input.Id != null) await _input.FocusAsync();
    }

    protected async Task SetValueAsync(TValue? value)
    {
        Value = value;
        await ValueChanged.InvokeAsync(value!);
        if (ValueExpression != null) EditContext?.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "span");
        b.AddAttribute(1, "class", $"e-input-group e-control-wrapper {CssClass}");
        b.AddAttribute(2, "style", $"display:inline-flex;align-items:center;width:{SfUtil.Px(Width) ?? "100%"}");
        b.OpenElement(3, Tag);
        if (InputType == "number") b.AddAttribute(4, "step", "any");
        b.AddMultipleAttributes(5, InputAttributes?.Where(a => !Skipped.Contains(a.Key))!);
        if (InputType != null) b.AddAttribute(6, "type", InputType);
        b.AddAttribute(7, "class", "e-control e-input");
        b.AddAttribute(8, "style", "flex:1 1 auto;min-width:0");
        b.AddAttribute(9, "placeholder", Placeholder);
        b.AddAttribute(10, "title", Placeholder);
        b.AddAttribute(11, "value", SfUtil.ToText(Value));
        b.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
        {
            if (TryParse(e.Value?.ToString(), out var value)) await SetValueAsync(value);
        }));
        b.AddElementReferenceCapture(13, r => _input = r);
        b.CloseElement();
        if (ShowClearButton)
        {
            b.OpenElement(14, "button");
            b.AddAttribute(15, "type", "button");
            b.AddAttribute(16, "class", "e-clear-icon");
            b.AddAttribute(17, "title", SfUtil.Text(Services, "TextBox_Clear", "Clear"));
            b.AddAttribute(18, "style", "border:0;background:none;cursor:pointer");
            b.AddAttribute(19, "onclick", EventCallback.Factory.Create(this, () => SetValueAsync(Cleared)));
            b.AddContent(20, "×");
            b.CloseElement();
        }
        b.CloseElement();
    }
}
