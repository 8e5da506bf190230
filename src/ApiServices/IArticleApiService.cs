/*
 * Refit contract that fetches article groups for a list of ids, sending each id as a repeated
 * query parameter.
 */
using Ardalis.Result;
using SolsaLio.Model.Article;
using Refit;

namespace SolsaLio.WebApp.BlazorUserInterface.ApiServices;

public interface IArticleApiService
{
    [Get("/api/articles/article-groups")]
    Task<Result<IReadOnlyList<GetArticleArticleGroupsResponse>>> GetArticleArticleGroupsByIds(
        [Query(CollectionFormat.Multi)] List<string> ids);
}
