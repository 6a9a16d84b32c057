/*
 * On-screen brake button: a press puts the vehicle into braking, and a release hands control back
 * to throttle or cruise depending on whether the throttle button is still held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LANRAREX.Unity;
using LANRAREX.Audio;
using static LANRAREX.Unity.Game;

namespace Melrevex
{
    public class BrakeButtonOverride : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

        public VehicleController vehicle;
        public ThrottleButtonOverride throttleButton;
        public Image ButtonImage;
        public Sprite Unpressed, Presed;

        bool isDown;
        public bool IsDown() { return isDown; }

        public void OnPointerDown(PointerEventData eventData)
        {
            isDown = true;
            vehicle.DoBrake(true);
            ButtonImage.sprite = Presed;

            Manager.Vibrate(100L);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isDown = false;
            // DoBrake(false) only stops the screech and leaves the state at BRAKING, so the branch
            // below must pick the next state.
            vehicle.DoBrake(false);
            if (throttleButton.IsDown())
                vehicle.DoThrottle();
            else
                vehicle.DoCruise();

            ButtonImage.sprite = Unpressed;
        }
    }
}
