// Stand-in for the back end's data (the real back end cannot be had here): seed.json loaded into memory at start,
// changed in memory by the calls. Store is also the public marker for WebApplicationFactory<VelmelixApi.Store>.
using System.Text.Json;
using Ardalis.Result;
using SolsaLio.Model.Order;

namespace VelmelixApi;

public record User(string Id, string UserName, string Name, string Rights, List<UserPartner> Partners);
public record UserPartner(string PartnerId, bool IsDefault);
public record Partner(string Id, string Name, List<Address> Addresses, List<string> Articles, List<Unit> Units);
public record Address(int Id, string Text);
/// <summary>A quantity unit of an article for one partner: Factor = kg per unit, Price = per kg.</summary>
public record Unit(string ArticleId, string Id, string Name, decimal Factor, decimal Price, decimal Vat);
public record Article(string Id, string Name, List<string> Groups);
public record Provider(string Id, string Name);
public record Status(int Id, string Description);
public record Order(int Id, string PartnerId, int AddressId, int DeliveryModeId, string? LogisticPartnerId, int StatusId,
    DateTime DateCreate, DateTime DateCustomerDelivery, DateTime? DateExpectedDelivery, string Comments, List<Item> Items);
public record Item(string ArticleId, string UnitId, decimal Quantity, string Comments = "", string DeliveryInfo = "");
public record Product(Guid Id, string Name, int Count, decimal Price, bool IsActive, DateTime ManufacturedDate);

public class Seed
{
    public List<User> Users { get; set; } = [];
    public List<Partner> Partners { get; set; } = [];
    public List<Article> Articles { get; set; } = [];
    public List<Provider> LogisticProviders { get; set; } = [];
    public List<Status> Statuses { get; set; } = [];
    public List<Order> Orders { get; set; } = [];
    public List<Product> Products { get; set; } = [];
}

/// <summary>The in-memory data; one per host. Every read and change takes the lock, as calls run in parallel.</summary>
public class Store(Seed seed)
{
    public Seed Data { get; } = seed;
    public object Lock { get; } = new();

