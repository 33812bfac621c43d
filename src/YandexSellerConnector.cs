/*
 * Connects a fixed list of shops to the marketplace partner REST API. It reads offer mappings,
 * prices, per-warehouse stock and orders, pushes stock counts and order status, and downloads
 * delivery labels. Each public method resolves the shop's token and campaign through GetShopInfo,
 * builds a command path with an encoded query, and sends it through the blocking Send helpers,
 * which deserialize replies with case-insensitive JSON. Stock counts are cached per shop for up to
 * an hour. Entries are dropped when newly seen orders touch an offer or when its stock is updated.
 * Orders are fetched in date windows of at most 31 days, in parallel.
 */
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using Common.Define.Domain;
using Common.Define.Domain.Misc.Shops;
using Common.Define.Domain.Types;
using Common.Define.Services;
using Common.Define.Services.DownloadCache;
using Lib.NetExtension.Extensions;
using Lib.NetExtension.Helpers;
using Lib.NetExtension.Misc;
using MELMEMEX.Define.Services.YandexSellerConnector;
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;
using MELMEMEX.Services.YandexSellerConnector.Api;
using MELMEMEX.Services.YandexSellerConnector.Extensions;

namespace MELMEMEX.Services.YandexSellerConnector;

internal class YandexSellerConnector : IYandexSellerConnector
{
    private readonly IDownloadCache _downloadCache;

    private static string BaseUrl => Environment.GetEnvironmentVariable("YANDEX_SELLER_API_URL") ?? "https://api.partner.market.yandex.ru/v2";

    /// <summary>
    /// The registry of known shops; every public method maps its YandexShopInfo argument to one of
    /// these entries by Id.
    /// </summary>
    private readonly ShopInfoEx[] _shops =
    [
        new(
            KnownShops.YandexSvoyDom,
            "<YANDEX_OAUTH_TOKEN>", 
            "<CAMPAIGN_ID>",
            550770
        )
    ];

    /// <summary>
    /// Adds to the public shop info the API credentials and the per-shop stock cache, which
    /// GetStocksByWarehouseCount and UpdateStockCounts both read and write.
    /// </summary>
    private sealed class ShopInfoEx(
        KnownShops.KnownShopInfo knownShopInfo, 
        string oAuthToken, 
        string campaignId,
        long defaultWarehouseId
    ) : YandexShopInfo(
        knownShopInfo.Id, 
        knownShopInfo.Name, 
        knownShopInfo.KnownCompany,
        defaultWarehouseId,
        1.5
    )
    {
        public string       OAuthToken  { get; } = oAuthToken;
        public string       CampaignId  { get; } = campaignId;
            
        /// <summary>
        /// Keyed by offer id, one entry per offer. All access goes through Execute, so the
        /// dictionary is only touched under the bag's lock.
        /// </summary>
        public LockableBag<Dictionary<string, CachedProductStockCountForWarehouseInfo>> 
                            CachedStockCounts { get; } = new([]);


        
        /// <summary>
        /// The point from which the next order check looks for sales. It starts one day back, so
        /// the first check after start-up covers the previous day's orders.
        /// </summary>
        public DateTime     CachedStockCountsLastOrderUtcTime { get; set; } = DateTime.UtcNow.AddDays(-1);
        
        public override ShopType ShopType => ShopType.ReadyToShip;
    }

    /// <summary>
    /// A stock record together with the UTC time it was fetched; the time decides whether the
    /// record is still fresh.
    /// </summary>
    private class CachedProductStockCountForWarehouseInfo(
        DateTime cacheUtcTime, 
        ProductStockCountForWarehouseInfo value)
    {
        public DateTime                             CacheUtcTime            { get; } = cacheUtcTime;
        public ProductStockCountForWarehouseInfo    Value                   { get; } = value;
    }
    
    /// <summary>
    /// Holds one query parameter. Only the constructor overloads are offered, so the value is
    /// always one of these seven types.
    /// </summary>
    public class RequestParameter
    {
        private readonly object _value;

