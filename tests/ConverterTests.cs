/*
 * Checks that each of the two date converters reads its own day-month-year layout and writes it
 * back unchanged, and that a year-first text makes deserializing throw FormatException.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using MELMEMEX.Services.YandexSellerConnector.Api.Converters;

namespace Tests;

public class ConverterTests
{
    [Theory]
    [InlineData(typeof(DateJsonConverter), "\"05-03-2024\"")]
    [InlineData(typeof(DateTimeJsonConverter), "\"05-03-2024 14:30:00\"")]
    public void ItsLayoutRoundTripsAndAnyOtherThrows(Type converterType, string json)
    {
        // The converter is created from the theory's type, so one test body serves both.
        var options = new JsonSerializerOptions { Converters = { (JsonConverter)Activator.CreateInstance(converterType)! } };

        Assert.Equal(json, JsonSerializer.Serialize(JsonSerializer.Deserialize<DateTime>(json, options), options));
        Assert.Throws<FormatException>(() => JsonSerializer.Deserialize<DateTime>("\"2024-03-05 14:30:00\"", options));
    }
}
