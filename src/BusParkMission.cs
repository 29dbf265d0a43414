/*
 * Runs the bus boarding sequence. Start removes a few random passengers. When ParkOK gets a road
 * object, the remaining passengers walk its waypoints one at a time, 2 s apart, with the door
 * tween open. Update then waits until every passenger is inactive, then removes the parent object,
 * closes the door and posts "BusPeopleGoInOver".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BusParkMission : MonoBehaviour {

    public List<DancePeople> list;
    public BusRoadInfo info;
    int nowindex;
    /// <summary>
    /// Becomes true in ParkOK; until then, Update does nothing.
    /// </summary>
    bool detect = false;
    // Use this for initialization
    void Start () {
        // With int arguments the maximum is excluded, so 3 or 4 passengers are removed; the list
        // must hold more than that.
        int minus = Random.Range(3,5);
        for (int i = 0; i < minus; i++)
        {
            int chooseindex = Random.Range(0,list.Count);
            Destroy(list[chooseindex].gameObject);
            list.RemoveAt(chooseindex);
        }
	}

    void ParkOK(GameObject obj)
    {
        detect = true;
        info = obj.GetComponent<BusRoadInfo>();
        // nowindex starts at 0, so the first remaining passenger walks first, and NextPeople sends
        // the rest.
        list[nowindex].WalkToTarget(info.list);
        UITween.ShowTween("OpenBusDoor");
        Invoke("NextPeople",2f);
        transform.localScale = Vector3.zero;

    }
    void NextPeople()
    {
        nowindex++;
        if (nowindex<list.Count)
        {
            list[nowindex].WalkToTarget(info.list);
            Invoke("NextPeople", 2f);
        }
    }

    // Update is called once per frame
    void Update () {
        if (detect==false)
        {
            return;
        }
        // Any passenger still active delays completion to a later frame.
        for (int i = 0; i < list.Count; i++)
        {

            if (list[i].gameObject.activeSelf)
            {
                return;
            }
        }

        // Destroy takes effect at frame end, so the two calls after it still run.
        Destroy(transform.parent.gameObject);
        UITween.HideTween("OpenBusDoor");
        NotificationCenter.DefaultCenter.PostNotification(this,"BusPeopleGoInOver");
	}
}
