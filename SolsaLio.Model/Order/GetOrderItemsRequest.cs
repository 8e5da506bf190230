namespace SolsaLio.Model.Order;

/// <summary>
/// Sent as query parameters; a null field is left out and narrows nothing.
/// </summary>
public class GetOrderItemsRequest
{
    public string PartnerId { get; set; } = string.Empty;

    public int? OrderId { get; set; }

    public DateTime? FilterDateCustomerDeliveryFrom { get; set; }

    public DateTime? FilterDateCustomerDeliveryTo { get; set; }

    public DateTime? FilterDateCreateFrom { get; set; }

    public DateTime? FilterDateCreateTo { get; set; }

    public string? FilterPartnerDeliveryAddress { get; set; }

    public string? FilterOrderBarcode { get; set; }

    public string? FilterProcessStatusDescription { get; set; }

    public string? FilterArticleName { get; set; }
}
