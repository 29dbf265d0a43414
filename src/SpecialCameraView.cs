/*
 * Named camera places on the truck. SetSpecialView shows or hides the first place with the given
 * name and returns it, or returns null and changes nothing when no name matches.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpecialView
{
    public string name;
    public Transform targetTransform;
}

// The truck's own camera places (the action views).
public class SpecialCameraView : MonoBehaviour
{
    public List<SpecialView> specialViewList = new List<SpecialView>();

    public SpecialView SetSpecialView(string viewName, bool activeView)
    {
        SpecialView view = specialViewList.Find(v => v.name == viewName);
        if (view != null)
        {
            view.targetTransform.gameObject.SetActive(activeView);
        }
        return view;
    }
}
