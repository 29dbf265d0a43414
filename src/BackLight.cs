/*
 * Fades this sprite's alpha toward 1 while its side is being steered or jump is held, and toward 0
 * otherwise. Each frame moves alpha 5 × deltaTime of the way to the target, so at 60 fps about 8%
 * of the remaining gap closes per frame.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class BackLight : MonoBehaviour {

    SpriteRenderer sprender;
    public bool isRight;
	// Use this for initialization
	void Start () {
        sprender = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// Steering counts only while the vertical axis is nonzero: the right light needs positive
		// horizontal input and the left light needs negative.
		if (Mathf.Abs(CrossPlatformInputManager.GetAxis("Vertical"))!=0)
        {

            if (isRight)
            {
                if (CrossPlatformInputManager.GetAxis("Horizontal")>0)
                {
                    sprender.color = new Color(sprender.color.r, sprender.color.g, sprender.color.b, Mathf.Lerp(sprender.color.a, 1,5*Time.deltaTime));

                    // Returning skips the fade-out at the end of Update.
                    return;
                }
              
            }
            if (isRight==false)
            {
                if (CrossPlatformInputManager.GetAxis("Horizontal")<0)
                {
                    sprender.color = new Color(sprender.color.r, sprender.color.g, sprender.color.b, Mathf.Lerp(sprender.color.a, 1, 5 * Time.deltaTime));

                    return;
                }

            }

        }

        // Jump lights both sides whether or not the player is steering.
        if (CrossPlatformInputManager.GetButton("Jump"))
        {
            sprender.color = new Color(sprender.color.r, sprender.color.g, sprender.color.b, Mathf.Lerp(sprender.color.a, 1, 5 * Time.deltaTime));
            return;
        }
        // Reached when no condition above holds, so the sprite fades out.
        sprender.color = new Color(sprender.color.r, sprender.color.g, sprender.color.b, Mathf.Lerp(sprender.color.a, 0, 5 * Time.deltaTime));



    }
}
