using Common.Define.Domain.Types;

namespace MELMEMEX.Define.Services.YandexSellerConnector;

/// <summary>
/// A marketplace shop as the host sees it; the connector adds its credentials in a subclass.
/// </summary>
public abstract class YandexShopInfo
{
    protected YandexShopInfo(long id, string name, string knownCompany, long defaultWarehouseId, double coefficient)
    {
        Id                  = id;
        DefaultWarehouseId  = defaultWarehouseId;
    }

    public long             Id                  { get; }
    public long             DefaultWarehouseId  { get; }

    public abstract ShopType ShopType { get; }
}
