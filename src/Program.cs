/*
 * Starts the Blazor WebAssembly client: it mounts App and HeadOutlet, binds OIDC sign-in options
 * from the "Local" configuration section, and registers API services, localization, local storage,
 * MediatR handlers from this assembly and Syncfusion with its own string localizer. It then builds
 * the host and runs it.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using SolsaLio.WebApp.BlazorUserInterface;
using SolsaLio.WebApp.BlazorUserInterface.Extensions;
using SolsaLio.WebApp.BlazorUserInterface.Notifications;
using SolsaLio.WebApp.BlazorUserInterface.Services;
using Syncfusion.Blazor;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddOidcAuthentication(options => builder.Configuration.Bind("Local", options.ProviderOptions));
builder.Services.RegisterApiServices(builder.Configuration);
builder.Services.AddLocalization();
builder.Services.AddBlazoredLocalStorage();
builder.Services.AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(Program).Assembly));
builder.Services.AddSyncfusionBlazor();
builder.Services.AddSingleton(typeof(ISyncfusionStringLocalizer), typeof(SyncfusionLocalizer));
builder.Services.AddScoped<PartnerChangedStateNotification>();
builder.Services.AddScoped<UserTokenDataService>();

var host = builder.Build();
// Awaited before RunAsync, so whatever this sets up is in place before the first component
// renders.
await host.RegisterLocalization();
await host.RunAsync();
