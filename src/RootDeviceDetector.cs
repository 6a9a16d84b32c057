/*
 * On start, asks an Android helper class through JNI whether the device is rooted. If it is, the
 * component shows caughtPanel and stores an IsRoot flag in ObscuredPrefs; otherwise it fires
 * cleanEvent. Any exception from the Java calls is logged and treated as not rooted. A separate
 * file-existence check for known jailbreak paths is also defined here.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.IO;
using UnityEngine.Events;

public class RootDeviceDetector : MonoBehaviour
{
    public GameObject caughtPanel;

    public UnityEvent cleanEvent;

    void Start ()
    {
        bool bRoot = false;
        print("here!");
        bRoot = check_RootDevices();
        // Only the rooted branch writes the IsRoot flag; a clean result neither clears it nor
        // writes false.
        if (bRoot)
        {
            caughtPanel.SetActive(true);
            ObscuredPrefs.SetBool("IsRoot", true);
        }
        else
        {
            cleanEvent.Invoke();
        }

    }

    bool check_RootDevices()
    {

        try
        {
            print("now here!");
            AndroidJavaClass currActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaClass playerClass = new AndroidJavaClass("com.melrevex.telcomanager.MelrevexUtils");
            // Gets the helper's singleton from its static instance method before calling
            // isDeviceRooted on it.
            AndroidJavaObject playerInstance = playerClass.CallStatic<AndroidJavaObject>("instance");
            bool rootcheck = playerInstance.Call<bool>("isDeviceRooted");
            return rootcheck;

        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    bool check_jailbroken()
    {
        print("checking root!");

        string[] jailed = {"/Applications/Cydia.app",
                    "/private/var/lib/cydia",
                    "/private/var/tmp/cydia.log",
                    "/System/Library/LaunchDaemons/com.saurik.Cydia.Startup.plist",
                    "/usr/libexec/sftp-server",
                    "/usr/bin/sshd",
                    "/usr/sbin/sshd",
                    "/Applications/FakeCarrier.app",
                    "/Applications/SBSettings.app",
                    "/Applications/WinterBoard.app",
                    };

        int i;
        bool jail = false;

        // Checks every path without stopping early; a single existing path is enough to return
        // true.
        for (i = 0; i < jailed.Length; i++)
        {
            if (File.Exists(jailed[i]))
            {
                jail = true;
            }
        }
        return jail;
    }
}
