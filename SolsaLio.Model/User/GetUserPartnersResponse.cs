/*
 * Holds a partner id and name with a flag marking whether it is the default.
 */
namespace SolsaLio.Model.User;

public class GetUserPartnersResponse
{
    public string PartnerId { get; set; } = string.Empty;

    public string PartnerName { get; set; } = string.Empty;

    public bool IsDefault { get; set; }
}
