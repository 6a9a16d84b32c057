/*
 * Drives an AI car that chases by following a trail of poses recorded from Target. After a
 * five-second delay, UpdateRoutine runs once per frame until Stop clears chase. Each frame it
 * refreshes the trail, picks forward or reverse torque, and steers toward the oldest trail point.
 * It respawns the car onto that point when Target is more than 50 m away. PathPoints is the trail;
 * PositionList and RotationList are copies of it rebuilt each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Griefer : MonoBehaviour
{
	#region GRIEFER_VARIABLES
	[SerializeField] private Rigidbody PlayerVehicle;

    [SerializeField] private List<WheelCollider> DriveWheels;
    [SerializeField] private List<WheelCollider> SteerWheels;

    [SerializeField] private Transform Target;
    [SerializeField] private Transform Left;
    [SerializeField] private Transform Right;

    private bool Respawning = false;
    public List<Vector3> PositionList;
    public List<Quaternion> RotationList;
    public List<KeyValuePair<Vector3, Quaternion>> PathPoints = new List<KeyValuePair<Vector3, Quaternion>>();
    private bool uncollided = true;
	private bool chase = true;
	#endregion
	void Start ()
	{
        StartCoroutine(UpdateRoutine(5.0f));
	} 

    #region DRIVE_FUNCTIONS 
    void Go()
    {
        foreach (WheelCollider Current in DriveWheels)
        {
            Current.motorTorque = 500.0f;
            Current.brakeTorque = 0.0f;
        }
    }
    void Reverse()
    {
        foreach (WheelCollider Current in DriveWheels)
        {
            Current.motorTorque = -500.0f;
            Current.brakeTorque = 0.0f;
        }
    }
    #endregion

    public void Stop()
	{
		chase = false;
	}
    IEnumerator UpdateRoutine(float time)
    {
        yield return new WaitForSeconds(time);

        while (chase)
        {
            UpdateWaypointList();

            // Near a slow player (under 5 speed and within 5 m), it goes forward when the player
            // is more than 90 degrees off its nose and reverses otherwise, so a player in front
            // makes it back up.
            if (PlayerVehicle.velocity.magnitude < 5.0f && Vector3.Distance(PlayerVehicle.transform.position, transform.position) < 5.0f)
            {
                if (Vector3.Angle(transform.forward, PlayerVehicle.transform.position - transform.position) > 90.0f)
                {
                    Go();
                }
                else 
                {
                    Reverse();
                } 
            }
            else 
            {
                Go();
            }

            // UpdateWaypointList runs first in each loop, so PathPoints holds at least one point
            // here.
            foreach (WheelCollider Current in SteerWheels)
            {
                // Steering uses the difference of the Left and Right markers' distances to the
                // oldest point, clamped to ±1 and scaled: Left 3 m and Right 5 m give -1 and -50
                // degrees.
                Current.steerAngle = Mathf.Clamp(Vector3.Distance(Left.position, PathPoints[0].Key) - Vector3.Distance(Right.position, PathPoints[0].Key), -1.0f, 1.0f) * 50.0f;
            }


            // Respawning blocks repeated starts. SpawnRoutine runs to its first yield within this
            // call, so the car is moved and the trail cleared in the same frame.
            if (!Respawning && Vector3.Distance(Target.position, transform.position) > 50.0f)
            {
                Respawning = true;
                StartCoroutine(SpawnRoutine());
            }

            yield return null;
        }
    }
    void UpdateWaypointList()
    {
        // A new pose is recorded only after Target has moved over 1 m from the last one.
        if (PathPoints.Count == 0 || Vector3.Distance(PathPoints[PathPoints.Count - 1].Key, Target.position) > 1.0f)
        {
            PathPoints.Add(new KeyValuePair<Vector3, Quaternion>(Target.position, Target.rotation));
        }
        // The oldest point is dropped once the car is within 10 m of it, but the last remaining
        // point is kept.
        if (Vector3.Distance(PathPoints[0].Key, transform.position) < 10.0f && PathPoints.Count > 1)
        {
            PathPoints.RemoveAt(0);
        }

        PositionList.Clear();
        RotationList.Clear();

        foreach (KeyValuePair<Vector3, Quaternion> Current in PathPoints)
        {
            PositionList.Add(Current.Key);
            RotationList.Add(Current.Value);
        }
    }
    IEnumerator SpawnRoutine()
    {
        // Lifted 2 m above the recorded position; the trail is then cleared so it restarts from
        // Target's current pose.
        GetComponent<Rigidbody>().MovePosition(PathPoints[0].Key + Vector3.up * 2.0f);
        GetComponent<Rigidbody>().MoveRotation(PathPoints[0].Value);

        PathPoints.Clear();

        uncollided = true;
        Respawning = false;

        yield return null;
    }
}
