/*
 * Picks trashcan prefabs at random within a weight limit, using a prefab list kept in ascending
 * weight order and a parallel list of probability ranges. The weight limit caps the index a random
 * draw may return. The min and max helpers re-sort both lists when they find the prefab list out
 * of order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrashcanLoader : MonoBehaviour
{
    public List<TrashcanConnectInfo> trashcanConnectInfoPrefabList = new List<TrashcanConnectInfo>();
    public List<Vector2> probabilityVactor = new List<Vector2>();//基礎數值:0-1
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    [ContextMenu("SortList")]
    public void SortList()
    {
        // Weights are compared after truncation to int, so 2.2 and 2.7 count as equal; ranges are
        // ordered by their start value in thousandths.
        trashcanConnectInfoPrefabList.Sort((a, b) => { return (int)a.targetTranscan.trashWeight - (int)b.targetTranscan.trashWeight; });
        probabilityVactor.Sort((a, b) => { return (int)(a.x * 1000) - (int)(b.x * 1000); });
    }
    public void CheckSortList()
    {
        for (int i = 0; i < trashcanConnectInfoPrefabList.Count - 1; i++)
        {
            if (trashcanConnectInfoPrefabList[i].targetTranscan.trashWeight > trashcanConnectInfoPrefabList[i + 1].targetTranscan.trashWeight)
            {
                SortList();
                break;
            }
        }
    }
    public TrashcanConnectInfo GetRandomTrashcanPrefab(float maxWeight)
    {
        if (trashcanConnectInfoPrefabList.Count < 1)
        {
            return null;
        }
        int maxIndex = GetMaxTrashcanPrefabIndex(maxWeight);
        if (maxIndex == -1) { return null; }
        float rdNum = Random.Range(0f, 1f);


        int findIndex = 0;
        // Finds the last range whose [x, y] contains the draw, defaulting to index 0, e.g. ranges
        // (0,0.5),(0.5,0.8),(0.8,1) and draw 0.6 give 1.
        for (int i = 0; i < probabilityVactor.Count; i++)
        {
            if (rdNum >= probabilityVactor[i].x)
            {
                if (rdNum <= probabilityVactor[i].y)
                {
                    findIndex = i;
                }
            }
        }
        // The pick is capped to the heaviest prefab that still fits, e.g. index 2 becomes 0 when
        // only the first prefab weighs no more than maxWeight.
        findIndex = Mathf.Clamp(findIndex, 0, maxIndex);
        return trashcanConnectInfoPrefabList[findIndex];
    }
    public int GetMaxTrashcanPrefabIndex(float maxWeight)
    {
        int maxIndex = -1;
        for (int i = 0; i < trashcanConnectInfoPrefabList.Count; i++)
        {
            // Stops at the first prefab heavier than the limit, which relies on ascending order;
            // -1 means even the lightest prefab is too heavy.
            if (trashcanConnectInfoPrefabList[i].targetTranscan.trashWeight > maxWeight)
            {
                break;
            }
            maxIndex = i;
        }

        return maxIndex;
    }
    public float GetMaximunTrashWeight()
    {
        if (trashcanConnectInfoPrefabList.Count == 0)
        {
            // An empty list reports no upper limit here, while GetMinimumTrashWeight reports 0.
            return float.MaxValue;
        }
        CheckSortList();
        return trashcanConnectInfoPrefabList[trashcanConnectInfoPrefabList.Count - 1].targetTranscan.trashWeight;
    }
    public float GetMinimumTrashWeight()
    {
        if (trashcanConnectInfoPrefabList.Count == 0)
        {
            return 0;
        }
        CheckSortList();
        return trashcanConnectInfoPrefabList[0].targetTranscan.trashWeight;
    }
}
