using UnityEngine;

public class BusRoadInfo : MonoBehaviour {

    /// <summary>
    /// Waypoints handed to each passenger's WalkToTarget.
    /// </summary>
    public Transform[] list;
	// Use this for initialization
	void Start () {
		
	}
}
