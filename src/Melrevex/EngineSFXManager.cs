/*
 * Manages the car's engine audio. Start registers a SFX-settings callback with the game manager,
 * which OnDestroy removes, and applies the initial mute state. UpdateEngineSFX takes a speed
 * fraction to set the gear, smooth drive volume and pitch, and set the low-pass cutoff.
 * RefreshEngineSFXSettings mutes or unmutes every source and also applies any pending engine-state
 * change requested through Drive. The remaining public methods play one-shots or toggle looping
 * sources.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LANRAREX.Unity;
using UnityEngine;

namespace Melrevex
{
    public class EngineSFXManager : MonoBehaviour
    {
        #region ATTACHED_REFERENCES
        [SerializeField] private AudioLowPassFilter EngineLowPassFilter;
        #endregion

        #region CLIP_ASSETS
        [SerializeField] private AudioClip BrakeSFX;
        [SerializeField] private AudioClip InitiateBoostSFX;
        [SerializeField] private AudioClip ImpactSFX;
        [SerializeField] private AudioClip OilBarrelImpactSFX;
        [SerializeField] private AudioClip PointSFX;
        [SerializeField] private AudioClip BoostEndSFX;
		#endregion

        #region AUDIO_SOURCES
        [SerializeField] private AudioSource EngineDriveSFX;
        [SerializeField] private AudioSource EngineIdleSFX;
        [SerializeField] private AudioSource EngineReverseSFX;
        [SerializeField] private AudioSource EngineBoostSFX;
        [SerializeField] private AudioSource EngineScreechSFX;
        [SerializeField] private AudioSource EngineOneshotSFX;
        [SerializeField] private AudioSource EnginePointSFX;
        [SerializeField] private AudioSource EngineScreechDriftSFX;
		#endregion

		#region SFX_VARIABLES
		[SerializeField, Range(0, 1)] private float VolumeMultiplier = .5f;
        [SerializeField] private int TransmissionCount = 0;
        private bool SFXMuted;
        private float last_point_collected_timestamp;
        private ObscuredInt CurrentTransmission;
        private ENGINESTATE CurrentEngineState;
        private ENGINESTATE TransitionEngineState = ENGINESTATE.DRIVE;
		#endregion

		private enum ENGINESTATE { IDLE, REVERSE, DRIVE, BOOST}

		/// <summary>
		/// Kept in a field so OnDestroy deregisters the same delegate that Start registered.
		/// </summary>
		private UnityEngine.Events.UnityAction<bool> RefreshEngineSFXSettingsAction;

		private void Start()
		{
			RefreshEngineSFXSettingsAction = delegate (bool SFXOn)
			{
				// The setting reports whether SFX is on, while RefreshEngineSFXSettings expects
				// the muted flag, hence the negation.
				RefreshEngineSFXSettings(!SFXOn);
			};

			LANRAREX.Unity.Game.Manager.RegisterEvent(SettingsType.SFX, RefreshEngineSFXSettingsAction);

            // Muted when the saved SFX setting, which defaults to on, is off, or when
            // Time.timeScale is below 1.
            RefreshEngineSFXSettings(ObscuredPrefs.GetBool(SettingsType.SFX.ToString(), true).Equals(false) || Time.timeScale < 1.0f ? true : false);
		} 
		private void OnDestroy()
		{
			LANRAREX.Unity.Game.Manager.DeregisterEvent(SettingsType.SFX, RefreshEngineSFXSettingsAction);
		}

		/// <summary> Retrieves the engine's current speed variable and adjusts the SFX accordingly.</summary>
		/// <param name="speed_variable">Accepts a float between 0 and 1 representing current % of maximum speed.</param>
		public void UpdateEngineSFX(float speed_variable)
		{
			// The gear is speed times TransmissionCount, floored: with 4 gears, 0.6 gives 0.6 /
			// 0.25 = 2.4 and gear 2. With TransmissionCount 0 the divisor is infinite and the gear
			// stays 0.
			CurrentTransmission = Mathf.FloorToInt(speed_variable / (1.0f / TransmissionCount));

			// The lerp target runs from 0.75 at rest to 1.0 at full speed, times VolumeMultiplier.
			// The volume moves 10% of the way toward it on each call.
			EngineDriveSFX.volume = Mathf.Lerp(EngineDriveSFX.volume, (.75f + speed_variable * .25f) * VolumeMultiplier, .1f);
			// Each gear lowers the pitch target by 0.35, giving a sawtooth: with 4 gears, 0.74
			// gives 0.25 + 1.48 - 0.70 = 1.03, and 0.75 in gear 3 drops to 0.70.
			EngineDriveSFX.pitch = Mathf.Lerp(EngineDriveSFX.pitch, .25f + (speed_variable * 2.0f - (int)CurrentTransmission * .35f), .1f);
			// The cutoff falls from 15000 Hz at rest to the 3000 Hz floor at speed 0.16 (15000 ×
			// 0.2) and stays at the floor above that.
			EngineLowPassFilter.cutoffFrequency = Mathf.Clamp(15000.0f * (1.0f - 5f * speed_variable), 3000.0f, 15000.0f);
		}

		/// <summary>Refreshes the settings for all engine-based SFX.</summary>
		/// <param name="SFXMuted">Are the SFX currently muted?</param>
		public void RefreshEngineSFXSettings(bool SFXMuted)
		{
			EngineDriveSFX.mute = SFXMuted;
			EngineIdleSFX.mute = SFXMuted;
			EngineReverseSFX.mute = SFXMuted;
			EngineBoostSFX.mute = SFXMuted;
            EngineOneshotSFX.mute = SFXMuted;
            EngineScreechSFX.mute = SFXMuted;
            EnginePointSFX.mute = SFXMuted;
            EngineScreechDriftSFX.mute = SFXMuted;

            // CurrentEngineState starts as IDLE and TransitionEngineState as DRIVE, so the call
            // from Start runs StartEngineDrive once.
            if (!TransitionEngineState.Equals(CurrentEngineState))
			{
				switch (TransitionEngineState)
				{
					case ENGINESTATE.IDLE:
						StartEngineIdle();
						break;
					case ENGINESTATE.DRIVE:
						StartEngineDrive();
						break;
					case ENGINESTATE.REVERSE:
						StartEngineReverse();
						break;
					case ENGINESTATE.BOOST:
						StartEngineBoost();
						break;
				}	
				// Recorded so a state's start method runs only once until another state is
				// requested.
				CurrentEngineState = TransitionEngineState;
			}

			switch (CurrentEngineState)
			{
				case ENGINESTATE.IDLE:
					EngineIdle();
					break;
				case ENGINESTATE.DRIVE:
					EngineDrive();
					break;
				case ENGINESTATE.REVERSE:
					EngineReverse();
					break;
				case ENGINESTATE.BOOST:
					EngineBoost();
					break;
			}
		}

		#region INTERFACE
		public void InitiateBoost()
		{
			EngineOneshotSFX.PlayOneShot(InitiateBoostSFX);
		}
		public void EndBoost()
		{
			EngineOneshotSFX.PlayOneShot(BoostEndSFX);
		}
		public void Impact(string tag)
		{
            switch (tag)
            {
                case "Oilslick":
                    // A one-shot still playing, including a boost cue, suppresses the impact sound
                    // rather than overlapping it.
                    if (!EngineOneshotSFX.isPlaying)
                    {
                        EngineOneshotSFX.PlayOneShot(OilBarrelImpactSFX);
                    }
                    break;
                default:
                    if (!EngineOneshotSFX.isPlaying)
                    {
                        EngineOneshotSFX.PlayOneShot(ImpactSFX);
                    }
                    break;
            }
		}
        public void Point()
        {
            EnginePointSFX.PlayOneShot(PointSFX);
            // realtimeSinceStartup is unaffected by Time.timeScale.
            last_point_collected_timestamp = Time.realtimeSinceStartup;
        }

		public void Idle()
		{

		}
		/// <summary>
		/// Only requests the state; the drive sources start on the next RefreshEngineSFXSettings
		/// call.
		/// </summary>
		public void Drive()
		{
			TransitionEngineState = ENGINESTATE.DRIVE;

			if (EngineBoostSFX.isPlaying)
			{
				EngineBoostSFX.Stop();
			}
		}
		public void Reverse()
		{

		}
		public void Boost()
		{
			// Guarded so repeated per-frame calls do not restart the loop.
			if (!EngineBoostSFX.isPlaying) { EngineBoostSFX.Play(); }
		}
		public void Screech(bool screech)
		{
			// Plays or stops only on a change, so calling this every frame leaves a running loop
			// untouched.
			if (screech && !EngineScreechSFX.isPlaying)
			{
				EngineScreechSFX.Play();
			}
			else if (!screech && EngineScreechSFX.isPlaying)
			{
				EngineScreechSFX.Stop();
			}
		}
        public void ScreechDrift(bool screech)
        {
            if (screech)
            {
                if (!EngineScreechDriftSFX.isPlaying) { EngineScreechDriftSFX.Play(); }
            }
            else
            {
                EngineScreechDriftSFX.Stop();
            }
        }
		#endregion

		#region TRANSITION_FUNCTION_DEFINITIONS
		/// <summary>
		/// Each start method sets all four looping sources, so the result is the same whatever
		/// state came before.
		/// </summary>
		private void StartEngineIdle()
		{
			EngineDriveSFX.Stop();
			EngineBoostSFX.Stop();

			EngineIdleSFX.Play();
			EngineReverseSFX.Stop();
		}
		private void StartEngineDrive()
		{
			EngineDriveSFX.Play();
			EngineBoostSFX.Stop();

			EngineIdleSFX.Stop();
			EngineReverseSFX.Stop();
		}
		private void StartEngineReverse()
		{
			EngineDriveSFX.Stop();
			EngineBoostSFX.Stop();

			EngineIdleSFX.Stop();
			EngineReverseSFX.Play();
		}
		/// <summary>
		/// Boost keeps the drive loop playing and layers the boost loop over it.
		/// </summary>
		private void StartEngineBoost()
		{
			EngineDriveSFX.Play();
			EngineBoostSFX.Play();

			EngineIdleSFX.Stop();
			EngineReverseSFX.Stop();
		}
		#endregion

		#region ENGINE_FUNCTION_DEFINITIONS
		private void EngineIdle() { }
		private void EngineDrive() { }
		private void EngineReverse() { }
		private void EngineBoost() { }
		#endregion
	}
}
