/*
 * Keeps the engine-start sounds alive across a scene load. The object survives loading, checks the
 * active scene name about once a second and destroys itself once the scene named "Game" is active.
 * CheckMute blocks the back action, shows a loading message and applies the SFX setting to both
 * sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using LANRAREX.Unity;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex
{
    public class StartEngine : MonoBehaviour
    {
        [SerializeField]
        private AudioSource IgnitionSFX;

        [SerializeField]
        private AudioSource IdleSFX;

        [SerializeField]
        private UnityEvent StartGameAction;

        // Start is called before the first frame update
        void Start()
        {
            DontDestroyOnLoad(gameObject);
            StartCoroutine(CheckSceneRoutine());
        }

        /// <summary>
        /// Yields frame by frame until a second of real, unscaled time has passed, so the check
        /// also runs while the game is paused. It stops only when "Game" is active.
        /// </summary>
        private IEnumerator CheckSceneRoutine()
        {
            bool check = true;
            float timeout = Time.realtimeSinceStartup + 1f;

            while(check)
            {
                while (Time.realtimeSinceStartup < timeout)
                {
                    yield return null;
                }
                timeout = Time.realtimeSinceStartup + 1f;

                if (SceneManager.GetActiveScene().name.Equals("Game"))
                {
                    check = false;
                }
            }

            Kill();
        }

        private void Kill()
        {
            Destroy(gameObject);
        }

        public void CheckMute()
        {
            Game.Manager.SetBackPressable = false;
            Game.Manager.ToggleLoading(true, LocalizationManager.GetLocalizedValue("launching", "Launching..."), 0);

            // The SFX setting defaults to true, so the sounds play when no setting is stored.
            bool mute = !ObscuredPrefs.GetBool("SFX", true);
            IdleSFX.mute = mute;
            IgnitionSFX.mute = mute;
        }

        public void TriggerStartGame()
        {
            StartGameAction.Invoke();
        }
    }
}
