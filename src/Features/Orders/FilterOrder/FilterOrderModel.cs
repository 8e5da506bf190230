/*
 * Holds optional order filter criteria: from/to pairs for customer delivery date and creation
 * date, plus four text fields. Every value starts as null.
 */
namespace SolsaLio.WebApp.BlazorUserInterface.Features.Orders.FilterOrder;

public class FilterOrderModel {
  public DateTime? DateCustomerDeliveryFrom { get; set; }

  public DateTime? DateCustomerDeliveryTo { get; set; }

  public DateTime? DateCreateFrom { get; set; }

  public DateTime? DateCreateTo { get; set; }

  public string? PartnerDeliveryAddress { get; set; }

  public string? OrderBarcode { get; set; }

  public string? ProcessStatusDescription { get; set; }

  public string? ArticleName { get; set; }
}
