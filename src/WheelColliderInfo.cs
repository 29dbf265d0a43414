/*
 * Copies its WheelCollider's steer angle, motor torque and brake torque into public fields every
 * frame for viewing in the inspector.
 */
using UnityEngine;

public class WheelColliderInfo : MonoBehaviour 
{
	public float steerAngle = 0;
	public float motorTorque = 0;
	public float brakeTorque = 0;

	public WheelCollider wheel;

	void Start()
	{
		wheel = GetComponent<WheelCollider>();

	}
	
	void Update()
	{
		steerAngle = wheel.steerAngle;
		motorTorque = wheel.motorTorque;
		brakeTorque = wheel.brakeTorque;
	}
}
