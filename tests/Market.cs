using MELMEMEX.Define.Services.YandexSellerConnector;
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;
using MELMEMEX.Services.YandexSellerConnector.Api;
using MarketApi;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

// The API address is one setting of the process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// The marketplace API stand-in, started on a free loopback port with the test's data, and a
/// connector pointed at it, joined as the host joins it.
/// </summary>
public sealed class Market : IDisposable
{
    private readonly WebApplication _app;

    public MarketData               Data        { get; } = new();
    public IYandexSellerConnector   Connector   { get; }
    public YandexShopInfo           Shop        { get; }

    public Market()
    {
        _app = MarketApi.MarketApi.Create(Data, ["--urls", "http://127.0.0.1:0"]);
        _app.StartAsync().GetAwaiter().GetResult();
        Environment.SetEnvironmentVariable("YANDEX_SELLER_API_URL", _app.Urls.First() + "/v2");
        Connector   = RegistrationTests.CreateHost().GetRequiredService<IYandexSellerConnector>();
        Shop        = Connector.GetShops().First();
    }

    public static ReqProductsResult.OfferMappingEntry Entry(string sku, string status = "READY", bool mapped = true) => new()
    {
        offer   = new() { shopSku = sku, name = $"Name of {sku}", processingState = new() { status = status } },
        mapping = mapped ? new() { marketSku = sku.GetHashCode() } : null
    };

    public static ReqFullProductInfosResult.ShopSku Sku(string sku, int fit, int freeze = 0) => new()
    {
        shopSku     = sku,
        marketSku   = sku.GetHashCode(),
        warehouses  = [new() { id = 550770, name = "Main", stocks = [new() { type = "FIT", count = fit }, new() { type = "FREEZE", count = freeze }] }]
    };

    /// <summary>
    /// An order created at the given Moscow time, shipped the same day, of one item of each SKU.
    /// </summary>
    public static ReqOrdersResult.Order Order(long id, DateTime moscowTime, string status = "PROCESSING", string? substatus = "STARTED", params string[] skus) => new()
    {
        id              = id,
        status          = status,
        substatus       = substatus,
        creationDate    = moscowTime,
        currency        = "RUR",
        items           = skus.Select(x => new ReqOrdersResult.Item { shopSku = x, offerName = x, count = 1 }).ToArray(),
        delivery        = new() { shipments = [new() { shipmentDate = moscowTime.Date }] }
    };

    public void Dispose()
    {
        _app.StopAsync().GetAwaiter().GetResult();
        _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }
}
