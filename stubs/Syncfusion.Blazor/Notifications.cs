// Stand-in for the Syncfusion Blazor toast SfToast with ToastModel and ToastPosition (fixed-position boxes).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Notifications;

public class ToastModel
{
    public string? Title { get; set; }
    public string? Content { get; set; }
    public string? CssClass { get; set; }
    public string? Icon { get; set; }
}

/// <summary>The corner of the toasts: X Left/Center/Right, Y Top/Bottom.</summary>
public class ToastPosition : ComponentBase
{
    [Parameter] public string X { get; set; } = "Left";
    [Parameter] public string Y { get; set; } = "Top";
    [CascadingParameter] internal ISfParent? Parent { get; set; }

    protected override void OnInitialized() => Parent?.Attach(this);
}

public class SfToast : ComponentBase, ISfParent
{
    private readonly List<ToastModel> _toasts = [];
    private ToastPosition? _position;

    [Parameter] public string? ID { get; set; }
    /// <summary>
    /// This defaults to false here, so each new toast is appended below the older ones. The library
    /// defaults NewestOnTop to true.
    /// </summary>
    [Parameter] public bool NewestOnTop { get; set; }
    [Parameter] public bool ShowCloseButton { get; set; }
    /// <summary>Accepted for the callers; a toast stays until closed.</summary>
    [Parameter] public int Timeout { get; set; }
    /// <summary>
    /// This stub ignores it and never draws a progress bar. In the library it shows the time left
    /// before the toast hides.
    /// </summary>
    [Parameter] public bool ShowProgressBar { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Inject] private IServiceProvider Services { get; set; } = default!;

    void ISfParent.Attach(ComponentBase child)
    {
        _position = child as ToastPosition ?? _position;
        StateHasChanged();
    }

    public Task ShowAsync(ToastModel toast) => InvokeAsync(() =>
    {
        _toasts.Insert(NewestOnTop ? 0 : _toasts.Count, toast);
        StateHasChanged();
    });

    private void Hide(ToastModel toast)
    {
        if (_toasts.Remove(toast)) StateHasChanged();
    }

    private static string Accent(string? css) =>
        css?.Contains("success") == true ? "#2e7d32" : css?.Contains("danger") == true ? "#c62828"
        : css?.Contains("warning") == true ? "#ef6c00" : "#1565c0";

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var x = (_position?.X ?? "Left").ToLowerInvariant();
        var y = (_position?.Y ?? "Top").ToLowerInvariant();
        b.OpenElement(0, "div");
        b.AddAttribute(1, "id", ID);
        b.AddAttribute(2, "class", $"e-toast-container e-toast-{y}-{x}");
        b.AddAttribute(3, "style", $"position:fixed;z-index:1950;{(x == "center" ? "left:50%;transform:translateX(-50%)" : x + ":1rem")};{y}:1rem;display:flex;flex-direction:column;gap:.5rem;max-width:90vw");
        foreach (var toast in _toasts)
        {
            b.OpenElement(4, "div");
            b.SetKey(toast);
            b.AddAttribute(5, "class", $"e-toast {toast.CssClass}");
            b.AddAttribute(6, "role", "alert");
            b.AddAttribute(7, "style", $"display:flex;gap:.75rem;align-items:flex-start;min-width:18rem;padding:.75rem 1rem;background:#fff;border:1px solid #ccc;border-left:6px solid {Accent(toast.CssClass)};border-radius:4px;box-shadow:0 2px 8px rgba(0,0,0,.2)");
            b.OpenElement(8, "span");
            b.AddAttribute(9, "class", $"e-toast-icon {toast.Icon}");
            b.CloseElement();
            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "e-toast-message");
            b.AddAttribute(12, "style", "flex:1");
            b.OpenElement(13, "div");
            b.AddAttribute(14, "class", "e-toast-title");
            b.AddAttribute(15, "style", "font-weight:600");
            b.AddContent(16, toast.Title);
            b.CloseElement();
            b.OpenElement(17, "div");
            b.AddAttribute(18, "class", "e-toast-content");
            b.AddContent(19, toast.Content);
            b.CloseElement();
            b.CloseElement();
            if (ShowCloseButton)
            {
                b.OpenElement(20, "button");
                b.AddAttribute(21, "type", "button");
                b.AddAttribute(22, "class", "e-toast-close-icon e-btn");
                b.AddAttribute(23, "onclick", EventCallback.Factory.Create(this, () => Hide(toast)));
                b.AddContent(24, SfUtil.Text(Services, "Toast_Close", "Close"));
                b.CloseElement();
            }
            b.CloseElement();
        }
        b.CloseElement();
        SfUtil.Cascade<ISfParent>(b, 25, this, ChildContent);
    }
}
