/*
 * Request body listing the shop SKUs whose full product details are wanted.
 */
namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqFullProductInfosParameters
{
    public string[]? shopSkus { get; set; }
}
