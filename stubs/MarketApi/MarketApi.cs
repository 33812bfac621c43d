// Stand-in for the marketplace's seller API, which can't be had here: the endpoints under /v2 that
// the connector calls, working on offers, stocks and orders held in memory.
using System.Globalization;
using System.Text;
using System.Text.Json.Serialization;
using MELMEMEX.Services.YandexSellerConnector.Api;

namespace MarketApi;

public class MarketData
{
    public List<ReqProductsResult.OfferMappingEntry>    offerMappingEntries { get; set; } = [];
    public List<ReqFullProductInfosResult.ShopSku>      shopSkus            { get; set; } = [];
    public List<ReqOrdersResult.Order>                  orders              { get; set; } = [];
}

public static class MarketApi
{
    private const int OrdersPageSize = 50;

    public static WebApplication Create(MarketData data, string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(x => x.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);
        var app = builder.Build();

        app.Use(async (context, next) =>
        {
            // Only the presence of an Authorization header is checked, so any value passes; the
            // marketplace's own API checks the token and refuses one it does not accept.
            if (!context.Request.Headers.ContainsKey("Authorization"))
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            await next();
        });

        var campaign = app.MapGroup("/v2/campaigns/{campaignId}");

        // The page token is the index of the page's first entry.
        campaign.MapGet("/offer-mapping-entries.json", (string status, int limit, string? page_token) =>
        {
            var statuses = status.Split(',');
            lock (data)
            {
                var entries = data.offerMappingEntries.Where(x => statuses.Contains(x.offer?.processingState?.status)).ToArray();
                var first   = page_token == null ? 0 : int.Parse(page_token);
                return new ReqProductsResult
                {
                    status = "OK",
                    result = new()
                    {
                        offerMappingEntries = entries.Skip(first).Take(limit).ToArray(),
                        paging              = new() { nextPageToken = first + limit < entries.Length ? (first + limit).ToString() : null }
                    }
                };
            }
        });

        campaign.MapPost("/stats/skus.json", (ReqFullProductInfosParameters request) =>
        {
            var skus = request.shopSkus ?? [];
            if (skus.Length > 500)
            {
                return new ReqFullProductInfosResult { status = "ERROR", errors = [new() { code = "BAD_REQUEST", message = "shopSkus: at most 500 SKUs in one request" }] };
            }
            lock (data)
            {
                return new ReqFullProductInfosResult { status = "OK", result = new() { shopSkus = data.shopSkus.Where(x => skus.Contains(x.shopSku)).ToArray() } };
            }
        });

        // Arrays are replaced, not changed in place, so a response being written keeps its values.
        campaign.MapPut("/offers/stocks.json", (ReqUpdateProductStocksParameters request) =>
        {
            lock (data)
            {
                foreach (var sku in request.skus ?? [])
                {
                    var shopSku = data.shopSkus.FirstOrDefault(x => x.shopSku == sku.sku);
                    if (shopSku == null)
                    {
                        continue;
                    }
                    var warehouse = shopSku.warehouses?.FirstOrDefault(x => x.id == sku.warehouseId);
                    if (warehouse == null)
                    {
                        warehouse = new() { id = sku.warehouseId, stocks = [] };
                        shopSku.warehouses = [..shopSku.warehouses ?? [], warehouse];
                    }
                    foreach (var item in sku.items ?? [])
                    {
                        warehouse.stocks = [..(warehouse.stocks ?? []).Where(x => x.type != item.type), new() { type = item.type, count = item.count }];
                    }
                }
            }
            return new { status = "OK" };
        });

        campaign.MapGet("/orders.json", (string fromDate, string toDate, string? status, int? page) =>
        {
            var from = DateOnly.ParseExact(fromDate, "dd-MM-yyyy", CultureInfo.InvariantCulture);
            var to   = DateOnly.ParseExact(toDate, "dd-MM-yyyy", CultureInfo.InvariantCulture);
            if (to.DayNumber - from.DayNumber > 30)
            {
                return new ReqOrdersResult { status = "ERROR", errors = [new() { code = "BAD_REQUEST", message = "The period may span at most 30 days" }] };
            }
            lock (data)
            {
                var orders = data.orders
                    .Where(x => DateOnly.FromDateTime(x.creationDate) >= from && DateOnly.FromDateTime(x.creationDate) <= to)
                    .Where(x => status == null || x.status == status)
                    .ToArray();
                var current = page ?? 1;
                return new ReqOrdersResult
                {
                    pager   = new() { currentPage = current, pagesCount = (orders.Length + OrdersPageSize - 1) / OrdersPageSize, total = orders.Length, pageSize = OrdersPageSize },
                    orders  = orders.Skip((current - 1) * OrdersPageSize).Take(OrdersPageSize).ToArray()
                };
            }
        });

        campaign.MapPut("/orders/{orderId}/status.json", (long orderId, ReqOrderStatusChangeParameters request) =>
        {
            lock (data)
            {
                var order = data.orders.FirstOrDefault(x => x.id == orderId);
                if (order == null)
                {
                    return Results.NotFound();
                }
                // Whatever status and sub-status are sent are stored as they stand, with no check
                // of the order's current state; the marketplace's own API accepts only the
                // transitions it allows from that state.
                order.status    = request.order.status;
                order.substatus = request.order.substatus;
                return Results.Ok(new { order = new { order.id, order.status, order.substatus } });
            }
        });

        // Plain text made from the order stands in for the real PDF, which needs a renderer.
        campaign.MapGet("/orders/{orderId}/delivery/labels.json", (long orderId) =>
        {
            lock (data)
            {
                var order = data.orders.FirstOrDefault(x => x.id == orderId);
                if (order == null)
                {
                    return Results.NotFound();
                }
                var label = $"Order {order.id}\n" + string.Concat((order.items ?? []).Select(x => $"{x.shopSku} x {x.count}\n"));
                return Results.File(Encoding.UTF8.GetBytes(label), "text/plain");
            }
        });

        return app;
    }
}
