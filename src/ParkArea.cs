using UnityEngine;

// The trash factory's park area: the truck empties its trash here.
public class ParkArea : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.GetComponentInChildren<TrashmasterCarAnimator>() != null)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "ClearTrash");
        }
    }
}
