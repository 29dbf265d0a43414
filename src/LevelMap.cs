/*
 * Holds the map's placement lists and picks from them: trash points filtered by distance from the
 * factory, a random set of distinct factory park areas, and one random car start point. The random
 * picks use UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

// The level's map (named with Day or Night): where trashcans, factory park areas and the car may stand.
public class LevelMap : MonoBehaviour
{
    public List<TrashMakerPoint> trashPointList = new List<TrashMakerPoint>();
    public Transform trashfactoryTransform;
    public TrashMakerPoint trashPointPrefab;
    public ParkArea trashFactoryParkAreaPrefab;
    public Transform carStartPointPrefab;
    public List<ParkArea> trashFactoryParkAreaList = new List<ParkArea>();
    public List<Transform> carStartPointList = new List<Transform>();

    /// <summary>
    /// Keeps non-null points whose full 3D distance to the factory is at most maxDistance, in list
    /// order. For example, with the factory at (0, 0, -20), a point at (-37.5, 0, 20) is about 54.8
    /// away.
    /// </summary>
    public List<TrashMakerPoint> GetAvailableTrashMakerPointList(float maxDistance, List<TrashMakerPoint> points, Transform factory)
    {
        List<TrashMakerPoint> availableList = new List<TrashMakerPoint>();
        for (int i = 0; i < points.Count; i++)
        {
            if (points[i] != null && Vector3.Distance(points[i].transform.position, factory.position) <= maxDistance)
            {
                availableList.Add(points[i]);
            }
        }
        return availableList;
    }

    /// <summary>
    /// Draws without replacement from a copy, so the stored list is untouched and no area repeats.
    /// A count larger than the list returns every area in random order, and a count of zero or less
    /// returns an empty list.
    /// </summary>
    public List<ParkArea> RandomTrashFactoryParkArea(int count)
    {
        List<ParkArea> candidates = new List<ParkArea>(trashFactoryParkAreaList);
        List<ParkArea> result = new List<ParkArea>();
        while (result.Count < count && candidates.Count > 0)
        {
            int index = Random.Range(0, candidates.Count);
            result.Add(candidates[index]);
            candidates.RemoveAt(index);
        }
        return result;
    }

    public Transform RandomCarStartPoint()
    {
        if (carStartPointList.Count == 0)
        {
            return null;
        }
        // The int overload of Random.Range excludes its upper bound, so every index from 0 to
        // Count - 1 can be picked.
        return carStartPointList[Random.Range(0, carStartPointList.Count)];
    }
}
