/*
 * Renders one Syncfusion toast host, anchored bottom-right with a close button and progress bar,
 * and keeps a reference to it once rendered. Each public show method builds a ToastModel and hands
 * it to Show, which calls ShowAsync on that reference. The model's title is a localized resource
 * value followed by "!", its content is the caller's message, and its CSS class and icon set the
 * style. The methods therefore depend on the component having rendered first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using Syncfusion.Blazor.Notifications;

namespace SolsaLio.WebApp.BlazorUserInterface.Components.Shared {
  using SolsaLio.WebApp.BlazorUserInterface.Localization;

  /// <summary>
  /// For show toast.
  /// </summary>
  [Microsoft.AspNetCore.Authorization.Authorize]
  public class Toast : ComponentBase {
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree and stays null until the first render
    /// completes.
    /// </summary>
    private SfToast _toastObj;
    [Inject]
    private IStringLocalizer<SharedResource> SharedResource { get; set; }

    /// <summary>
    /// For show toast.
    /// </summary>
    public async Task ShowSuccess(string message) {
      // If WC_Success resolves to "Success", the title becomes "Success!", and the message is
      // passed through unchanged.
      var toastModel = new ToastModel {
        Title = $"{SharedResource["WC_Success"]}!",
        Content = message,
        CssClass = "e-toast-success",
        Icon = "e-success toast-icons"
      };

      await Show(toastModel);
    }

    /// <summary>
    /// For show toast.
    /// </summary>
    public async Task ShowWarning(string message) {
      var toastModel = new ToastModel {
        Title = $"{SharedResource["WC_Warning"]}!",
        Content = message,
        CssClass = "e-toast-warning",
        Icon = "e-warning toast-icons"
      };

      await Show(toastModel);
    }

    /// <summary>
    /// For show toast.
    /// </summary>
    public async Task ShowError(string message) {
      var toastModel = new ToastModel {
        Title = $"{SharedResource["WC_Error"]}!",
        Content = message,
        CssClass = "e-toast-danger",
        Icon = "e-error toast-icons"
      };

      await Show(toastModel);
    }

    /// <summary>
    /// For show toast.
    /// </summary>
    public async Task ShowInfo(string message) {
      var toastModel = new ToastModel {
        Title = $"{SharedResource["WC_Information"]}!",
        Content = message,
        CssClass = "e-toast-info",
        Icon = "e-info toast-icons"
      };

      await Show(toastModel);
    }

    /// <summary>
    /// For show toast.
    /// </summary>
    private async Task Show(ToastModel toastModel) {
      await _toastObj.ShowAsync(toastModel);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
      // Sequence numbers are fixed literals so Blazor's diff can match the same frames on every
      // render.
      builder.OpenComponent<SfToast>(0);
      builder.AddComponentParameter(1, "ID", "toast_type");
      builder.AddComponentParameter(2, "NewestOnTop", true);
      builder.AddComponentParameter(3, "ShowCloseButton", true);
      builder.AddComponentParameter(4, "Timeout", 0);
      builder.AddComponentParameter(5, "ShowProgressBar", true);
      builder.AddAttribute(6, "ChildContent", (RenderFragment)(positionBuilder => {
        positionBuilder.OpenComponent<ToastPosition>(7);
        positionBuilder.AddComponentParameter(8, "X", "Right");
        positionBuilder.AddComponentParameter(9, "Y", "Bottom");
        positionBuilder.CloseComponent();
      }));
      // Runs after rendering and stores the SfToast instance that Show calls.
      builder.AddComponentReferenceCapture(10, reference => _toastObj = (SfToast)reference);
      builder.CloseComponent();
    }
  }
}
