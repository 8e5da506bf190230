// Stand-in for the Syncfusion Blazor list view SfListView with ListViewFieldSettings and
// ListViewTemplates (a plain <ul>, each item rendered by the Template).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Lists;

[CascadingTypeParameter(nameof(TValue))]
public class SfListView<TValue> : ComponentBase
{
    [Parameter] public IEnumerable<TValue>? DataSource { get; set; }
    [Parameter] public string? CssClass { get; set; }
    [Parameter] public bool EnableVirtualization { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", $"e-control e-listview {CssClass}");
        b.AddAttribute(2, "style", "overflow:auto;min-height:0");
        // Not fixed: the templates re-render whenever the list does (e.g. a new DataSource).
        SfUtil.Cascade(b, 3, this, ChildContent, isFixed: false);
        b.CloseElement();
    }
}

/// <summary>Accepted for the callers; the Template decides what an item shows.</summary>
public class ListViewFieldSettings<TValue> : ComponentBase
{
}

public class ListViewTemplates<TValue> : ComponentBase
{
    [Parameter] public RenderFragment<TValue>? Template { get; set; }
    [CascadingParameter] private SfListView<TValue>? List { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "ul");
        b.AddAttribute(1, "class", "e-list-parent e-ul");
        b.AddAttribute(2, "style", "list-style:none;margin:0;padding:0");
        foreach (var item in List?.DataSource ?? [])
        {
            b.OpenElement(3, "li");
            b.AddAttribute(4, "class", "e-list-item");
            b.AddContent(5, Template?.Invoke(item));
            b.CloseElement();
        }
        b.CloseElement();
    }
}
