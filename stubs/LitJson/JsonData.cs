// Replacement for LitJson (JsonMapper.ToObject, JsonData), which no registry here serves: the
// text is parsed by System.Text.Json into a JsonData tree that behaves as LitJson's.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
    /// <summary>
    /// LitJson's own JsonData also has public constructors, implicit conversions from values, Count
    /// and ToJson; this stub offers only the string indexer and explicit casts to string and int.
    /// </summary>
    public class JsonData
    {
        // One of: Dictionary<string, JsonData>, List<JsonData>, string, int, long, double, bool.
        private object mValue;

        internal JsonData(object value)
        {
            mValue = value;
        }

        private Dictionary<string, JsonData> Members
        {
            get
            {
                Dictionary<string, JsonData> members = mValue as Dictionary<string, JsonData>;
                if (members == null)
                {
                    throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                }
                return members;
            }
        }

        // A missing key throws KeyNotFoundException.
        public JsonData this[string prop_name]
        {
            get { return Members[prop_name]; }
            set { Members[prop_name] = value; }
        }

        public static explicit operator string(JsonData data)
        {
            string s = data.mValue as string;
            if (s == null)
            {
                throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            }
            return s;
        }

        public static explicit operator int(JsonData data)
        {
            if (!(data.mValue is int))
            {
                throw new InvalidCastException("Instance of JsonData doesn't hold an int");
            }
            return (int)data.mValue;
        }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            // Malformed text throws System.Text.Json's JsonException here, not LitJson's own
            // JsonException type, so a catch written for LitJson misses it.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Read(doc.RootElement);
            }
        }

        // A JSON null gives a null JsonData, as LitJson does.
        private static JsonData Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, JsonData> members = new Dictionary<string, JsonData>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        members[p.Name] = Read(p.Value);
                    }
                    return new JsonData(members);
                case JsonValueKind.Array:
                    List<JsonData> items = new List<JsonData>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        items.Add(Read(item));
                    }
                    return new JsonData(items);
                case JsonValueKind.String:
                    return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (e.TryGetInt32(out i))
                    {
                        return new JsonData(i);
                    }
                    if (e.TryGetInt64(out l))
                    {
                        return new JsonData(l);
                    }
                    return new JsonData(e.GetDouble());
                case JsonValueKind.True:
                    return new JsonData(true);
                case JsonValueKind.False:
                    return new JsonData(false);
                default:
                    return null;
            }
        }
    }
}
