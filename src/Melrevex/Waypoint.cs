/*
 * A route point for GhostCar; a CENTER direction makes the car boost toward it.
 */
using UnityEngine;



namespace Melrevex
{
    public class Waypoint : MonoBehaviour
    {
        public Direction direction;
    }
}
