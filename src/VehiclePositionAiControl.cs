/*
 * Steers an RCCCarControllerV2 toward one target Transform by writing its motor, steer and brake
 * inputs each frame, using the thresholds in an AiPointCondition. BeginMoveTargetPosition takes
 * control from the player and enables the component. Update finds the target's bearing in the
 * car's local space and picks forward or reverse drive. As the anchor nears the target, it also
 * eases the steering, brakes and cuts throttle. Once the anchor is within stopMaxDistance and
 * slower than stopMaxSpeed, EndMoveAction returns control and fires the stored callback.
 */
using UnityEngine;

/// <summary>
/// Per-target thresholds: distances are measured from anchorPosition, speeds are compared with the
/// rigidbody's velocity magnitude, and backwardMinAngleOffset is in degrees.
/// </summary>
[System.Serializable]
public class AiPointCondition
{
    public bool backwardEnable = false;
    public bool brakeEnable = true;
    public float backwardMinAngleOffset = 90f;

    public float maxMotorInput = 1f;
    public float brakeDistacne = 1f;
    public float stopMaxSpeed = 1f;

    public float actionMinSpeed = 1f;

    public float speedDownDistacne = 1f;

    public float stopMaxDistance = 1f;

    /// <summary>
    /// Without override, this hides object.ToString, so it runs only when called through the
    /// AiPointCondition type; backwardMinAngleOffset is not listed.
    /// </summary>
    public string ToString()
    {
        string returnValue = string.Empty;
        returnValue += " -> " + brakeEnable;
        returnValue += " -> " + backwardEnable;
        returnValue += " -> " + maxMotorInput;
        returnValue += " -> " + brakeDistacne;
        returnValue += " -> " + stopMaxSpeed;
        returnValue += " -> " + actionMinSpeed;
        returnValue += " -> " + speedDownDistacne;
        returnValue += " -> " + stopMaxDistance;

        return returnValue;
    }
}

public class VehiclePositionAiControl : MonoBehaviour 
{
    public WheelCollider[] steeringAngleWheels;

    public RCCCarControllerV2 carTarget;
    public Transform anchorPosition;

    public AiPointCondition pointCondition;

    public bool steerInputLimit = false;
    public float steerInputLimitValue;

    public float carSteerInput;
    public float carMotoInput;
    public float carCurrentSpeed;
    public bool brakeState;
    public float carMinTurnDiameter;
    public float carWheelbase;
    public float radiuSteerAngle;
    public float radiuSteerAngleSin;
    
    public System.Action moveActionFinishCallBack;
    public float currentDistance;
    public float preDistance;
    public Transform targetPosition;
    public Vector3 currentDistanceVector;
    public Vector3 currentDistanceInverseVector;
    
	public float currentInitCaculateSteerAngle;
    public float currentCaculateSteerAngle;
    public float currentWantedSteerAngle;
    public float steerInputMoveSpeed = 0.5f;
    public float currentSteerInput;

    public bool inTestMode = false;
    public Transform testPosition;
    public bool ignoreHeighDistance = true;

    public bool inActionState = false;

    public void Init()
    {
        // Stays disabled so Update does nothing until BeginMoveTargetPosition enables it.
        enabled = false;
    }

