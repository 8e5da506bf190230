namespace SolsaLio.Model.Article;

/// <summary>
/// One row per article and article group, so an article in two groups gives two rows.
/// </summary>
public class GetArticleArticleGroupsResponse
{
    public string ArticleId { get; set; } = string.Empty;

    public string ArticleName { get; set; } = string.Empty;

    public string ArticleGroupName { get; set; } = string.Empty;
}
