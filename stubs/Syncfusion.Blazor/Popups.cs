// Stand-in for the Syncfusion Blazor dialog: SfDialog, DialogTemplates, DialogButtons, DialogButton,
// DialogAnimationSettings, DialogEffect, ButtonType, and SfDialogService shown by SfDialogProvider.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups;

public enum ButtonType { Button, Submit }

public enum DialogEffect { FadeZoom }

/// <summary>Renders nothing while not Visible; else a centred box (over a backdrop when IsModal).</summary>
public class SfDialog : ComponentBase
{
    [Parameter] public bool Visible { get; set; } = true;
    [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
    [Parameter] public bool IsModal { get; set; }
    /// <summary>
    /// A null width renders as "auto" here, while the library's default width is "100%".
    /// </summary>
    [Parameter] public string? Width { get; set; }
    /// <summary>Id of the dialog element; its content element gets "{ID}-content".</summary>
    [Parameter] public string? ID { get; set; }
    /// <summary>
    /// This defaults to true here, so the × button shows unless a caller turns it off. The library
    /// defaults ShowCloseIcon to false.
    /// </summary>
    [Parameter] public bool ShowCloseIcon { get; set; } = true;
    [Parameter] public int ZIndex { get; set; } = 1000;
    [Parameter] public RenderFragment? ChildContent { get; set; }

    internal async Task CloseAsync()
    {
        Visible = false;
        await VisibleChanged.InvokeAsync(false);
    }

    /// <summary>
    /// This stub has no keyboard handling, so Escape does not close the dialog. The library closes
    /// on Escape by default (CloseOnEscape).
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (!Visible) return;
        if (IsModal)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-dlg-overlay");
            b.AddAttribute(2, "style", $"position:fixed;inset:0;background:rgba(0,0,0,.4);z-index:{ZIndex}");
            b.CloseElement();
        }
        b.OpenElement(3, "div");
        b.AddAttribute(4, "id", ID);
        b.AddAttribute(5, "class", "e-control e-dialog e-popup");
        b.AddAttribute(6, "role", "dialog");
        b.AddAttribute(7, "style", $"position:fixed;top:50%;left:50%;transform:translate(-50%,-50%);z-index:{ZIndex + 1};width:{SfUtil.Px(Width) ?? "auto"};max-width:95vw;max-height:90vh;display:flex;flex-direction:column;background:#fff;border-radius:6px;box-shadow:0 4px 20px rgba(0,0,0,.3)");
        SfUtil.Cascade(b, 8, this, ChildContent);
        b.CloseElement();
    }
}

/// <summary>The header (with the × close button) and the scrollable content of the dialog.</summary>
public class DialogTemplates : ComponentBase
{
    [Parameter] public RenderFragment? Header { get; set; }
    [Parameter] public RenderFragment? Content { get; set; }
    [CascadingParameter] private SfDialog? Dialog { get; set; }
    [Inject] private IServiceProvider Services { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        var closable = Dialog?.ShowCloseIcon == true;
        if (Header != null || closable)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-dlg-header-content");
            b.AddAttribute(2, "style", "display:flex;align-items:center;gap:1rem;padding:.75rem 1rem;border-bottom:1px solid #ddd");
            b.OpenElement(3, "div");
            b.AddAttribute(4, "class", "e-dlg-header");
            b.AddAttribute(5, "style", "flex:1;font-weight:600;font-size:1.15rem");
            b.AddContent(6, Header);
            b.CloseElement();
            if (closable)
            {
                var close = SfUtil.Text(Services, "Dialog_Close", "Close");
                b.OpenElement(7, "button");
                b.AddAttribute(8, "type", "button");
                b.AddAttribute(9, "class", "e-dlg-closeicon-btn");
                b.AddAttribute(10, "title", close);
                b.AddAttribute(11, "aria-label", close);
                b.AddAttribute(12, "style", "border:0;background:none;font-size:1.4rem;line-height:1;cursor:pointer");
                b.AddAttribute(13, "onclick", EventCallback.Factory.Create(Dialog!, Dialog!.CloseAsync));
                b.AddContent(14, "×");
                b.CloseElement();
            }
            b.CloseElement();
        }
        b.OpenElement(15, "div");
        b.AddAttribute(16, "id", Dialog?.ID is { } id ? id + "-content" : null);
        b.AddAttribute(17, "class", "e-dlg-content");
        b.AddAttribute(18, "style", "padding:1rem;overflow:auto;min-height:0;max-height:75vh;flex:1 1 auto");
        b.AddContent(19, Content);
        b.CloseElement();
    }
}

