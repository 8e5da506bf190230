// Stand-in for the Syncfusion Blazor spinner SfSpinner with SpinnerType (a CSS-animated ring and label).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Spinner;

public enum SpinnerType { Material }

/// <summary>While Visible, a page overlay with a turning ring and the Label; nothing otherwise.</summary>
public class SfSpinner : ComponentBase
{
    [Parameter] public bool Visible { get; set; }
    [Parameter] public string? Label { get; set; }
    [Parameter] public string? Size { get; set; }
    /// <summary>
    /// Type is ignored: this stub always draws the same ring, and its enum holds only Material,
    /// unlike Syncfusion's SpinnerType, which offers several theme types drawn differently.
    /// </summary>
    [Parameter] public SpinnerType Type { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (!Visible) return;
        var size = SfUtil.Px(Size) ?? "36px";
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "e-spinner-pane e-spin-show");
        b.AddAttribute(2, "role", "status");
        b.AddAttribute(3, "style", "position:fixed;inset:0;z-index:1900;display:flex;flex-direction:column;align-items:center;justify-content:center;gap:.5rem;background:rgba(255,255,255,.6)");
        b.AddMarkupContent(4, "<style>@keyframes e-spin-rotate{to{transform:rotate(360deg)}}</style>");
        b.OpenElement(5, "div");
        b.AddAttribute(6, "class", "e-spinner-inner");
        b.AddAttribute(7, "style", $"width:{size};height:{size};border:4px solid #ccc;border-top-color:#2e7d32;border-radius:50%;animation:e-spin-rotate 1s linear infinite");
        b.CloseElement();
        b.OpenElement(8, "div");
        b.AddAttribute(9, "class", "e-spin-label");
        b.AddContent(10, Label);
        b.CloseElement();
        b.CloseElement();
    }
}
