/*
 * Refit contract for partner lookups: one partner by its string id, the partners that are logistic
 * providers, and the article quantity units of one partner.
 */
using Ardalis.Result;
using SolsaLio.Model.Partner;
using Refit;

namespace SolsaLio.WebApp.BlazorUserInterface.ApiServices;

public interface IPartnerApiService
{
    [Get("/api/partner/{id}")]
    Task<Result<GetPartnerByIdResponse>> GetPartnerById(string id);

    [Get("/api/partner/logistic-providers")]
    Task<Result<List<GetLogisticProviderPartnersResponse>>> GetLogisticProviderPartners();

    [Get("/api/partner/{id}/article-quantity-units")]
    Task<Result<IReadOnlyList<GetPartnerArticleQuantityUnitsResponse>>> GetPartnerArticleQuantityUnits(string id);
}
