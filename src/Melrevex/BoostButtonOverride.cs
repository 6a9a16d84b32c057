/*
 * On-screen boost button. Pressing starts the boost sound when fuel remains and, unless the brake
 * button is held, throttles and requests full boost. Releasing ends the boost and returns the
 * vehicle to cruising unless the brake is held. The isDown flag is exposed so the other buttons
 * can check it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LANRAREX.Unity;
using LANRAREX.Audio;
using static LANRAREX.Unity.Game;

namespace Melrevex {
    public class BoostButtonOverride : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {

        public VehicleController vehicle;
        public BrakeButtonOverride brakeButton;
        public Image ButtonImage;
        public Sprite Unpressed, Presed;

        bool isDown;
        [SerializeField]
        private EngineSFXManager EngineSFXManagerShard;

        public bool IsDown() { return isDown; }

        public void OnPointerDown(PointerEventData eventData)
        {
            isDown = true;

            if (!vehicle.OutOfBoost)
            {
                EngineSFXManagerShard.InitiateBoost();
            }

            if (!brakeButton.IsDown())
            {
                vehicle.DoThrottle();
                // 1 is full strength, so VehicleController sets its multiplier to 1 + BoostPower.
                vehicle.DoBoost(1f);
            }
            ButtonImage.sprite = Presed;
            Manager.Vibrate(100L);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isDown = false;

            if (!vehicle.OutOfBoost)
            {
                EngineSFXManagerShard.EndBoost();
            }

            // Boost is cleared whether or not the brake is held; only the state change below is
            // skipped while braking, so the brake keeps control.
            vehicle.DoBoost(0f);
            if (!brakeButton.IsDown())
                vehicle.DoCruise();
            ButtonImage.sprite = Unpressed;
        }
    }
}
