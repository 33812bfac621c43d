/*
 * Declares the connector's calls, each on one given shop: listing shops, products and
 * per-warehouse stocks, writing stock counts, and reading, packaging and labelling orders.
 * GetOrders needs a start and may take an end and a status.
 */
namespace MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;

public interface IYandexSellerConnector
{
    YandexShopInfo[] GetShops();

    ProductAttributes[] GetProducts(YandexShopInfo shop);

    ProductStockCountForWarehouseInfo[] GetStocksByWarehouseCount(YandexShopInfo shop, IEnumerable<string> offerIds);

    void UpdateStockCounts(YandexShopInfo shop, IReadOnlyCollection<YandexUpdateStockCountParameter> totalCountsByOfferIds);

    OrderInfo[] GetOrders(
        YandexShopInfo  shop,
        DateTime        sinceDateTime,
        DateTime?       toEndDateTime = null,
        OrderStatus?    orderStatus = null);

    void PackageOrder(YandexShopInfo shop, long orderId);

    byte[] GetOrderPackageLabel(YandexShopInfo shop, long orderId);
}