        public string Name { get; }

        public RequestParameter(string name, Enum value)
        {
            Name    = name;
            _value  = value;
        }

        public RequestParameter(string name, int value)
        {
            Name    = name;
            _value  = value;
        }

        public RequestParameter(string name, bool value)
        {
            Name    = name;
            _value  = value;
        }

        public RequestParameter(string name, double value)
        {
            Name    = name;
            _value  = value;
        }

        public RequestParameter(string name, string value)
        {
            Name    = name;
            _value  = value;
        }

        public RequestParameter(string name, DateTime value)
        {
            Name    = name;
            _value  = value;
        }

        public RequestParameter(string name, DateOnly value)
        {
            Name    = name;
            _value  = value;
        }

        /// <summary>
        /// Formats the value for a query string. Formattable values use the invariant culture, so a
        /// double 1.5 becomes "1.5" on any machine locale. A bool falls back to ToString and gives
        /// "True" or "False".
        /// </summary>
        public string ValueAsString
        {
            get
            {
                // DateTime values are refused. Only DateOnly has a wire format here.
                if (_value is DateTime)
                {
                    throw new NotSupportedException();
                }

                if (_value is DateOnly dateOnly)
                {
                    // Two-digit day, two-digit month, then the four-digit year, separated by
                    // dashes, as the order list filters expect.
                    return dateOnly.ToString("dd-MM-yyyy");
                }
                
                return (_value as IFormattable)?.ToString(null, System.Globalization.CultureInfo.InvariantCulture) ?? _value.ToString() ?? "";
            }
        }

        public override string ToString() => ValueAsString;
    }
    
    [UsedByResolver]
    public YandexSellerConnector(
        IDownloadCache downloadCache
    )
    {
        _downloadCache = downloadCache;
    }

    /// <summary>
    /// First throws InvalidOperationException when no registered shop has this Id, so unknown shops
    /// fail before any request is made.
    /// </summary>
    private ShopInfoEx GetShopInfo(YandexShopInfo shop)
    {
        return _shops.First(x => x.Id == shop.Id);
    }
    
    private static void SetRequestHeaders(HttpClient httpClient, ShopInfoEx shopInfo)
    {
        // OAuth header carrying the shop's token, with the shop Id as the client id; the same
        // header is set on every request.
        var authStr = $"OAuth oauth_token=\"{shopInfo.OAuthToken}\", oauth_client_id=\"{shopInfo.Id}\"";
        httpClient.DefaultRequestHeaders.Add("Authorization", authStr);
    }

    /// <summary>
    /// Returns "" for null or empty input, so callers can append the result to a command
    /// unconditionally. Otherwise it gives "?name=value&amp;...", with both parts URL-encoded; for
    /// example the comma in "READY,IN_WORK" is percent-encoded.
    /// </summary>
    private static string ComposeParamsString(IReadOnlyList<RequestParameter>? parameters)
    {
        if (parameters == null || !parameters.Any())
        {
            return "";
        }

        return "?" + string.Join("&", parameters.Select(a => HttpUtility.UrlEncode(a.Name) + "=" + HttpUtility.UrlEncode(a.ValueAsString)));
    }
    
    /// <summary>
    /// Each call creates and disposes its own HttpClient and blocks on .Result. A non-success
    /// status throws HttpRequestException, and the body read beforehand is discarded.
    /// </summary>
    private string SendGet(ShopInfoEx shopInfo, string command)
    {
        var serviceUrl = BaseUrl + command;
        using var client = new HttpClient();
        SetRequestHeaders(client, shopInfo);

        Trace.TraceInformation($"{GetType().Name}: sending GET to {serviceUrl}");

        var response = client.GetAsync(serviceUrl).Result;
        var result = response.Content.ReadAsStringAsync().Result;

        response.EnsureSuccessStatusCode();
        
        return result;
    }

