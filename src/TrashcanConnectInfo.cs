using UnityEngine;

// A trashcan placed on the level; the truck collects it when it reaches it.
public class TrashcanConnectInfo : MonoBehaviour
{
    public TrashcanControl targetTranscan;
    public int createdWaveCountIndex = 0;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other)
    {
        TrashmasterCarAnimator truck = other.transform.root.GetComponentInChildren<TrashmasterCarAnimator>();
        if (truck != null && truck.trashmaster != null)
        {
            truck.trashmaster.connectedTrashcan = this;
            truck.CollectionTrash();
        }
    }
}
