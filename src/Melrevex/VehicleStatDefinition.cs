/*
 * Inspector record of a vehicle type's speed, acceleration and handling ratings, read through
 * getters. VehicleStatUIManager clamps each rating to 1..5 when picking a sprite, so values
 * outside that range show the nearest end.
 */
using UnityEngine;

namespace Melrevex
{
    [System.Serializable]
    public class VehicleStatDefinition
    {
        [SerializeField]
        private VehicleType vehicle_type;

        [SerializeField]
        private int speed;

        [SerializeField]
        private int acceleration;

        [SerializeField]
        private int handling;

        public VehicleType GetDefinitionType()
        {
            return vehicle_type;
        }

        public int GetSpeed()
        {
            return speed;
        }

        public int GetAcceleration()
        {
            return acceleration;
        }

        public int GetHandling()
        {
            return handling;
        }
    }
}
