/*
 * Runs the level countdown and works out the end-of-level score. StartTimeKeeper starts a
 * coroutine that counts TimeElapsed up toward the limit given through SetInitialTime and drives
 * the final-seconds countdown. At zero it marks the vehicle dead and opens the revive panel.
 * Collected points live as text in PointIndicator and are parsed back when needed.
 * DisplayFinalScore and PrematureEnding store running totals in ObscuredPrefs, where CURRENTSCORE
 * carries the score from one level to the next and is read by GameOverManager for upload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using LANRAREX.Unity;
using LANRAREX.Classes;

namespace Melrevex
{
    public class ScoreManager : MonoBehaviour
    {
        [SerializeField]
        private ReviveManager RevivePanel;

        [SerializeField]
        private GameObject GameOverUIAnimator;

        [SerializeField]
        private GameObject FinalSecondsCountdownObject;

        [SerializeField]
        private Image BestScore;

        [SerializeField]
        private UnityEvent PrematureEndingEvent;

        public VehicleController vehicle;

        public Text TimeIndicator;
        public Text PointIndicator;

        public Text GameOverSavedScore;

        public Text GameOverScoreDisplay;
        public Text GameOverTimeDisplay;
        public Text GameOverPointsDisplay;
        public Text GameOverCollisionDisplay;

        public List<ScoringThreshold> ScoreThresholds;
        public List<Button> GameOverButtons;

        /// <summary>
        /// Whole seconds counted by the coroutine, and only while the vehicle is not DEAD, so
        /// crashes pause the clock. InitialTime is the limit in seconds.
        /// </summary>
        private ObscuredInt TimeElapsed;
        private ObscuredInt InitialTime;
        /// <summary>
        /// Loop flag for TimeKeeperRoutine; Start sets it true and time running out clears it,
        /// ending the coroutine.
        /// </summary>
        private ObscuredBool play;

        string GameOverScoreString, GameOverPointsString, GameOverTimeString;

        private void Start()
        {
            GameOverScoreString = string.Empty;
            GameOverPointsString = string.Empty;
            GameOverTimeString = string.Empty;

            TimeElapsed = 0;

            PointIndicator.text = "0";
            play = true;
        }

        public void StartTimeKeeper()
        {
            StartCoroutine(TimeKeeperRoutine());
        }

        /// <summary>
        /// Write-only: stores the limit and shows the remaining time as minutes:seconds, e.g. 125
        /// with nothing elapsed shows "2:05".
        /// </summary>
        public int SetInitialTime
        {
            set
            {
                InitialTime = value;
                TimeIndicator.text = (((int)InitialTime - (int)TimeElapsed) / 60).ToString() + ":" + (float.Parse(((int)InitialTime - (int)TimeElapsed).ToString()) % 60f).ToString("00");
            }
        }

        /// <summary>
        /// Each pass shows the remaining time, waits a second, then counts it. Once 10 or fewer
        /// seconds remain, it activates the countdown object if needed and triggers it, with the
        /// urgent flag below 4. Example: limit 60, elapsed 51 gives Trigger(false, 9); elapsed 57
        /// gives Trigger(true, 3). A limit of 0 goes straight to the time-up branch.
        /// </summary>
        IEnumerator TimeKeeperRoutine()
        {
            while(play)
            {
                if((int)TimeElapsed < (int)InitialTime)
                {
                    TimeIndicator.text = (((int)InitialTime - (int)TimeElapsed) / 60).ToString() + ":" + (float.Parse(((int)InitialTime - (int)TimeElapsed).ToString()) % 60f).ToString("00");
                    yield return new WaitForSeconds(1f);
                    if(vehicle.currentState != VehicleController.CARSTATE.DEAD)
                    {
                        TimeElapsed++;
                    }

                    if((int)InitialTime - (int)TimeElapsed < 11)
                    {
                        if(FinalSecondsCountdownObject.activeSelf)
                        {
                            FinalSecondsCountdownObject.GetComponent<FinalSecondsCountdown>().Trigger(((int)InitialTime - (int)TimeElapsed) < 4, (int)InitialTime - (int)TimeElapsed);
                        }
                        else
                        {
                            FinalSecondsCountdownObject.SetActive(true);
                            FinalSecondsCountdownObject.GetComponent<FinalSecondsCountdown>().Trigger(((int)InitialTime - (int)TimeElapsed) < 4, (int)InitialTime - (int)TimeElapsed);
                        }
                    }
                }
                else
                {
                    TimeIndicator.text = "0";
                    play = false;
                    FindObjectOfType<VehicleController>().currentState = VehicleController.CARSTATE.DEAD;
                    RevivePanel.TogglePanel(true, false);
                }
            }
        }

        /// <summary>
        /// Example: limit 120, elapsed 90 gives (120-90)*40 = 1200 time points, capped at 120*20 =
        /// 2400. Add 15 stars *20 = 300 and 3 collisions *-20 = -60 for 1440, clamped to 0..20000.
        /// Adding a carried 500 makes 1940. With elapsed 30, 3600 is capped to 2400.
        /// </summary>
        public void DisplayFinalScore()
        {
            Debug.Log("Calculating Scores....");

            ObscuredInt _previous_level_score = ObscuredPrefs.GetInt("CURRENTSCORE", 0);

            ObscuredInt _completion_time = Mathf.Clamp((InitialTime - TimeElapsed) * 40, 0, (InitialTime * 20));
            ObscuredInt _points = (int.Parse(PointIndicator.text) * 20);
            ObscuredInt _collision = vehicle.GetCollisionCount * -20;
            ObscuredInt _final = Mathf.Clamp(_completion_time + _points + _collision, 0, 20000) + _previous_level_score;

            // Category totals accumulate across levels; COMPLETIONTIME adds raw seconds, not
            // points.
            ObscuredPrefs.SetInt("PREVIOUSLEVELSCORE", _previous_level_score);
            ObscuredPrefs.SetInt("COMPLETIONTIME", (ObscuredPrefs.GetInt("COMPLETIONTIME", 0) + TimeElapsed));
            ObscuredPrefs.SetInt("COMPLETIONTIMESCORE", (ObscuredPrefs.GetInt("COMPLETIONTIMESCORE", 0) + _completion_time));
            ObscuredPrefs.SetInt("STARCOLLECTIONSCORE", (ObscuredPrefs.GetInt("STARCOLLECTIONSCORE", 0) + _points));
            ObscuredPrefs.SetInt("COLLISIONSSCORE", (ObscuredPrefs.GetInt("COLLISIONSSCORE", 0) + _collision));
            ObscuredPrefs.Save();

            GameOverSavedScore.text = _previous_level_score.ToString("D4");

            GameOverTimeDisplay.text = _completion_time.ToString("D4");
            GameOverPointsDisplay.text = _points.ToString("D4");
            GameOverCollisionDisplay.text = _collision.ToString("D4");
            GameOverScoreDisplay.text = _final.ToString("D4");
            // This cumulative total is what the next level adds to and what GameOverManager
            // uploads.
            ObscuredPrefs.SetInt("CURRENTSCORE", _final);
            ObscuredPrefs.Save();

            GameOverUIAnimator.SetActive(true);

            // Only a strictly higher total replaces HiScore and shows the best-score badge.
            if (ObscuredPrefs.GetInt("HiScore", 0) < _final)
            {
                BestScore.enabled = true;
                ObscuredPrefs.SetInt("HiScore", _final);
                ObscuredPrefs.Save();
            }

            GameOverUIAnimator.GetComponent<Animator>().SetBool("play", true);

            // Logs the current level and the next one clamped to 1..9, using 2 when no level is
            // stored. Success is ignored and errors are reported.
            Game.Manager.TraceAction(ObscuredPrefs.GetInt("CURRENTLEVEL", 2).ToString(), Mathf.Clamp((ObscuredPrefs.GetInt("CURRENTLEVEL", 2) + 1), 1, 9).ToString(), PlayerPrefsKeys.TraceActionAdditionalData("End Level Log"), 
                delegate {
                }, 
                delegate (Error error) {
                    Game.Manager.ErrorReport(error.error_message);
                });

            // PREVIOUSLEVELSCORE held the carried score earlier in this method; it now ends equal
            // to CURRENTSCORE.
            ObscuredPrefs.SetInt("PREVIOUSLEVELSCORE", _final);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Adds no level score: the carried total is shown as both saved and final. The seconds
        /// played still count toward COMPLETIONTIME. The event fires before the UI is shown.
        /// </summary>
        public void PrematureEnding()
        {
            ObscuredInt _previous_level_score = ObscuredPrefs.GetInt("CURRENTSCORE", 0);

            ObscuredPrefs.SetInt("PREVIOUSLEVELSCORE", _previous_level_score);
            ObscuredPrefs.SetInt("COMPLETIONTIME", (ObscuredPrefs.GetInt("COMPLETIONTIME", 0) + TimeElapsed));
            ObscuredPrefs.Save();

            GameOverSavedScore.text = _previous_level_score.ToString("D4");
            GameOverScoreDisplay.text = _previous_level_score.ToString("D4");

            ObscuredPrefs.SetInt("CURRENTSCORE", _previous_level_score);
            ObscuredPrefs.Save();

            PrematureEndingEvent.Invoke();
            GameOverUIAnimator.SetActive(true);
        }

        /// <summary>
        /// PointIndicator must hold integer text (Start sets "0"), or the parse throws.
        /// </summary>
        public void IncrementPoint()
        {
            PointIndicator.text = (int.Parse(PointIndicator.text) + 1).ToString();
        }

        /// <summary>
        /// Adds the Score of every threshold whose Time is above the elapsed seconds, then the raw
        /// point count. Example: thresholds (60, 500) and (90, 300) with 75 seconds elapsed give
        /// 300 plus points.
        /// </summary>
        private ObscuredInt CalculateFinalScore()
        {
            ObscuredInt Sum = 0;

            foreach(ScoringThreshold _threshold in ScoreThresholds)
            {
                if((int)TimeElapsed < _threshold.Time)
                {
                    Sum = Sum + _threshold.Score;
                }
            }

            Sum = Sum + int.Parse(PointIndicator.text);

            return Sum;
        }
    }

    /// <summary>
    /// Time is compared in seconds against TimeElapsed; Score is the bonus for finishing under it.
    /// </summary>
    [System.Serializable]
    public class ScoringThreshold
    {
        public int Time;
        public int Score;
    }
}
