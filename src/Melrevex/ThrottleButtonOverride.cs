/*
 * On-screen throttle that doubles as a boost slider. Pressing throttles unless the brake is held,
 * and while the button is held a per-frame loop turns the finger's upward drag from the press
 * point into a boost amount. Releasing clears boost and cruises unless braking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LANRAREX.Unity;
using LANRAREX.Audio;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;
using static LANRAREX.Unity.Game;

namespace Melrevex
{
    public class ThrottleButtonOverride : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public VehicleController vehicle;
        public BrakeButtonOverride brakeButton;
        public Image ButtonImage;
        public Sprite Unpressed, Presed;
        /// <summary>
        /// Drag distance in screen pixels that gives full boost.
        /// </summary>
        public ObscuredFloat Sensitivity;

        float MousePositionY;
        bool isDown;

        private void Start()
        {
            StartCoroutine(BoostChecking());
        }

        private IEnumerator BoostChecking()
        {
            // The loop ends for good once the active scene isn't named "Game".
            while (SceneManager.GetActiveScene().name == "Game")
            {
                if (isDown)
                {
                    // Only upward drag counts, capped at Sensitivity: with Sensitivity 200 a
                    // 50-pixel drag gives 0.25, and a downward drag gives 0.
                    vehicle.DoBoost((Mathf.Clamp(Input.mousePosition.y - MousePositionY, 0f, Sensitivity)) / Sensitivity);
                }
                yield return null;
            }
        }

        public bool IsDown() { return isDown; }

        public void OnPointerDown(PointerEventData eventData)
        {
            isDown = true;
            // Reference height for the drag that BoostChecking measures.
            MousePositionY = Input.mousePosition.y;

            if (!brakeButton.IsDown())
            {
                vehicle.DoThrottle();
            }

            ButtonImage.sprite = Presed;
            Manager.Vibrate(100L);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isDown = false;
            vehicle.DoBoost(0f);
            if (!brakeButton.IsDown())
                vehicle.DoCruise();
            ButtonImage.sprite = Unpressed;
        }
    }
}
