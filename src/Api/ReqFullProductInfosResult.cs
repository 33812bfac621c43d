/*
 * Shape of the reply to a full product info request: a status string, an optional result holding
 * one ShopSku per product, and an optional errors array of code and message pairs. Each ShopSku
 * nests its weight and dimensions, per-warehouse stock counts grouped by stock type, tariffs with
 * a percent or an amount, and picture strings. Every reference and nullable field may be absent,
 * so readers must null-check before use.
 */
namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqFullProductInfosResult
{
    public string? status { get; set; }
    public Result? result { get; set; }
    public Error[]? errors { get; set; }

    public class Error
    {
        public string? code { get; set; }
        public string? message { get; set; }
    }

    public class Result
    {
        public ShopSku[]? shopSkus { get; set; }
    }

    public class ShopSku
    {
        public string? shopSku { get; set; }
        public long marketSku { get; set; }
        public string? name { get; set; }
        public double? price { get; set; }
        public long categoryId { get; set; }
        public string? categoryName { get; set; }
        public WeightDimensions? weightDimensions { get; set; }
        public Warehouse[]? warehouses { get; set; }
        public Tariff[]? tariffs { get; set; }
        public string[]? pictures { get; set; }
    }

    public class Warehouse
    {
        public long id { get; set; }
        public string? name { get; set; }
        public Stock[]? stocks { get; set; }
    }

    public class Stock
    {
        public string? type { get; set; }
        public long count { get; set; }
    }

    public class Tariff
    {
        public string? type { get; set; }
        public double? percent { get; set; }
        public double? amount { get; set; }
    }

    public class WeightDimensions
    {
        public double? length { get; set; }
        public double? width { get; set; }
        public double? height { get; set; }
        public double? weight { get; set; }
    }
}
