/*
 * Scene and flow commands for UI buttons. The four navigation actions fire their inspector event
 * first, then update saved progress where needed and start an asynchronous scene load. Proceed
 * advances the saved level, a full restart returns to level 1 and clears the carried durability,
 * and a level restart keeps both. The class also pauses through the time scale, opens the settings
 * and exit dialogs, and uploads the saved score, opening the leaderboard instead when the API is
 * disabled or the subscription status is "A".
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using LANRAREX.Unity;
using LANRAREX.Classes;
using CodeStage.AntiCheat.ObscuredTypes;
using LANRAREX.Audio;
using static LANRAREX.Unity.Game;

namespace Melrevex
{
    public class SceneController : MonoBehaviour
    {
        //Action Events
        [SerializeField]
        private UnityEvent ProceedActionEvent;
        [SerializeField]
        private UnityEvent MainMenuActionEvent;
        [SerializeField]
        private UnityEvent RestartActionEvent;
        [SerializeField]
        private UnityEvent RestartLevelAction;

        void Start()
        {
            // Time.timeScale persists across scene loads, so a scene entered from a paused state
            // would otherwise stay frozen.
            Time.timeScale = 1f;
        }

        public void DoAsyncTransition(string SceneName)
        {
            // The load is only started here; the music switches at once, before the new scene is
            // ready, and only for the menu.
            SceneManager.LoadSceneAsync(SceneName);
            switch(SceneName)
            {
                case "Menu":
                    Manager.PlayBGM(BGM.MENU);
                    break;
            }
        }

        public void ProceedAction(LevelManager manager)
        {
            ProceedActionEvent.Invoke();

            // Raises the saved level by one and saves before loading, so the Game scene reads the
            // new level.
            ObscuredPrefs.SetInt(PlayerPrefsKeys.CurrentLevel, ObscuredPrefs.GetInt(PlayerPrefsKeys.CurrentLevel) + 1);
            ObscuredPrefs.Save();

            DoAsyncTransition("Game");
        }

        public void MainMenuAction()
        {
            MainMenuActionEvent.Invoke();
            DoAsyncTransition("Menu");
        }

        public void RestartAction()
        {
            RestartActionEvent.Invoke();

            ObscuredPrefs.SetInt(PlayerPrefsKeys.CurrentLevel, 1);
            // With the durability key gone, VehicleController.InitializeVehicle falls back to
            // MaxVehicleDurability.
            ObscuredPrefs.DeleteKey(PlayerPrefsKeys.VehicleDurability);
            ObscuredPrefs.Save();
            DoAsyncTransition("Game");
        }

        public void RestartLevel()
        {
            RestartLevelAction.Invoke();
            // Level and durability stay as saved, so the same level reloads.
            DoAsyncTransition("Game");
        }

        public void UploadRankingsAction()
        {
            // When the API is disabled or the subscription status is "A", nothing is uploaded and
            // the leaderboard opens directly.
            if (Manager.DisabledAPI || ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A"))
            {
                Manager.ToggleLeaderboard(true);
            }
            else
            {
                // Sends score, level and vehicle ID from saved preferences, with "5003" as the ID
                // when none is stored; one of the two callbacks below handles the result.
                Manager.UploadScore(
                    ObscuredPrefs.GetInt(PlayerPrefsKeys.PlayerScore).ToString(),
                    ObscuredPrefs.GetInt(PlayerPrefsKeys.CurrentLevel).ToString(),
                    ObscuredPrefs.GetString(PlayerPrefsKeys.VehicleSelectionID, "5003"),
                    (UploadScoreJSON upload_score_json) =>
                    {
                        Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("scores", "Score"), LocalizationManager.GetLocalizedValue("uploaded_scores", "Score uploaded."), null);
                    },
                    (Error error) =>
                    {
                        // Error code "370" shows the server's message, and closing it goes to the
                        // main menu if a GameOverManager exists; any other error offers retry or
                        // cancel.
                        if (error.error_code == "370")
                        {
                            Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("scores", "Score"), error.error_message, delegate ()
                            {
                                if (FindObjectOfType<GameOverManager>() != null)
                                {
                                    FindObjectOfType<GameOverManager>().MainMenu();
                                }

                            });
                        }
                        else
                        {
                            Manager.ToggleRetryAPI(true, false, delegate ()
                            {
                                // Retry runs the whole action again, so the saved values are read
                                // afresh.
                                UploadRankingsAction();
                            }, delegate ()
                            {
                                Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("scores", "Score"), LocalizationManager.GetLocalizedValue("uploaded_scores_canceled", "Score upload canceled."), null);
                            });
                        }
                    }
                );
            }
        }

        public void Quit()
        {
            Manager.ToggleExitGame(true);
        }

        public void DoPause(bool pause)
        {
            // 0 freezes scaled time and physics steps; real-time timers such as
            // DirectionAnalyser's keep running.
            Time.timeScale = pause ? 0f : 1f;
        }

        public void Settings()
        {
            Manager.ToggleSettings(true);
        }
    }
}
