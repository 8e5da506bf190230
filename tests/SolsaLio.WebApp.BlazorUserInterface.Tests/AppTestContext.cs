/*
 * Builds a bUnit test context wired like the app's startup, with every API call served by the
 * in-process API host instead of the network. Each HttpClient the factory makes gets the test
 * server's handler as its primary handler. The configured base address only supplies the URL
 * shape. The constructor signs a user in through the host's authorize and token endpoints. It then
 * hands the resulting access token to a fixed token provider and the token's claims to bUnit's
 * authorization, and can store the default partner as the selection. BrowserJSRuntime answers the
 * JS interop calls, so local storage written by the app lands in a dictionary that tests read and
 * change directly.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Blazored.LocalStorage;
using Bunit;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Microsoft.JSInterop;
using SolsaLio.WebApp.BlazorUserInterface.ApiServices;
using SolsaLio.WebApp.BlazorUserInterface.Extensions;
using SolsaLio.WebApp.BlazorUserInterface.Notifications;
using SolsaLio.WebApp.BlazorUserInterface.Services;
using Syncfusion.Blazor;

namespace SolsaLio.WebApp.BlazorUserInterface.Tests;

/// <summary>
/// Joins the app's services as Program.cs does, against the back-end stand-in run in-process, for a
/// user signed in through the stand-in's sign-in flow. The browser's local storage is a dictionary.
/// </summary>
public sealed class AppTestContext : BunitContext
{
    /// <summary>
    /// The API host starts on first use of Server or CreateClient. Sign-in and the app's HTTP
    /// handlers share this one instance, and Dispose releases it.
    /// </summary>
    public WebApplicationFactory<VelmelixApi.Store> Api { get; } = new();

    public BrowserJSRuntime Browser { get; } = new();

    /// <summary>
    /// Passing false for partnerSelected leaves local storage empty. A test can then add services
    /// before calling SelectDefaultPartner itself, because that call resolves services and builds
    /// the provider.
    /// </summary>
    public AppTestContext(string userName = "anna", bool partnerSelected = true)
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["Apis:VelmelixApi"] = "http://localhost:5100" })
            .Build();
        Services.AddSingleton<IConfiguration>(configuration);

        Services.RegisterApiServices(configuration);
        Services.AddLocalization();
        Services.AddBlazoredLocalStorage();
        Services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(SyncfusionLocalizer).Assembly));
        Services.AddSyncfusionBlazor();
        Services.AddSingleton(typeof(ISyncfusionStringLocalizer), typeof(SyncfusionLocalizer));
        Services.AddScoped<PartnerChangedStateNotification>();
        Services.AddScoped<UserTokenDataService>();

        // What the browser and the sign-in library hand the app.
        Services.ConfigureAll<HttpClientFactoryOptions>(options => options.HttpMessageHandlerBuilderActions.Add(
            handler => handler.PrimaryHandler = Api.Server.CreateHandler()));
        // The token is fetched once and serves the whole context; the provider below does not
        // renew it.
        var token = SignIn(userName);
        Services.AddSingleton<IAccessTokenProvider>(new SignedInTokenProvider(token));
        Services.AddSingleton<IJSRuntime>(Browser);
        // The token is read without validation. Its "name" claim becomes the authorized user, and
        // all of its claims go to authorization so components see the same claims the API
        // receives.
        var claims = new JsonWebToken(token).Claims.ToArray();
        var authorization = AddAuthorization();
        // First throws if the token has no "name" claim.
        authorization.SetAuthorized(claims.First(c => c.Type == "name").Value);
        authorization.SetClaims(claims);

        if (partnerSelected) SelectDefaultPartner();
    }

    /// <summary>What the top bar's partner selection leaves behind: the default partner stored.</summary>
    public void SelectDefaultPartner()
    {
        // Blocks on Result and uses the app's own API service, so the partner list comes from the
        // in-process host. First throws if no partner is marked default.
        var partner = Services.GetRequiredService<IUserApiService>().GetUserPartners().Result.Value.First(p => p.IsDefault);
        // These keys are written straight into the dictionary, not through Blazored.LocalStorage.
        Browser.LocalStorage["SelectedPartnerId"] = partner.PartnerId;
        Browser.LocalStorage["SelectedPartnerName"] = partner.PartnerName;
        // Notifies only after storage is written, so listeners that read the selection find the
        // new values.
        Services.GetRequiredService<PartnerChangedStateNotification>()
            .SetStateAndNotify(PartnerChangedStateNotification.SelectionState.Selected);
    }

    /// <summary>The code flow with PKCE, as the sign-in library walks it in the browser.</summary>
    private string SignIn(string userName)
    {
        // Redirects are off so the authorize response's redirect can be read, since its Location
        // carries the code.
        using var client = Api.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        // 32 random bytes give a base64url verifier. The challenge is the SHA-256 of the
        // verifier's ASCII bytes, base64url-encoded, as the S256 method requires.
        var verifier = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        var challenge = Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)));
        // Under OAuth the token request must repeat the same redirect URI as the authorize
        // request.
        const string redirectUri = "http://localhost:5000/authentication/login-callback";
        // Posting username and action signs in directly, skipping any login page.
        var login = client.PostAsync("/connect/authorize", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["client_id"] = "solsalio-webapp",
            ["redirect_uri"] = redirectUri,
            ["response_type"] = "code",
            ["scope"] = "openid profile",
            ["state"] = "state",
            ["code_challenge"] = challenge,
            ["code_challenge_method"] = "S256",
            ["username"] = userName,
            ["action"] = "signin"
        })).Result;
        // Location! throws if the authorize call did not redirect, for example when sign-in
        // failed.
        var code = QueryHelpers.ParseQuery(login.Headers.Location!.Query)["code"].ToString();
        var answer = client.PostAsync("/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["client_id"] = "solsalio-webapp",
            ["redirect_uri"] = redirectUri,
            ["code"] = code,
            ["code_verifier"] = verifier
        })).Result;
        using var json = JsonDocument.Parse(answer.Content.ReadAsStringAsync().Result);
        return json.RootElement.GetProperty("access_token").GetString()!;
    }

    /// <summary>
    /// Components and services are torn down first, then the API host they call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Api.Dispose();
    }

    /// <summary>
    /// Every request, whatever its options, succeeds with the same token, which expires one hour
    /// after the call.
    /// </summary>
    private sealed class SignedInTokenProvider(string token) : IAccessTokenProvider
    {
        public ValueTask<AccessTokenResult> RequestAccessToken() => RequestAccessToken(new AccessTokenRequestOptions());

        public ValueTask<AccessTokenResult> RequestAccessToken(AccessTokenRequestOptions options) =>
            ValueTask.FromResult(new AccessTokenResult(AccessTokenResultStatus.Success,
                new AccessToken { Value = token, Expires = DateTimeOffset.Now.AddHours(1) }, null, null));
    }
}

/// <summary>
/// The browser side of JS interop: local storage as a dictionary, every other call recorded and
/// answered with the default value.
/// </summary>
public sealed class BrowserJSRuntime : IJSRuntime
{
    public Dictionary<string, string> LocalStorage { get; } = new();

    /// <summary>
    /// Each call is recorded, storage calls included, so tests can assert JS side effects such as
    /// scrolling.
    /// </summary>
    public List<(string Identifier, object?[]? Args)> Calls { get; } = new();

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) =>
        InvokeAsync<TValue>(identifier, CancellationToken.None, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
    {
        Calls.Add((identifier, args));
        // getItem yields null for a missing key. setItem stores the value, and the assignment's
        // string result is discarded below.
        object? result = identifier switch
        {
            "localStorage.getItem" => LocalStorage.GetValueOrDefault((string)args![0]!),
            "localStorage.setItem" => LocalStorage[(string)args![0]!] = (string)args[1]!,
            _ => null
        };
        // setItem answers default because the caller expects no value.
        return ValueTask.FromResult(identifier == "localStorage.setItem" ? default! : (TValue)result!);
    }
}
