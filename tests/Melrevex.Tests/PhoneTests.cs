/*
 * Checks what the phone and platform do to the game through Play sessions. It covers the log and
 * exception files and the log zip under play.Data, deeplinks sent to UnityDeeplinks, and pauses
 * sent to the LANRAREX object. It also covers country and language changes and the menu's
 * readouts. Count counts a marker by splitting the text on it. To make one request fail, a test
 * stops the server from a log handler or through Engine.Post, then starts it again before Yes
 * retries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LANRAREX.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using static LANRAREX.Unity.Game;

namespace Melrevex.Tests
{
    /// <summary>What the phone does to the game: logs, deeplink returns and web pages, idle relaunch, localized labels and art.</summary>
    public class PhoneTests
    {
        static string Count(string text, string part)
        {
            // n occurrences split the text into n + 1 pieces: "a|b|" split on "|" gives three
            // pieces, so the count is 2.
            return (text.Split(part).Length - 1).ToString();
        }

        [Fact]
        public void DebugMessagesLandOnceInTheDatedFilesAndZip()
        {
            using (Play play = new Play())
            {
                play.Guest();
                string log = File.ReadAllText(Directory.GetFiles(play.Data + "/error", "log_*.text").Single());
                string errors = File.ReadAllText(Directory.GetFiles(play.Data + "/error", "exception_*.text").Single());
                // The test's condition is written exactly once, and the two entry markers occur
                // equally often.
                Assert.Equal("1", Count(log, "[Condition]=here!|"));
                Assert.Equal(Count(log, "&&&&&&"), Count(log, "%%%%%% \r\n"));
                Assert.Contains("[App Name]=Melrevex|", log);
                // Errors go to the separate exception file, here in an entry whose condition
                // begins with JNI.
                Assert.Contains("[Type]=Error| \r\n[Condition]=JNI", errors);

                LoggingManager.Instance.logToFile("Level", "1");
                // logToFile writes the single data file in the log folder and uploadLog zips it,
                // so the zip's only file entry starts with log/data_.
                LoggingManager.Instance.uploadLog(LoggingManager.LogTypes.GameLog);
                Assert.Contains("[Log Type]=Level|[Log Data]=1", File.ReadAllText(Directory.GetFiles(play.Data + "/log").Single()));
                using (ZipFile zip = ZipFile.Read(play.Data + "/log.zip"))
                    Assert.StartsWith("log/data_", zip.Entries.Single(e => !e.IsDirectory).FileName);

                // Neither a log file nor a data file that can't be written stops later entries.
                string logFile = Directory.GetFiles(play.Data + "/error", "log_*.text").Single();
                string dataFile = Directory.GetFiles(play.Data + "/log").Single();
                // A directory in place of the log file makes the next write fail. Once the
                // directory is gone, later logging writes the file again.
                File.Delete(logFile);
                Directory.CreateDirectory(logFile);
                Debug.Log("lost");
                Directory.Delete(logFile);
                File.Delete(dataFile);
                Directory.CreateDirectory(dataFile);
                // A data file that is a directory makes logToFile throw to its caller, while
                // Debug.Log still reaches the log file.
                Assert.Throws<System.UnauthorizedAccessException>(() => LoggingManager.Instance.logToFile("Level", "2"));
                Debug.Log("kept");
                Assert.Contains("[Condition]=kept|", File.ReadAllText(logFile));
            }
        }

        [Fact]
        public void SubscriptionReturnClosesTheWebPageAndSignsIn()
        {
            using (Play play = new Play())
            {
                // OpenWeb shows the page in the in-game browser with a Close button, and the
                // successful Subscribe deeplink closes it.
                string screen = play.Do("tap Malaysia", "wait 2", "send UnityDeeplinks OpenWeb http://www.subscribe-portal.example/in-game-aoc");
                Assert.Contains("[CloseBrowser] Close", screen);
                screen = play.Do("send UnityDeeplinks onDeeplink sevengearxl://method=Subscribe&amp;status=successful");
                Assert.Contains("MessageText: Subscription successful.", screen);
                Assert.DoesNotContain("CloseBrowser", screen);
                play.Do("tap OK", "wait 2");
                // After OK the prefs hold a token and the store counts 100 credits.
                Assert.NotEqual(string.Empty, Play.Pref("TOKEN"));
                Assert.Equal(100, Manager.GetItemCount(ProductIdentifier.Credit));
                // An IOD deeplink reports a purchase, and the follow-up finds its session. Status
                // registered reports the subscription as activated rather than successful.
                Assert.Contains("MessageText: Purchase success!", play.Do("send UnityDeeplinks onDeeplink sevengearxl://method=IOD&status=successful"));
                Assert.DoesNotContain("Session Not Found", play.Do("tap OK", "wait 2"));
                Assert.Contains("MessageText: Subscription activated.", play.Do("send UnityDeeplinks onDeeplink sevengearxl://method=Subscribe&status=registered"));

                // The account answers, then the connection drops before the store's cars load: Yes asks the store again.
                play.Do("send UnityDeeplinks onDeeplink sevengearxl://method=IOD&status=successful");
                Engine.Post(play.Session.Server.Stop);
                Assert.Contains("Retry?", play.Do("tap OK", "wait 1"));
                // With the server back before Yes, the retried store request goes through without
                // another retry message.
                play.Session.Server.Start();
                Assert.DoesNotContain("Retrying request", play.Do("tap Yes", "wait 1"));
            }
        }

        [Fact]
        public void LongPauseRelaunchesShortPauseDoesNothing()
        {
            using (Play play = new Play())
            {
                play.Guest();
                List<string> loaded = new List<string>();
                SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
                // A 100 s pause stays under the idle limit and shows nothing, while a 121 s pause
                // asks to relaunch.
                Assert.DoesNotContain("IDLE", play.Do("send LANRAREX OnApplicationPause true", "wait 100", "send LANRAREX OnApplicationPause false"));
                string screen = play.Do("send LANRAREX OnApplicationPause true", "wait 121", "send LANRAREX OnApplicationPause false");
                Assert.Contains("MessageText: You have been idle for too long. Tap anywhere to relaunch the app.", screen);
                Assert.Contains("== Menu ==", play.Do("tap OK", "wait 2"));
                // sceneLoaded is hooked after entry, so only the relaunch's Launch and Menu are
                // listed.
                Assert.Equal(new[] { "Launch", "Menu" }, loaded);

                // The next relaunch's store request fails: Yes asks the store again.
                Manager.PrintLog = true;
                // The handler stops the server at the relaunch's store_item request, so that
                // request ends at the retry prompt.
                Application.logMessageReceivedThreaded += (text, trace, type) => { if (text.Contains("/store_item?")) play.Session.Server.Stop(); };
                play.Do("send LANRAREX OnApplicationPause true", "wait 121", "send LANRAREX OnApplicationPause false");
                Assert.Contains("Retry?", play.Do("tap OK", "wait 2"));
                Manager.PrintLog = false;
                play.Session.Server.Start();
                Assert.Contains("== Menu ==", play.Do("tap Yes", "wait 2"));
            }
        }
        [Fact]
        public void CountryChangeRelaunchesAndLabelsAndArtFollowTheCountryAndLanguage()
        {
            using (Play play = new Play())
            {
                Assert.Contains("SubscribeLabel: Subscribe", play.Guest());
                Assert.Equal("LogoMYS", GameObject.Find("CarrierLogo").GetComponent<Image>().sprite.name);
                Assert.Contains("to Indonesia ?", play.Do("tap SettingsButton", "tap Country", "tap SetIndonesia"));
                // Yes relaunches to the menu. IDN then shows in the prefs, on the server account
                // and in the logo, billboard and flag art.
                Assert.StartsWith("== Menu ==", play.Do("tap Yes", "wait 3"));
                Assert.Equal("IDN", Play.Pref(LocalizationManager.PrefSelectedContry));
                Assert.Equal("IDN", play.Records.accounts.Single().country);
                Assert.Equal("LogoIDN", GameObject.Find("CarrierLogo").GetComponent<Image>().sprite.name);
                Assert.Equal("BillboardIDN", GameObject.Find("Billboard").GetComponent<MeshRenderer>().material.mainTexture.name);
                Assert.StartsWith("FlagIDN", GameObject.Find("Flag").GetComponent<MeshRenderer>().material.name);
                TextMeshProUGUI subscribe = GameObject.Find("SubscribeLabel").GetComponent<TextMeshProUGUI>();
                play.Do("tap SettingsButton", "tap Language", "tap SetBahasa", "tap Yes");
                // The label fetched before the language change is read again, so Bahasa has
                // changed the text of that same object.
                Assert.Equal("Berlangganan", subscribe.text);
            }
        }
        [Fact]
        public void MenuReadoutsSoundButtonsAndPushBody()
        {
            using (Play play = new Play())
            {
                string screen = play.Guest();
                Assert.Contains("Version: v" + Application.version + "\n", screen);
                // The frame readout pairs 50 fps with its frame time: 1000 / 50 = 20.0 ms.
                Assert.Contains("FPS: 50 fps (20.0 ms)\n", screen);
                bool music = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("BGM", true);
                play.Do("tap BGM", "tap PushLeft");
                Assert.NotEqual(music, CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("BGM", true));
                // BGM flips the saved music flag, and PushLeft gives TestBody a velocity of 5
                // units to the left.
                Assert.Equal(Vector3.left * 5f, GameObject.Find("TestBody").GetComponent<Rigidbody>().velocity);
            }
        }
    }
}
