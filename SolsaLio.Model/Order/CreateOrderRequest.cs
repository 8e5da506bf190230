/*
 * Holds the data for creating one order: header fields plus a list of item lines, each with a
 * quantity, a kg weight, a unit price and netto, VAT and brutto amounts. The shapes carry no
 * logic, so nothing here checks that these amounts agree.
 */
namespace SolsaLio.Model.Order;

public class CreateOrderRequest
{
    public string PartnerId { get; set; } = string.Empty;

    public int DeliveryAddressId { get; set; }

    /// <summary>
    /// Nullable, so the logistic partner may be left unset, unlike the required string PartnerId.
    /// </summary>
    public string? LogisticPartnerId { get; set; }

    public int DeliveryModeId { get; set; }

    public DateTime DeliveryDate { get; set; }

    public string Comments { get; set; } = string.Empty;

    /// <summary>
    /// Starts as an empty list, so an order with no lines still enumerates without a null check.
    /// </summary>
    public List<OrderItem> OrderItems { get; set; } = [];
}

public class OrderItem
{
    public string ArticleId { get; set; } = string.Empty;

    public string QuantityUnitId { get; set; } = string.Empty;

    public decimal Quantity { get; set; }

    public decimal QuantityKg { get; set; }

    public decimal UnitPrice { get; set; }

    public decimal NettoValue { get; set; }

    public decimal VatValue { get; set; }

    public decimal BruttoValue { get; set; }

    public string DeliveryInfo { get; set; } = string.Empty;

    public string Comments { get; set; } = string.Empty;
}
