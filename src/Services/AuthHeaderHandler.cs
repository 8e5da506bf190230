/*
 * Attaches the current user's bearer access token to each outgoing HTTP request, then passes the
 * request on down the handler chain.
 */
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Net.Http.Headers;

namespace SolsaLio.WebApp.BlazorUserInterface.Services
{
	public class AuthHeaderHandler(IAccessTokenProvider TokenProvider) : DelegatingHandler
	{
		private IAccessTokenProvider tokenProvider = TokenProvider;
		protected override async Task<HttpResponseMessage> SendAsync(
			HttpRequestMessage request,
			CancellationToken cancellationToken
		)
		{
			var token = await tokenProvider.RequestAccessToken();
			// If no token can be obtained, the request is still sent, only without an
			// Authorization header.
			if (token.TryGetToken(out AccessToken accessToken))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken.Value);
			}
			return await base.SendAsync
			(
				request, cancellationToken
			).ConfigureAwait(false);
		}
	}
}
