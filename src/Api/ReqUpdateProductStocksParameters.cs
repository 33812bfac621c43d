/*
 * Request body that sets stock. For each SKU in a warehouse it lists entries by stock type, each
 * with an integer count and an update time.
 */
using System;

namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqUpdateProductStocksParameters
{
    public class Item
    {
        public string? type { get; set; }
        public int count { get; set; }
        public DateTime updatedAt { get; set; }
    }

    public class Sku
    {
        public long warehouseId { get; set; }
        public string? sku { get; set; }
        public Item[]? items { get; set; }
    }

    public Sku[]? skus { get; set; }
}
