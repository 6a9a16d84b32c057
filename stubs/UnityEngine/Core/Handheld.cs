// Stand-in for UnityEngine (Unity engine): Handheld and ScreenCapture; the phone's vibration and screenshots are printed.
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.Out.WriteLine("Vibrate");
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            Console.Out.WriteLine("Screenshot of " + SceneManagement.SceneManager.GetActiveScene().name + ": " + filename);
        }
    }
}
