/*
 * Drives the vehicle carousel animator. Awake turns the saved vehicle name into the animator's
 * "saved" integer, so the carousel opens on that vehicle. Swipe fires left or right triggers, and
 * ResetRotation restarts the spin of every preview. SwipeToVehicle and DisplayVehicleStats only
 * forward to callbacks handed in by Setup, so Setup must run before either is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LANRAREX.Unity;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex
{
    public class VehicleSelectionViewerController : MonoBehaviour
    {
        [SerializeField]
        private Animator VehicleSelectionAnimator;

        [SerializeField]
        private List<Animator> VehicleRotationAnimators;

        private UnityAction<VehicleType> SwipeToVehicleAction;
        private UnityAction<VehicleType> DisplayVehicleStatsAction;
        private UnityAction<VehicleType> PreviewSavedCarAction;

        private void Awake()
        {
            // The saved name is matched against enum names ignoring case, e.g. "ferrari" selects
            // FERRARI. A missing key or unmatched name falls back to LAMBORGHINI.
            VehicleType _saved_vehicle = VehicleType.LAMBORGHINI;
            string _saved = ObscuredPrefs.GetString("VEHICLESELECTION", VehicleType.LAMBORGHINI.ToString());

            foreach(VehicleType _type in System.Enum.GetValues(typeof(VehicleType)))
            {
                if (_type.ToString().ToLowerInvariant().Equals(_saved.ToLowerInvariant()))
                {
                    _saved_vehicle = _type;
                    break;
                }
            }

            // Carousel positions run 1 to 7 in the listed order; any other enum value leaves
            // "saved" at the animator's own value.
            switch (_saved_vehicle)
            {
                case VehicleType.FERRARI:
                    VehicleSelectionAnimator.SetInteger("saved", 1);
                    break;
                case VehicleType.LAMBORGHINI:
                    VehicleSelectionAnimator.SetInteger("saved", 2);
                    break;
                case VehicleType.MCLAREN:
                    VehicleSelectionAnimator.SetInteger("saved", 3);
                    break;
                case VehicleType.DODGE:
                    VehicleSelectionAnimator.SetInteger("saved", 4);
                    break;
                case VehicleType.LAMBORGHINIGT:
                    VehicleSelectionAnimator.SetInteger("saved", 5);
                    break;
                case VehicleType.MCLARENGT:
                    VehicleSelectionAnimator.SetInteger("saved", 6);
                    break;
                case VehicleType.KOENIGSEGGCCGT:
                    VehicleSelectionAnimator.SetInteger("saved", 7);
                    break;
            }
        }

        public void Setup(UnityAction<VehicleType> swipe_to_vehicle_action, UnityAction<VehicleType> display_vehicle_stats_action)
        {
            SwipeToVehicleAction = swipe_to_vehicle_action;
            DisplayVehicleStatsAction = display_vehicle_stats_action;
        }

        /// <summary>
        /// Clearing the opposite trigger stops a pending swipe from firing after the new one.
        /// Directions other than left or right only play the sound.
        /// </summary>
        public void Swipe(LANRAREX_SwipeDirection direction)
        {
            Game.Manager.PlaySFX(LANRAREX.Audio.SFX.VEHICLESWIPE);
            switch (direction)
            {
                case LANRAREX_SwipeDirection.LEFT:
                    VehicleSelectionAnimator.ResetTrigger("right");
                    VehicleSelectionAnimator.SetTrigger("left");
                    break;
                case LANRAREX_SwipeDirection.RIGHT:
                    VehicleSelectionAnimator.ResetTrigger("left");
                    VehicleSelectionAnimator.SetTrigger("right");
                    break;
            }
        }

        /// <summary>
        /// Throws if Setup has not supplied the callback.
        /// </summary>
        public void SwipeToVehicle(VehicleType vehicle_type)
        {
            SwipeToVehicleAction.Invoke(vehicle_type);
        }

        public void DisplayVehicleStats(VehicleType vehicle_type)
        {
            DisplayVehicleStatsAction.Invoke(vehicle_type);
        }

        /// <summary>
        /// Playing from time 0 on layer 0 restarts the rotation state on every animator so all
        /// previews turn in step.
        /// </summary>
        public void ResetRotation()
        {
            foreach(Animator _animator in VehicleRotationAnimators)
            {
                _animator.Play("VehicleRotation", 0, 0f);
            }
        }
    }
}
