/*
 * At start, moves this object to one of two fixed positions, picking the one paired with whichever
 * of two named scene markers is closer.
 */
using UnityEngine;

public class AutoReviseCarPark : MonoBehaviour {

    //修正位置
    Vector3 ctiypos = new Vector3(-758.76f, 20.56f, 547.36f);
    Vector3 countrypos = new Vector3(292.47f, 42.14f, -245.75f);

    //两个垃圾箱位置
    Transform Rubbish_ctiy;
    Transform Rubbish_country;
    // Use this for initialization
    void Start () {
        // Markers are found by exact object name, so both must exist in the scene before the
        // distance test runs.
        Rubbish_ctiy = GameObject.Find("Rubbish_Ctiy").transform;
        Rubbish_country = GameObject.Find("Rubbish_Country").transform;
        AutoResvise();
	}
    void AutoResvise()
    {
        //判断原本位置离哪里最近
        if (Vector3.Distance(Rubbish_ctiy.position,transform.position)<Vector3.Distance(transform.position,Rubbish_country.position))
        {
            transform.position = ctiypos;
        }
        else
        {
            transform.position = countrypos;
        }
        Debug.Log("修正位置完毕");
    }
	// Update is called once per frame
	void Update () {
	
	}
}