    /// <summary>
    /// Same as SendGet but returns the raw body bytes. It is used for label files, which are not
    /// JSON.
    /// </summary>
    private byte[] SendGetBinary(ShopInfoEx shopInfo, string command)
    {
        var serviceUrl = BaseUrl + command;
        using var client = new HttpClient();
        SetRequestHeaders(client, shopInfo);

        Trace.TraceInformation($"{GetType().Name}: sending GET to {serviceUrl}");

        var response = client.GetAsync(serviceUrl).Result;
        var result = response.Content.ReadAsByteArrayAsync().Result;

        response.EnsureSuccessStatusCode();
        
        return result;
    }

    private TRes SendGet<TRes>(ShopInfoEx shopInfo, string command)
    {
        var result = SendGet(shopInfo, command);
        return DeserializeFromJson<TRes>(result);
    }
    
    private string SendPost(ShopInfoEx shopInfo, string command, string content)
    {
        using var client = new HttpClient();
        SetRequestHeaders(client, shopInfo);

        var serviceUrl = BaseUrl + command;
        var httpContent = new StringContent(content, Encoding.UTF8, "application/json");
        httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        Trace.TraceInformation($"{GetType().Name}: sending POST to {serviceUrl}");

        var response = client.PostAsync(serviceUrl, httpContent).Result;
        response.EnsureSuccessStatusCode();

        return response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Serializes the request with default System.Text.Json options, while replies are parsed
    /// through DeserializeFromJson with its own options.
    /// </summary>
    private TRes SendPost<T, TRes>(ShopInfoEx shopInfo, string command, T obj)
    {
        var json        = JsonSerializer.Serialize(obj);
        var resultJson  = SendPost(shopInfo, command, json);

        return DeserializeFromJson<TRes>(resultJson);
    }

    private string SendPut(ShopInfoEx shopInfo, string command, string content)
    {
        using var client = new HttpClient();
        SetRequestHeaders(client, shopInfo);

        var serviceUrl = BaseUrl + command;
        var httpContent = new StringContent(content, Encoding.UTF8, "application/json");
        httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        Trace.TraceInformation($"{GetType().Name}: sending PUT to {serviceUrl}");

        var response = client.PutAsync(serviceUrl, httpContent).Result;

        var result = response.Content.ReadAsStringAsync().Result;

        response.EnsureSuccessStatusCode();

        return result;
    }

    private TRes SendPut<T, TRes>(ShopInfoEx shopInfo, string command, T obj)
    {
        var json        = JsonSerializer.Serialize(obj);
        var resultJson  = SendPut(shopInfo, command, json);

        return DeserializeFromJson<TRes>(resultJson);
    }

    /// <summary>
    /// Case-insensitive names let the API's JSON fill the Api types regardless of casing. The
    /// registered converters handle types the defaults cannot.
    /// </summary>
    private T DeserializeFromJson<T>(string json)
    {
        var jsonSerializerOptions   = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
        };
        jsonSerializerOptions.Converters.AddRange(JsonConvertersRegistry.KnownConverters);
        
        var deserializedValue       = JsonSerializer.Deserialize<T>(json, jsonSerializerOptions);
        
        // A reply that deserializes to null, such as the literal JSON null, is turned into an
        // exception, so callers never receive null.
        if (deserializedValue == null)
        {
            throw new NullReferenceException();
        }

        return deserializedValue;
    }

    public YandexShopInfo[] GetShops()
    {
        return _shops.Enumerate<YandexShopInfo>().ToArray();
    }
    
    /// <summary>
    /// Serializes all offer-mapping loads, so concurrent callers do not page through the API at the
    /// same time or write the cache entry twice.
    /// </summary>
    private readonly object _getProductsLock = new();

