using UnityEngine;

public class CameraRotate : MonoBehaviour {

    // Use this for initialization

    public float speed = 10;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Spins around Y at speed degrees per second, independent of frame rate.
        transform.Rotate(0, speed * Time.deltaTime, 0);
	}
}
