using UnityEngine;

// A place on the map where a trashcan can stand.
public class TrashMakerPoint : MonoBehaviour
{
    public TrashcanConnectInfo SetTrashcanConnect(TrashcanConnectInfo trashcanPrefab)
    {
        TrashcanConnectInfo trashcan = Instantiate(trashcanPrefab);
        trashcan.transform.parent = transform;
        trashcan.transform.localPosition = Vector3.zero;
        trashcan.transform.localRotation = Quaternion.identity;
        return trashcan;
    }
}