    /// <summary>
    /// With useCache, a cached JSON copy keyed by the request URL is returned when present.
    /// Otherwise all pages are fetched and the cache is overwritten with the full list.
    /// </summary>
    private IReadOnlyList<Api.ReqProductsResult.OfferMappingEntry> GetProducts(ShopInfoEx shopInfoEx, bool useCache)
    {
        var cacheKey = $"{BaseUrl}/campaigns/{shopInfoEx.CampaignId}/offer-mapping-entries.json";
        lock (_getProductsLock)
        {
            if (useCache)
            {
                var cachedValue = _downloadCache.GetString(cacheKey, DownloadServiceCacheMode.UseCache);
                if (cachedValue != null)
                {
                    var fromCache = JsonSerializer.Deserialize<Api.ReqProductsResult.OfferMappingEntry[]>(cachedValue);
                    return fromCache.GetValueOrThrow();
                }
            }
            
            List<Api.ReqProductsResult.OfferMappingEntry>  result          = [];
            string? pageToken             = null;
            do
            {
                var command         = $"/campaigns/{shopInfoEx.CampaignId}/offer-mapping-entries.json";
                // Only offers in READY or IN_WORK status, 200 per page. The page_token from the
                // previous reply is added from the second request on.
                List<RequestParameter> parameters  = new()
                {
                    new("status", "READY,IN_WORK"),
                    new("limit", 200)
                };
                if (pageToken != null)
                {
                    parameters.Add(new RequestParameter("page_token", pageToken));
                }
                var res  = SendGet<Api.ReqProductsResult>(shopInfoEx, command + ComposeParamsString(parameters));

                // Any status other than "OK" becomes an exception carrying all error messages
                // joined by ";".
                if (res.status != "OK")
                {
                    throw new InvalidOperationException(string.Join(";", (res.errors ?? []).Select(x => x.message)));
                }

                result.AddRange(res.result.GetValueOrThrow().offerMappingEntries);
                // A null nextPageToken marks the last page and ends the loop.
                pageToken = res.result!.paging!.nextPageToken;
            } while (pageToken != null);
            
            _downloadCache.Set(cacheKey, JsonSerializer.Serialize(result));

            return result;
        }
    }

    /// <summary>
    /// Pages through prices 2000 at a time. Each page's result object is added whole, so the list
    /// holds one element per page, not one per offer.
    /// </summary>
    private IReadOnlyList<Api.ReqPricesResult.Result> GetPrices(ShopInfoEx shopInfoEx)
    {
        List<Api.ReqPricesResult.Result>  result = [];
        string? pageToken = null;
        do
        {
            var command         = $"/campaigns/{shopInfoEx.CampaignId}/offer-prices.json";
            List<RequestParameter> parameters  = new()
            {
                new("limit", 2000)
            };
            if (pageToken != null)
            {
                parameters.Add(new RequestParameter("page_token", pageToken));
            }
            var res  = SendGet<Api.ReqPricesResult>(shopInfoEx, command + ComposeParamsString(parameters));

            if (res.status != "OK")
            {
                throw new InvalidOperationException(string.Join(";", (res.errors ?? []).Select(x => x.message)));
            }

            result.Add(res.result.GetValueOrThrow());
            pageToken = res.result!.paging!.nextPageToken;
        } while (pageToken != null);
        
        return result;
    }
    
