/*
 * Converts one API order into the domain OrderInfo. Status and substatus become enums, and
 * creation and shipment times are converted from the TimeZoneInfoHelper.RussianStandardTime zone
 * to UTC. Each item becomes a Product that carries the order's currency.
 */
using System.Linq;
using Lib.NetExtension.Extensions;
using Lib.NetExtension.Helpers;
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;
using MELMEMEX.Services.YandexSellerConnector.Api;

namespace MELMEMEX.Services.YandexSellerConnector.Extensions;

internal static class ReqOrdersResultExtensions
{
    public static OrderInfo ToOrderInfo(this ReqOrdersResult.Order me)
    {
        var status = OrderStatusExtensions.FromApiStatus(me.status);
        // The substatus is read only when InSet finds the status among Processing and Cancelled.
        // Otherwise it is null, whatever the API sent.
        var subStatus = status.InSet(OrderStatus.Processing, OrderStatus.Cancelled)
            ? OrderSubStatusExtensions.FromApiStatus(me.substatus)
            : (OrderSubStatus?)null;
        
        // A null shipments array yields an empty array rather than null.
        var shipmentDates = me.delivery.shipments
            ?.Select(x =>
            {
                // https://yandex.ru/dev/market/partner-api/doc/ru/reference/orders/getOrders
                return TimeZoneInfo.ConvertTimeToUtc(x.shipmentDate, TimeZoneInfoHelper.RussianStandardTime);
            }).ToArray()
            ?? [];

        // Every product repeats the order-level currency, since items carry none of their own.
        var products = me.items.Select(item =>
            {
                return new OrderInfo.Product(
                    item.shopSku,
                    item.offerName,
                    item.id,
                    item.price,
                    item.count,
                    me.currency);
            })
            .ToArray();

        return new OrderInfo(
            me.id,
            TimeZoneInfo.ConvertTimeToUtc(me.creationDate, TimeZoneInfoHelper.RussianStandardTime),
            status,
            subStatus,
            products,
            shipmentDates);
    }
}
