namespace MELMEMEX.Define.Services.YandexSellerConnector;

/// <summary>
/// Available (FIT) and frozen (FREEZE) stock of one offer in one warehouse.
/// </summary>
public record ProductStockCountForWarehouseInfo(
    long    MarketSku,
    string  OfferId,
    int     AvailableCount,
    int     FreezeCount,
    long    WarehouseId,
    string  WarehouseName);

public record ProductAttributes(long MarketSku, string ShopSku, string Name);

public record YandexUpdateStockCountParameter(string OfferId, long WarehouseId, int Count);
