/*
 * Runs a vehicle's scripted trash-handling moves. It finds the root car controller and wheel
 * visuals, then moves and turns the root transform with DOTween while spinning the wheel meshes at
 * a matching rate. Collect, clear and open-clamp actions are passed on to `trashmaster`. While an
 * action runs, the player loses control and Update freezes the rigidbody. Update pins the car to a
 * stored pose, except while a move tween runs, when the pose is re-stored each frame instead. End
 * handlers give control back, reset the gameRule camera view and post NotificationCenter messages
 * that start whatever comes next.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TrashmasterCarAnimator : MonoBehaviour
{
    public RCCCarControllerV2 targetCar;
    public CarParkGameRule gameRule;
    public Rigidbody carRigidbody;
    public bool carForwardOrBackward;
    public bool lockIsKinematicFlag;
    public Vector3 oldPosition;
    public Quaternion oldRotation;
    public Transform ConnectTrashcanPosition;

	public List<Vector3> carClampFrameHeightAdjust = new List<Vector3>();

    public Transform trashMasterRoot;
    public TrashmasterBehaviourControl trashmaster;
    public WheelRotationAdjust[] wheelRotationAdjustList;
    public Transform currentStopStageTransform;
    public Vector3 targetOpenContainerPosition;
    public Transform clampFrameTransform;

    public System.Action carBackwardAnimationCallBack;

    public void Init()
    {
        // Collects every wheel adjuster in the whole hierarchy under the root, not just under this
        // object.
        wheelRotationAdjustList = transform.root.gameObject.GetComponentsInChildren<WheelRotationAdjust>();
        targetCar = transform.root.GetComponent<RCCCarControllerV2>();
        carRigidbody = targetCar.gameObject.GetComponent<Rigidbody>();

        trashMasterRoot = targetCar.transform;

		// The user's car index must be a valid index into carClampFrameHeightAdjust, or the list
		// access throws.
		AdjustClampFrameLocalPosition (Main.Sington().GetUserCarIndex ());

		// When the level needs trash to be exited, the open-clamp action starts one second later;
		// the trailing true makes the delay ignore Time.timeScale.
		if (Main.Sington().GetNowLevelData(CarParkGameRule.single.level).TrashExitWeight > 0) {
            DOVirtual.DelayedCall(1.0f, () => {
                trashmaster.carTarget.OpenCapClampAction();
            }, true);
        }
    }

	public void AdjustClampFrameLocalPosition(int index)
	{
		clampFrameTransform.localPosition = carClampFrameHeightAdjust [index];
	}

    void Update()
    {
        // Velocities are zeroed every frame while locked, so the physics engine cannot move the
        // car between frames.
        if (lockIsKinematicFlag)
        {
            carRigidbody.velocity = Vector3.zero;
            carRigidbody.angularVelocity = Vector3.zero;
        }

        // With no move tween running, the car snaps back to the stored pose. While a tween moves
        // it, the pose is stored each frame instead, so the lock holds the tween's final position
        // afterwards.
        if (lockIsKinematicFlag && !carForwardOrBackward)
        {
            ReplaceWithOldTransformInfo();
        }
        else if (lockIsKinematicFlag)
        {
            StoreTransformInfo();
        }
    }

    void ReplaceWithOldTransformInfo()
    {
        trashMasterRoot.position = oldPosition;
        trashMasterRoot.rotation = oldRotation;
    }

    void StoreTransformInfo()
    {
        oldPosition = trashMasterRoot.position;
        oldRotation = trashMasterRoot.rotation;
    }

    public void RotationWheel(float distance, float time)
    {
        for (int i = 0; i < wheelRotationAdjustList.Length; i++)
        {
            wheelRotationAdjustList[i].AdjustRotation(distance, time);
        }
    }

    public void EndRotationWheel()
    {
        for (int i = 0; i < wheelRotationAdjustList.Length; i++)
        {
            // A rate of zero stops the spin but keeps each wheel's current angle.
            wheelRotationAdjustList[i].AdjustRotation(0.0f);
        }
    }

    [ContextMenu("GetWheelRotationAdjustList")]
    public void GetWheelRotationAdjustList()
    {
        wheelRotationAdjustList = transform.root.gameObject.GetComponentsInChildren<WheelRotationAdjust>();
    }

    public void CarForward(System.Action callBack)
    {
        RotationWheel(trashmaster.carMoveOffset, trashmaster.carMoveDuration);
        // Moves carMoveOffset along the car's current forward over carMoveDuration on unscaled
        // time, while the wheels spin for that same distance.
        trashMasterRoot.DOMove(trashMasterRoot.position + trashMasterRoot.forward * trashmaster.carMoveOffset, trashmaster.carMoveDuration)
            .SetUpdate(true)
            .SetEase(Ease.Linear)
            .OnComplete(FinishCarForward);
        carForwardOrBackward = true;
    }

    public void FinishCarForward()
    {
        EndRotationWheel();
        trashmaster.FinishCarForward();
        carForwardOrBackward = false;
    }

    public void CarBackwardAnimation(System.Action callBack, Transform targetTransform, float duration)
    {
        // Only the horizontal distance feeds the wheel spin; the move itself also covers any
        // height change.
        Vector3 tVector = targetTransform.position - trashMasterRoot.position; 
        tVector.y = 0f;
        RotationWheel(tVector.magnitude, duration);
        // The move and rotate tweens share the duration, ease and fixed-step update, so they end
        // together; only the move reports completion.
        trashMasterRoot.DOMove(targetTransform.position, duration)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.Linear)
            .OnComplete(FinishCarBackwardAnimation);

        trashMasterRoot.DORotate(targetTransform.rotation.eulerAngles, duration, RotateMode.Fast)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.Linear);

        // Stored here and invoked by FinishCarBackwardAnimation when the move tween completes.
        carBackwardAnimationCallBack = callBack;
        carForwardOrBackward = true;
    }

    public void FinishCarBackwardAnimation()
    {
        EndRotationWheel();
        carForwardOrBackward = false;
        if (carBackwardAnimationCallBack != null)
        {
            carBackwardAnimationCallBack();
        }
    }

    public void CarBackward(System.Action callBack)
    {
        RotationWheel(-trashmaster.carMoveOffset, trashmaster.carMoveDuration);
        // Without a stop stage, the car's own transform serves as the reference.
        if (currentStopStageTransform == null)
        {
            currentStopStageTransform = trashMasterRoot;
        }
        Vector3 tVector = currentStopStageTransform.position - trashMasterRoot.position; 
        tVector.y = 0f;
        Debug.Log("Doistance With StopStaage" + tVector.magnitude);
        // A stage more than 5 units away horizontally is ignored. For example, a stage 8 units off
        // makes the target carMoveOffset behind the car's current position.
        if (tVector.magnitude > 5f)
        {
            currentStopStageTransform = trashMasterRoot;
        }
        // Target is carMoveOffset behind the stage along its forward, kept at the car's current
        // height.
        targetOpenContainerPosition = currentStopStageTransform.position - currentStopStageTransform.forward * trashmaster.carMoveOffset;
        targetOpenContainerPosition.y = trashMasterRoot.position.y;

        trashMasterRoot.DOMove(targetOpenContainerPosition, trashmaster.carMoveDuration)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.Linear)
            .OnComplete(FinishCarBackward);

        trashMasterRoot.DORotate(currentStopStageTransform.transform.rotation.eulerAngles, trashmaster.carMoveDuration, RotateMode.Fast)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.Linear);
        
        carForwardOrBackward = true;
    }

    public void FinishCarBackward()
    {
        EndRotationWheel();
        trashmaster.FinishCarBackward();
        carForwardOrBackward = false;
    }

    void ToggleCarRigidbodyIsKinematic(bool isKinematicFlag)
    {
        if (isKinematicFlag)
        {
            // The pose is stored before the flag is set, so Update pins the car where the action
            // began rather than to an older pose.
            StoreTransformInfo();
            lockIsKinematicFlag = true;
            targetCar.canControl = false;
        }
        else
        {
            lockIsKinematicFlag = false;
            targetCar.canControl = true;
        }
    }

    public void EndConnectTrashcan()
    {
    }

    [ContextMenu("CollectionTrash")]
    public void CollectionTrash()
    {
        CollectionTrash(EndCollectionTrash);
    }

    public void CollectionTrash(System.Action callBack)
    {
        // Ignored while any trashmaster action or another collect is running.
        if (trashmaster.inActionState || trashmaster.inCollectingTrashState)
        {
            return;
        }
        ToggleCarRigidbodyIsKinematic(true);
        gameRule.ToggleActionCameraView(ActionFlags.CollectTrashAction);
        Debug.Log("【dev】start anim");
        trashmaster.CollectionTrash(callBack);
    }

    public void EndCollectionTrash()
    {
        ToggleCarRigidbodyIsKinematic(false);
        gameRule.ToggleActionCameraView(ActionFlags.None);
        // A won mission posts MissionComplete; otherwise the remaining capacity check is
        // requested.
        if (trashmaster.currentMissionInfo.CheckWin())
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "MissionComplete");
        }
        else
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "CheckTrashmasterRemainCapacity");
        }
    }

    [ContextMenu("ClearTrash")]
    public void ClearTrash()
    {
        ClearTrash(EndClearTrash);
    }

    public void ClearTrash(System.Action callBack)
    {
        if (trashmaster.inActionState || trashmaster.inClearTrashState)
        {
            return;
        }
        NotificationCenter.DefaultCenter.PostNotification(this, "HideCollider");

        gameRule.ToggleActionCameraView(ActionFlags.ClearTrashAction);
        ToggleCarRigidbodyIsKinematic(true);
        trashmaster.ClearTrash(callBack, true);
    }

    public void EndClearTrash()
    {
        // Only a win releases the lock and resets the camera here. Otherwise the car stays locked
        // and goes straight into the open-clamp action, whose end handler releases it.
        if (trashmaster.currentMissionInfo.CheckWin())
        {
            ToggleCarRigidbodyIsKinematic(false);
            gameRule.ToggleActionCameraView(ActionFlags.None);
            NotificationCenter.DefaultCenter.PostNotification(this, "MissionComplete");
        }
        else
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "TrashmasterEmptyWarning");
            NotificationCenter.DefaultCenter.PostNotification (this, "ShowCollier");
            OpenCapClampAction();
        }
    }

    [ContextMenu("OpenCapClampAction")]
    public void OpenCapClampAction()
    {
        OpenCapClampAction(EndOpenCapClampAction);
    }

    public void OpenCapClampAction(System.Action callBack)
    {
        if (trashmaster.inActionState || trashmaster.inOpeningCapClampState)
        {
            return;
        }
        // Uses the collect-trash camera view for the clamp action.
        gameRule.ToggleActionCameraView(ActionFlags.CollectTrashAction);
        ToggleCarRigidbodyIsKinematic(true);
        trashmaster.OpenCapClampAction(callBack);
    }

    public void EndOpenCapClampAction()
    {
        ToggleCarRigidbodyIsKinematic(false);
        gameRule.ToggleActionCameraView(ActionFlags.None);

        NotificationCenter.DefaultCenter.PostNotification(this, "CheckFirstLevelAnimation");
    }
}
