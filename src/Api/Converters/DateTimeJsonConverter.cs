/*
 * Converts DateTime values to and from JSON strings of the form dd-MM-yyyy HH:mm:ss, day first
 * with a 24-hour clock, under the invariant culture.
 */
using Lib.NetExtension.Extensions;

using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MELMEMEX.Services.YandexSellerConnector.Api.Converters;

public class DateTimeJsonConverter : JsonConverter<DateTime>
{
    /// <summary>
    /// Shared by Read and Write, so a written value reads back to the same second. Fractions of a
    /// second are dropped on write and cannot be recovered.
    /// </summary>
    private const string _Format = "dd-MM-yyyy HH:mm:ss";
    
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var str = reader.GetString().GetValueOrThrow();

        return DateTime.ParseExact(str, _Format, CultureInfo.InvariantCulture);
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        var str = value.ToString(_Format, CultureInfo.InvariantCulture);
        writer.WriteStringValue(str);
    }
}
