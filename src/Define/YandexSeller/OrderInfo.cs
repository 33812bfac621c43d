namespace MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;

public enum OrderStatus
{
    Processing,
    Delivered,
    Pickup,
    Delivery,
    Cancelled,
    Unpaid,
}

public enum OrderSubStatus
{
    Unknown,
    Started,
    ReadyToShip,
    Shipped,
    ProcessingExpired,
    ShopFailed,
    ReplacingOrder,
    ReservationExpired,
    UserChangedMind,
    UserNotPaid,
    UserRefusedDelivery,
    UserRefusedProduct,
    UserRefusedQuality,
    UserUnreachable,
    TechnicalError,
}

/// <summary>
/// An order with its dates in UTC; the sub-status is set only for Processing and Cancelled.
/// </summary>
public record OrderInfo(
    long                OrderId,
    DateTime            CreationDate,
    OrderStatus         Status,
    OrderSubStatus?     SubStatus,
    OrderInfo.Product[] Products,
    DateTime[]          ShipmentDates)
{
    public record Product(string OfferId, string Name, int ItemId, double Price, int Count, string Currency);
}
