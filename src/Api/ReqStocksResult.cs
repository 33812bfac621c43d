/*
 * Shape of a stocks reply: per SKU and warehouse, a list of stock entries by type, each with a
 * count and an update time.
 */
using System;
using System.Collections.Generic;

namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqStocksResult
{
    public class Sku
    {
        public string? sku { get; set; }
        public long warehouseId { get; set; }
        public Item[]? items { get; set; }
    }

    public class Item
    {
        public string? type { get; set; }
        /// <summary>
        /// The count arrives as a string here, while the stock update request sends it as an int.
        /// </summary>
        public string? count { get; set; }
        public DateTime updatedAt { get; set; }
    }

    public class Result
    {
        public int total { get; set; }
        public string? last_id { get; set; }
        public List<Item> items { get; set; } = new List<Item>();
    }

    public Sku[]? skus { get; set; }
}
