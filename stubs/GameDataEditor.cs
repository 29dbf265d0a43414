// Stand-in for the Game Data Editor runtime (GameDataEditor): reads the game's data file through
// Resources (GDE's plain JSON: one object a key, its schema under "_gdeSchema") and fills the
// data classes generated from the game's schema (IGDEData, in src/).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
    public interface IGDEData
    {
        void LoadFromDict(string dataKey, Dictionary<string, object> dict);
    }

    public static class GDEDataManager
    {
        public static Dictionary<string, object> DataDictionary = new Dictionary<string, object>();

        public static bool Init(string dataFilePath)
        {
            TextAsset dataAsset = Resources.Load(dataFilePath) as TextAsset;
            if (dataAsset == null)
            {
                Debug.LogError("GDE data file not found: " + dataFilePath);
                return false;
            }
            using (JsonDocument doc = JsonDocument.Parse(dataAsset.text))
            {
                DataDictionary = (Dictionary<string, object>)Read(doc.RootElement);
            }
            return true;
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        dict[p.Name] = Read(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(Read(item));
                    }
                    return list;
                case JsonValueKind.Number:
                    return e.GetDouble();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                default:
                    return e.GetString();
            }
        }

        public static List<string> GetAllDataKeysBySchema(string schema)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, object> pair in DataDictionary)
            {
                Dictionary<string, object> data = pair.Value as Dictionary<string, object>;
                if (data != null && data.ContainsKey("_gdeSchema") && (string)data["_gdeSchema"] == schema)
                {
                    keys.Add(pair.Key);
                }
            }
            return keys;
        }
    }

    public static class GDEExtensionMethods
    {
        public static bool TryGetCustom<TKey, TValue, TCustom>(this Dictionary<TKey, TValue> dict, TKey key, out TCustom data) where TCustom : IGDEData, new()
        {
            data = default(TCustom);
            TValue value;
            Dictionary<string, object> fields;
            if (!dict.TryGetValue(key, out value) || (fields = value as Dictionary<string, object>) == null)
            {
                return false;
            }
            data = new TCustom();
            data.LoadFromDict(key.ToString(), fields);
            return true;
        }
    }
}
