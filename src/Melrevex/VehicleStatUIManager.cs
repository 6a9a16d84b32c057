/*
 * Shows tier sprites for the selected vehicle's speed, acceleration and handling. Start indexes
 * the inspector definitions by vehicle type. Trigger stores the type and fires the "move"
 * animation. SwitchStats swaps the three sprites for the stored type, and SlideInSFX plays the
 * stats sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LANRAREX.Unity;
using LANRAREX.Audio;

namespace Melrevex
{
    public class VehicleStatUIManager : MonoBehaviour
    {
        [SerializeField]
        private Image Speed;

        [SerializeField]
        private Image Acceleration;

        [SerializeField]
        private Image Handling;

        [SerializeField]
        private List<Sprite> TierSprites;

        [SerializeField]
        private VehicleType CurrentVehicleType;

        [SerializeField]
        private Animator StatsAnimator;

        [SerializeField]
        private List<VehicleStatDefinition> VehicleStatDefinitions;

        /// <summary>
        /// On duplicate types the last definition wins. A type with no definition makes SwitchStats
        /// throw KeyNotFoundException.
        /// </summary>
        private Dictionary<VehicleType, VehicleStatDefinition> VehicleStatDefinitionReference = new Dictionary<VehicleType, VehicleStatDefinition>();

        private void Start()
        {
            foreach(VehicleStatDefinition _definition in VehicleStatDefinitions)
            {
                VehicleStatDefinitionReference[_definition.GetDefinitionType()] = _definition;
            }
        }

        public void SwitchStats()
        {
            // Rating is clamped to 1..5, then 1 is subtracted to give index 0..4; e.g. 7 becomes 5
            // and uses TierSprites[4]. The list needs at least five sprites.
            Speed.sprite = TierSprites[Mathf.Clamp(VehicleStatDefinitionReference[CurrentVehicleType].GetSpeed(), 1, 5) - 1];
            Acceleration.sprite = TierSprites[Mathf.Clamp(VehicleStatDefinitionReference[CurrentVehicleType].GetAcceleration(), 1, 5) - 1];
            Handling.sprite = TierSprites[Mathf.Clamp(VehicleStatDefinitionReference[CurrentVehicleType].GetHandling(), 1, 5) - 1];
        }

        public void Trigger(VehicleType vehicle_type)
        {
            CurrentVehicleType = vehicle_type;
            // Only the stored type and the animation change here; the sprites stay as they are
            // until SwitchStats is called.
            StatsAnimator.ResetTrigger("move");
            StatsAnimator.SetTrigger("move");
        }

        public void SlideInSFX()
        {
            Game.Manager.PlaySFX(SFX.VEHICLESTATS);
        }
    }
}
