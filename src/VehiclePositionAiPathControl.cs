/*
 * Drives the car through pathPoint in order by chaining single-target moves of aiControl, with
 * NextAiPathPoint as each move's finish callback. Each call finds the index of the point just
 * reached and starts the next one. The last point uses finalPointCondition and the others
 * middlePointCondition; after the last, the caller's callback runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehiclePositionAiPathControl : MonoBehaviour 
{
    public List<Transform> pathPoint;
    public VehiclePositionAiControl aiControl;

    public int currentPointIndex = -1;
    public int lastPointIndex = -1;

    public System.Action aiPathActionCallBack;

    public AiPointCondition middlePointCondition;
    public AiPointCondition finalPointCondition;

    // Use this for initialization
    void Start() 
    {
    }
    
    // Update is called once per frame
    void Update() 
    {
        
    }

    [ContextMenu("BeginAiPathControl")]
    public void BeginAiPathControl()
    {
        BeginAiPathControl(null);
    }

    public void BeginAiPathControl(System.Action callBack)
    {
        // Ignored while aiControl is already moving.
        if (aiControl.inActionState)
        {
            return;
        }

        aiPathActionCallBack = callBack;
        // A null target makes IndexOf return -1, so the path starts at index 0; an empty list ends
        // at once.
        aiControl.targetPosition = null;
        NextAiPathPoint();
    }

    [ContextMenu("NextAiPathPoint")]
    public void NextAiPathPoint()
    {
        // IndexOf returns the first match, so a transform listed twice resumes after its first
        // occurrence.
        lastPointIndex = pathPoint.IndexOf(aiControl.targetPosition);
        currentPointIndex = lastPointIndex + 1;
        Debug.Log("NextAiPathPoint: " + currentPointIndex);
        if (currentPointIndex >= pathPoint.Count)
        {
            EndAiPathControl();
        }
        else if (currentPointIndex == pathPoint.Count -1)
        {
            aiControl.BeginMoveTargetPosition(pathPoint[currentPointIndex], finalPointCondition, NextAiPathPoint);
        }
        else
        {
            aiControl.BeginMoveTargetPosition(pathPoint[currentPointIndex], middlePointCondition, NextAiPathPoint);
        }
    }

    public void EndAiPathControl()
    {
        Debug.Log("EndAiPathControl");
        if (aiPathActionCallBack != null)
        {
            aiPathActionCallBack();
        }
    }
}
