/*
 * On Start it finds the animator from its root, links itself to it, takes the rule's mission and
 * posts "RecivedTrashmaster". Each action sets inActionState and stores one callback, and
 * EndAction clears every state flag and runs that callback once. Opening and collecting end after
 * actionDuration. Clearing with a move calls CarBackward and ends only when FinishCarBackward has
 * emptied the truck, CarForward has run after actionDuration, and FinishCarForward is called.
 */
using UnityEngine;
using DG.Tweening;

// The truck's container and clamp ("Bus/<current_master>", parented under the truck):
// opens the clamp, takes the connected trashcan's trash, empties it at the trash factory.
public class TrashmasterBehaviourControl : MonoBehaviour
{
    public TrashmasterCarAnimator carTarget;
    public MissionInfo currentMissionInfo;
    public TrashcanConnectInfo connectedTrashcan;

    public bool inActionState = false;
    public bool inClearTrashState = false;
    public bool inCollectingTrashState = false;
    public bool inOpeningCapClampState = false;

    public float carMoveOffset = 3f;
    public float carMoveDuration = 1f;
    public float actionDuration = 1f;

    /// <summary>
    /// A single slot: starting a new action before the last one ends replaces its callback, so the
    /// earlier callback never runs.
    /// </summary>
    private System.Action actionCallBack;

    void Start()
    {
        carTarget = transform.root.GetComponentInChildren<TrashmasterCarAnimator>();
        carTarget.trashmaster = this;
        currentMissionInfo = CarParkGameRule.single.levelMissionInfo;
        NotificationCenter.DefaultCenter.PostNotification(this, "RecivedTrashmaster");
    }

    public void OpenCapClampAction(System.Action callBack)
    {
        inActionState = true;
        inOpeningCapClampState = true;
        actionCallBack = callBack;
        DOVirtual.DelayedCall(actionDuration, EndAction);
    }

    public void CollectionTrash(System.Action callBack)
    {
        inActionState = true;
        inCollectingTrashState = true;
        actionCallBack = callBack;
        // connectedTrashcan is cleared before the check, so each trigger connection is used once,
        // even when the can does not fit.
        TrashcanConnectInfo trashcan = connectedTrashcan;
        connectedTrashcan = null;
        if (trashcan != null)
        {
            float weight = trashcan.targetTranscan.trashWeight;
            // Over capacity, the can stays shown and only the notification is posted. For example,
            // with 900 aboard and capacity 1000, a 200 can is refused, yet the action still ends
            // after actionDuration.
            if (currentMissionInfo.trashmasterCurrentTrashWeightValue + weight > currentMissionInfo.trashmasterFullCapacityValue)
            {
                NotificationCenter.DefaultCenter.PostNotification(this, "NotEnoughSpaceToColloceNextTrashcan");
            }
            else
            {
                currentMissionInfo.trashmasterCurrentTrashWeightValue += weight;
                trashcan.Hide();
                trashcan.targetTranscan.PourIntoTrashmaster();
            }
        }
        DOVirtual.DelayedCall(actionDuration, EndAction);
    }

    public void ClearTrash(System.Action callBack, bool moveCar)
    {
        inActionState = true;
        inClearTrashState = true;
        actionCallBack = callBack;
        if (moveCar)
        {
            carTarget.CarBackward(null);
        }
        else
        {
            // Without the move, the load is cleared and the action ends within this call.
            EmptyTrash();
            EndAction();
        }
    }

    public void FinishCarBackward()
    {
        EmptyTrash();
        DOVirtual.DelayedCall(actionDuration, () => carTarget.CarForward(null));
    }

    public void FinishCarForward()
    {
        EndAction();
    }

    void EmptyTrash()
    {
        // Adds the whole load to the cleared total, then empties the truck: 600 aboard and 400
        // cleared become 1000 cleared and 0 aboard.
        currentMissionInfo.trashClearedWeightValue += currentMissionInfo.trashmasterCurrentTrashWeightValue;
        currentMissionInfo.trashmasterCurrentTrashWeightValue = 0;
    }

    void EndAction()
    {
        inActionState = false;
        inClearTrashState = false;
        inCollectingTrashState = false;
        inOpeningCapClampState = false;
        // The callback is taken out before it runs, so a callback that starts a new action keeps
        // that action's new callback.
        System.Action callBack = actionCallBack;
        actionCallBack = null;
        if (callBack != null)
        {
            callBack();
        }
    }
}
