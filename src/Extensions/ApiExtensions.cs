/*
 * Registers the HTTP clients the app uses to reach its backend. These are a named client "api" for
 * IHttpClientFactory and seven typed Refit clients, each built from one interface, pointed at the
 * same configured base URI and given AuthHeaderHandler in its pipeline.
 */
using SolsaLio.WebApp.BlazorUserInterface.ApiServices;
using SolsaLio.WebApp.BlazorUserInterface.Features.Products;
using SolsaLio.WebApp.BlazorUserInterface.Services;

using Refit;

namespace SolsaLio.WebApp.BlazorUserInterface.Extensions;

public static class ApiExtensions {
  /// <summary>
  /// Every client shares the one base address from "Apis:VelmelixApi" and sends requests through
  /// AuthHeaderHandler, so each call carries the authentication headers.
  /// </summary>
  public static void RegisterApiServices(this IServiceCollection services, IConfigurationRoot configuration) {
    //register HttpClientFactory
    services.AddTransient<AuthHeaderHandler>();
    // Read once here. If the key is missing this is null, and the Uri constructor inside each
    // configuration lambda throws when that client is first created rather than at registration.
    var valroniaBaseUri = configuration.GetValue<string>("Apis:VelmelixApi");
    // AuthHeaderHandler is registered as transient above because each client's handler pipeline
    // resolves its own instance.
    services.AddHttpClient("api", opt => opt.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();

    // Apis
    services.AddRefitClient<IPartnerApiService>().ConfigureHttpClient(c => c.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();

    services.AddRefitClient<IUserApiService>().ConfigureHttpClient(c => c.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();

    services.AddRefitClient<IOrderApiService>().ConfigureHttpClient(c => c.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();
    services.AddRefitClient<IArticleApiService>().ConfigureHttpClient(c => c.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();

    // Features
    services.AddRefitClient<IGetProductsGrid>().ConfigureHttpClient(c => c.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();

    // Feature clients use the same base address and handler as the service clients above.
    services.AddRefitClient<IGetProducts>().ConfigureHttpClient(c => c.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();

    services.AddRefitClient<ICreateProduct>().ConfigureHttpClient(c => c.BaseAddress = new Uri(valroniaBaseUri))
      .AddHttpMessageHandler<AuthHeaderHandler>();
  }
}
