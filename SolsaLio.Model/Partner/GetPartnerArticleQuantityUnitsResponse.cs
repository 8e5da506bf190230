namespace SolsaLio.Model.Partner;

/// <summary>
/// One unit an article is sold in for a partner: the factor is the unit's weight in kg, the price
/// is per kg.
/// </summary>
public class GetPartnerArticleQuantityUnitsResponse
{
    public string ArticleId { get; set; } = string.Empty;

    public string QuantityUnitId { get; set; } = string.Empty;

    public string QuantityUnitName { get; set; } = string.Empty;

    public decimal QuantityUnitFactor { get; set; }

    public decimal Price { get; set; }

    public decimal ArticleVatPercent { get; set; }
}
