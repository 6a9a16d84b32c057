/*
 * Feeds a float to AttachedFloatEvent every frame, starting from Minimum each time the component
 * is enabled. The value grows by one unit per second. In LINEAR mode it jumps back to Minimum
 * after passing Maximum; in PINGPONG mode it turns around at each bound.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class FloatUpdateMultiplier : MonoBehaviour
{
    [SerializeField, Range(-1.0f, 1.0f)] private float Minimum;
    [SerializeField, Range(-1.0f, 1.0f)] private float Maximum;

    [SerializeField]private FloatEvent AttachedFloatEvent;

    [SerializeField] private UpdateMode CurrentUpdateMode;

    [System.Serializable]
    public enum UpdateMode { LINEAR, PINGPONG }
    [System.Serializable]
    private class FloatEvent : UnityEvent<float> { }

    private float FloatingValue;

    private void OnEnable()
    {
        FloatingValue = Minimum;

        StartCoroutine(UpdateRoutine());
    }

    private IEnumerator UpdateRoutine()
    {
        switch (CurrentUpdateMode)
        {
            case UpdateMode.LINEAR:

                while (true)
                {
                    // For Minimum -1 and Maximum 1, one cycle lasts about two seconds.
                    FloatingValue += Time.deltaTime;

                    if (FloatingValue > Maximum) { FloatingValue = Minimum; }

                    AttachedFloatEvent.Invoke(FloatingValue);
                    yield return null;
                }

            case UpdateMode.PINGPONG:

                bool ping = true;

                while (true)
                {
                    if (ping)
                    {
                        FloatingValue += Time.deltaTime;

                        // There is no clamping: the value can pass a bound by up to one frame's
                        // deltaTime before it turns.
                        if (FloatingValue > Maximum) { ping = false; }
                    }
                    else
                    {
                        FloatingValue -= Time.deltaTime;

                        if (FloatingValue < Minimum) { ping = true; }
                    }

                    AttachedFloatEvent.Invoke(FloatingValue);
                    yield return null;
                }
        }

        // Reached only if CurrentUpdateMode matches neither case, since both loops run forever.
        yield return null;
    }
}
