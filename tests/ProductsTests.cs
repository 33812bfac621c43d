using Common.Define.Services.DownloadCache;

namespace Tests;

public class ProductsTests
{
    [Fact]
    public void ListsTheMappedOffersInReadyOrInWorkState()
    {
        using var market = new Market();
        market.Data.offerMappingEntries.AddRange(
        [
            Market.Entry("A"),
            Market.Entry("B", "IN_WORK"),
            Market.Entry("C", "REJECTED"),
            Market.Entry("D", mapped: false)
        ]);

        var products = market.Connector.GetProducts(market.Shop);

        // C is REJECTED and D has no mapping, so both are left out.
        Assert.Equal(["A", "B"], products.Select(x => x.ShopSku));
        Assert.Equal("A".GetHashCode(), products[0].MarketSku);
        Assert.Equal("Name of A", products[0].Name);
    }

    [Fact]
    public void FollowsEveryPage()
    {
        using var market = new Market();
        market.Data.offerMappingEntries.AddRange(Enumerable.Range(0, 450).Select(x => Market.Entry($"S{x}")));

        Assert.Equal(450, market.Connector.GetProducts(market.Shop).Select(x => x.ShopSku).Distinct().Count());
    }

    [Fact]
    public void ASecondCallIsServedFromTheDownloadCache()
    {
        using var market = new Market();
        market.Data.offerMappingEntries.Add(Market.Entry("A"));
        market.Connector.GetProducts(market.Shop);
        market.Data.offerMappingEntries.Add(Market.Entry("B"));

        // B, added after the first call, stays unseen because the cached list is read, and this
        // cache never expires.
        Assert.Equal(["A"], market.Connector.GetProducts(market.Shop).Select(x => x.ShopSku));
    }
}
