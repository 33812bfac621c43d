/*
 * Models a paged orders reply: a status, a pager, the orders and any errors. It also holds the
 * wire strings for order status and substatus, which OrderStatusExtensions and
 * OrderSubStatusExtensions map to and from the domain enums. Each order holds its money totals,
 * its items, and a delivery with dates, a region chain, tracks and shipments. Two date fields need
 * custom layouts, so they carry converters; every other date in the delivery block stays a raw
 * string.
 */
using MELMEMEX.Services.YandexSellerConnector.Api.Converters;

using System.Text.Json.Serialization;

using Lib.NetExtension.Extensions;

namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqOrdersResult
{
    /// <summary>
    /// Exact wire values for the order status. The status mappers compare against these strings
    /// with switch matching, which is case-sensitive, so spelling and case must match the API
    /// exactly.
    /// </summary>
    public static class OrderStatus
    {
        public const string Processing = "PROCESSING";
        public const string Delivered = "DELIVERED";
        public const string Pickup = "PICKUP";
        public const string Delivery = "DELIVERY";
        public const string Cancelled = "CANCELLED";
        public const string Unpaid = "UNPAID";
    }

    /// <summary>
    /// Wire values for the order substatus. Strings not listed here map to OrderSubStatus.Unknown
    /// when read.
    /// </summary>
    public static class OrderSubStatus
    {
        public const string Started = "STARTED";
        public const string ReadyToShip = "READY_TO_SHIP";
        public const string Shipped = "SHIPPED";
        public const string ProcessingExpired = "PROCESSING_EXPIRED";
        public const string ShopFailed = "SHOP_FAILED";
        public const string ReplacingOrder = "REPLACING_ORDER";
        public const string ReservationExpired = "RESERVATION_EXPIRED";
        public const string UserChangedMind = "USER_CHANGED_MIND";
        public const string UserNotPaid = "USER_NOT_PAID";
        public const string UserRefusedDelivery = "USER_REFUSED_DELIVERY";
        public const string UserRefusedProduct = "USER_REFUSED_PRODUCT";
        public const string UserRefusedQuality = "USER_REFUSED_QUALITY";
        public const string UserUnreachable = "USER_UNREACHABLE";
        public const string TechnicalError = "TECHNICAL_ERROR";
    }

    public string? status { get; set; }
    public Pager? pager { get; set; }
    public Order[]? orders { get; set; }
    public Error[]? errors { get; set; }

    public class Error
    {
        public string? code { get; set; }
        public string? message { get; set; }
    }
    
    public class Box
    {
        public int id { get; set; }
        public string? fulfilmentId { get; set; }
    }

    public class Dates
    {
        /// <summary>
        /// The delivery window stays as four raw strings, so no layout or time zone is applied to
        /// these values here.
        /// </summary>
        public string? fromDate { get; set; }
        public string? toDate { get; set; }
        public string? fromTime { get; set; }
        public string? toTime { get; set; }
    }

    public class Delivery
    {
        public string? type { get; set; }
        public string? serviceName { get; set; }
        public double price { get; set; }
        public string? deliveryPartnerType { get; set; }
        public Dates? dates { get; set; }
        public Region? region { get; set; }
        public int deliveryServiceId { get; set; }
        public Track[]? tracks { get; set; }
        public Shipment[]? shipments { get; set; }
    }

    /// <summary>
    /// One line of an order. ToOrderInfo reads shopSku, offerName, id, price and count and ignores
    /// the rest.
    /// </summary>
    public class Item
    {
        public int id { get; set; }
        public int feedId { get; set; }
        public string? offerId { get; set; }
        public string? feedCategoryId { get; set; }
        public string? offerName { get; set; }
        public double price { get; set; }
        public double buyerPrice { get; set; }
        public double buyerPriceBeforeDiscount { get; set; }
        public int count { get; set; }
        public string? vat { get; set; }
        public string? shopSku { get; set; }
        public double subsidy { get; set; }
        public string? partnerWarehouseId { get; set; }
    }

    /// <summary>
    /// One order. ToOrderInfo converts its status and substatus strings to domain enums.
    /// </summary>
    public class Order
    {
        public long id { get; set; }
        public string? status { get; set; }
        public string? substatus { get; set; }
        /// <summary>
        /// Parsed with the dd-MM-yyyy HH:mm:ss converter. The result has Kind Unspecified, which
        /// lets ToOrderInfo treat it as local to a named zone and convert it to UTC.
        /// </summary>
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime creationDate { get; set; }
        public string? currency { get; set; }
        public double itemsTotal { get; set; }
        public double total { get; set; }
        public double deliveryTotal { get; set; }
        public double subsidyTotal { get; set; }
        public double totalWithSubsidy { get; set; }
        public double buyerItemsTotal { get; set; }
        public double buyerTotal { get; set; }
        public double buyerItemsTotalBeforeDiscount { get; set; }
        public double buyerTotalBeforeDiscount { get; set; }
        public string? paymentType { get; set; }
        public string? paymentMethod { get; set; }
        public bool fake { get; set; }
        public Item[]? items { get; set; }
        public Delivery? delivery { get; set; }
        public string? taxSystem { get; set; }
    }

    public class Pager
    {
        public int total { get; set; }
        public int from { get; set; }
        public int to { get; set; }
        public int currentPage { get; set; }
        public int pagesCount { get; set; }
        public int pageSize { get; set; }
    }

    /// <summary>
    /// Recursive: each Parent may nest its own parent. A region therefore forms a chain that is
    /// walked until parent is null.
    /// </summary>
    public class Parent
    {
        public int id { get; set; }
        public string? name { get; set; }
        public string? type { get; set; }
        public Parent? parent { get; set; }
    }

    public class Region
    {
        public int id { get; set; }
        public string? name { get; set; }
        public string? type { get; set; }
        public Parent? parent { get; set; }
    }

    public class Shipment
    {
        public int id { get; set; }
        public string? status { get; set; }
        
        /// <summary>
        /// Date-only dd-MM-yyyy, so it parses to midnight with Kind Unspecified. ToOrderInfo
        /// converts it from the named zone to UTC; for a zone ahead of UTC the UTC value lands on
        /// the previous day.
        /// </summary>
        [JsonConverter(typeof(DateJsonConverter))]
        public DateTime shipmentDate { get; set; }
        public Track[]? tracks { get; set; }
        public Box[]? boxes { get; set; }
    }

    public class Track
    {
        public string? trackCode { get; set; }
        public int deliveryServiceId { get; set; }
    }
}
