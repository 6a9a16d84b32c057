/*
 * Checks how a race ends, each test driving a fresh Play session through the helpers below. Race
 * names a guest and hands off to Drive, which reaches the level's countdown through Play.Drive and
 * then sends the Go event ahead of the test's own commands. Returning changes the server's single
 * account between a first start and a restart, so a test can begin with gems, owned items or a
 * subscription already on record. Assertions read the printed screen, the server's records file
 * through Account, and ObscuredPrefs or Unity objects left in the scene.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The race's end: finish and score, paid revive, game over panel, last stage, quitting early.</summary>
    public class RaceEndTests
    {
        /// <summary>A named guest's race at the given level, driven off, then the commands.</summary>
        static string Race(Play play, int level, params string[] commands)
        {
            // Menu must come first, because Play.Drive starts from the Menu and taps through to
            // the garage.
            play.Menu();
            return Drive(play, level, commands);
        }

        /// <summary>From the Menu, the given level's race driven off, then the commands.</summary>
        static string Drive(Play play, int level, params string[] commands)
        {
            play.Drive(level);
            // Go is put first so the test's commands run after the race has started; the result is
            // the screen after all of them.
            return play.Do(new[] { Play.Go }.Concat(commands).ToArray());
        }

        /// <summary>A hundred hits with the wall: the car is wrecked.</summary>
        static readonly string[] Wreck = Enumerable.Repeat("enter Car Wall", 100).ToArray();

        /// <summary>A named guest whose server record changes before the game starts again, back in the Menu.</summary>
        static void Returning(Play play, System.Action<MelrevexServer.Account> change)
        {
            play.Menu();
            // Single holds because the only account on record is the guest just made; Play.Restart
            // saves the changed state before the new session starts, so that session loads it.
            play.Restart(state => change(state.accounts.Single()));
            // Three seconds lets the returning start reach the Menu before the test goes on.
            play.Do("wait 3");
        }

        static MelrevexServer.Account Account(Play play)
        {
            // Last picks the most recently added account in the records file.
            return play.Records.accounts.Last();
        }

        [Fact]
        public void FinishShowsFinalScoreTracesAndKeepsHiScore()
        {
            using (Play play = new Play())
            {
                // One star and one wall hit before the finish box: the star adds 0020 and the wall
                // takes 0020, so they cancel and FinalScore equals TimeScore at 1200.
                string screen = Race(play, 1, "wait 10", "enter Car Star", "enter Car Wall", "enter Car WinBox", "wait 1", "screen");
                Assert.Contains("TimeScore: 1200", screen);
                Assert.Contains("PointsScore: 0020", screen);
                Assert.Contains("CollisionScore: -0020", screen);
                Assert.Contains("FinalScore: 1200", screen);
                Assert.Contains("[Next] Next", screen);
                // The account's newest trace carries the level the finish asked for next, 2 after
                // level 1.
                Assert.Contains("\"request_level\":\"2\"", Account(play).traces.Last());
                // The finish score is also kept locally as the high score.
                Assert.Equal(1200, (int)ObscuredPrefs.GetInt("HiScore"));
            }
        }
    
        [Fact]
        public void PaidReviveChargesLevelGemsAndDrivesOn()
        {
            using (Play play = new Play())
            {
                Returning(play, account => account.items.Add(new MelrevexServer.OwnedItem { id = 5004 }));
                // A hundred wall hits wreck the car at level 2, where the revive panel asks 2
                // gems.
                Assert.Contains("ReviveCost: 2", Drive(play, 2, Wreck.Append("wait 1").ToArray()));
                string screen = play.Do("tap ReviveButton", "wait 3");
                // 98 left after paying 2 means the account held 100 before the revive.
                Assert.Equal(98, Account(play).gem_balance);
                // No exception file written during the run may mention AUTHORIZATION, so the paid
                // revive logged no such error.
                Assert.DoesNotContain("AUTHORIZATION", string.Concat(System.IO.Directory.GetFiles(play.Data + "/error", "exception_*.text").Select(System.IO.File.ReadAllText)));
                Assert.Contains("Durability: 100", screen);
                Assert.DoesNotContain("Wrecked!", screen);
                // The car is back to CRUISING rather than left in its wrecked state.
                Assert.Equal(VehicleController.CARSTATE.CRUISING, Object.FindObjectOfType<VehicleController>().currentState);

                // The reselection opens on the saved car and steps to the next owned one; a car not owned takes no tap; Select saves the pick for the next level.
                Assert.Contains("[Select] Select\nReselectStats: LAMBORGHINI", screen);
                Assert.Contains("[Select] Select\nReselectStats: DODGE", play.Do("tap ReselectNext"));
                // Session.Do is called directly because Play.Do returns the screen, not the reply
                // to the tap itself.
                Assert.Contains("takes no tap", play.Session.Do("tap Car5013"));
                // After Select the reselection closes, so Car5001 is no longer listed.
                Assert.DoesNotContain("[Car5001]", play.Do("tap Car5001", "tap Select"));
                // Select saves both the car and its colour choice to prefs.
                Assert.Equal("FERRARI", Play.Pref("VEHICLESELECTION"));
                Assert.Equal("CHOICE_ONE", Play.Pref("COLORSELECTION"));
            }
        }

        [Fact]
        public void ReviveWithTooFewGemsOpensTheShopAndCancelEndsTheRun()
        {
            using (Play play = new Play())
            {
                // One gem is less than the level-2 revive cost of 2.
                Returning(play, account => account.gem_balance = 1);
                Drive(play, 2, Wreck.Append("wait 1").ToArray());
                Assert.Contains("MessageText: You need more gems to request repairs.", play.Do("tap ReviveButton", "wait 1"));
                // OK on the message opens the shop on its gem product.
                Assert.Contains("ProductName: Gem Pouch", play.Do("tap OK", "wait 1"));
                // Opening the shop charges nothing: the balance stays at 1.
                Assert.Equal(1, Account(play).gem_balance);
                Assert.Contains("ResultTitle: Race ended", play.Do("tap ReviveCancel", "wait 2"));
            }
        }

        [Fact]
        public void GameOverPanelNextMainMenuAndRestart()
        {
            using (Play play = new Play())
            {
                // Finishing level 1 and tapping Next moves CURRENTLEVEL to 2.
                Race(play, 1, "enter Car WinBox", "wait 1", "tap Next", "wait 3");
                Assert.Equal(2, (int)ObscuredPrefs.GetInt("CURRENTLEVEL"));
                Assert.Contains("LevelText: Level 2", play.Do());
                // Level 2 is finished without Next, so the panel's other buttons can be tried.
                play.Do("send StartCountdown StartGame", "enter Car WinBox", "wait 1");
                // The high score is noted here so the return to the Menu can be checked not to
                // change it.
                int best = ObscuredPrefs.GetInt("HiScore");
                // Restart goes back to Level 1 with the current score reset to 0.
                Assert.Contains("LevelText: Level 1", play.Do("tap Restart", "wait 3"));
                Assert.Equal(0, (int)ObscuredPrefs.GetInt("CURRENTSCORE"));
                // The engine's source is kept before leaving, so its mute flag can still be read
                // once the Menu has loaded.
                AudioSource engine = GameObject.Find("Car/EngineSFX/EngineDriveSFX").GetComponent<AudioSource>();
                Assert.Contains("== Menu ==", play.Do("send StartCountdown StartGame", "enter Car WinBox", "wait 1", "tap MainMenu", "wait 3"));
                Assert.Equal(best, (int)ObscuredPrefs.GetInt("HiScore"));
                Assert.Equal("MENU", GameObject.Find("BGMChannel").GetComponent<AudioSource>().clip.name);
                // The race's engine sounds are gone with it: the Menu's Sound switch no longer reaches them.
                play.Do("tap SFX");
                // The kept engine source stays unmuted after the Menu's SFX switch is tapped.
                Assert.False(engine.mute);
            }
        }
    
        [Fact]
        public void EndRaceFromMenuShowsPrematureEndPanel()
        {
            using (Play play = new Play())
            {
                // Escape opens the in-race menu, whose EndRace quits before the finish.
                string screen = Race(play, 1, "wait 1", "key Escape", "wait 1", "tap EndRace", "wait 2");
                Assert.Contains("ResultTitle: Race ended", screen);
                Assert.Contains("FinalScore: 0000", screen);
                // Quitting early still records exactly one score on the server.
                Assert.Single(play.Records.scores);
            }
        }

        [Fact]
        public void FailedUploadOffersRetryAndSubscriberRankingsShowTheLeaderboard()
        {
            using (Play play = new Play())
            {
                // The subscription value on the account is what the last assertion relies on for a
                // leaderboard, unlike the non-subscriber test below.
                Returning(play, account => account.telco_subscription = "A");
                Drive(play, 4);
                // With the server stopped, the finish's score upload fails.
                play.Session.Server.Stop();
                Assert.Contains("Request failed. Please check your connection. Retry?", play.Do("enter Car WinBox", "wait 2"));
                play.Session.Server.Start();
                string screen = play.Do("tap Yes", "wait 2");
                // The retry adds one score record; the failed attempt left none.
                Assert.Single(play.Records.scores);
                Assert.Contains("ChallengeText: Score uploaded.", screen);
                // The leaderboard shows the stored record's total as its score.
                Assert.Contains("\nScore: " + play.Records.scores[0].total, play.Do("tap Rankings", "wait 2"));
            }
        }

        [Fact]
        public void LastStageForNonSubscriberEndsWithMaxLevel()
        {
            using (Play play = new Play())
            {
                // A non-subscriber finishes level 4: the panel offers Rankings but no Next.
                string screen = Race(play, 4, "enter Car WinBox", "wait 2");
                Assert.Contains("Max level reached.", screen);
                Assert.Contains("[Rankings] Rankings", screen);
                Assert.DoesNotContain("[Next]", screen);
                Assert.Single(play.Records.scores);
                // Without a subscription Rankings offers Subscribe in place of a leaderboard.
                Assert.Contains("[Subscribe] Subscribe", play.Do("tap Rankings", "wait 2"));
            }
        }
    }
}
