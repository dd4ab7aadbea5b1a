/*
 * Lets System.Text.Json read and write `SortedDictionary` maps with float keys, which JSON holds
 * as property-name strings. The factory accepts those dictionary types and builds a converter
 * closed over the value type. `Read` parses each property name as a float and deserializes its
 * value with the same options. `Write` emits each key's `ToString()` form as the name.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FOCUSLE.Integration
{
    public class SortedDictionaryFloatConverterFactory : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            // Accepts only `SortedDictionary<,>` whose key type is float; the value type is left
            // open.
            return typeToConvert.IsGenericType &&
                   typeToConvert.GetGenericTypeDefinition() == typeof(SortedDictionary<,>) &&
                   (typeToConvert.GetGenericArguments()[0] == typeof(float) || typeToConvert.GetGenericArguments()[0] == typeof(float));
        }

        public override JsonConverter CreateConverter(Type type, JsonSerializerOptions options)
        {
            var valueType = type.GetGenericArguments()[1];
            // Closes the generic converter over the dictionary's value type at run time, since
            // that type is only known from the requested type.
            return (JsonConverter)Activator.CreateInstance(typeof(SortedDictionaryFloatConverter<>).MakeGenericType(valueType));
        }
    }

    public class SortedDictionaryFloatConverter<TValue> : JsonConverter<SortedDictionary<float, TValue>>
    {
        public override SortedDictionary<float, TValue> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var result = new SortedDictionary<float, TValue>();

            using (var doc = JsonDocument.ParseValue(ref reader))
            {
                foreach (var prop in doc.RootElement.EnumerateObject())
                {
                    // Names that do not parse as a float are skipped without error. Names that
                    // parse to the same float, such as "1" and "1.0", overwrite each other, and
                    // the last one read wins.
                    if (float.TryParse(prop.Name, out float keyFloat))
                    {
                        var valueElement = prop.Value;
                        // Values are deserialized from their raw JSON with the caller's options,
                        // so converters for nested types still apply.
                        var typedValue = JsonSerializer.Deserialize<TValue>(valueElement.GetRawText(), options);
                        result[keyFloat] = typedValue;
                    }
                }
            }

            return result;
        }

        public override void Write(Utf8JsonWriter writer, SortedDictionary<float, TValue> value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            // A `SortedDictionary` enumerates in ascending key order, so the written object lists
            // keys from smallest to largest.
            foreach (var kvp in value)
            {
                // `ToString()` and `float.TryParse` both use the current culture, so written names
                // read back under the same culture.
                writer.WritePropertyName(kvp.Key.ToString()); // float key as property name
                JsonSerializer.Serialize(writer, kvp.Value, options);
            }
            writer.WriteEndObject();
        }
    }
}