    public static Store Load(string path) =>
        new(JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), JsonSerializerOptions.Web)
            ?? throw new InvalidDataException($"Empty seed file {path}"));

    public User? UserById(string? id) => Data.Users.FirstOrDefault(u => u.Id == id);
    public User? UserByName(string name) =>
        Data.Users.FirstOrDefault(u => string.Equals(u.UserName, name.Trim(), StringComparison.OrdinalIgnoreCase));

    /// <summary>The partner when the user may see it, else null.</summary>
    public Partner? PartnerOf(string? userId, string partnerId) =>
        UserById(userId)?.Partners.Any(p => p.PartnerId == partnerId) == true
            ? Data.Partners.FirstOrDefault(p => p.Id == partnerId)
            : null;

    /// <summary>Wall-clock time without a zone, as the seed dates are written.</summary>
    public static DateTime Now() => DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);

    public static string Barcode(int orderId) => $"ORD-{orderId:D6}";

    /// <summary>One row per order item, the order's header fields repeated, values computed from the seed units.</summary>
    public IEnumerable<GetOrderItemsResponse> Rows(Order o)
    {
        var partner = Data.Partners.First(p => p.Id == o.PartnerId);
        var status = Data.Statuses.FirstOrDefault(s => s.Id == o.StatusId);
        var address = partner.Addresses.FirstOrDefault(a => a.Id == o.AddressId);
        return o.Items.Select((item, i) =>
        {
            var unit = partner.Units.First(u => u.ArticleId == item.ArticleId && u.Id == item.UnitId);
            var kg = item.Quantity * unit.Factor;
            var netto = Math.Round(kg * unit.Price, 2);
            var brutto = Math.Round(netto * (100 + unit.Vat) / 100, 2);
            return new GetOrderItemsResponse
            {
                OrderId = o.Id, OrderBarcode = Barcode(o.Id), ProcessStatusId = o.StatusId,
                ProcessStatusDescription = status?.Description ?? "", DateCreate = o.DateCreate,
                DateCustomerDelivery = o.DateCustomerDelivery, DateExpecetedDelivery = o.DateExpectedDelivery,
                PartnerId = partner.Id, PartnerName = partner.Name, PartnerDeliveryAddress = address?.Text ?? "",
                DeliveryAddressId = o.AddressId, DeliveryModeId = o.DeliveryModeId, OrderComments = o.Comments,
                OrderItemBarcode = $"{Barcode(o.Id)}-{i + 1:D2}", ArticleId = item.ArticleId,
                ArticleName = Data.Articles.FirstOrDefault(a => a.Id == item.ArticleId)?.Name ?? "",
                QuantityUnitId = unit.Id, QuantityUnitName = unit.Name, QuantityUnitFactor = unit.Factor,
                Quantity = item.Quantity, QuantityKg = kg, UnitPrice = unit.Price, NettoValue = netto,
                VatValue = brutto - netto, BruttoValue = brutto, Comments = item.Comments, DeliveryInfo = item.DeliveryInfo,
            };
        });
    }

    public Result<IReadOnlyList<GetOrderItemsResponse>> OrderItems(string? userId, GetOrderItemsRequest r)
    {
        if (PartnerOf(userId, r.PartnerId) is null) return Result<IReadOnlyList<GetOrderItemsResponse>>.NotFound();
        static bool Has(string field, string? filter) =>
            string.IsNullOrWhiteSpace(filter) || field.Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase);
        static bool In(DateTime d, DateTime? from, DateTime? to) => (from is null || from <= d) && (to is null || d <= to);
        lock (Lock)
        {
            return Data.Orders
                .Where(o => o.PartnerId == r.PartnerId && (r.OrderId is null || o.Id == r.OrderId))
                .OrderByDescending(o => o.DateCreate).ThenByDescending(o => o.Id)
                .SelectMany(Rows)
                .Where(x => In(x.DateCreate, r.FilterDateCreateFrom, r.FilterDateCreateTo)
                    && In(x.DateCustomerDelivery, r.FilterDateCustomerDeliveryFrom, r.FilterDateCustomerDeliveryTo)
                    && Has(x.PartnerDeliveryAddress, r.FilterPartnerDeliveryAddress)
                    && Has(x.OrderBarcode, r.FilterOrderBarcode)
                    && Has(x.ProcessStatusDescription, r.FilterProcessStatusDescription)
                    && Has(x.ArticleName, r.FilterArticleName))
                .ToList();
        }
    }

    public Result CreateOrder(string? userId, CreateOrderRequest r)
    {
        var partner = PartnerOf(userId, r.PartnerId);
        if (partner is null) return Result.Error($"Unknown partner '{r.PartnerId}'.");
        if (r.OrderItems is null or { Count: 0 }) return Result.Error("The order has no items.");
        lock (Lock)
        {
            var id = Data.Orders.Select(o => o.Id).DefaultIfEmpty(0).Max() + 1;
            Data.Orders.Add(new Order(id, partner.Id, r.DeliveryAddressId, r.DeliveryModeId, r.LogisticPartnerId,
                Data.Statuses.Min(s => s.Id), Now(), r.DeliveryDate, null, r.Comments ?? "",
                r.OrderItems.Select(i => new Item(i.ArticleId, i.QuantityUnitId, i.Quantity, i.Comments ?? "", i.DeliveryInfo ?? "")).ToList()));
            return Result.Success();
        }
    }

    public Result RemoveOrder(string? userId, int id)
    {
        lock (Lock)
        {
            var order = Data.Orders.FirstOrDefault(o => o.Id == id);
            if (order is null || PartnerOf(userId, order.PartnerId) is null) return Result.Error($"Unknown order {id}.");
            if (order.StatusId >= 7) return Result.Error($"Order {id} is past removal (status {order.StatusId}).");
            Data.Orders.Remove(order);
            return Result.Success();
        }
    }
}
