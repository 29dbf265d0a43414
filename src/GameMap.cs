using UnityEngine;

// The UI's map, drawn for day or for night.
public class GameMap : MonoBehaviour
{
    public GameObject dayMap;
    public GameObject nightMap;

    public void ToggleDayTimeMap(bool isDay)
    {
        dayMap.SetActive(isDay);
        nightMap.SetActive(!isDay);
    }
}
