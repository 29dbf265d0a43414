// Stand-in for Realistic Car Controller's RCCCarControllerV2: a plain car on flat ground.
// Each fixed step it takes its speed from Rigidbody.velocity, applies motor and brake, turns by
// steer and wheelbase (bicycle model), moves the transform and writes the velocity back.
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool canControl = true;
    public bool controlByOther = false;
    public float motorInput;
    public float steerInput;
    public bool brakeInput;
    public float steerAngle = 35f;
    public float wheelbase = 4f;
    public float minTurnRadiu;
    public float forwardSpeed;
    public float acceleration = 5f;
    public float brakeDeceleration = 10f;
    public float maxSpeed = 12f;

    public Rigidbody Rigidbody { get { return GetComponent<Rigidbody>(); } }

    void Awake()
    {
        minTurnRadiu = wheelbase / (float)Math.Tan(steerAngle * Mathf.Deg2Rad);
    }

    void FixedUpdate()
    {
        if (!controlByOther)
        {
            motorInput = canControl ? CrossPlatformInputManager.GetAxis("Vertical") : 0;
            steerInput = canControl ? CrossPlatformInputManager.GetAxis("Horizontal") : 0;
            brakeInput = canControl && CrossPlatformInputManager.GetButton("Jump");
        }
        float dt = Time.deltaTime;
        Vector3 forward = transform.forward;
        Vector3 velocity = Rigidbody.velocity;
        float speed = velocity.x * forward.x + velocity.y * forward.y + velocity.z * forward.z;
        speed += Mathf.Clamp(motorInput, -1, 1) * acceleration * dt;
        float slowDown = brakeInput ? brakeDeceleration : (motorInput == 0 ? 1f : 0f);
        speed = Mathf.Clamp(Mathf.MoveTowards(speed, 0, slowDown * dt), -maxSpeed, maxSpeed);

        float steer = Mathf.Clamp(steerInput, -1, 1) * steerAngle * Mathf.Deg2Rad;
        transform.Rotate(0, speed / wheelbase * (float)Math.Tan(steer) * Mathf.Rad2Deg * dt, 0);
        transform.position = transform.position + transform.forward * speed * dt;
        forwardSpeed = speed;
        Rigidbody.velocity = transform.forward * speed;
    }
}
