/*
 * Maps the domain OrderSubStatus enum to the API's substatus strings and back, with one arm for
 * each of the fourteen wire values in ReqOrdersResult.OrderSubStatus. The two directions handle
 * unmatched input differently: reading falls back to OrderSubStatus.Unknown, while writing throws.
 * A substatus that arrived as an unrecognized string therefore becomes Unknown and cannot be sent
 * back through ToApiStatus.
 */
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;
using MELMEMEX.Services.YandexSellerConnector.Api;

namespace MELMEMEX.Services.YandexSellerConnector.Extensions;

internal static class OrderSubStatusExtensions
{
    /// <summary>
    /// Unknown, and any value without an arm, throws NotSupportedException. For example,
    /// FromApiStatus("SOMETHING_NEW") returns Unknown, and passing that result here throws.
    /// </summary>
    public static string ToApiStatus(this OrderSubStatus status)
    {
        return status switch
        {
            OrderSubStatus.ProcessingExpired => ReqOrdersResult.OrderSubStatus.ProcessingExpired,
            OrderSubStatus.ReadyToShip => ReqOrdersResult.OrderSubStatus.ReadyToShip,
            OrderSubStatus.ReplacingOrder => ReqOrdersResult.OrderSubStatus.ReplacingOrder,
            OrderSubStatus.ReservationExpired => ReqOrdersResult.OrderSubStatus.ReservationExpired,
            OrderSubStatus.ShopFailed => ReqOrdersResult.OrderSubStatus.ShopFailed,
            OrderSubStatus.Started => ReqOrdersResult.OrderSubStatus.Started,
            OrderSubStatus.UserChangedMind => ReqOrdersResult.OrderSubStatus.UserChangedMind,
            OrderSubStatus.UserNotPaid => ReqOrdersResult.OrderSubStatus.UserNotPaid,
            OrderSubStatus.UserRefusedDelivery => ReqOrdersResult.OrderSubStatus.UserRefusedDelivery,
            OrderSubStatus.UserRefusedProduct => ReqOrdersResult.OrderSubStatus.UserRefusedProduct,
            OrderSubStatus.UserRefusedQuality => ReqOrdersResult.OrderSubStatus.UserRefusedQuality,
            OrderSubStatus.UserUnreachable => ReqOrdersResult.OrderSubStatus.UserUnreachable,
            OrderSubStatus.TechnicalError => ReqOrdersResult.OrderSubStatus.TechnicalError,
            OrderSubStatus.Shipped => ReqOrdersResult.OrderSubStatus.Shipped,
            _ => throw new NotSupportedException()
        };
    }

    /// <summary>
    /// Matching is exact and case-sensitive. Null or unlisted strings, such as a lowercase
    /// "shipped", fall through to Unknown rather than throwing, so a new API substatus does not
    /// break order reading. ToOrderInfo calls this only for Processing and Cancelled orders, so for
    /// other statuses the substatus string is never inspected.
    /// </summary>
    public static OrderSubStatus FromApiStatus(string subStatus)
    {
        return subStatus switch
        {
            ReqOrdersResult.OrderSubStatus.ProcessingExpired => OrderSubStatus.ProcessingExpired,
            ReqOrdersResult.OrderSubStatus.ReadyToShip => OrderSubStatus.ReadyToShip,
            ReqOrdersResult.OrderSubStatus.ReplacingOrder => OrderSubStatus.ReplacingOrder,
            ReqOrdersResult.OrderSubStatus.ReservationExpired => OrderSubStatus.ReservationExpired,
            ReqOrdersResult.OrderSubStatus.ShopFailed => OrderSubStatus.ShopFailed,
            ReqOrdersResult.OrderSubStatus.Started => OrderSubStatus.Started,
            ReqOrdersResult.OrderSubStatus.UserChangedMind => OrderSubStatus.UserChangedMind,
            ReqOrdersResult.OrderSubStatus.UserNotPaid => OrderSubStatus.UserNotPaid,
            ReqOrdersResult.OrderSubStatus.UserRefusedDelivery => OrderSubStatus.UserRefusedDelivery,
            ReqOrdersResult.OrderSubStatus.UserRefusedProduct => OrderSubStatus.UserRefusedProduct,
            ReqOrdersResult.OrderSubStatus.UserRefusedQuality => OrderSubStatus.UserRefusedQuality,
            ReqOrdersResult.OrderSubStatus.UserUnreachable => OrderSubStatus.UserUnreachable,
            ReqOrdersResult.OrderSubStatus.TechnicalError => OrderSubStatus.TechnicalError,
            ReqOrdersResult.OrderSubStatus.Shipped => OrderSubStatus.Shipped,
            _ => OrderSubStatus.Unknown
        };
    }
}
