using UnityEngine;

/// <summary>
/// Runs in edit mode too, so spring values update while tuning in the editor.
/// </summary>
[ExecuteInEditMode]
public class EasySuspension : MonoBehaviour
{
    [Range(0f, 20f)] public float naturalFrequency = 10f; // Use standard natural frequency for modern vehicles
    [Range(0f, 3f)] public float dampingRatio = 0.8f; // Use some small amounts of damping
    [Range(-1f, 1f)] public float forceShift = 0.03f; // Just keep it as low as possible
    public bool setSuspensionDistance = true;

    void Update()
    {
        foreach (WheelCollider wheelCollider in GetComponentsInChildren<WheelCollider>())
        {
            // Calculate spring
            JointSpring spring = wheelCollider.suspensionSpring;
            // Stiffness k = m * f squared; with sprung mass 100 and frequency 10 this gives 10000.
            spring.spring = Mathf.Pow(Mathf.Sqrt(wheelCollider.sprungMass) * naturalFrequency, 2);
            // Damper c = 2 * ratio * sqrt(k * m); with ratio 0.8, k 10000 and m 100 this gives
            // 1600.
            spring.damper = 2f * dampingRatio * Mathf.Sqrt(spring.spring * wheelCollider.sprungMass);
            wheelCollider.suspensionSpring = spring;

            // Calculate forceAppPointDistance
            Vector3 localWheelPosition = transform.InverseTransformPoint(wheelCollider.transform.position);
            // Puts the force point at the centre of mass height, measured from the wheel's lowest
            // point; forceShift lowers it slightly.
            float forceAppPointDistance = GetComponent<Rigidbody>().centerOfMass.y - localWheelPosition.y + wheelCollider.radius;
            wheelCollider.forceAppPointDistance = forceAppPointDistance - forceShift;

            // Only a positive target position is used, since it is the divisor below.
            if (spring.targetPosition > 0 && setSuspensionDistance)
            {
                // Equalize suspension distance for all different setup, so you can switch between bouncyness without rebalancing your vehicle all the time.
                // You may have to retweak this "if" condition if 0 target position is allowed for your vehicle
                wheelCollider.suspensionDistance = wheelCollider.sprungMass * Physics.gravity.magnitude / (spring.targetPosition * spring.spring);
            }
        }
    }
}
