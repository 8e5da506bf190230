/*
 * Holds one partner with its addresses, keyed by integer id, and its article ids; both lists start
 * empty, so a missing list enumerates as nothing.
 */
namespace SolsaLio.Model.Partner;

public class GetPartnerByIdResponse
{
    public string Id { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public List<PartnerAddress> Addresses { get; set; } = [];

    public List<PartnerArticle> Articles { get; set; } = [];
}

public class PartnerAddress
{
    public int Id { get; set; }

    public string Address { get; set; } = string.Empty;
}

public class PartnerArticle
{
    public string ArticleId { get; set; } = string.Empty;
}
