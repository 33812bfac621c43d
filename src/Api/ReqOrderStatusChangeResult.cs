/*
 * Empty reply type for an order status change; no field of the reply body is kept.
 */
namespace MELMEMEX.Services.YandexSellerConnector.Api;

public class ReqOrderStatusChangeResult
{
}
