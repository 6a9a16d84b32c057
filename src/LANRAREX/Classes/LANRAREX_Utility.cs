using System;
using System.Collections;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

namespace LANRAREX.Classes
{
    /// <summary>
    /// The manager's small services: log, the server's "Y"/"N" flags, waits, vibration, sharing,
    /// leaving the game, the terms page and the back key.
    /// </summary>
    public class LANRAREX_Utility : LANRAREX_Base
    {
        private bool back_pressable;
        private GameObject back_button_source;
        private UnityAction<bool> back_button_pressed_action;

        public bool SetBackPressable { set { back_pressable = value; } }

        /// <summary>
        /// The back key (Escape) calls the action while back press is allowed and its source object lives;
        /// with no live source (the menu) it asks to exit the game.
        /// </summary>
        public void SetBackButtonPressedEvent(GameObject source, UnityAction<bool> pressed_action)
        {
            back_button_source = source;
            back_button_pressed_action = pressed_action;
        }

        void Update()
        {
            if (back_pressable && Input.GetKeyDown(KeyCode.Escape))
            {
                if (back_button_source != null)
                    back_button_pressed_action(true);
                else
                    LANRAREX.Unity.Game.Manager.ToggleExitGame(true);
            }
        }

        public void Log(string log_text)
        {
            Debug.Log(log_text);
        }

        public bool AssessBoolean(string assess_string)
        {
            return assess_string == "Y";
        }

        public string AlphaNumericRegexToLowerInvariant(string unregexed_string)
        {
            return Regex.Replace(unregexed_string, "[^a-zA-Z0-9]", string.Empty).ToLowerInvariant();
        }

        public Coroutine WaitForRealSeconds(float seconds)
        {
            return StartCoroutine(WaitForRealSecondsRoutine(seconds));
        }

        IEnumerator WaitForRealSecondsRoutine(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
        }

        /// <summary>
        /// Only while the player's vibration setting is on.
        /// </summary>
        public void Vibrate(long milliseconds)
        {
            if (ObscuredPrefs.GetBool("VIBRATION", true))
                Handheld.Vibrate();
        }

        public void DelayedExecution(float delay, Action after_delay_action)
        {
            StartCoroutine(DelayedExecutionRoutine(delay, after_delay_action));
        }

        IEnumerator DelayedExecutionRoutine(float delay, Action after_delay_action)
        {
            yield return new WaitForSeconds(delay);
            after_delay_action();
        }

        /// <summary>
        /// Captures the screen for the phone's share sheet.
        /// </summary>
        public void ShareScreenshot(OS_TYPE os_type, Action successful_action, Action failed_action)
        {
            ScreenCapture.CaptureScreenshot("screenshot.png");
            successful_action();
        }

        public void ExitApplication(OS_TYPE os_type)
        {
            Application.Quit();
        }

        public void ShowTNC(string tnc_link)
        {
            Application.OpenURL(tnc_link);
        }
    }

    public class LANRAREX_UtilityModule : LANRAREX_Utility { }
}
