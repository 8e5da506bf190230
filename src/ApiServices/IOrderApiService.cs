/*
 * Refit contract for the order endpoints: create an order, fetch order items for a request, and
 * delete an order by its integer id.
 */
using Ardalis.Result;
using SolsaLio.Model.Order;
using Refit;

namespace SolsaLio.WebApp.BlazorUserInterface.ApiServices;

public interface IOrderApiService
{
    [Post("/api/order")]
    Task<Result> CreateOrder(CreateOrderRequest request);

    [Get("/api/order/order-item")]
    Task<Result<IReadOnlyList<GetOrderItemsResponse>>> GetOrderItems(GetOrderItemsRequest request);

    [Delete("/api/order/{id}")]
    Task<Result> RemoveOrder(int id);
}
