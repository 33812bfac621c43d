/*
 * Maps the domain OrderStatus enum to the API's order status strings and back. There is one arm
 * for each of the six values in ReqOrdersResult.OrderStatus. Both directions cover the same six
 * values, so a round trip returns the input.
 */
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;
using MELMEMEX.Services.YandexSellerConnector.Api;

namespace MELMEMEX.Services.YandexSellerConnector.Extensions;

internal static class OrderStatusExtensions
{
    /// <summary>
    /// Any other enum value, including one cast from an out-of-range integer, throws
    /// NotSupportedException.
    /// </summary>
    public static string ToApiStatus(this OrderStatus status)
    {
        return status switch
        {
            OrderStatus.Cancelled => ReqOrdersResult.OrderStatus.Cancelled,
            OrderStatus.Delivered => ReqOrdersResult.OrderStatus.Delivered,
            OrderStatus.Delivery => ReqOrdersResult.OrderStatus.Delivery,
            OrderStatus.Pickup => ReqOrdersResult.OrderStatus.Pickup,
            OrderStatus.Processing => ReqOrdersResult.OrderStatus.Processing,
            OrderStatus.Unpaid => ReqOrdersResult.OrderStatus.Unpaid,
            _ => throw new NotSupportedException()
        };
    }

    /// <summary>
    /// Matching is exact and case-sensitive. An unknown or null string throws
    /// NotSupportedException, so one unexpected order status makes ToOrderInfo throw for that
    /// order.
    /// </summary>
    public static OrderStatus FromApiStatus(string status)
    {
        return status switch
        {
            ReqOrdersResult.OrderStatus.Cancelled => OrderStatus.Cancelled,
            ReqOrdersResult.OrderStatus.Delivered => OrderStatus.Delivered,
            ReqOrdersResult.OrderStatus.Delivery => OrderStatus.Delivery,
            ReqOrdersResult.OrderStatus.Pickup => OrderStatus.Pickup,
            ReqOrdersResult.OrderStatus.Processing => OrderStatus.Processing,
            ReqOrdersResult.OrderStatus.Unpaid => OrderStatus.Unpaid,
            _ => throw new NotSupportedException()
        };
    }
}
