// Stand-in for the JSON library the game imports; hands on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public static class Json
{
    public static string Serialize(object obj)
    {
        return JsonSerializer.Serialize(obj);
    }

    public static object Deserialize(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json))
            return ToObject(doc.RootElement);
    }

    static object ToObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject())
                    dict[p.Name] = ToObject(p.Value);
                return dict;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(ToObject(item));
                return list;
            case JsonValueKind.Number:
                long l;
                if (e.TryGetInt64(out l))
                    return l;
                return e.GetDouble();
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
