/*
 * Reads the user's numeric rights from a comma-separated "rights" claim and checks whether a
 * single right is among them.
 */
using Microsoft.AspNetCore.Components.Authorization;

namespace SolsaLio.WebApp.BlazorUserInterface.Services
{
	public class UserTokenDataService(AuthenticationStateProvider authenticationStateProvider)
	{
		private AuthenticationStateProvider authStateProvider = authenticationStateProvider;

		public async Task<IReadOnlyList<int>> GetUserRights()
		{
			var authState = await authStateProvider.GetAuthenticationStateAsync();
			// A claim value of "3,7" yields [3, 7]. A missing claim makes First throw, and an
			// empty or non-numeric item makes Convert.ToInt32 throw.
			return authState.User.Claims
				.First(claim => claim.Type == "rights").Value
				.Split(",")
				.Select(v => Convert.ToInt32(v))
				.ToList();
		}

		public async Task<bool> IsInRole(int rightId)
		{
			// Authentication state is fetched again on every call, so nothing is cached.
			var rights = await GetUserRights();
			return rights.Contains(rightId);
		}

	}
}
