/*
 * Refit contract fetching the user's partners with a parameterless GET.
 */
using Ardalis.Result;
using SolsaLio.Model.User;
using Refit;

namespace SolsaLio.WebApp.BlazorUserInterface.ApiServices;

public interface IUserApiService
{
    [Get("/api/user/partners")]
    Task<Result<IReadOnlyList<GetUserPartnersResponse>>> GetUserPartners();
}
