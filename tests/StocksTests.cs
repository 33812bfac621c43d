using MELMEMEX.Define.Services.YandexSellerConnector;

namespace Tests;

public class StocksTests
{
    [Fact]
    public void ReadsFitAsAvailableAndFreezeAsFrozenPerWarehouse()
    {
        using var market = new Market();
        market.Data.shopSkus.Add(Market.Sku("A", 12, 2));

        var stock = Assert.Single(market.Connector.GetStocksByWarehouseCount(market.Shop, ["A"]));

        // FIT 12 gives AvailableCount and FREEZE 2 gives FreezeCount, with the warehouse's id and
        // name.
        Assert.Equal(new ProductStockCountForWarehouseInfo("A".GetHashCode(), "A", 12, 2, 550770, "Main"), stock);
    }

    [Fact]
    public void UpdateSendsFitCountsNegativeAsZeroAndDropsTheirCachedCounts()
    {
        using var market = new Market();
        market.Data.shopSkus.AddRange([Market.Sku("A", 12), Market.Sku("B", 3)]);
        // This read fills the cache. Without the update dropping A and B from it, the read below
        // would still show 12 and 3.
        market.Connector.GetStocksByWarehouseCount(market.Shop, ["A", "B"]);

        market.Connector.UpdateStockCounts(market.Shop, [new("A", 550770, 7), new("B", 550770, -5)]);

        Assert.Equal([7, 0], market.Connector.GetStocksByWarehouseCount(market.Shop, ["A", "B"]).Select(x => x.AvailableCount));
    }

    [Fact]
    public void AnOfferWithoutWarehousesGivesAZeroRowOnTheDefaultWarehouseAndAnUnknownOneNone()
    {
        using var market = new Market();
        market.Data.shopSkus.Add(new() { shopSku = "A", marketSku = 1 });

        var stock = Assert.Single(market.Connector.GetStocksByWarehouseCount(market.Shop, ["A", "UNKNOWN"]));

        // A has no warehouses, so it gives one zero row on default warehouse 550770 with an empty
        // name. UNKNOWN is not in the data and gives no row.
        Assert.Equal(new ProductStockCountForWarehouseInfo(1, "A", 0, 0, 550770, ""), stock);
    }

    [Fact]
    public void MoreThan500OffersAreReadInChunks()
    {
        using var market = new Market();
        var skus = Enumerable.Range(0, 501).Select(x => $"S{x}").ToArray();
        market.Data.shopSkus.AddRange(skus.Select(x => Market.Sku(x, 1)));

        Assert.Equal(skus, market.Connector.GetStocksByWarehouseCount(market.Shop, skus).Select(x => x.OfferId));
    }

    [Fact]
    public void ASecondReadIsServedFromTheCache()
    {
        using var market = new Market();
        market.Data.shopSkus.Add(Market.Sku("A", 12));
        market.Connector.GetStocksByWarehouseCount(market.Shop, ["A"]);
        market.Data.shopSkus[0] = Market.Sku("A", 4);

        // The stored count is now 4, yet the second read returns the cached 12.
        Assert.Equal(12, market.Connector.GetStocksByWarehouseCount(market.Shop, ["A"])[0].AvailableCount);
    }

    [Fact]
    public void AnOrderPlacedSinceTheLastPassDropsTheCachedCountOfItsOffers()
    {
        using var market = new Market();
        market.Data.shopSkus.AddRange([Market.Sku("A", 12), Market.Sku("B", 12)]);
        market.Connector.GetStocksByWarehouseCount(market.Shop, ["A", "B"]);
        market.Data.shopSkus[0] = Market.Sku("A", 11);
        market.Data.shopSkus[1] = Market.Sku("B", 11);
        // The order is placed now, as Moscow wall-clock time, so it falls after the first read.
        // Only A's count is read again as 11, and B keeps its cached 12.
        market.Data.orders.Add(Market.Order(1, DateTime.UtcNow.AddHours(3), skus: "A"));

        Assert.Equal([11, 12], market.Connector.GetStocksByWarehouseCount(market.Shop, ["A", "B"]).Select(x => x.AvailableCount));
    }

    [Fact]
    public void NoOffersGiveNothingWithoutARequest()
    {
        var market = new Market();
        market.Dispose();

        Assert.Empty(market.Connector.GetStocksByWarehouseCount(market.Shop, []));
    }
}
