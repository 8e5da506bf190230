/*
 * Renders RemoteAuthenticatorView for the routed action, overriding three of its states: nothing
 * while logging in, a fixed cancel heading on login failure, and a RedirectToLogin after logout.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using SolsaLio.WebApp.BlazorUserInterface.Layout;

namespace SolsaLio.WebApp.BlazorUserInterface.Pages;

[Authorize]
[AllowAnonymous]
[Route("/authentication/{action}")]

public class Authentication : ComponentBase
{
    [Parameter]
    public string? Action { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RemoteAuthenticatorView>(0);
        builder.AddComponentParameter(1, "Action", this.Action);
        builder.AddAttribute(2, "LoggingIn", new RenderFragment(loggingInBuilder => { }));
        // The failure message passed as context is not shown.
        builder.AddAttribute(3, "LogInFailed", new RenderFragment<string>((string context) => failedBuilder =>
        {
            failedBuilder.AddMarkupContent(4, "<h2>Your have canceled the Login action.</h2>");
        }));
        builder.AddAttribute(5, "LogOutSucceeded", new RenderFragment(loggedOutBuilder => {
        // Sends the user back to login right after logout.
        loggedOutBuilder.OpenComponent<RedirectToLogin>(6);
        loggedOutBuilder.CloseComponent(); }));
        builder.CloseComponent();
    }
}