    // Use this for initialization
	void Start () 
    {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
        carSteerInput = carTarget.steerInput;
        carMotoInput = carTarget.motorInput;
        carCurrentSpeed = carTarget.Rigidbody.velocity.magnitude;
        brakeState = carTarget.brakeInput;
        carMinTurnDiameter = carTarget.minTurnRadiu * 2f;
        radiuSteerAngle = carTarget.steerAngle;
        radiuSteerAngleSin = Mathf.Sin(carTarget.steerAngle);
        carWheelbase = carTarget.wheelbase;
        
        if (inTestMode)
        {
            // In test mode a move toward testPosition is restarted with no callback, so reaching
            // it simply starts it again on the next frame.
            if (inActionState)
            {
                targetPosition = testPosition;
            }
            else
            {
                BeginMoveTargetPosition(testPosition, pointCondition, null);
            }
        }
        if (targetPosition == null)
        {
            return;
        }
        
        // Distance is taken from the anchor, not the car's pivot, and is horizontal only when
        // ignoreHeighDistance is set.
        currentDistanceVector = targetPosition.position - anchorPosition.position;
        Debug.DrawLine(targetPosition.position, anchorPosition.position);
        if (ignoreHeighDistance)
        {
            currentDistanceVector.y = 0;
        }
        currentDistance = currentDistanceVector.magnitude;
        currentDistanceInverseVector = carTarget.transform.InverseTransformPoint(targetPosition.position);
        // Bearing in degrees in the car's local space: 0 is straight ahead, positive is to the
        // right, ±180 is behind; a local point (1, 0, 1) gives 45.
        currentInitCaculateSteerAngle =  Mathf.Atan2(currentDistanceInverseVector.x, currentDistanceInverseVector.z) * Mathf.Rad2Deg;
        currentCaculateSteerAngle = currentInitCaculateSteerAngle;

        // Reverse is considered only for targets behind the car by more than
        // backwardMinAngleOffset.
        if (currentCaculateSteerAngle > pointCondition.backwardMinAngleOffset 
            || currentCaculateSteerAngle < -pointCondition.backwardMinAngleOffset)
        {
            if (pointCondition.backwardEnable)
            {
                if (currentDistance > pointCondition.stopMaxDistance)
                {
                    
                    if (currentCaculateSteerAngle > pointCondition.backwardMinAngleOffset)
                    {
                        // Mirrors a rear bearing into a steering angle for reversing; 150 becomes
                        // 30, and -150 becomes -30 in the next branch.
                        currentCaculateSteerAngle = 180 - currentCaculateSteerAngle;
                    }
                    else if (currentCaculateSteerAngle < -pointCondition.backwardMinAngleOffset)
                    {
                        currentCaculateSteerAngle = -180 - currentCaculateSteerAngle;
                    }

                    carTarget.motorInput = -pointCondition.maxMotorInput;
                }
                else
                {
                    // Once within stopMaxDistance, the car drives forward even if the target is
                    // behind it.
                    carTarget.motorInput = pointCondition.maxMotorInput;
                }
            }
            else
            {
                carTarget.motorInput = pointCondition.maxMotorInput;
            }
        }
        else
        {
            carTarget.motorInput = pointCondition.maxMotorInput;
        }

        currentWantedSteerAngle = Mathf.Clamp(currentCaculateSteerAngle, -carTarget.steerAngle, carTarget.steerAngle);
        // The angle is clamped to the car's steering range and scaled to -1..1; with a 30 degree
        // range, a wanted 45 becomes 1 and 15 becomes 0.5.
        currentSteerInput = currentWantedSteerAngle / carTarget.steerAngle;
        if (steerInputLimit)
        {
            currentSteerInput = Mathf.Clamp(currentSteerInput, -steerInputLimitValue, steerInputLimitValue);
        }

        if (currentDistance < pointCondition.speedDownDistacne)
        {
            // Inside the slow-down zone, steering is first eased toward zero and then, at the end
            // of Update, toward currentSteerInput; each call moves it by at most
            // steerInputMoveSpeed times deltaTime.
            SetCarTargetSteering(0.0f, steerInputMoveSpeed * Time.deltaTime);

            if (currentDistance <= pointCondition.brakeDistacne)
            {
                if (pointCondition.brakeEnable)
                {
                    // Brakes only while faster than actionMinSpeed, so the car is not held once it
                    // has slowed.
                    if (carTarget.Rigidbody.velocity.magnitude > pointCondition.actionMinSpeed)
                    {
                        carTarget.brakeInput = true;
                    }
                    else
                    {
                        carTarget.brakeInput = false;
                    }
                }
                else
                {
                    carTarget.brakeInput = false;
                }
            }

            // Since && binds tighter than ||, throttle is cut when moving forward faster than
            // actionMinSpeed toward a target ahead, or reversing faster than it toward a target
            // behind.
            if (carTarget.forwardSpeed > pointCondition.actionMinSpeed
                && currentDistanceInverseVector.z > 0.0f
                || carTarget.forwardSpeed < -pointCondition.actionMinSpeed
                && currentDistanceInverseVector.z < 0.0f)
            {
                carTarget.motorInput = 0.0f;
            }

            // Finishing needs both closeness and low speed; the return skips the final steering
            // write.
            if (currentDistance <= pointCondition.stopMaxDistance)
            {
                if (carTarget.Rigidbody.velocity.magnitude < pointCondition.stopMaxSpeed)
                {
                    EndMoveAction();
                    return;
                }
            }
        }
        else
        {
            carTarget.brakeInput = false;
        }
        
        SetCarTargetSteering(currentSteerInput, steerInputMoveSpeed * Time.deltaTime);
    }

    private void SetCarTargetSteering(float targetSteeringInput, float maxDelta)
    {
        // MoveTowards limits each change to maxDelta and never overshoots the requested input.
        carTarget.steerInput = Mathf.MoveTowards(carTarget.steerInput, targetSteeringInput, maxDelta);
    }

    public void BeginMoveTargetPosition(Transform targetPositionTrasnform, AiPointCondition targetPointCondition, System.Action callBack)
    {
        // No check for a running move: any current move is replaced and its callback dropped
        // without being called.
        inActionState = true;
        enabled = true;
        targetPosition = targetPositionTrasnform;
        pointCondition = targetPointCondition;
        moveActionFinishCallBack = callBack;

        // Takes input away from the player; Update sets the real motor input on the next frame.
        carTarget.controlByOther = true;
        carTarget.brakeInput = false;
        carTarget.canControl = false;
        carTarget.motorInput = 0.0f;
    }

    public void EndMoveAction()
    {
        enabled = false;
        carTarget.steerInput = 0.0f;

        carTarget.controlByOther = false;
        carTarget.brakeInput = false;
        carTarget.canControl = true;
        carTarget.motorInput = 0.0f;
        inActionState = false;

        // The mirror fields are refreshed here because Update stops running once the component is
        // disabled.
        carSteerInput = carTarget.steerInput;
        carMotoInput = carTarget.motorInput;
        brakeState = carTarget.brakeInput;

        // The callback is cleared before it is called, so it can start a new move, as the path
        // control does, without that move's callback being wiped.
        System.Action tCallBack = moveActionFinishCallBack;
        moveActionFinishCallBack = null;
        if (tCallBack != null)
        {
            tCallBack();
        }
    }
}
