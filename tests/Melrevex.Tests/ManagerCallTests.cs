using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The manager's player-facing calls: exit, share, terms, unsubscribe, the carrier messages.</summary>
    public class ManagerCallTests
    {
        static readonly string[] ToMenu = { "tap Malaysia", "wait 2", "tap No", "wait 2" };

        /// <summary>What the phone prints (opened addresses, shares) while the commands run.</summary>
        static string Printed(Play play, params string[] commands)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                play.Do(commands);
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        [Fact]
        public void BackKeyOnTheMenuAsksToExitNoStaysYesEnds()
        {
            using (Play play = new Play())
            {
                play.Do(ToMenu);
                Assert.Contains("ConfirmationText: Confirm exit game?", play.Do("key Escape"));
                Assert.DoesNotContain("Confirm exit game?", play.Do("tap No"));
                Assert.False(Engine.QuitRequested);
                play.Do("key Escape", "tap Yes");
                Assert.True(Engine.QuitRequested);
            }
        }

        [Fact]
        public void ShareOnTheEndPanelAsksThenThePhoneShares()
        {
            using (Play play = new Play())
            {
                play.Do(ToMenu);
                UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                play.Do("wait 1");
                GameObject.Find("GameCanvas").transform.Find("EndPanel").gameObject.SetActive(true); // the race's end (built with the race-end issue)
                Assert.Contains("ConfirmationText: Share screenshot?", play.Do("tap Share"));
                Assert.Contains("Screenshot of Game: screenshot.png", Printed(play, "tap Yes"));
                Assert.DoesNotContain("Share screenshot?", play.Do());
            }
        }

        [Fact]
        public void SubscribingOnWiFiAsksForMobileData()
        {
            using (Play play = new Play())
            {
                play.Do(ToMenu);
                string screen = play.Do("tap RankingsButton", "wait 1", "tap LeaderboardSubscribe", "tap Subscribe");
                Assert.Contains("MessageText: Please turn off WiFi and enable 3G/4G to join Celcom Game Hero", screen);
            }
        }

        [Fact]
        public void SubscribingOnAnotherCarrierPointsToTheContestCarrier()
        {
            using (Play play = new Play())
            {
                play.Session.Dispose();
                play.Session = new Session(play.Data, "Digi", null, "mobile");
                play.Do(ToMenu);
                string screen = play.Do("tap RankingsButton", "wait 1", "tap LeaderboardSubscribe", "tap Subscribe");
                Assert.Contains("MessageText: THIS FEATURE IS EXCLUSIVE FOR Celcom CUSTOMERS. PLEASE SUBSCRIBE TO A Celcom MOBILE ACCOUNT", screen);
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "redirect/MYS", Printed(play, "tap OK"));
            }
        }

        [Fact]
        public void QuitInTheRaceMenuAsksToExit()
        {
            using (Play play = new Play())
            {
                play.Do(ToMenu);
                UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                string screen = play.Do("wait 1", "key Escape", "tap Quit");
                Assert.Contains("ConfirmationText: Confirm exit game?", screen);
            }
        }

        [Fact]
        public void SettingsOpenTheCountrysTermsAndTheServersUnsubscribePage()
        {
            using (Play play = new Play())
            {
                play.Do(ToMenu);
                play.Do("tap SettingsButton");
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "tnc/MYS", Printed(play, "tap Terms"));
                Assert.Contains("OpenURL: " + Play.Pref("UNSUBSCRIBEURL"), Printed(play, "tap Unsubscribe"));

                play.Do("tap Country", "tap SetSriLanka", "tap Yes", "wait 3", "tap ClosePopup", "tap SettingsButton");
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "tnc/LKA", Printed(play, "tap Terms"));
                string screen = play.Do("tap RankingsButton", "wait 1", "tap LeaderboardSubscribe", "tap Subscribe");
                Assert.Contains("to join Dialog Game Hero", screen);
            }
        }
    }
}
