/*
 * Generates a level's trashcans up front, spread over numbered waves, and reveals them wave by
 * wave as trash is cleared. LevelInit reads the level data and fills the pool of free trash maker
 * points, either by distance or as a random subset. It then creates hidden trashcans until their
 * summed weight reaches the level's exit weight, and shows wave 0. Each
 * TrashcanCurrentTotalWeightChange notification adds to the cleared weight, and the next wave is
 * shown once the shown-but-uncleared weight drops below the level's threshold. Context-menu
 * methods rebuild points, park areas and the car start point in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using ExtensityMethodLibrary;
using DG.Tweening;

public class TrashcanCreator : MonoBehaviour
{
    public List<TrashMakerPoint> trashPointList = new List<TrashMakerPoint>();
    /// <summary>
    /// Points still free for a trashcan; a point used by CreateNextTrashcanCollection moves to
    /// unavailableTrashPointList, so each point holds at most one trashcan.
    /// </summary>
    public List<TrashMakerPoint> availableTrashPointList = new List<TrashMakerPoint>();
    public List<TrashMakerPoint> unavailableTrashPointList = new List<TrashMakerPoint>();
    public TrashcanLoader trashcanLoader;
    public Transform carStartPoint;
    public Transform carTargetPosition;
    /// <summary>
    /// Created but hidden trashcans, each tagged with the wave index it was created in;
    /// ShowTargetWaveTrashcanCollection moves them to showedTrashcanInfo.
    /// </summary>
    public List<TrashcanConnectInfo> unShowedTrashcanInfoList = new List<TrashcanConnectInfo>();
    public List<TrashcanConnectInfo> showedTrashcanInfo = new List<TrashcanConnectInfo>();
    public List<ParkArea> trashFactoryTargetParkArea = new List<ParkArea>();
    /// <summary>
    /// Runtime copies of the factory park areas made in Start; ClearShowTrashcan destroys them.
    /// </summary>
    private List<ParkArea> temTrashFactoryTargetParkArea = new List<ParkArea>();

    public GameDataEditor.GDELevelDataData currentLevelData;
    public LevelMap currentLevelMap;

    /// <summary>
    /// Summed weight of all created trashcans, compared against TrashExitWeight to stop creation.
    /// </summary>
    public float trashCurrentExitWeight = 0;
    /// <summary>
    /// Summed weight of shown trashcans; with trashCurrentClearWeight it gives the weight still on
    /// screen.
    /// </summary>
    public float trashCurrentShowWeight = 0;
    public float trashCurrentClearWeight = 0;
    public int currentCreateWaveIndex = 0;
    public int currentShowWaveIndex = 0;




    /// <summary>
    /// Set in Awake, so GetInstance returns the most recently awoken creator, or null before any
    /// Awake.
    /// </summary>
    private static TrashcanCreator instance = null;
    public static TrashcanCreator GetInstance()
    {
        return instance;
    }

    public void Awake()
    {
        instance = this;
        for (int i = 0; i < availableTrashPointList.Count; i++)
        {
        }
    }

    public void ClearShowTrashcan()
    {

        // Removing before Destroy keeps index 0 pointing at the next entry, so the loop empties
        // the list.
        while (showedTrashcanInfo.Count > 0)
        {
            GameObject go = showedTrashcanInfo[0].gameObject;
            showedTrashcanInfo.Remove(showedTrashcanInfo[0]);
            Destroy(go);
        }
        while (temTrashFactoryTargetParkArea.Count > 0)
        {
            GameObject go = temTrashFactoryTargetParkArea[0].gameObject;
            temTrashFactoryTargetParkArea.Remove(temTrashFactoryTargetParkArea[0]);
            Destroy(go);
        }

    }

    public void LevelInit()
    {
        // currentLevelData must be set before the point list is built, because
        // GetTrashmakerPointList and the creation methods read it.
        GameDataEditor.GDELevelDataData levelData = Main.Sington().GetNowLevelData(CarParkGameRule.single.level);

        currentLevelData = levelData;

        ExtensityMethod.ClearNullItem(ref availableTrashPointList);
        if (availableTrashPointList.Count < 1)
            GetTrashmakerPointList();

        // Creation resets currentShowWaveIndex to 0, so the following call reveals the first wave.
        CreateAllTrashInOneTime();
        ShowTargetWaveTrashcanCollection(currentShowWaveIndex);
    }

    void Start()
    {
        // Registers this object under the name of TrashcanCurrentTotalWeightChange, which receives
        // each cleared-weight notification.
        NotificationCenter.DefaultCenter.AddObserver(this, "TrashcanCurrentTotalWeightChange");
        for (int i = 0; i < trashFactoryTargetParkArea.Count; i++)
        {
            if (!trashFactoryTargetParkArea[i])
                continue;
            // The scene park area is hidden and a prefab copy is placed at the same position and
            // rotation in its place.
            trashFactoryTargetParkArea[i].gameObject.SetActive(false);

            GameObject go = Instantiate(currentLevelMap.trashFactoryParkAreaPrefab.gameObject) as GameObject;
            go.transform.position = trashFactoryTargetParkArea[i].transform.position;
            go.transform.rotation = trashFactoryTargetParkArea[i].transform.rotation;
            temTrashFactoryTargetParkArea.Add(go.GetComponent<ParkArea>());
        }
    }

    [ContextMenu("GetChildTrashFactoryTargetParkArea")]
    public void GetChildTrashFactoryTargetParkArea()
    {
        trashFactoryTargetParkArea.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name.Contains("ParkArea"))
            {
                ParkArea tem = transform.GetChild(i).gameObject.GetComponent<ParkArea>();
                if (tem)
                    trashFactoryTargetParkArea.Add(tem);
            }
        }
    }

    [ContextMenu("GetTrashmakerPointList")]
    public void GetTrashmakerPointList()
    {
        if (currentLevelData.randomTrashPointList)
        {
            CreateRandomAvailableTrashPointList();
        }
        else
        {
            // Fixed mode keeps every map point within trashMaxDistance of the trash factory.
            trashPointList = currentLevelMap.GetAvailableTrashMakerPointList(currentLevelData.trashMaxDistance, currentLevelMap.trashPointList, currentLevelMap.trashfactoryTransform);
            availableTrashPointList.Clear();
            availableTrashPointList.AddRange(trashPointList);
        }
    }

    [ContextMenu("CreateRandomAvailableTrashPointList")]
    public void CreateRandomAvailableTrashPointList()
    {
        // Candidates are gathered first; previously generated copies parented to this object are
        // then destroyed so repeated runs do not pile up children.
        List<TrashMakerPoint> canAvailableList = currentLevelMap.GetAvailableTrashMakerPointList(currentLevelData.trashMaxDistance, currentLevelMap.trashPointList, currentLevelMap.trashfactoryTransform);
        for (int i = 0; i < availableTrashPointList.Count; i++)
        {
            if (availableTrashPointList[i] != null && availableTrashPointList[i].transform.parent == this.transform)
            {
                availableTrashPointList[i].gameObject.DestroyObject();
            }
        }
        availableTrashPointList.Clear();
        trashPointList.Clear();
        TrashMakerPoint tem;
        int times = 1000;
        // Each pick is removed from the candidates, so the chosen points are distinct; if
        // candidates run out, picks return null and the loop ends only at the 1000-attempt cap
        // with an error.
        while (trashPointList.Count < currentLevelData.randomTrashPointCount)
        {
            tem = RandomTargetAvailableTrashmakerPoint(canAvailableList);
            if (tem != null)
            {
                trashPointList.Add(tem);
                canAvailableList.Remove(tem);
            }
            --times;
            if (times < 0)
            {
                Debug.LogError("Death Loops : Not Enougth Available Trash Maker Points!");
                break;
            }
        }
        for (int i = 0; i < trashPointList.Count; i++)
        {
            // The chosen map points are not used directly; a new point is instantiated at each
            // one's pose as a child of this object.
            tem = Instantiate(currentLevelMap.trashPointPrefab);
            tem.name = "TrashMakerPoint" + i;
            tem.transform.parent = this.transform;
            tem.transform.position = trashPointList[i].transform.position;
            tem.transform.rotation = trashPointList[i].transform.rotation;

            availableTrashPointList.Add(tem);
        }
    }
    [ContextMenu("ClearNullAvailableTrashPoint")]
    public void ClearNullAvailableTrashPoint()
    {
        ExtensityMethod.ClearNullItem(ref availableTrashPointList);
    }

    [ContextMenu("GetTrashFactoryParkAreas")]
    public void GetTrashFactoryParkAreas()
    {
        for (int i = 0; i < trashFactoryTargetParkArea.Count; i++)
        {
            if (trashFactoryTargetParkArea[i] != null)
            {
                trashFactoryTargetParkArea[i].gameObject.DestroyObject();
            }
        }
        // Asks for as many random factory park areas as there are entries, then overwrites the
        // entries by index with fresh prefab instances at those poses.
        List<ParkArea> canAvailableParkAreaList = currentLevelMap.RandomTrashFactoryParkArea(trashFactoryTargetParkArea.Count);
        for (int i = 0; i < canAvailableParkAreaList.Count; i++)
        {
            trashFactoryTargetParkArea[i] = Instantiate(currentLevelMap.trashFactoryParkAreaPrefab);
            trashFactoryTargetParkArea[i].transform.parent = this.transform;
            trashFactoryTargetParkArea[i].transform.position = canAvailableParkAreaList[i].transform.position;
            trashFactoryTargetParkArea[i].transform.rotation = canAvailableParkAreaList[i].transform.rotation;
        }
    }
    public static TrashcanCreator LoadLevelTrashcanCreator(int level)
    {
        // For level 3 this loads the resource at "Level/Level3" and returns the component on the
        // prefab asset, not on a scene instance.
        GameObject prefab = Resources.Load("Level/Level" + level) as GameObject;
        return prefab.GetComponent<TrashcanCreator>();
    }
    public bool GetIsDayTime()
    {
        // Day or night is read only from whether the level map's name contains "Day".
        if (currentLevelMap.name.Contains("Day"))
            return true;
        return false;
    }

    [ContextMenu("GetCarStartPoint")]
    public void GetCarStartPoint()
    {
        if (carStartPoint != null)
        {
            carStartPoint.gameObject.DestroyObject();
        }
        // Any previous start point is destroyed first; a new one is created only when the map
        // returns a random start transform.
        Transform tem = currentLevelMap.RandomCarStartPoint();
        if (tem != null)
        {
            carStartPoint = (Instantiate(currentLevelMap.carStartPointPrefab.gameObject, tem.position, tem.rotation) as GameObject).transform;
            carStartPoint.parent = this.transform;
            carStartPoint.name = "CarStartPoint";
        }
    }
    void Update()
    {


    }

    [ContextMenu("")]
    public void CreateAllTrashInOneTime()
    {
        trashCurrentExitWeight = 0;
        currentCreateWaveIndex = 0;
        currentShowWaveIndex = 0;
        int times = 1000;

        // Whole waves are created until total weight reaches the level's exit weight; the
        // 1000-iteration cap stops the loop when waves add no weight.
        while (trashCurrentExitWeight < currentLevelData.TrashExitWeight)
        {
            CreateNextTrashcanCollection();
            times--;
            if (times < 0)
            {
                Debug.LogError("Death Loops : Not Enougth Available Trash Maker Points!");
                break;
            }
        }
    }

    public void CreateNextTrashcanCollection()
    {
        // Waves past the end of trashEachCreateWeight reuse its last entry, e.g. with 3 entries
        // wave index 5 uses index 2.
        int nowWave = Mathf.Clamp(currentCreateWaveIndex, 0, currentLevelData.trashEachCreateWeight.Count - 1);
        // The wave budget never exceeds the weight still missing, e.g. exit 50, created 42, wave
        // weight 10 gives 8.
        float wave = Mathf.Min(currentLevelData.TrashExitWeight - trashCurrentExitWeight, currentLevelData.trashEachCreateWeight[nowWave]);
        int times = 1000;
        TrashcanConnectInfo targetTrash;
        int CreateTimes = 0;
        while (wave > 0)
        {
            // The loader only returns prefabs whose weight fits the remaining budget, so the wave
            // total does not overshoot.
            targetTrash = trashcanLoader.GetRandomTrashcanPrefab(wave);
            if (!targetTrash)
            {
                Debug.LogError("Not Available TrashcanConectInfo Prefab");
                break;
            }
            TrashMakerPoint nowTargetTrashMakerPoint = RandomTargetAvailableTrashmakerPoint(availableTrashPointList);
            if (nowTargetTrashMakerPoint != null)
            {
                unavailableTrashPointList.Add(nowTargetTrashMakerPoint);
                availableTrashPointList.Remove(nowTargetTrashMakerPoint);
                TrashcanConnectInfo tem = nowTargetTrashMakerPoint.SetTrashcanConnect(targetTrash);
                tem.name = "Trashcan " + currentCreateWaveIndex + "_" + CreateTimes;
                // Trashcans start hidden and are revealed later by wave index.
                tem.Hide();
                tem.createdWaveCountIndex = currentCreateWaveIndex;
                wave -= tem.targetTranscan.trashWeight;
                trashCurrentExitWeight += tem.targetTranscan.trashWeight;
                unShowedTrashcanInfoList.Add(tem);
                CreateTimes++;
            }
            // Attempts count even when no free point is found, so an empty point pool ends the
            // loop after 1000 tries.
            times--;
            if (times < 0)
            {
                Debug.LogError("Death Loops : Not Enougth Available Trash Maker Points!");
                break;
            }
        }
        currentCreateWaveIndex++;
    }

    public TrashMakerPoint RandomTargetAvailableTrashmakerPoint(List<TrashMakerPoint> sourceList)
    {
        if (sourceList == null || sourceList.Count < 1)
        {
            return null;
        }


        // Random.Range with int arguments excludes the upper bound, and the modulo maps it back to
        // a valid index, e.g. count 4 draws 0–399 and 237 % 4 gives index 1.
        return sourceList[Random.Range(0, sourceList.Count * 100) % sourceList.Count];
    }

    public void TrashcanCurrentTotalWeightChange(NotificationCenter.Notification note)
    {
        // The notification sender is expected to be the TrashcanControl that was cleared; its
        // weight is added to the cleared total.
        TrashcanControl tem = (TrashcanControl)note.sender;
        trashCurrentClearWeight += tem.trashWeight;
        if (CheckIfNeedCreateNextTrashCollection())
        {
            ShowNextWaveTrashcanCollection();
        }
    }

    public void ShowTargetWaveTrashcanCollection(int targetWaveIndex = 0)
    {
        for (int i = 0; i < unShowedTrashcanInfoList.Count; i++)
        {
            if (unShowedTrashcanInfoList[i].createdWaveCountIndex == targetWaveIndex)
            {
                unShowedTrashcanInfoList[i].Show();
                trashCurrentShowWeight += unShowedTrashcanInfoList[i].targetTranscan.trashWeight;

                showedTrashcanInfo.Add(unShowedTrashcanInfoList[i]);
                unShowedTrashcanInfoList.RemoveAt(i);
                // Stepping back after RemoveAt keeps the element that shifted into slot i from
                // being skipped.
                i--;
            }
        }

    }

    public bool CheckIfNeedCreateNextTrashCollection()
    {
        bool tem = false;
        // True when shown minus cleared weight falls below the threshold, e.g. shown 30, cleared
        // 22, threshold 10 gives 8 < 10.
        if (trashCurrentShowWeight - trashCurrentClearWeight < currentLevelData.nextCreateTrashCondition)
            tem = true;
        return tem;
    }
    [ContextMenu("ShowNextWaveTrashcanCollection")]
    public void ShowNextWaveTrashcanCollection()
    {
        // One wave is shown per trigger; a wave index with no trashcans left shows nothing.
        currentShowWaveIndex++;
        ShowTargetWaveTrashcanCollection(currentShowWaveIndex);
    }
}
