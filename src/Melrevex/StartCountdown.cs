/*
 * Drives the pre-race countdown screen. Start shows the loading overlay, starts the game music and
 * shows the saved level number. ToggleCountdown or StartGame then starts a ScoreManager's timer
 * and every GhostCar in the scene. PlayCountdownSFX clears the overlay and plays a sound per
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using MelrevexException;
using UnityEngine;
using UnityEngine.UI;
using LANRAREX.Unity;
using LANRAREX.Audio;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex{
	public class StartCountdown : MonoBehaviour{
		[SerializeField] private Text LevelText;
		[SerializeField] private VehicleController VehicleControllerShard;
		private ScoreManager reference;
        void Start(){
        	Game.Manager.ToggleLoading(true);

        	Game.Manager.PlayBGM(BGM.GAME);
        	string level_text = ObscuredPrefs.GetInt("CURRENTLEVEL").ToString();
			LevelText.text = LocalizationManager.GetLocalizedValue("level", "Level ") + level_text;
			
		}

		/// <summary>
		/// Waits four one-second steps on realtimeSinceStartup, so timeScale does not slow them,
		/// then half a second of scaled time before hiding this object.
		/// </summary>
		public IEnumerator ToggleCountdown(GameObject reference){
			ObscuredInt countup = 0;
			float timeout = Time.realtimeSinceStartup + 1f;
			
			while(countup < 4){
				while(Time.realtimeSinceStartup < timeout){
					yield return null;
				}
				timeout = Time.realtimeSinceStartup + 1f;
				
				countup++;
			}

			// Starts timing only when the passed object carries a ScoreManager.
			if(reference.GetComponent<ScoreManager>() != null){
				reference.GetComponent<ScoreManager>().StartTimeKeeper();
			}

			yield return new WaitForSeconds(.5f);
			this.gameObject.SetActive(false);

			GhostCar[] ghostcars = FindObjectsOfType<GhostCar>();
			foreach(GhostCar ghostcar in ghostcars){
				ghostcar.StartProcess();
			}			
		}

		public void StartGame(){
			ScoreManager reference  = FindObjectOfType<ScoreManager>();
			if(reference != null){
				reference.GetComponent<ScoreManager>().StartTimeKeeper();
			}

			GhostCar[] ghostcars = FindObjectsOfType<GhostCar>();
			foreach(GhostCar ghostcar in ghostcars){
				ghostcar.StartProcess();
			}

			// Back presses are enabled here and not in ToggleCountdown.
			Game.Manager.SetBackPressable = true;
		}

		public void RemoveUI(){
			this.gameObject.SetActive(false);
		}

		public void PlayCountdownSFX(int count){
			Game.Manager.ToggleLoading(false);
			if(ObscuredPrefs.GetBool("SFX")){
				// Count 4 plays the end sound, and every other count plays the tick.
				switch(count){
					case 4: 
						Game.Manager.PlaySFX(SFX.COUNTDOWNEND);
						break;
					default:
						Game.Manager.PlaySFX(SFX.COUNTDOWN);
						break;
				}
			}
		}
	}
}
