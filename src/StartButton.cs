using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Hold-to-start button: holding fills the bar and plays ignition sounds; release drains it. A full
/// bar fires the action button.
/// </summary>
public class StartButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	[SerializeField] private Animator StartButtonAnimator;
	[SerializeField] private AudioSource StartButtonSFX;

	[SerializeField] private AudioClip
		StartIgnition,
		LoopIgnition,
		EndIgnition;

	[SerializeField] private Button ActionButton;
	[SerializeField] private Image FillBar;

	private float Fill;
	private bool
		Ready = true,
		Started;
	/// <summary>
	/// The arrow KeyCodes only mark the direction of the fill: up while held, down when released.
	/// </summary>
	private KeyCode Orientation = KeyCode.DownArrow;

	private void Update() {
		switch (Orientation) {
			case KeyCode.UpArrow:
				StartButtonAnimator.speed = 2f;
				// The clamp goes to 1.1 so the fill can pass 1 and trigger the check below.
				Fill = Mathf.Clamp(FillBar.fillAmount + Time.deltaTime, 0f, 1.1f);
				FillBar.fillAmount = Fill;

				if (!Started) {
					Started = true;
					StartButtonSFX.loop = false;
					StartButtonSFX.PlayOneShot(StartIgnition);
				} else if (!StartButtonSFX.isPlaying && Ready) {
					StartButtonSFX.clip = LoopIgnition;
					StartButtonSFX.loop = true;
					StartButtonSFX.Play();
				}

				if (Fill > 1f) {
					if (Ready) {
						StartButtonSFX.loop = false;
						StartButtonSFX.Stop();
						StartButtonSFX.PlayOneShot(EndIgnition);
					}

					// Ready goes false on the first fill past 1, so the end sound plays once and
					// pointer input is ignored until the bar has drained; the bar turns to drain, so
					// the action button is invoked once per fill.
					Ready = false;
					Orientation = KeyCode.DownArrow;
					ActionButton.onClick.Invoke();
					StartButtonAnimator.speed = 1f;
				}

				break;
			case KeyCode.DownArrow:
				StartButtonAnimator.speed = 1f;
				Fill = Mathf.Clamp(FillBar.fillAmount - Time.deltaTime, 0f, 1.1f);
				FillBar.fillAmount = Fill;
				StartButtonSFX.Stop();

				// Started and Ready are only reset once the bar has nearly drained, so a quick
				// re-press does not replay the start sound or fire again.
				if (Fill < 0.1f) {
					Started = false;
					Ready = true;
				}

				break;
		}

	}

	public void OnPointerDown(PointerEventData eventData) {
		if (Ready) {
			// Mute follows the stored SFX setting, which is read on each press and defaults to on.
			StartButtonSFX.mute = !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("SFX", true);
			Orientation = KeyCode.UpArrow;
		}
	}

	public void OnPointerUp(PointerEventData eventData) {
		if (Ready) {
			StartButtonSFX.mute = !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("SFX", true);
			Orientation = KeyCode.DownArrow;
		}
	}
}
