/*
 * Shows a countdown number that pops to double size and shrinks back to normal scale over about
 * one second each time Trigger is called, in red when critical and white otherwise. A new call
 * stops any running animation first, and a time of zero hides the object instead of animating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class FinalSecondsCountdown : MonoBehaviour {
	[SerializeField]	private TextMeshProUGUI CountdownText;
	private float lerp = 1f;
	private Coroutine routine;
	public void Trigger(bool critical, int timeleft)
	{
		this.transform.localScale = Vector3.one * 2f;
		if (timeleft.Equals(0)) { this.gameObject.SetActive(false);} else {if (routine != null) StopCoroutine(routine); routine = StartCoroutine(TriggerRoutine(critical, timeleft));}
	}

	private IEnumerator TriggerRoutine(bool critical, int timeleft)
	{
		lerp = 1f;
		while(lerp >= 0f)
		{
			lerp -= Time.deltaTime;
			transform.localScale = Vector3.Lerp(Vector3.one, (Vector3.one * 2), lerp);
			CountdownText.text = timeleft.ToString("####");
			CountdownText.color = (critical ? Color.red : Color.white);
			yield return null;
		}
	}
}
