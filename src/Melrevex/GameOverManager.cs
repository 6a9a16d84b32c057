/*
 * Runs the end-of-level screen. Callers set the stage flag with FinalStage and the race flag with
 * TriggerComplete, then call Endgame or PrematureEndgame. Either method closes the in-game menu,
 * chooses between the end and continue panels, and fills in the result panel and title. On the
 * last stage it also refreshes the subscription-dependent texts and uploads the score before
 * starting the panel animation. A failed upload goes through a retry prompt that re-enters the
 * same trigger method. The button handlers afterwards forward to inspector events or to the game
 * manager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using LANRAREX.Unity;
using LANRAREX.Classes;

namespace Melrevex
{
    public class GameOverManager : MonoBehaviour
    {
        [SerializeField]
        private Animator GameOverPanelAnimator;

        [SerializeField]
        private GameObject EndPanel, ContinuePanel;

        [SerializeField]
        private TextMeshProUGUI ChallengeText;

        [SerializeField]
        private TextMeshProUGUI UploadRankingsText;

        [SerializeField]
        private Text Title;

        [SerializeField]
        private UnityEvent NextEvent;

        [SerializeField]
        private UnityEvent MainMenuEvent;

        [SerializeField]
        private UnityEvent RestartEvent;

        [SerializeField, Header("Premature End")]
        private string PrematureEndTitle;

        [SerializeField]
        private GameObject PrematureEndPanel;

        [SerializeField]
        private GameObject PrematureEndTotalText;

        [SerializeField, Header("End of Race")]
        private string EndOfRaceTitle;

        [SerializeField]
        private GameObject EndOfRacePanel;

        [SerializeField]
        private GameObject EndOfRaceTotalText;

        [SerializeField]
        private GameObject Trophy;

        [SerializeField]
        private GameObject Confetti;

        /// <summary>
        /// Gates the score upload and game-over animation: while false, TriggerGameOver does
        /// nothing, so Endgame only shows ContinuePanel. PrematureEndgame forces it true.
        /// </summary>
        private bool last_stage = false;

        /// <summary>
        /// Picks end-of-race visuals over premature ones in SetupEndGamePanel. Nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool complete = false;

        public void FinalStage(bool final_stage)
        {
            last_stage = final_stage;
            print("Last stage ? : " + last_stage);
        }

        public void TriggerComplete()
        {
            complete = true;
        }

        /// <summary>
        /// With last_stage false this shows ContinuePanel and the title, but the animator is never
        /// told to play.
        /// </summary>
        public void Endgame()
        {
            FindObjectOfType<LevelManager>().CloseInGameMenu();

            EndPanel.SetActive(last_stage);
            ContinuePanel.SetActive(!last_stage);

            SetupEndGamePanel(true);
            TriggerGameOver(true);
        }

        /// <summary>
        /// Forcing the final stage means EndPanel is shown and the upload plus "premature"
        /// animation always run. Passing false keeps the "cleared" title out, so the title depends
        /// only on complete.
        /// </summary>
        public void PrematureEndgame()
        {
            FindObjectOfType<LevelManager>().CloseInGameMenu();
            FinalStage(true);

            EndPanel.SetActive(last_stage);
            ContinuePanel.SetActive(!last_stage);

            SetupEndGamePanel(false);
            TriggerPrematureGameOver(true);
        }

        /// <summary>
        /// Title example: next true gives the localized "cleared" text whatever complete is; next
        /// false with complete true gives EndOfRaceTitle; otherwise PrematureEndTitle. Panels are
        /// only switched on here, never off.
        /// </summary>
        public void SetupEndGamePanel(bool next)
        {
            if (complete)
            {
                EndOfRacePanel.SetActive(true);
                Trophy.SetActive(true);
                Confetti.SetActive(true);
                EndOfRaceTotalText.SetActive(true);
            }
            else
            {
                PrematureEndPanel.SetActive(true);
                Trophy.SetActive(false);
                Confetti.SetActive(false);
                PrematureEndTotalText.SetActive(true);
            }
            
            Title.text = next ? LocalizationManager.GetLocalizedValue("cleared", "Course cleared!") : complete ? EndOfRaceTitle : PrematureEndTitle;
        }

        /// <summary>
        /// The animator bool is set inside the success callback, so the panel stays hidden until
        /// the upload answers. The vehicle id falls back to the given default when no selection is
        /// stored.
        /// </summary>
        public void TriggerGameOver(bool trigger)
        {
            if(last_stage)
            {
                ReformButton();

                // With the API disabled no upload happens and the panel animates in at once.
                if (Game.Manager.DisabledAPI == false)
                {
                    Game.Manager.UploadScore(((ObscuredInt)ObscuredPrefs.GetInt("CURRENTSCORE")).ToString(), ((ObscuredInt)ObscuredPrefs.GetInt("CURRENTLEVEL")).ToString(), ((ObscuredString)ObscuredPrefs.GetString("VEHICLESELECTIONID", "5003")), 
                        delegate (UploadScoreJSON json_object) {
                            GameOverPanelAnimator.SetBool("play", trigger);
                        }, 
                        delegate (LANRAREX.Unity.Error error) {
                            // The retry callback calls this method again with the same trigger, so
                            // each retry is a fresh upload. The give-up callback shows a
                            // not-uploaded notice and still plays the panel.
                            Game.Manager.ToggleRetryAPI(true, false, delegate {
                                this.TriggerGameOver(trigger);
                            }, delegate {
                                Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("notice", "Notice"), LocalizationManager.GetLocalizedValue("scores_not_uploaded", "Your score was not uploaded."));
                                GameOverPanelAnimator.SetBool("play", trigger);
                            });
                        });
                }
                else
                {
                    GameOverPanelAnimator.SetBool("play", trigger);
                }
            }
        }

        /// <summary>
        /// Same upload-then-animate flow as TriggerGameOver, but it drives the "premature" bool. It
        /// is reached only from PrematureEndgame, where last_stage is already true.
        /// </summary>
        private void TriggerPrematureGameOver(bool trigger)
        {
            if (last_stage)
            {
                ReformButton();

                if (Game.Manager.DisabledAPI == false)
                {
                    Game.Manager.UploadScore(((ObscuredInt)ObscuredPrefs.GetInt("CURRENTSCORE")).ToString(), ((ObscuredInt)ObscuredPrefs.GetInt("CURRENTLEVEL")).ToString(), ((ObscuredString)ObscuredPrefs.GetString("VEHICLESELECTIONID", "5003")),
                        delegate (UploadScoreJSON json_object) {
                            GameOverPanelAnimator.SetBool("premature", trigger);
                        },
                        delegate (LANRAREX.Unity.Error error) {
                            Game.Manager.ToggleRetryAPI(true, false, delegate {
                                this.TriggerPrematureGameOver(trigger);
                            }, delegate {
                                Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("notice", "Notice"), LocalizationManager.GetLocalizedValue("scores_not_uploaded", "Your score was not uploaded."));
                                GameOverPanelAnimator.SetBool("premature", trigger);
                            });
                        });
                }
                else
                {
                    GameOverPanelAnimator.SetBool("premature", trigger);
                }
            }
        }

        /// <summary>
        /// Status "A" selects the uploaded and leaderboard texts. Any other value, including a
        /// missing key that reads as "N", shows the first two service message entries and the
        /// challenge label.
        /// </summary>
        public void ReformButton()
        {
            Debug.Log("Reforming Button : [" + ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A") + "]");

            ChallengeText.text = ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A") ? LocalizationManager.GetLocalizedValue("uploaded_scores", "Score uploaded.") : Game.Manager.GetServiceMessage[0] + "\n" + Game.Manager.GetServiceMessage[1];
            UploadRankingsText.text = ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A") ? LocalizationManager.GetLocalizedValue("leaderboard", "<color=#FFFF00><size=30>Leaderboard</size></color>") : LocalizationManager.GetLocalizedValue("challenge", "<color=#FF0000><size=35>Challenge</size></color>");
        }

        public void Next()
        {
            NextEvent.Invoke();
        }

        /// <summary>
        /// Uses the same status check as ReformButton, so the button opens the leaderboard for "A"
        /// and the subscribe prompt otherwise.
        /// </summary>
        public void UploadRankings()
        {
            if(ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS", "N").Equals("A"))
            {
                Game.Manager.ToggleLeaderboard(true);
            }
            else
            {
                Game.Manager.DisplaySubscribe(true);
            }
        }

        public void MainMenu()
        {
            MainMenuEvent.Invoke();
        }

        /// <summary>
        /// Zeroes the carried total before raising the event, because ScoreManager adds
        /// CURRENTSCORE to each new level score; without this a restart would keep earlier levels'
        /// points.
        /// </summary>
        public void Restart()
        {
            ObscuredPrefs.SetInt("CURRENTSCORE", 0);
            ObscuredPrefs.Save();

            RestartEvent.Invoke();
        }
    }
}
