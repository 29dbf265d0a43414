/*
 * Shows a tip and hides it after showDuration. A counter makes only the latest show's timer hide
 * it: shows at 0 s and 1 s make the count 2, so the first timer leaves the tip and the second
 * hides it at 4 s. IsTweening is true until then.
 */
using UnityEngine;
using DG.Tweening;

// A tip shown over the game for a while.
public class MenuTipInfo : MonoBehaviour
{
    public TextMesh infoTextMesh;
    public float showDuration = 3f;
    private int showCount = 0;

    public void ShowTip(string text)
    {
        infoTextMesh.text = text;
        infoTextMesh.gameObject.SetActive(true);
        int thisShow = ++showCount;
        DOVirtual.DelayedCall(showDuration, () =>
        {
            if (thisShow == showCount)
            {
                showCount = 0;
                infoTextMesh.gameObject.SetActive(false);
            }
        });
    }

    public bool IsTweening()
    {
        return showCount > 0;
    }
}
