// The start: does the host's part (the registrar and download cache stand-ins, Initializer.Add,
// the resolve), then runs one command a line of standard input against the first shop.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using Common.Define.Services.DownloadCache;
using Host;
using MELMEMEX.Define.Services.YandexSellerConnector;
using MELMEMEX.Define.Services.YandexSellerConnector.YandexSeller;
using MELMEMEX.Services.YandexSellerConnector;
using Microsoft.Extensions.DependencyInjection;

// Commands are split on spaces, so no argument can hold one; the first word picks the connector
// call and the rest are its arguments. Each result is written as indented JSON with enums by name.
// Any exception, from a missing or unparsable argument or from the connector, prints only its
// message, and then the next line is read.
var services = new ServiceCollection();
// This cache keeps every entry until the process exits, with no expiry.
services.AddSingleton<IDownloadCache, MemoryDownloadCache>();
new ServiceCollectionTypeRegistrar(services).Add();
var connector   = services.BuildServiceProvider().GetRequiredService<IYandexSellerConnector>();
// First() throws if no shop is listed, before any input is read.
var shop        = connector.GetShops().First();
var jsonOptions = new JsonSerializerOptions { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };

while (Console.ReadLine() is { } line)
{
    // RemoveEmptyEntries drops extra spaces, so "  stocks  A B" gives ["stocks", "A", "B"].
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    try
    {
        // A missing argument makes words[1] throw IndexOutOfRangeException, which is caught below.
        // "orders 2026-01-01" passes null for both the end and the status. The status name ignores
        // case, so "cancelled" parses.
        object result = words[0] switch
        {
            "shops"     => connector.GetShops(),
            "products"  => connector.GetProducts(shop),
            "stocks"    => connector.GetStocksByWarehouseCount(shop, words[1..]),
            "set-stock" => SetStock(words[1..]),
            "orders"    => connector.GetOrders(
                               shop,
                               ParseDate(words[1]),
                               words.Length > 2 ? ParseDate(words[2]) : null,
                               words.Length > 3 ? Enum.Parse<OrderStatus>(words[3], true) : null),
            "package"   => Package(long.Parse(words[1])),
            "label"     => WriteLabel(long.Parse(words[1]), words[2]),
            _           => throw new InvalidOperationException($"Unknown command: {words[0]}")
        };
        Console.WriteLine(JsonSerializer.Serialize(result, jsonOptions));
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}

// Only a four-digit year, month and day joined by dashes parse, e.g. 2026-01-05; the result has an
// unspecified kind.
static DateTime ParseDate(string text) => DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);

// OFFER=COUNT[@WAREHOUSE], the warehouse defaulting to the shop's default one.
string SetStock(string[] counts)
{
    // ToArray parses every argument before any update is sent, so one bad argument sends nothing.
    // "A=7@550770" splits at the first '=' into "A" and "7@550770", then at '@' into count 7 and
    // warehouse 550770; "A=7" uses the shop's default warehouse.
    connector.UpdateStockCounts(shop, counts.Select(x =>
    {
        var offerAndRest    = x.Split('=', 2);
        var countAndHouse   = offerAndRest[1].Split('@');
        return new YandexUpdateStockCountParameter(
            offerAndRest[0],
            countAndHouse.Length > 1 ? long.Parse(countAndHouse[1]) : shop.DefaultWarehouseId,
            int.Parse(countAndHouse[0]));
    }).ToArray());
    return "updated";
}

string Package(long orderId)
{
    connector.PackageOrder(shop, orderId);
    return "packaged";
}

string WriteLabel(long orderId, string file)
{
    var bytes = connector.GetOrderPackageLabel(shop, orderId);
    // An existing file at that path is overwritten.
    File.WriteAllBytes(file, bytes);
    return $"{bytes.Length} bytes written to {file}";
}
