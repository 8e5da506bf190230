/*
 * Holds the create-order form. Its header fields are checked by DataAnnotations with a localized
 * required message from SharedResource. Its list of OrderItemViewModel lines carries quantity,
 * unit, kilogram weight, unit price and netto, VAT and brutto values. Nothing here computes those
 * values; they are stored as set.
 */
using System.ComponentModel.DataAnnotations;

using SolsaLio.WebApp.BlazorUserInterface.Localization;

namespace SolsaLio.WebApp.BlazorUserInterface.Features.Orders.CreateOrder;

public class CreateOrderViewModel {
  [Required(ErrorMessageResourceName = nameof(SharedResource.WC_Validation_Required), ErrorMessageResourceType = typeof(SharedResource))]
  public int DeliveryAddressId { get; set; }

  [Required(ErrorMessageResourceName = nameof(SharedResource.WC_Validation_Required), ErrorMessageResourceType = typeof(SharedResource))]
  public int DeliveryModeId { get; set; }

  public string LogisticPartnerId { get; set; }

  public DateTime DeliveryDate { get; set; }

  /// <summary>
  /// Required rejects empty strings by default, so the string.Empty default fails validation until
  /// a partner is chosen.
  /// </summary>
  [Required(ErrorMessageResourceName = nameof(SharedResource.WC_Validation_Required), ErrorMessageResourceType = typeof(SharedResource))]
  public string PartnerId { get; set; } = string.Empty;

  public string PartnerName { get; set; } = string.Empty;

  public string Username { get; set; } = string.Empty;

  public string Comments { get; set; } = string.Empty;

  /// <summary>
  /// Starts as an empty list rather than null, so lines can be added directly.
  /// </summary>
  public List<OrderItemViewModel> OrderItems { get; set; } = [];
}

public class OrderItemViewModel {
  public string ArticleId { get; set; } = string.Empty;

  public decimal Quantity { get; set; }

  public string QuantityUnitId { get; set; } = string.Empty;

  public decimal QuantityKg { get; set; }

  public decimal UnitPrice { get; set; }

  public decimal NettoValue { get; set; }

  public decimal VatValue { get; set; }

  public decimal BruttoValue { get; set; }

  public string DeliveryInformation { get; set; } = string.Empty;

  public string Comments { get; set; } = string.Empty;
}
