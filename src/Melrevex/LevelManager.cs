/*
 * Sets up a race level from a saved level number. Start maps level assets by LevelNumber and reads
 * CURRENTLEVEL from ObscuredPrefs, storing 1 if it is absent. It then passes that level's data to
 * the AI, environment, track and score managers. Awake can overwrite the saved level from
 * Inspector fields before Start reads it. The other members handle the in-game menu and its
 * toggles' event registration, audio and vibration toggles, AI rubber-banding, the level timer, a
 * level reset and end-scene spawning.
 */
using System;
using System.Collections.Generic;
using LANRAREX.Unity;
using LANRAREX.UI;
using UnityEngine;
using UnityEngine.Events;
using Firebase.Analytics;
using CodeStage.AntiCheat.ObscuredTypes;
using MelrevexException;

namespace Melrevex
{
	public class LevelManager : MonoBehaviour
	{
		[SerializeField]
		private GameOverManager GameOverManagerShard;

		public TrackManager TrackManagerReference;
		public EnvironmentGenerator EnvironmentGeneratorReference;
		public AIManager AIManagerReference;
		public ScoreManager ScoreManagerReference;


		public List<Level> LevelAssetsList;

		[SerializeField]
		private GameObject InGameMenuObject;

		[SerializeField]
		private GameObject EndCamera;

		[SerializeField]
		private Transform EndSceneSpawnPoint;

		/// <summary>
		/// Level assets keyed by LevelNumber and filled in Start; if two assets share a number, the
		/// later list entry wins.
		/// </summary>
		private Dictionary<int, Level> LevelAssetReferenceList = new Dictionary<int, Level>();

