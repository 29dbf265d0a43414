/*
 * Keeps a current SmoothFollowData chosen by name and places the rig behind its target every
 * LateUpdate. Yaw and height ease by damping times frame time. Switching views only swaps the
 * data, so the rig eases toward the new view unless UpdateCamera(true) snaps it there.
 */
using System.Collections.Generic;
using UnityEngine;

// The camera rig: follows its target from the chosen view (SmoothFollowData by name).
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public string cameraName;
    public List<SmoothFollowData> cameraDataList = new List<SmoothFollowData>();
    private SmoothFollowData currentData;

    void Awake()
    {
        ChangeCameraByName(cameraName);
    }

    public bool ChangeCameraByName(string name)
    {
        // An unknown name changes nothing and returns false; with duplicate names, the first match
        // wins.
        SmoothFollowData data = cameraDataList.Find(d => d.name == name);
        if (data == null)
        {
            return false;
        }
        currentData = data;
        cameraName = name;
        return true;
    }

    public void UpdateCamera(bool immediately)
    {
        if (target == null || currentData == null)
        {
            return;
        }
        // Damping of zero or less, or immediately = true, gives a full step of 1. Otherwise, for
        // example, damping 3 at 0.02 s per frame moves 6% of the remaining way each frame.
        float rotationStep = immediately || currentData.rotationDamping <= 0 ? 1 : currentData.rotationDamping * Time.deltaTime;
        float heightStep = immediately || currentData.heightDamping <= 0 ? 1 : currentData.heightDamping * Time.deltaTime;
        float angle = Mathf.LerpAngle(transform.eulerAngles.y, target.eulerAngles.y + currentData.angleOffset, rotationStep);
        float height = Mathf.Lerp(transform.position.y, target.position.y + currentData.height, heightStep);

        // Backs off from the target along the eased yaw by distance times distanceScale. The eased
        // height then replaces y, the position offset is added, and the rotation offset is applied
        // after LookAt.
        Vector3 position = target.position - Quaternion.Euler(0, angle, 0) * Vector3.forward * currentData.distance * currentData.distanceScale;
        position.y = height;
        transform.position = position + currentData.positionOffset;
        transform.LookAt(target);
        transform.rotation = transform.rotation * Quaternion.Euler(currentData.rotationOffset);
    }

    void LateUpdate()
    {
        UpdateCamera(false);
    }
}
