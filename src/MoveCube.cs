using UnityEngine;

public class MoveCube : MonoBehaviour {

    public float speed = 0.1f;
    void Start()
    {
    }
	// Update is called once per frame
	void FixedUpdate () {
        // Moves along local Z at speed units per second. In FixedUpdate, deltaTime is the fixed
        // step.
        transform.Translate(0,0,speed*Time.deltaTime);
	}
}
