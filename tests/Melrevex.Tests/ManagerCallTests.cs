/*
 * Drives the manager's confirmations and pages through a Play session. Its Do runs text commands
 * (tap, key, wait, hold) and returns the screen as text, and Printed returns what the commands
 * wrote to the console, such as opened URLs. Each test owns its Play in a using block and starts
 * from Guest on the menu or from Race.
 */
using UnityEngine;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The manager's player-facing calls: exit, share, terms, unsubscribe, the carrier messages.</summary>
    public class ManagerCallTests
    {
        [Fact]
        public void BackKeyOnTheMenuAsksToExitNoStaysYesEnds()
        {
            using (Play play = new Play())
            {
                play.Guest();
                // Escape shows the exit confirmation and No closes it without asking to quit. Only
                // the second round, ending in Yes, sets QuitRequested.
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
                play.Race();
                // The two-second wait after EndRace lets the end panel come up before Share is
                // tapped.
                play.Do(Play.Go, "key Escape", "tap EndRace", "wait 2");
                Assert.Contains("ConfirmationText: Share screenshot?", play.Do("tap Share"));
                Assert.Contains("Screenshot of Game: screenshot.png", play.Printed("tap Yes"));
                // A plain Do with no commands shows that the confirmation closed once Yes shared
                // the file.
                Assert.DoesNotContain("Share screenshot?", play.Do());
            }
        }

        [Fact]
        public void SubscribingOnWiFiAsksForMobileData()
        {
            using (Play play = new Play())
            {
                play.Guest();
                // The default Play is on WiFi, so Subscribe only asks for mobile data.
                string screen = play.Do("tap RankingsButton", "wait 1", "tap LeaderboardSubscribe", "tap Subscribe");
                Assert.Contains("MessageText: Please turn off WiFi and enable 3G/4G to join Celcom Game Hero", screen);
            }
        }

        [Fact]
        public void SubscribingOnAnotherCarrierPointsToTheContestCarrier()
        {
            // A carrier other than the contest's, with connection mobile, gets past the WiFi check
            // to the carrier message. OK then opens the server's redirect page for MYS.
            using (Play play = new Play("OtherTel", connection: "mobile"))
            {
                play.Guest();
                string screen = play.Do("tap RankingsButton", "wait 1", "tap LeaderboardSubscribe", "tap Subscribe");
                Assert.Contains("MessageText: THIS FEATURE IS EXCLUSIVE FOR Celcom CUSTOMERS. PLEASE SUBSCRIBE TO A Celcom MOBILE ACCOUNT", screen);
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "redirect/MYS", play.Printed("tap OK"));
            }
        }

        [Fact]
        public void QuitInTheRaceMenuAsksToExit()
        {
            using (Play play = new Play())
            {
                play.Race();
                string screen = play.Do(Play.Go, "key Escape", "tap Quit");
                Assert.Contains("ConfirmationText: Confirm exit game?", screen);
            }
        }

        [Fact]
        public void SettingsOpenTheCountrysTermsAndTheServersUnsubscribePage()
        {
            using (Play play = new Play())
            {
                play.Guest();
                play.Do("tap SettingsButton");
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "tnc/MYS", play.Printed("tap Terms"));
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "unsubscribe", play.Printed("tap Unsubscribe"));

                // The country change needs Yes and three seconds to relaunch. Afterwards the Terms
                // page and the subscribe message follow LKA and its carrier.
                play.Do("tap Country", "tap SetSriLanka", "tap Yes", "wait 3", "tap ClosePopup", "tap SettingsButton");
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "tnc/LKA", play.Printed("tap Terms"));
                string screen = play.Do("tap RankingsButton", "wait 1", "tap LeaderboardSubscribe", "tap Subscribe");
                Assert.Contains("to join Dialog Game Hero", screen);
            }
        }
    }
}
