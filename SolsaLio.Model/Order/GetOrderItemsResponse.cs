/*
 * Holds auto-properties only, with no logic: order identity and process status, dates, partner and
 * delivery address, then the item's article, quantity unit, quantities and money amounts. Its
 * string properties start as empty strings, so a field missing from the data leaves them empty
 * rather than null.
 */
namespace SolsaLio.Model.Order;

/// <summary>
/// One order item row with the header fields of its order repeated on it.
/// </summary>
public class GetOrderItemsResponse
{
    public int OrderId { get; set; }

    public string OrderBarcode { get; set; } = string.Empty;

    public int ProcessStatusId { get; set; }

    public string ProcessStatusDescription { get; set; } = string.Empty;

    public DateTime DateCreate { get; set; }

    public DateTime DateCustomerDelivery { get; set; }

    /// <summary>
    /// The only nullable date on the row: null when no expected delivery date is given, while the
    /// other two dates cannot be null and hold DateTime's default value when absent.
    /// </summary>
    public DateTime? DateExpecetedDelivery { get; set; }

    public string PartnerId { get; set; } = string.Empty;

    public string PartnerName { get; set; } = string.Empty;

    public string PartnerDeliveryAddress { get; set; } = string.Empty;

    public int DeliveryAddressId { get; set; }

    public int DeliveryModeId { get; set; }

    public string OrderComments { get; set; } = string.Empty;

    public string OrderItemBarcode { get; set; } = string.Empty;

    public string ArticleId { get; set; } = string.Empty;

    public string ArticleName { get; set; } = string.Empty;

    public string QuantityUnitId { get; set; } = string.Empty;

    public string QuantityUnitName { get; set; } = string.Empty;

    public decimal QuantityUnitFactor { get; set; }

    public decimal Quantity { get; set; }

    public decimal QuantityKg { get; set; }

    public decimal UnitPrice { get; set; }

    public decimal NettoValue { get; set; }

    public decimal VatValue { get; set; }

    public decimal BruttoValue { get; set; }

    public string Comments { get; set; } = string.Empty;

    public string DeliveryInfo { get; set; } = string.Empty;
}