    /// <summary>
    /// Fetches stock for the given offers and refreshes the cache with what comes back. It returns
    /// one record per offer and warehouse, so an offer stocked in two warehouses yields two
    /// records.
    /// </summary>
    private ProductStockCountForWarehouseInfo[] GetStocksByWarehouseCountInternal(
        ShopInfoEx shop,
        IReadOnlyList<string> offerIds)
    {
        if (offerIds.Count == 0)
        {
            return [];
        }
        
        // Lists over 500 ids are split into chunks of 500, and each chunk is handled by a
        // recursive call run as a task. For example, 1200 ids give calls of 500, 500 and 200, and
        // their results are concatenated in chunk order.
        if (offerIds.Count > 500)
        {
            var tasks   = offerIds.SplitBy(500).Select(x => TaskObserver.Run(() => GetStocksByWarehouseCountInternal(shop, x))).ToArray();
            try
            {
                return tasks.Select(x => x.Result)
                    .SelectMany(x => x)
                    .ToArray();
            }
            finally
            {
                // The tasks are disposed even when waiting on one of them throws.
                tasks.ForEach(x => x.Dispose());
            }
        }
        else
        {
            var command         = $"/campaigns/{shop.CampaignId}/stats/skus.json";

            var res  = SendPost<Api.ReqFullProductInfosParameters, Api.ReqFullProductInfosResult>(
                shop,
                command,
                new ()
                {
                    shopSkus = offerIds.ToArray()
                }
            );

            if (res.status != "OK")
            {
                throw new InvalidOperationException(string.Join(";", (res.errors ?? []).Select(x => x.message)));
            }

            var result              = res.result.GetValueOrThrow();
            var utcNow              = DateTime.UtcNow;
            List<ProductStockCountForWarehouseInfo> preResult
                                    = new();
            foreach (var sku in result.shopSkus)
            {
                // An offer with no warehouse data still gets a record with zero stock at the
                // shop's default warehouse, so callers see it rather than a gap.
                if (sku.warehouses == null)
                {
                    preResult.Add(new(sku.marketSku, sku.shopSku, 0, 0, shop.DefaultWarehouseId, string.Empty));
                }
                else
                {
                    foreach (var warehouse in sku.warehouses!)
                    {
                        // FIT counts as available and FREEZE as reserved. A missing stock type
                        // counts as 0, and the count is cast to int.
                        var availableCount = (int)(warehouse.stocks?.FirstOrDefault(x => x.type == "FIT")?.count ?? 0);
                        var freezeCount    = (int)(warehouse.stocks?.FirstOrDefault(x => x.type == "FREEZE")?.count ?? 0);
                        preResult.Add(new(sku.marketSku, sku.shopSku, availableCount, freezeCount, warehouse.id, warehouse.name ?? string.Empty));
                    }
                }
            }

            // The cache keeps one entry per offer id. When an offer appears in several warehouses,
            // the record written last replaces the earlier ones.
            shop.CachedStockCounts.Execute(items =>
            {
                foreach (var availableStock in preResult)
                {
                    items[availableStock.OfferId] = new(utcNow, availableStock);
                }
            });
            
            return preResult.ToArray();
        }
    }

