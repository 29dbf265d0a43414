/*
 * Each UITween joins a static list on Awake, and the four static calls all go through Play. Play
 * sends every live entry with the given tweenName to its world-space show or hide position and
 * sets isShown. The Set calls snap there at once, while Show and Hide slide there with DOMove on
 * unscaled time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// A named UI element that slides between its hidden and its shown place.
public class UITween : MonoBehaviour
{
    private static List<UITween> tweenList = new List<UITween>();

    public string tweenName;
    public Vector3 showPosition;
    public Vector3 hidePosition;
    public float duration = 0.3f;
    public bool isShown = false;

    void Awake()
    {
        tweenList.Add(this);
    }

    public static void ShowTween(string name)
    {
        Play(name, true, false);
    }

    public static void HideTween(string name)
    {
        Play(name, false, false);
    }

    public static void SetTweenTarget(string name)
    {
        Play(name, true, true);
    }

    public static void SetTweenHide(string name)
    {
        Play(name, false, true);
    }

    static void Play(string name, bool show, bool immediately)
    {
        // Destroyed entries test equal to null in Unity, so they are dropped before their
        // transforms are touched.
        tweenList.RemoveAll(t => t == null);
        foreach (UITween t in tweenList)
        {
            if (t.tweenName != name)
            {
                continue;
            }
            t.isShown = show;
            Vector3 target = show ? t.showPosition : t.hidePosition;
            if (immediately)
            {
                t.transform.position = target;
            }
            else
            {
                t.transform.DOMove(target, t.duration).SetUpdate(true);
            }
        }
    }
}
