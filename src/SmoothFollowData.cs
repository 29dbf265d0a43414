/*
 * Serializable, inspector-editable settings group: distance, height, damping, angle and
 * position/rotation offsets, a distance scale and wall detection with a layer mask.
 */
using UnityEngine;

[System.Serializable]
public class SmoothFollowData
{
    public string name = "Camera";
    public float distance = 10.0f;
    public float height = 5.0f;
    public float rotationDamping = 0.0f;
    public float heightDamping = 0.0f;
    public float angleOffset = 0.0f;

    public Vector3 positionOffset;
    public Vector3 rotationOffset;

    public float distanceScale = 1.0f;
    public bool isDetectWall = false;
    public LayerMask cullLayer;
}
