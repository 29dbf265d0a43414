using System.Collections;
using UnityEngine;

// A car the hero can ride: the hero gets on when entering its trigger, off by the get-off button.
public class RideTriger : MonoBehaviour
{
    public GameObject car;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<HeroPlayer>() != null)
        {
            PostRideNotification("RideCar");
        }
    }

    public void UnRideCar()
    {
        PostRideNotification("UnRideCar");
    }

    void PostRideNotification(string name)
    {
        Hashtable data = new Hashtable();
        data["RideCar"] = this;
        NotificationCenter.DefaultCenter.PostNotification(this, name, data);
    }
}
