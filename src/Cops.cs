/*
 * Moves a cop car in two steps. Throttle records the spawn side and sets 2000 motor torque on each
 * drive wheel. Entering a CopsZone trigger then cuts torque, brakes with 2000, steers by the
 * stored side and freezes every child Animator.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Cops : MonoBehaviour
{
    [SerializeField] private List<WheelCollider> DriveWheels;
    [SerializeField] private List<WheelCollider> SteerWheels;

    private float spawnSide = 1.0f;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("CopsZone"))
        {
            foreach (WheelCollider Current in DriveWheels)
            {
                Current.motorTorque = 0.0f;
                Current.brakeTorque = 2000.0f;
            }
            foreach (WheelCollider Current in SteerWheels)
            {
                // Side 1 gives -60 degrees and side -1 gives +60, so cars from opposite sides turn
                // opposite ways.
                Current.steerAngle = spawnSide * -60.0f;
            }
            foreach (Animator Current in transform.GetComponentsInChildren<Animator>())
            {
                Current.speed = 0.0f;
            }
        }
    }

    public void Throttle(float KickStart, float side)
    {
        spawnSide = side;

        foreach (WheelCollider Current in DriveWheels)
        {
            Current.motorTorque = 2000.0f;
        }
    }
}
