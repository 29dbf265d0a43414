/*
 * Holds a trashcan's trash weight and announces pouring through the notification center.
 */
using UnityEngine;

// The trashcan's trash.
public class TrashcanControl : MonoBehaviour
{
    public float trashWeight = 100;

    public void PourIntoTrashmaster()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "TrashcanCurrentTotalWeightChange");
    }
}
