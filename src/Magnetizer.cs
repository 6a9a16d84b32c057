/*
 * Holds a serialized Target transform and receives trigger-enter callbacks from Unity physics.
 */
using UnityEngine;

public class Magnetizer : MonoBehaviour
{
    [SerializeField]
    private Transform Target;

    private void OnTriggerEnter(Collider collider)
    {
    }
}