/// <summary>The dialog footer holding the DialogButton children.</summary>
public class DialogButtons : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "div");
        b.AddAttribute(1, "class", "e-footer-content");
        b.AddAttribute(2, "style", "display:flex;justify-content:flex-end;gap:.5rem;padding:.75rem 1rem;border-top:1px solid #ddd");
        b.AddContent(3, ChildContent);
        b.CloseElement();
    }
}

/// <summary>A footer button; extra attributes (e.g. form="MyForm" on a Submit button) reach it.</summary>
public class DialogButton : ComponentBase
{
    [Parameter] public string? Content { get; set; }
    [Parameter] public bool IsPrimary { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public ButtonType Type { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object>? HtmlAttributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenElement(0, "button");
        b.AddMultipleAttributes(1, HtmlAttributes!);
        b.AddAttribute(2, "type", Type.ToString().ToLowerInvariant());
        b.AddAttribute(3, "class", IsPrimary ? "e-control e-btn e-primary" : "e-control e-btn");
        if (OnClick.HasDelegate) b.AddAttribute(4, "onclick", OnClick);
        b.AddContent(5, Content);
        b.CloseElement();
    }
}

/// <summary>Accepted for the callers; the stand-in dialog does not animate.</summary>
public class DialogAnimationSettings : ComponentBase
{
    [Parameter] public DialogEffect Effect { get; set; }
}

/// <summary>Opens a modal OK/Cancel box, shown by the SfDialogProvider that the layout places once.</summary>
public class SfDialogService
{
    private TaskCompletionSource<bool>? _answer;

    internal string? Title { get; private set; }
    internal string? Content { get; private set; }
    internal bool IsOpen => _answer != null;
    internal event Action? Changed;

    /// <summary>Completes with true on OK, false on Cancel or close (or when another confirm replaces it).</summary>
    public Task<bool> ConfirmAsync(string content, string title)
    {
        _answer?.TrySetResult(false);
        _answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        (Content, Title) = (content, title);
        Changed?.Invoke();
        return _answer.Task;
    }

    internal void Answer(bool ok)
    {
        var answer = _answer;
        _answer = null;
        Changed?.Invoke();
        answer?.TrySetResult(ok);
    }
}

/// <summary>Renders the open confirm of SfDialogService as a modal SfDialog above other dialogs.</summary>
public class SfDialogProvider : ComponentBase, IDisposable
{
    [Inject] private SfDialogService Service { get; set; } = default!;
    [Inject] private IServiceProvider Services { get; set; } = default!;

    protected override void OnInitialized() => Service.Changed += Refresh;

    public void Dispose() => Service.Changed -= Refresh;

    private void Refresh() => _ = InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        if (!Service.IsOpen) return;
        b.OpenComponent<SfDialog>(0);
        b.AddComponentParameter(1, "Visible", true);
        b.AddComponentParameter(2, "IsModal", true);
        b.AddComponentParameter(3, "Width", "400");
        b.AddComponentParameter(4, "ZIndex", 2000);
        b.AddComponentParameter(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible =>
        {
            if (!visible) Service.Answer(false);
        }));
        b.AddComponentParameter(6, "ChildContent", (RenderFragment)(d =>
        {
            d.OpenComponent<DialogTemplates>(7);
            d.AddComponentParameter(8, "Header", (RenderFragment)(h => h.AddContent(9, Service.Title)));
            d.AddComponentParameter(10, "Content", (RenderFragment)(c => c.AddContent(11, Service.Content)));
            d.CloseComponent();
            d.OpenComponent<DialogButtons>(12);
            d.AddComponentParameter(13, "ChildContent", (RenderFragment)(f =>
            {
                AddButton(f, 14, SfUtil.Text(Services, "Dialog_Ok", "OK"), true);
                AddButton(f, 18, SfUtil.Text(Services, "Dialog_Cancel", "Cancel"), false);
            }));
            d.CloseComponent();
        }));
        b.CloseComponent();
    }

    private void AddButton(RenderTreeBuilder f, int seq, string text, bool ok)
    {
        f.OpenComponent<DialogButton>(seq);
        f.AddComponentParameter(seq + 1, "Content", text);
        f.AddComponentParameter(seq + 2, "IsPrimary", ok);
        f.AddComponentParameter(seq + 3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Service.Answer(ok)));
        f.CloseComponent();
    }
}
