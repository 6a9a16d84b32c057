/*
 * Sets up the attached snapping scroll rect with an inspector step count, starting at step 0, and
 * relays each reported step to a UnityEvent<int>. The nested subclass lets the inspector serialize
 * that event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SetupSnappingScrollRectPanel : MonoBehaviour{
	[SerializeField] private SnappingScrollRect AttachedSnappingScrollRectPanel;
	[SerializeField] private int steps;
	[SerializeField] private StepCountEvent StepCountAction;

    void Start(){
        AttachedSnappingScrollRectPanel.Setup(steps, 0, (int count) => {
        	StepCountAction.Invoke(count);
        	return;
        });
    }

    [System.Serializable]
    public class StepCountEvent : UnityEvent<int>{}
}
