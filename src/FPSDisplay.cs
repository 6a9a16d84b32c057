/*
 * Shows a smoothed frame rate and frame time in a TextMeshPro label each frame, and stops updating
 * while the time scale is zero.
 */
using UnityEngine;
using TMPro;

public class FPSDisplay : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI FPSCounter = null;

    float deltaTime = 0.0f;

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale > 0)
        {
            // Moves the average 10% toward this frame's time, so from 0.020 toward 0.010 it
            // becomes 0.019; starting from zero, the first readings run high.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            FPSCounter.text = string.Format("{1:0.} fps ({0:0.0} ms)", msec, fps);
        }
    }
}
