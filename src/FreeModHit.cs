/*
 * Shows a text through the static instance set by the most recent Awake and hides it after the
 * given time. With no instance, the call is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// A message over the game for some seconds (endless mode's rewards, its unlocking).
public class FreeModHit : MonoBehaviour
{
    private static FreeModHit instance = null;
    public Text hitText;

    void Awake()
    {
        instance = this;
    }

    public static void ShowHit(string text, float time)
    {
        if (instance == null)
        {
            return;
        }
        Text hit = instance.hitText;
        hit.text = text;
        hit.gameObject.SetActive(true);
        DOVirtual.DelayedCall(time, () =>
        {
            // The text check stops an older timer from hiding a newer message: A shown for 3 s,
            // then B at 1 s, leaves B visible when A's timer fires.
            if (hit != null && hit.text == text)
            {
                hit.gameObject.SetActive(false);
            }
        });
    }
}
