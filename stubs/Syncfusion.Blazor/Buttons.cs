// Stand-in for the Syncfusion Blazor buttons SfButton and SfIcon with IconName and IconSize (plain HTML).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Buttons;

public enum IconName { Copy, Trash, User }

public enum IconSize { Large }

/// <summary>A button of type="button".</summary>
public class SfButton : ComponentBase
{
    [Parameter] public string? CssClass { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "button");
        b.AddAttribute(1, "type", "button");
        b.AddAttribute(3, "class", $"e-control e-btn {CssClass}");
        if (OnClick.HasDelegate) b.AddAttribute(4, "onclick", OnClick);
        b.AddContent(5, ChildContent);
        b.CloseElement();
    }
}

/// <summary>No icon font here: the icon is a unicode glyph in a span carrying the classes.</summary>
public class SfIcon : ComponentBase
{
    [Parameter] public IconName Name { get; set; }
    [Parameter] public IconSize? Size { get; set; }
    [Parameter] public string? IconCss { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var large = Size == IconSize.Large;
        b.OpenElement(0, "span");
        b.AddAttribute(1, "class", $"e-icons e-{Name.ToString().ToLowerInvariant()}{(large ? " e-large" : "")} {IconCss}");
        b.AddAttribute(2, "aria-hidden", "true");
        b.AddAttribute(3, "style", large ? "font-size:1.4em" : null);
        b.AddContent(4, Name switch { IconName.Copy => "❐", IconName.Trash => "✖", _ => "☺" });
        b.CloseElement();
    }
}
