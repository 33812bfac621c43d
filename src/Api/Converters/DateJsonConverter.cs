/*
 * Converts DateTime values to and from JSON strings in the date-only, day-first form dd-MM-yyyy.
 * It uses the invariant culture, so parsing and output do not depend on the machine locale.
 */
using Lib.NetExtension.Extensions;

using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MELMEMEX.Services.YandexSellerConnector.Api.Converters;

public class DateJsonConverter : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var str = reader.GetString().GetValueOrThrow();
        // ParseExact throws FormatException on any other layout. The result has Kind Unspecified
        // and a midnight time of day, so text like 03-05-yyyy reads as day 3 of month 5.
        return DateTime.ParseExact(str, "dd-MM-yyyy", CultureInfo.InvariantCulture);
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
    {
        var str = value.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
        writer.WriteStringValue(str);
    }
}
