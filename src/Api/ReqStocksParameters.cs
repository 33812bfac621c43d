/*
 * Request body naming one warehouse and the SKUs whose stock levels are wanted.
 */
using Lib.NetExtension.Serialization;

namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqStocksParameters
{
    [UsedBySerializer]
    public long warehouseId { get; set; }
    public string[]? skus { get; set; }
}