		[SerializeField]
		private int TestVariable_Level;
		[SerializeField]
		private bool Override;
		private void Awake()
		{
			try
			{
				// Awake runs before Start, so the test level written here is the one Start loads.
				if(Override){
					ObscuredPrefs.SetInt("CURRENTLEVEL", TestVariable_Level);
					ObscuredPrefs.Save();
				}
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}
		private void Start()
		{
			if(Game.Manager != null){
				Game.Manager.ToggleAudioListener(false);
				Game.Manager.ToggleLoading(true, LocalizationManager.GetLocalizedValue("launching", "Launching..."), 0);
				Game.Manager.SetBackButtonPressedAction(gameObject, (pressed) =>
					{
						// The menu state is read before ToggleInGameMenu flips it, so DoPause gets
						// true when the menu is about to open and false when it is about to close.
						UnityEngine.Object.FindObjectOfType<SceneController>().DoPause(!InGameMenuObject.activeSelf);
						ToggleInGameMenu();
					});
			}

			int CurrentLevel = 1;
			foreach(Level L in LevelAssetsList)
			{
				LevelAssetReferenceList[L.LevelNumber] = L;
			}
			if(!ObscuredPrefs.HasKey("CURRENTLEVEL")){
			ObscuredPrefs.SetInt("CURRENTLEVEL", 1);
			ObscuredPrefs.Save();
			}
			CurrentLevel = ObscuredPrefs.GetInt("CURRENTLEVEL");
			// The saved number must match some asset's LevelNumber; otherwise this indexer throws
			// and the rest of Start does not run.
			LevelAssetReferenceList[CurrentLevel].InfiniteLevel.SetActive(true);
			// Level 1 starts a fresh run, so the stored run totals are zeroed and a Game_Start
			// event is logged.
			if(CurrentLevel.Equals(1))
			{
				ObscuredPrefs.SetInt("PREVIOUSLEVELSCORE", 0);
				ObscuredPrefs.SetInt("COMPLETIONTIME", 0);
				ObscuredPrefs.SetInt("COMPLETIONTIMESCORE", 0);
				ObscuredPrefs.SetInt("STARCOLLECTION", 0);
				ObscuredPrefs.SetInt("STARCOLLECTIONSCORE", 0);
				ObscuredPrefs.SetInt("COLLISIONS", 0);
				ObscuredPrefs.SetInt("COLLISIONSSCORE", 0);
				ObscuredPrefs.SetInt("BOOSTCOLLECTED", 0);
				ObscuredPrefs.Save();
				FirebaseAnalytics.LogEvent("Game_Start", "Level" , 1);
			}

			// With three assets, levels 3 and above are flagged as the final stage.
			GameOverManagerShard.FinalStage(CurrentLevel >= LevelAssetsList.Count);

			Dictionary<VehicleType, List<VehicleColor>> VehicleColorAIPossibilities = new Dictionary<VehicleType, List<VehicleColor>>();
			List<VehicleColor> VehicleColorList = new List<VehicleColor>()
			{
				VehicleColor.CHOICE_ONE,
				VehicleColor.CHOICE_TWO,
				VehicleColor.CHOICE_THREE,
				VehicleColor.CHOICE_FOUR
			};
		
			// Each vehicle type gets its own copy, so removing a color from one list leaves the
			// others intact.
			VehicleColorAIPossibilities[VehicleType.FERRARI] = new List<VehicleColor>(VehicleColorList);
			VehicleColorAIPossibilities[VehicleType.MCLAREN] = new List<VehicleColor>(VehicleColorList);
			VehicleColorAIPossibilities[VehicleType.LAMBORGHINI] = new List<VehicleColor>(VehicleColorList);

			string VehicleSelection = ObscuredPrefs.GetString("VEHICLESELECTION").ToLowerInvariant();
			string ColorSelection = ObscuredPrefs.GetString("COLORSELECTION").ToLowerInvariant();
			// Removes the player's chosen vehicle and color pair from the AI pool, matching enum
			// names case-insensitively; selections "Ferrari" and "choice_two" leave FERRARI with
			// three colors while the other types keep all four.
			foreach (VehicleType vehicle_type in VehicleColorAIPossibilities.Keys)
			{
				foreach (VehicleColor vehicle_color in System.Enum.GetValues(typeof(VehicleColor)))
				{
					if (!VehicleSelection.Equals(vehicle_type.ToString().ToLowerInvariant()) || !ColorSelection.Equals(vehicle_color.ToString().ToLowerInvariant()))
						continue;
					VehicleColorAIPossibilities[vehicle_type].Remove(vehicle_color);
					break;
				}
			}
			
			AIManagerReference.SetupAIPlayers(LevelAssetReferenceList[CurrentLevel].AIPersonalities, VehicleColorAIPossibilities);
			if (LevelAssetReferenceList[CurrentLevel].WeatherEffect != null)
				LevelAssetReferenceList[CurrentLevel].WeatherEffect.SetActive(true);

			EnvironmentGeneratorReference.SetEnvironmentBuildVariables(LevelAssetReferenceList[CurrentLevel].SkyBox, LevelAssetReferenceList[CurrentLevel].TerrainPrefab, false);
			TrackManagerReference.StartBuildTrack(LevelAssetReferenceList[CurrentLevel]);
			ResetTimer();
		}

		public bool IsLastLevel
		{
			get
			{
				// True when the saved level, defaulting to 1, equals the count of distinct level
				// numbers, as with level 3 of levels 1 to 3.
				return ObscuredPrefs.GetInt("CURRENTLEVEL", 1).Equals(LevelAssetReferenceList.Count);
			}
		}

		public void ToggleInGameMenu()
		{
			try
			{
				bool ActiveSelf = !InGameMenuObject.activeSelf;
				// FindObjectsOfType finds only active objects, so the menu is activated before its
				// toggles register and deactivated only after they deregister.
				if (ActiveSelf)
				{
					InGameMenuObject.SetActive(ActiveSelf);
					LANRAREX_UIToggle[] toggles = FindObjectsOfType<LANRAREX_UIToggle>();
					foreach (var T in toggles)
					{
						T.RegisterEvent();
					}
				}
				else
				{
					LANRAREX_UIToggle[] toggles = FindObjectsOfType<LANRAREX_UIToggle>();
					foreach (var T in toggles)
					{
						T.DeregisterEvent();
					}
					InGameMenuObject.SetActive(ActiveSelf);
				}
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}


		/// <summary>
		/// Closes the menu whatever its state, deregistering toggle events before deactivating for
		/// the same reason as ToggleInGameMenu.
		/// </summary>
		public void CloseInGameMenu()
		{
			try{
				LANRAREX_UIToggle[] toggles = FindObjectsOfType<LANRAREX_UIToggle>();
				foreach (var T in toggles)
				{
					T.DeregisterEvent();
				}
				InGameMenuObject.SetActive(false);
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}

		public void ToggleBGM()
		{
			try
			{				
				Game.Manager.ToggleBGM();
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}

		public void ToggleSFX()
		{
			try
			{
				Game.Manager.ToggleSFX();
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}

		public void ToggleVibration()
		{
			try
			{
				Game.Manager.ToggleVibration();
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}

		private void OnDestroy()
		{
			try{
				LANRAREX_UIToggle[] toggles = FindObjectsOfType<LANRAREX_UIToggle>();
				foreach (var T in toggles)
				{
					T.DeregisterEvent();
				}
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}

		public void ResetLevel()
		{
			try{
				ObscuredPrefs.SetInt("CURRENTLEVEL", 1);
				ObscuredPrefs.Save();
				FindObjectOfType<SceneController>().DoAsyncTransition("Game") ;
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}

		/// <summary>
		/// Given the player's current section, sets every AI car's rating to the player's section
		/// index minus the integer average AI index, clamped to -2..2. For example, a player at 10
		/// with AI at 6, 8 and 10 gives 10 - 24/3 = 2. With no AI cars the division throws, the
		/// catch logs it and no rating changes.
		/// </summary>
		public TrackSection RubberbandAI
		{
			set
			{
				int Cumulative = 0;
				int Rubberband = 0;
				try
				{
					foreach (GhostCar G in AIManagerReference.AIPlayerCars)
					{
						Cumulative += TrackManagerReference.GetIndexNumber(G.GetCurrentTrackSection);
					}

					Rubberband = Mathf.Clamp(TrackManagerReference.GetIndexNumber(value) - Cumulative / AIManagerReference.AIPlayerCars.Count, -2, 2);
				
					foreach (GhostCar G in AIManagerReference.AIPlayerCars)
					{
						G.SetRubberbandRating = Rubberband;
					}
				}catch(Exception e){
					ExceptionUtils.Instance.LogPrintErrorMessage(e);
				}
			}
		}

		public void ResetTimer()
		{
			try
			{
				// The time limit comes from the current level's SecondsToComplete, using level 1
				// when no level is saved.
				ScoreManagerReference.SetInitialTime = LevelAssetReferenceList[ObscuredPrefs.GetInt("CURRENTLEVEL", 1)].SecondsToComplete;
			}catch(Exception e){
				ExceptionUtils.Instance.LogPrintErrorMessage(e);
			}
		}
		public void SpawnClone(GameObject ToClone){
			// The clone is parented to the spawn point at its pose, then its scale is reset to one
			// and it is activated, so an inactive template still appears.
			GameObject clone = GameObject.Instantiate(ToClone, EndSceneSpawnPoint.position, EndSceneSpawnPoint.rotation, EndSceneSpawnPoint);
			clone.transform.localScale = Vector3.one;
			clone.SetActive(true);

		}
		public void ActivateInfinitePiece()
		{
			EndCamera.SetActive(true);
		}
	}
}
