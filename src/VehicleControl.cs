/*
 * Drives a wheel-collider vehicle from input callbacks. The accelerator, brake and steering
 * methods only set flags and targets; Update applies them each frame to the drive, brake and
 * steering colliders, caps speed, and lines up the wheel meshes with their colliders.
 */
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
	public WheelCollider[] steeringWheels;
	public WheelCollider[] capstanWheels;
	public WheelCollider[] allWheels;
	public GameObject[] wheelObjects;
	public float brakeTorque;
	public float normalBrakeTorque;
	public float motorTorque;
	public float maxSteeringAngle;

    public float currentAngle = 0.0f;
    public float targetAngle = 0.0f;
    public float steeringAngleSpeed = 30.0f;
    public float maxSpeed = 60.0f;

    public int acceleratorDir = 0;
    public bool isAcceleratorDown = false;
    public bool isBrakeDown = false;

    public Vector3 initPosition;
    public Quaternion initRotation;
    public Vector3 initScale;

	void Start()
	{
        initPosition = transform.position;
        initRotation = transform.rotation;
        initScale = transform.localScale;

		for (int i = 0; i < allWheels.Length; i++)
        {
			// Each wheel gets a WheelColliderInfo that mirrors its collider values into
			// inspector-visible fields.
			allWheels[i].gameObject.AddComponent<WheelColliderInfo>();
		}
	}
	
	void Update()
    {
        // The centre of mass is forced to the body's local origin every frame.
        GetComponent<Rigidbody>().centerOfMass = new Vector3(0.0f, 0.0f, 0.0f);
        
        if (isAcceleratorDown)
        {
			for (int i = 0; i < capstanWheels.Length; i++)
			{
				// acceleratorDir sets the sign: 1 (the OnAcceleratorDown default) drives forward
				// and -1 reverses; 0 gives no torque.
				capstanWheels[i].motorTorque = motorTorque * acceleratorDir;
			}
		}
        else
        {
			for (int i = 0; i < capstanWheels.Length; i++)
				capstanWheels[i].motorTorque = 0;
		}

		if (isBrakeDown)
        {
			for (int i = 0; i < allWheels.Length; i++)
            {
				allWheels[i].brakeTorque = brakeTorque;
			}
		}
        else
        {
			for (int i = 0; i < allWheels.Length; i++)
			{
				// Even with the brake released, every wheel keeps normalBrakeTorque.
				allWheels[i].brakeTorque = normalBrakeTorque;
			}
		}

		// Steering eases toward the target at steeringAngleSpeed degrees per second; with 30 and a
		// 0.02 s frame, it moves at most 0.6 degrees per frame.
		currentAngle = Mathf.MoveTowards(currentAngle, targetAngle, steeringAngleSpeed * Time.deltaTime);

		for (int i = 0; i < steeringWheels.Length; i++) {
            steeringWheels[i].steerAngle = currentAngle;
		}

        // Keeps the direction of travel but caps the magnitude at maxSpeed.
        if (GetComponent<Rigidbody>().velocity.magnitude > maxSpeed)
        {
            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * maxSpeed;
        }

        updateWheelObjectInfo();
	}

    //rotation
    private void updateWheelObjectInfo()
    {
        Vector3 euler = Vector3.zero;

        // Meshes pair with colliders by index; entries beyond the shorter array are skipped.
        for (int i = 0; i < allWheels.Length && i < wheelObjects.Length; i++)
        {
            euler = wheelObjects[i].transform.localRotation.eulerAngles;
            euler.y = allWheels[i].steerAngle;
            wheelObjects[i].transform.localRotation = Quaternion.Euler(euler);
            // Yaw follows the collider's steer angle, then the mesh turns about its local x axis
            // by the rpm value in degrees each frame.
            wheelObjects[i].transform.Rotate(Vector3.right * allWheels[i].rpm);
        }
    }

    public void OnAcceleratorDown(int dir = 1)
    {
        acceleratorDir = dir;
        isAcceleratorDown = true;
    }

    public void OnAcceleratorUp()
    {
        isAcceleratorDown = false;
        acceleratorDir = 0;
    }

    public void OnBrakeDown()
    {
        isBrakeDown = true;
    }

    public void OnBrakeUp()
    {
        isBrakeDown = false;
    }

    public void SteeringAngle(float value)
    {
        // A value of 0.5 with maxSteeringAngle 30 gives a 15 degree target.
        targetAngle = value * maxSteeringAngle;
    }

    public void ResetVehicle()
    {
        Application.LoadLevel(Application.loadedLevelName);
    }
}
