// Stand-in for the Syncfusion Blazor data form: SfDataForm, FormValidator, FormItems, FormItem, Template,
// FormButtons, FormLabelPosition, FormValidationDisplay, FormUpdateEventArgs (an EditForm, plain HTML).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.DataForm;

/// <summary>
/// Only Top exists here; Syncfusion's FormLabelPosition also has Left, which places labels beside
/// their fields.
/// </summary>
public enum FormLabelPosition { Top }

/// <summary>
/// Only Inline exists here; Syncfusion's FormValidationDisplay also offers Tooltip and None.
/// </summary>
public enum FormValidationDisplay { Inline }

public class FormUpdateEventArgs
{
}

/// <summary>
/// An EditForm (id = ID) over Model: OnValidSubmit fires once the validators pass, OnUpdate on each
/// field change. A new Model instance gets a new EditContext.
/// </summary>
public class SfDataForm : ComponentBase, IDisposable
{
    private EditContext? _context;

    [Parameter] public string? ID { get; set; }
    [Parameter] public object? Model { get; set; }
    [Parameter] public FormLabelPosition? LabelPosition { get; set; }
    [Parameter] public FormValidationDisplay ValidationDisplayMode { get; set; }
    [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }
    [Parameter] public EventCallback<FormUpdateEventArgs> OnUpdate { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnParametersSet()
    {
        if (Model == null || ReferenceEquals(_context?.Model, Model)) return;
        Dispose();
        _context = new EditContext(Model);
        _context.OnFieldChanged += FieldChanged;
    }

    private void FieldChanged(object? sender, FieldChangedEventArgs e) => _ = OnUpdate.InvokeAsync(new FormUpdateEventArgs());

    public void Dispose()
    {
        if (_context != null) _context.OnFieldChanged -= FieldChanged;
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (_context == null) return;
        var attributes = new Dictionary<string, object> { ["class"] = LabelPosition == FormLabelPosition.Top ? "e-data-form e-label-top" : "e-data-form" };
        if (ID != null) attributes["id"] = ID;
        b.OpenComponent<EditForm>(0);
        b.AddComponentParameter(1, "EditContext", _context);
        b.AddComponentParameter(2, "OnValidSubmit", OnValidSubmit);
        b.AddComponentParameter(3, "AdditionalAttributes", attributes);
        b.AddComponentParameter(4, "ChildContent", (RenderFragment<EditContext>)(_ => c => SfUtil.Cascade(c, 5, this, ChildContent)));
        b.CloseComponent();
    }
}

/// <summary>Holds the validator components (e.g. DataAnnotationsValidator).</summary>
public class FormValidator : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
}

public class FormItems : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
}

public class Template : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
}

/// <summary>Only its own content: the stand-in adds no default submit button.</summary>
public class FormButtons : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "e-data-form-buttons");
        b.AddContent(2, ChildContent);
        b.CloseElement();
    }
}

/// <summary>
/// Its content (the Template, which brings its own label; LabelText is not rendered) and, below it,
/// the validation messages of Field, refreshed whenever the validation state changes.
/// </summary>
public class FormItem : ComponentBase, IDisposable
{
    private EditContext? _subscribed;

    [Parameter] public string? Field { get; set; }
    [Parameter] public string? LabelText { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [CascadingParameter] private EditContext? EditContext { get; set; }
    [CascadingParameter] private SfDataForm? Form { get; set; }

    protected override void OnParametersSet()
    {
        if (_subscribed == EditContext) return;
        Dispose();
        _subscribed = EditContext;
        if (_subscribed != null) _subscribed.OnValidationStateChanged += Refresh;
    }

    private void Refresh(object? sender, ValidationStateChangedEventArgs e) => StateHasChanged();

    public void Dispose()
    {
        if (_subscribed != null) _subscribed.OnValidationStateChanged -= Refresh;
    }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "e-form-item");
        b.AddAttribute(2, "style", "margin-bottom:.75rem");
        b.AddContent(3, ChildContent);
        if (EditContext != null && Field != null && Form?.ValidationDisplayMode == FormValidationDisplay.Inline)
        {
            foreach (var message in EditContext.GetValidationMessages(new FieldIdentifier(EditContext.Model, Field)))
            {
                b.OpenElement(4, "div");
                b.AddAttribute(5, "class", "validation-message e-error");
                b.AddAttribute(6, "style", "color:#d32f2f;font-size:.875em");
                b.AddContent(7, message);
                b.CloseElement();
            }
        }
        b.CloseElement();
    }
}
