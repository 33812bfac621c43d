using System;
using Lib.NetExtension.Serialization;

namespace MELMEMEX.Services.YandexSellerConnector.Api;

/// <summary>
/// Request body for changing an order's status, wrapped in an "order" object.
/// </summary>
public class ReqOrderStatusChangeParameters
{
    public class DeliveryDate
    {
        public DateTime realDeliveryDate { get; set; }
    }

    public class Delivery
    {
        public DeliveryDate[]? dates { get; set; }
    }

    public class Order
    {
        /// <summary>
        /// Marked as used by the serializer so it is not treated as dead code. The status value
        /// is one of the ReqOrdersResult.OrderStatus wire values.
        /// </summary>
        [UsedBySerializer]
        public string? status { get; set; }
        public string? substatus { get; set; }
        [UsedBySerializer]
        public Delivery? delivery { get; set; }
    }

    /// <summary>
    /// Initialised so callers can set fields without creating the wrapper first.
    /// </summary>
    public Order order { get; set; } = new Order();
}