    /// <summary>
    /// Returns stock for the requested offers, in request order. Fresh cache entries are used where
    /// they exist and the API is asked only for the rest. Offers for which neither source has data
    /// are left out.
    /// </summary>
    public ProductStockCountForWarehouseInfo[] GetStocksByWarehouseCount(
        YandexShopInfo shop, 
        IEnumerable<string> offerIds)
    {
        var offerIdsArr     = offerIds.ToArray();
        if (!offerIdsArr.Any())
        {
            return [];
        }
        
        var shopInfoEx      = GetShopInfo(shop);

        var utcNow          = DateTime.UtcNow;
        var lastRefreshTime = shopInfoEx.CachedStockCountsLastOrderUtcTime;
        // The order check runs at most once a minute, and only when the cache holds something.
        // Offers sold since the last check are evicted so their counts are refetched.
        if ((utcNow - lastRefreshTime).TotalMinutes > 1)
        {
            if (shopInfoEx.CachedStockCounts.Execute(x => x.Count) > 0)
            {
                var orders = GetOrders(shop, lastRefreshTime);
                shopInfoEx.CachedStockCounts.Execute(dict =>
                {
                    // The check time advances only on this path. While the cache is empty, the
                    // next check still looks back to the older time.
                    shopInfoEx.CachedStockCountsLastOrderUtcTime = utcNow;
                    foreach (var item in orders.SelectMany(x => x.Products))
                    {
                        dict.Remove(item.OfferId);
                    }
                });
            }
        }
        
        var freshCachedCounts = shopInfoEx.CachedStockCounts.Execute(dict =>
        {
            // A snapshot of entries younger than one hour. An entry cached at 10:00 is used until
            // 10:59 and refetched from 11:00 on.
            return dict.Where(x => (utcNow - x.Value.CacheUtcTime).TotalHours < 1).ToDictionary();
        });

        var offerIdsNoCache = offerIdsArr.Where(x => !freshCachedCounts.ContainsKey(x)).ToArray();

        var remoteResult    = GetStocksByWarehouseCountInternal(shopInfoEx, offerIdsNoCache);

        List<ProductStockCountForWarehouseInfo> result = [];
        foreach (var offerId in offerIdsArr)
        {
            // Remote data wins over the cache. FirstOrDefault keeps only the first record per
            // offer, so for an offer with several warehouses a single record is returned.
            var item    = remoteResult.FirstOrDefault(x => x.OfferId == offerId);
            item        = item ?? freshCachedCounts.GetValueOrDefault(offerId)?.Value;
            
            if (item != null)
            {
                result.Add(item);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Sets the FIT count for each offer and warehouse. Negative counts are clamped to 0, so -3 is
    /// sent as 0.
    /// </summary>
    public void UpdateStockCounts(
        YandexShopInfo shop,
        IReadOnlyCollection<YandexUpdateStockCountParameter> totalCountsByOfferIds)
    {
        var shopInfoEx      = GetShopInfo(shop);
        
        var command         = $"/campaigns/{shopInfoEx.CampaignId}/offers/stocks.json";

        var skus            = totalCountsByOfferIds
            .Select(x => new Api.ReqUpdateProductStocksParameters.Sku
            {
                warehouseId = x.WarehouseId,
                sku         = x.OfferId,
                items       = [new ()
                {
                    type        = "FIT",
                    count       = Math.Max(x.Count, 0),
                    updatedAt   = DateTime.Now
                }]
            }).ToArray();
        
        // The cached entries are evicted before the PUT, so the next stock read goes to the API
        // instead of returning the old count.
        shopInfoEx.CachedStockCounts.Execute(x =>
        {
            foreach (var stockCount in totalCountsByOfferIds)
            {
                x.Remove(stockCount.OfferId);
            }
        });
        
        SendPut<Api.ReqUpdateProductStocksParameters, Api.ReqUpdateProductStocksResult>(
            shopInfoEx, 
            command, 
            new ()
            {
                skus = skus
            }
        );
    }
    
    /// <summary>
    /// Uses the cached mapping list when available. Offers without a market mapping are skipped,
    /// and each remaining one becomes market SKU, shop SKU and name.
    /// </summary>
    public ProductAttributes[] GetProducts(YandexShopInfo shop)
    {
        var shopInfoEx  = GetShopInfo(shop);

        return GetProducts(shopInfoEx, true)
                            .ToArray()
                            .Where(x => x.mapping != null)
                            .Select(x =>
                            {
                                return new ProductAttributes(
                                    x.mapping.GetValueOrThrow().marketSku, 
                                    x.offer.shopSku, 
                                    x.offer.name
                                );
                            })
                            .ToArray();
    }
    
    /// <summary>
    /// Fetches every page of orders between the two dates, optionally filtered by status. The first
    /// request has no page parameter; after that, page is currentPage + 1 until currentPage reaches
    /// pagesCount.
    /// </summary>
    private OrderInfo[] GetOrdersInternal(
        ShopInfoEx                      shop, 
        DateOnly                        sinceDate,
        DateOnly                        endDate,
        OrderStatus?                    orderStatus = null)
    {
        List<Api.ReqOrdersResult.Order> res = new();
        {
            int? page           = null;
            Api.ReqOrdersResult apiRes;
            do
            {
                var command         = $"/campaigns/{shop.CampaignId}/orders.json";
                List<RequestParameter> requestParams  = new()
                {
                    new("fromDate", sinceDate),
                    new("toDate", endDate),
                };
                if (orderStatus.HasValue)
                {
                    requestParams.Add(new("status", orderStatus.Value.ToApiStatus()));
                }
                if (page != null)
                {
                    requestParams.Add(new("page", page.Value));
                }

                apiRes  = SendGet<Api.ReqOrdersResult>(shop, command + ComposeParamsString(requestParams));

                // In this reply, any non-null status is treated as an error. The other list calls
                // instead compare status with "OK".
                if (apiRes.status != null)
                {
                    throw new InvalidOperationException(string.Join(";", (apiRes.errors ?? []).Select(x => x.message)));
                }
                
                res.AddRange(apiRes.orders.GetValueOrThrow());

                page        = apiRes.pager.currentPage + 1;

            } while (apiRes.pager.currentPage < apiRes.pager.pagesCount);
        }
            
        return res.Select(x => x.ToOrderInfo()).ToArray();
    }

    /// <summary>
    /// The end defaults to one day after the local now. Both ends are converted to Russian standard
    /// time and cut to whole dates before being split into windows.
    /// </summary>
    public OrderInfo[] GetOrders(
        YandexShopInfo                  shop, 
        DateTime                        sinceDateTime,
        DateTime?                       toEndDateTime = null,
        OrderStatus?                    orderStatus = null)
    {
        var shopInfoEx      = GetShopInfo(shop);
        toEndDateTime       = toEndDateTime ?? DateTime.Now.AddDays(1);

        List<Range<DateTime>> ranges    = [];
        var sinceDate       = sinceDateTime.ToDateTimeOfTimeZone(TimeZoneInfoHelper.RussianStandardTime).Date;
        var endDate         = toEndDateTime.Value.ToDateTimeOfTimeZone(TimeZoneInfoHelper.RussianStandardTime).Date;
        // Windows of 31 dates each. For example, a span from day 1 to day 46 gives window 1–31 and
        // then 32–46. The next window starts the day after the previous end, so no date is queried
        // twice.
        while ((endDate - sinceDate).TotalDays > 30)
        {
            var end         = sinceDate.AddDays(30);
            ranges.Add(new (sinceDate, end));
            sinceDate       = end.AddDays(1);
        }

        if (sinceDate <= endDate)
        {
            ranges.Add(new (sinceDate, endDate));
        }

        List<OrderInfo>     results = new();
        // At most five windows are requested at once. Results are merged under a lock because the
        // callbacks run on several threads.
        Parallel.ForEach(ranges, new ParallelOptions {MaxDegreeOfParallelism = 5}, interval =>
        {
            var intervalResults     = GetOrdersInternal(
                shopInfoEx, 
                DateOnly.FromDateTime(interval.Min), 
                DateOnly.FromDateTime(interval.Max),
                orderStatus
            );
            lock (results)
            {
                results.AddRange(intervalResults);
            }
        });

        // Sorting by OrderId gives a stable order regardless of which window finished first.
        return results
            .OrderBy(x => x.OrderId)
            .ToArray();
    }
    
    /// <summary>
    /// Moves the order to Processing with substatus ReadyToShip through a PUT to its status
    /// endpoint. A failed request throws from SendPut.
    /// </summary>
    public void PackageOrder(YandexShopInfo shop, long orderId)
    {
        var shopInfoEx      = GetShopInfo(shop);
        
        var command         = $"/campaigns/{shopInfoEx.CampaignId}/orders/{orderId}/status.json";

        // The nested initializer without "new" fills the order object the parameters type already
        // creates; it does not allocate one.
        Api.ReqOrderStatusChangeParameters statusParams	= new()
        {
            order           =
            {
                status      = Api.ReqOrdersResult.OrderStatus.Processing,
                substatus   = Api.ReqOrdersResult.OrderSubStatus.ReadyToShip
            }
        };
        
        SendPut<Api.ReqOrderStatusChangeParameters, Api.ReqOrderStatusChangeResult>(
            shopInfoEx, 
            command, 
            statusParams
        );
    }
    
    /// <summary>
    /// Returns the label file bytes as the API sends them, without parsing.
    /// </summary>
    public byte[] GetOrderPackageLabel(YandexShopInfo shop, long orderId)
    {
        var shopInfoEx      = GetShopInfo(shop);
        
        var command         = $"/campaigns/{shopInfoEx.CampaignId}/orders/{orderId}/delivery/labels.json";

        return SendGetBinary(shopInfoEx, command);
    }
}
