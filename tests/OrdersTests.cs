using System.Text;
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;

namespace Tests;

public class OrdersTests
{
    /// <summary>
    /// 21:00 UTC on 31 December is midnight of 1 January in Moscow (UTC+3).
    /// </summary>
    private static readonly DateTime Moscow1Jan = new(2025, 12, 31, 21, 0, 0, DateTimeKind.Utc);

    [Fact]
    public void ListsTheOrdersOfAPeriod()
    {
        using var market = new Market();
        market.Data.orders.AddRange(
        [
            Market.Order(2, new(2026, 1, 10, 12, 0, 0), skus: "A"),
            Market.Order(1, new(2026, 1, 5, 12, 0, 0), "DELIVERED", skus: "B"),
            Market.Order(3, new(2026, 1, 21, 12, 0, 0))
        ]);

        // The end is 20 January 00:00 Moscow time, so order 3 on 21 January is left out, and
        // orders 2 and 1 come back by id although they were added as 2, 1.
        var orders = market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(19));

        Assert.Equal([1, 2], orders.Select(x => x.OrderId));
        Assert.Equal(OrderStatus.Delivered, orders[0].Status);
        Assert.Equal("A", Assert.Single(orders[1].Products).OfferId);
    }

    [Fact]
    public void ALongPeriodIsCutIntoRangesAndEachOrderComesBackOnceSortedById()
    {
        using var market = new Market();
        DateTime[] days = [new(2025, 12, 31), new(2026, 1, 1), new(2026, 1, 31), new(2026, 2, 1), new(2026, 2, 2)];
        // Ids fall as dates rise (100 on 31 December down to 96 on 2 February), so an ascending
        // result shows that the list is sorted by id and not left in date order.
        market.Data.orders.AddRange(days.Select((x, i) => Market.Order(100 - i, x.AddHours(12))));

        var orders = market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(31).AddHours(12));

        Assert.Equal([97, 98, 99], orders.Select(x => x.OrderId));
    }

    [Fact]
    public void ReadsEveryPageOfARange()
    {
        using var market = new Market();
        market.Data.orders.AddRange(Enumerable.Range(1, 120).Select(x => Market.Order(x, new(2026, 1, 2))));

        Assert.Equal(120, market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(5)).Length);
    }

    [Fact]
    public void FiltersByStatus()
    {
        using var market = new Market();
        market.Data.orders.AddRange([Market.Order(1, new(2026, 1, 2)), Market.Order(2, new(2026, 1, 2), "CANCELLED")]);

        var order = Assert.Single(market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(5), OrderStatus.Cancelled));

        Assert.Equal(2, order.OrderId);
    }

    [Fact]
    public void ReadsDatesAsMoscowTimeAndReturnsThemInUtc()
    {
        using var market = new Market();
        market.Data.orders.Add(Market.Order(1, new(2026, 1, 2, 14, 30, 0)));

        var order = Assert.Single(market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(5)));

        // The stored order is created at 14:30 Moscow time, which is 11:30 UTC. Its shipment day,
        // 2 January 00:00 Moscow time, becomes 1 January 21:00 UTC.
        Assert.Equal(new DateTime(2026, 1, 2, 11, 30, 0, DateTimeKind.Utc), order.CreationDate);
        Assert.Equal([new DateTime(2026, 1, 1, 21, 0, 0, DateTimeKind.Utc)], order.ShipmentDates);
    }

    [Fact]
    public void KeepsTheSubStatusOnlyForProcessingAndCancelledAndReadsAnUnknownOneAsUnknown()
    {
        using var market = new Market();
        market.Data.orders.AddRange(
        [
            Market.Order(1, new(2026, 1, 2), "PROCESSING", "READY_TO_SHIP"),
            Market.Order(2, new(2026, 1, 2), "CANCELLED", "SOMETHING_NEW"),
            Market.Order(3, new(2026, 1, 2), "DELIVERY", "SHIPPED")
        ]);

        var orders = market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(5));

        // DELIVERY's SHIPPED gives null, and the sub-status SOMETHING_NEW gives Unknown instead of
        // failing.
        Assert.Equal([OrderSubStatus.ReadyToShip, OrderSubStatus.Unknown, null], orders.Select(x => x.SubStatus));
    }

    [Fact]
    public void AnUnknownStatusFailsTheCall()
    {
        using var market = new Market();
        market.Data.orders.Add(Market.Order(1, new(2026, 1, 2), "LOST"));

        var error = Assert.Throws<AggregateException>(() => market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(5)));

        // The NotSupportedException arrives wrapped in an AggregateException, so a caller must
        // unwrap it to see the cause.
        Assert.IsType<NotSupportedException>(error.InnerException);
    }

    [Fact]
    public void PackagingSetsTheOrderToProcessingReadyToShip()
    {
        using var market = new Market();
        market.Data.orders.Add(Market.Order(1, new(2026, 1, 2), "UNPAID", null));

        market.Connector.PackageOrder(market.Shop, 1);

        var order = Assert.Single(market.Connector.GetOrders(market.Shop, Moscow1Jan, Moscow1Jan.AddDays(5)));
        Assert.Equal((OrderStatus.Processing, OrderSubStatus.ReadyToShip), (order.Status, order.SubStatus));
    }

    [Fact]
    public void GetsTheBytesOfTheOrdersLabel()
    {
        using var market = new Market();
        market.Data.orders.Add(Market.Order(7, new(2026, 1, 2), skus: "A"));

        Assert.Equal("Order 7\nA x 1\n", Encoding.UTF8.GetString(market.Connector.GetOrderPackageLabel(market.Shop, 7)));
    }

    [Fact]
    public void AnUnknownOrderFailsPackagingAndLabel()
    {
        using var market = new Market();

        Assert.Throws<HttpRequestException>(() => market.Connector.PackageOrder(market.Shop, 404));
        Assert.Throws<HttpRequestException>(() => market.Connector.GetOrderPackageLabel(market.Shop, 404));
    }
}
