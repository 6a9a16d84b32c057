/*
 * Per-personality tuning that GhostCar.SetupPlayer copies into a car. The speed, steering,
 * waypoint and torque values use the anti-cheat library's obscured floats rather than plain
 * floats.
 */
using UnityEngine;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex
{
    [System.Serializable]
    public class AIPlayer
    {
        public Personality personality;
        public Color materialtint;
        public ObscuredTypes.ObscuredFloat maxspeed;
        public ObscuredTypes.ObscuredFloat steercorrectionfrequency;
        public ObscuredTypes.ObscuredFloat steercorrectiontolerance;
        public ObscuredTypes.ObscuredFloat waypointinaccuracy;
        public ObscuredTypes.ObscuredFloat torquevalue;
        [Range(0, 1)]
        public float reactiontime;
    }
}
