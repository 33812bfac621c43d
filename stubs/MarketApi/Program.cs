// Starts the marketplace API stand-in: the data file first, then the host's options (--urls).
using System.Text.Json;
using MarketApi;

var data = JsonSerializer.Deserialize<MarketData>(File.ReadAllText(args[0]), JsonSerializerOptions.Web)!;
MarketApi.MarketApi.Create(data, args[1..]).Run();
