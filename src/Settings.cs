/*
 * Forwards the music and sound toggles from UI buttons to Game.Manager.
 */
using MelrevexException;
using UnityEngine;
using UnityEngine.UI;
using LANRAREX.Unity;
using LANRAREX.Audio;
using CodeStage.AntiCheat.ObscuredTypes;

public class Settings : MonoBehaviour{

	public void ToggleBGM(){
		Game.Manager.ToggleBGM();
	}

	public void ToggleSFX(){
		Game.Manager.ToggleSFX();
	}

	public void ToggleMotionBlur(){
		print("fix this");
	}
}
