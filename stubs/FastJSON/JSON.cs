// Stand-in for the fastJSON library (namespace fastJSON), which no registry serves here: the members the
// project calls (JSON.Instance.Parse, ToJSON, ToObject), handing the work on to Newtonsoft.Json.
// Parse gives what fastJSON 1.x gives and its callers expect: objects as Dictionary<string, object>,
// arrays as ArrayList, numbers as their text (callers int.Parse them), strings, bools and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace fastJSON
{
    public sealed class JSON
    {
        public static readonly JSON Instance = new JSON();

        private JSON()
        {
        }

        /// <summary>Parses JSON text into dictionaries, ArrayLists, number strings, strings, bools and null.</summary>
        public object Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                if (!reader.Read())
                    throw new JsonReaderException("No JSON value in the text.");
                return ReadValue(reader);
            }
        }

        private static object ReadValue(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var dict = new Dictionary<string, object>();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        string name = (string)reader.Value;
                        reader.Read();
                        dict[name] = ReadValue(reader);
                    }
                    return dict;
                case JsonToken.StartArray:
                    var list = new ArrayList();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                        list.Add(ReadValue(reader));
                    return list;
                case JsonToken.Integer:
                    return Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
                case JsonToken.Float:
                    return ((double)reader.Value).ToString("R", CultureInfo.InvariantCulture);
                case JsonToken.String:
                case JsonToken.Boolean:
                    return reader.Value;
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new JsonReaderException("Unexpected JSON token " + reader.TokenType + ".");
            }
        }

        public string ToJSON(object obj)
        {
            return ToJSON(obj, true, true, true, true);
        }

        public string ToJSON(object obj, bool enableSerializerExtensions)
        {
            return ToJSON(obj, enableSerializerExtensions, true, true, true);
        }

        /// <summary>
        /// Writes obj as JSON the way fastJSON does: enums by name, dates as "yyyy-MM-dd HH:mm:ss", null
        /// members only when serializeNullValues is set. The callers that pass objects other than
        /// dictionaries turn the serializer extensions ($type information) off, and fastJSON writes none
        /// for dictionaries, so no type information is written; GUIDs and data sets are written plainly.
        /// </summary>
        public string ToJSON(object obj, bool enableSerializerExtensions, bool enableFastGuid, bool enableOptimizedDatasetSchema, bool serializeNullValues)
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = serializeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore,
                DateFormatString = "yyyy-MM-dd HH:mm:ss",
                Culture = CultureInfo.InvariantCulture,
            };
            settings.Converters.Add(new StringEnumConverter());
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>Reads JSON text into a new object of the given type.</summary>
        public object ToObject(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type, new JsonSerializerSettings { Culture = CultureInfo.InvariantCulture });
        }
    }
}
