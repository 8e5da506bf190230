/*
 * Holds an id and a name, both starting as empty strings.
 */
namespace SolsaLio.Model.Partner;

public class GetLogisticProviderPartnersResponse
{
    public string Id { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;
}
