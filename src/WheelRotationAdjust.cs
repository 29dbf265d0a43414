/*
 * Spins a wheel mesh about targetRotationDirection, added to initRotationValue, at a rate in
 * degrees per second that AdjustRotation sets directly or derives from distance, duration and
 * collider radius.
 */
using UnityEngine;

public class WheelRotationAdjust : MonoBehaviour
{
    private float rotationValue = 0.0f;
    public Vector3 initRotationValue = Vector3.zero;
    public Vector3 targetRotationValue = Vector3.zero;
    public Vector3 targetRotationDirection = Vector3.right;

    public WheelCollider CorrespondingCollider;

    public float rotationAdjustSpeed = 0.0f;

    void Start() 
    {
    }

    // Update is called once per frame
    void Update () 
    {
        targetRotationValue = targetRotationDirection * rotationValue;
        transform.localRotation = Quaternion.Euler(targetRotationValue + initRotationValue);
        
        rotationValue += rotationAdjustSpeed * Time.deltaTime;
    }

    public void AdjustRotation(float distance, float time)
    {
        // Distance divided by circumference gives turns; turns times 360 divided by time gives
        // degrees per second. For example, radius 0.5 and distance 3.14 over 1 s gives 360.
        AdjustRotation(distance / (Mathf.PI * 2 * CorrespondingCollider.radius) * 360.0f / time);
    }

    public void AdjustRotation(float adjustSpeed)
    {
        rotationAdjustSpeed = adjustSpeed;
    }
}
