/*
 * Data classes filled from GDE dictionaries. Each LoadFromDict reads fixed keys, and a missing key
 * throws KeyNotFoundException from the indexer. Numbers go through Convert, so any boxed numeric
 * type works, but booleans are cast directly and must be stored as bool. A car resolves its master
 * by key through GDEDataManager.DataDictionary.
 */
using System;
using System.Collections.Generic;

namespace GameDataEditor
{
    // The data classes GDE generates from the game's schema (data file: Resources/gde_data.txt).
    public class GDELevelDataData : IGDEData
    {
        public float Time;
        public float g1st;
        public float g2st;
        public float g3st;
        public int nowStars;
        public bool isunlcok;
        public int money;
        public float bounsRatio;
        public float TrashExitWeight;
        public bool randomTrashPointList;
        public float trashMaxDistance;
        public int randomTrashPointCount;
        public List<float> trashEachCreateWeight = new List<float>();
        public float nextCreateTrashCondition;

        public void LoadFromDict(string dataKey, Dictionary<string, object> dict)
        {
            Time = Convert.ToSingle(dict["Time"]);
            g1st = Convert.ToSingle(dict["g1st"]);
            g2st = Convert.ToSingle(dict["g2st"]);
            g3st = Convert.ToSingle(dict["g3st"]);
            nowStars = Convert.ToInt32(dict["nowStars"]);
            isunlcok = (bool)dict["isunlcok"];
            money = Convert.ToInt32(dict["money"]);
            bounsRatio = Convert.ToSingle(dict["bounsRatio"]);
            TrashExitWeight = Convert.ToSingle(dict["TrashExitWeight"]);
            randomTrashPointList = (bool)dict["randomTrashPointList"];
            trashMaxDistance = Convert.ToSingle(dict["trashMaxDistance"]);
            randomTrashPointCount = Convert.ToInt32(dict["randomTrashPointCount"]);
            // The stored value must be a List<object>, and each entry is converted to float and
            // appended in order.
            foreach (object weight in (List<object>)dict["trashEachCreateWeight"])
            {
                trashEachCreateWeight.Add(Convert.ToSingle(weight));
            }
            nextCreateTrashCondition = Convert.ToSingle(dict["nextCreateTrashCondition"]);
        }
    }

    public class GDECarData : IGDEData
    {
        public GDETrashmasterData current_master;
        public bool isunlcok;
        public int money;

        public void LoadFromDict(string dataKey, Dictionary<string, object> dict)
        {
            // The car's "current_master" value is the key of a master entry. GameHost.Setup later
            // uses that master's Key to name the truck's container prefab.
            GDEDataManager.DataDictionary.TryGetCustom<string, object, GDETrashmasterData>((string)dict["current_master"], out current_master);
            isunlcok = (bool)dict["isunlcok"];
            money = Convert.ToInt32(dict["money"]);
        }
    }

    public class GDETrashmasterData : IGDEData
    {
        public string Key;

        public void LoadFromDict(string dataKey, Dictionary<string, object> dict)
        {
            // A master records only the key it was loaded under; the dictionary's contents are not
            // read.
            Key = dataKey;
        }
    }
}
