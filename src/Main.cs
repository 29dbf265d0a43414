/*
 * A lazily created singleton. Its constructor initialises GDE from "gde_data" and selects the
 * first "Car" key as the user's car, so the first Sington() call needs that data and at least one
 * Car entry.
 */
using System.Collections.Generic;
using GameDataEditor;

// The player's data and the game's data (GDE), for every scene.
public class Main
{
    private static Main sington = null;
    public static Main Sington()
    {
        if (sington == null)
        {
            sington = new Main();
        }
        return sington;
    }

    private UserData userData = new UserData();
    /// <summary>
    /// Caches level data by level number; only successful lookups are stored.
    /// </summary>
    private Dictionary<int, GDELevelDataData> levelDataList = new Dictionary<int, GDELevelDataData>();

    private Main()
    {
        GDEDataManager.Init("gde_data");
        userData.nowcar = GetKeysBySchema("Car")[0];
    }

    public UserData GetUserData()
    {
        return userData;
    }

    public Dictionary<string, object> GetGameDate()
    {
        return GDEDataManager.DataDictionary;
    }

    // the same object each call, so what is set on it stays; null past the last level
    public GDELevelDataData GetNowLevelData(int level)
    {
        GDELevelDataData data;
        // A cached level is returned at once. Otherwise the entry "Level<n>" is fetched and
        // cached: for example, level 3 reads "Level3".
        if (!levelDataList.TryGetValue(level, out data) && GetGameDate().TryGetCustom<string, object, GDELevelDataData>("Level" + level, out data))
        {
            levelDataList[level] = data;
        }
        return data;
    }

    public List<string> GetKeysBySchema(string schema)
    {
        return GDEDataManager.GetAllDataKeysBySchema(schema);
    }

    public int GetUserCarIndex()
    {
        // The user's car's index in the schema key list, or -1 if the car is not in it.
        return GetKeysBySchema("Car").IndexOf(userData.nowcar);
    }
}

public class UserData
{
    public int nowlevel = 1;
    public string nowcar;
    public int money = 0;
    public int unlockStarsNumber = 30;
}
