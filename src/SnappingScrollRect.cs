/*
 * A scroll rect whose content snaps to equal-width pages after a drag and reports the page index
 * through a callback.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SnappingScrollRect : ScrollRect
{
	[SerializeField] private int steps;
	[SerializeField] private UnityAction<int> StepCountAction;
	private int snapped_current_step;

	/// <summary>
	/// Page width is content width divided by steps, so step 2 of 3 on 1800 units moves content to
	/// x = -1200. The callback fires before the move.
	/// </summary>
	public void Setup(int step_count, int current_step, UnityAction<int> set_step_count_action){
		steps = step_count;
		StepCountAction = set_step_count_action;
		snapped_current_step = current_step;
		
		StepCountAction.Invoke(current_step);
		content.anchoredPosition = (Vector2.left * (Mathf.RoundToInt(current_step) * (content.rect.width / steps)) + (Vector2.up * content.anchoredPosition.y));
	}

	public override void OnEndDrag (PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        // Rounds x to the nearest page: x = -750 with 600-wide pages gives -1.25, which rounds to
        // -1, so content lands at -600 and step 1 is reported.
        content.anchoredPosition = (Vector2.right * (Mathf.RoundToInt(content.anchoredPosition.x / (content.rect.width / steps)) * (content.rect.width / steps)) + (Vector2.up * content.anchoredPosition.y));
        snapped_current_step = -1 * Mathf.RoundToInt(content.anchoredPosition.x / (content.rect.width / steps));
        if(StepCountAction != null){
        	StepCountAction.Invoke(snapped_current_step);
        }
    }

    /// <summary>
    /// Clamps the next step to 0 through steps-1 and reuses Setup to move and report.
    /// </summary>
    public void ButtonNavigate(bool forward){
    	Setup(steps, forward ? Mathf.Clamp(snapped_current_step + 1, 0, Mathf.Max(steps - 1, 0)) : Mathf.Clamp(snapped_current_step - 1, 0, Mathf.Max(steps - 1, 0)), StepCountAction);
    }
}
