// Stand-in for the back end's REST API (the real back end cannot be had here). Every answer is HTTP 200 with an
// Ardalis Result body, as the app's Refit clients expect; only POST /api/products/list answers the grid's raw { result, count }.
using System.Security.Claims;
using Ardalis.Result;
using IResult = Microsoft.AspNetCore.Http.IResult;
using Microsoft.AspNetCore.Mvc;
using SolsaLio.Model.Article;
using SolsaLio.Model.Order;
using SolsaLio.Model.Partner;
using SolsaLio.Model.User;
using Syncfusion.Blazor.Data;

namespace VelmelixApi;

public record CreateProductRequest(string? Name, int Count, decimal Price);

public static class Api
{
    static string? Sub(ClaimsPrincipal user) => user.FindFirstValue("sub");

    public static void MapApi(this WebApplication app)
    {
        var api = app.MapGroup("/api").RequireAuthorization();

        api.MapGet("/user/partners", (ClaimsPrincipal user, Store store) =>
        {
            var u = store.UserById(Sub(user));
            if (u is null) return Results.Ok(Result<IReadOnlyList<GetUserPartnersResponse>>.NotFound());
            IReadOnlyList<GetUserPartnersResponse> list = u.Partners.Select(p => new GetUserPartnersResponse
            {
                PartnerId = p.PartnerId, IsDefault = p.IsDefault,
                PartnerName = store.Data.Partners.First(x => x.Id == p.PartnerId).Name,
            }).ToList();
            return Results.Ok(Result.Success(list));
        });

        api.MapGet("/partner/logistic-providers", (Store store) => Results.Ok(Result.Success(
            store.Data.LogisticProviders.Select(p => new GetLogisticProviderPartnersResponse { Id = p.Id, Name = p.Name }).ToList())));

        api.MapGet("/partner/{id}", (string id, ClaimsPrincipal user, Store store) =>
            Results.Ok(store.PartnerOf(Sub(user), id) is { } p
                ? Result.Success(new GetPartnerByIdResponse
                {
                    Id = p.Id, Name = p.Name,
                    Addresses = p.Addresses.Select(a => new PartnerAddress { Id = a.Id, Address = a.Text }).ToList(),
                    Articles = p.Articles.Select(a => new PartnerArticle { ArticleId = a }).ToList(),
                })
                : Result<GetPartnerByIdResponse>.NotFound()));

        api.MapGet("/partner/{id}/article-quantity-units", (string id, ClaimsPrincipal user, Store store) =>
        {
            if (store.PartnerOf(Sub(user), id) is not { } p)
                return Results.Ok(Result<IReadOnlyList<GetPartnerArticleQuantityUnitsResponse>>.NotFound());
            IReadOnlyList<GetPartnerArticleQuantityUnitsResponse> units = p.Units.Select(u => new GetPartnerArticleQuantityUnitsResponse
            {
                ArticleId = u.ArticleId, QuantityUnitId = u.Id, QuantityUnitName = u.Name,
                QuantityUnitFactor = u.Factor, Price = u.Price, ArticleVatPercent = u.Vat,
            }).ToList();
            return Results.Ok(Result.Success(units));
        });

        api.MapGet("/articles/article-groups", ([FromQuery] string[]? ids, Store store) =>
        {
            IReadOnlyList<GetArticleArticleGroupsResponse> rows = store.Data.Articles
                .Where(a => ids?.Contains(a.Id) == true)
                .SelectMany(a => a.Groups.Select(g => new GetArticleArticleGroupsResponse
                {
                    ArticleId = a.Id, ArticleName = a.Name, ArticleGroupName = g,
                }))
                .ToList();
            return Results.Ok(Result.Success(rows));
        });

        api.MapGet("/order/order-item", ([AsParameters] GetOrderItemsRequest request, ClaimsPrincipal user, Store store) =>
            Results.Ok(store.OrderItems(Sub(user), request)));

        api.MapPost("/order", (CreateOrderRequest request, ClaimsPrincipal user, Store store) =>
            Results.Ok(store.CreateOrder(Sub(user), request)));

        api.MapDelete("/order/{id:int}", (int id, ClaimsPrincipal user, Store store) =>
            Results.Ok(store.RemoveOrder(Sub(user), id)));

        IResult AllProducts(Store store)
        {
            lock (store.Lock) return Results.Ok(Result.Success(store.Data.Products.ToList()));
        }
        api.MapGet("/products", AllProducts);
        api.MapGet("/products/list", AllProducts);

        api.MapPost("/products/list", (DataManagerRequest request, Store store) =>
        {
            lock (store.Lock)
            {
                var (rows, count) = DataOperations.Execute(store.Data.Products.ToList(), request);
                return Results.Ok(new DataResult<Product> { Result = rows, Count = count });
            }
        });

        api.MapPost("/products", (CreateProductRequest request, Store store) =>
        {
            lock (store.Lock)
                store.Data.Products.Add(new Product(Guid.NewGuid(), request.Name ?? "", request.Count, request.Price, true, Store.Now().Date));
            return Results.Ok(Result.Success());
        });
    }
}
