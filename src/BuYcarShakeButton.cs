using UnityEngine;

public class BuYcarShakeButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
    /// <summary>
    /// Button hook that plays the UITween named Shake.
    /// </summary>
    public void Shake()
    {
        UITween.ShowTween("Shake");
    }
}
