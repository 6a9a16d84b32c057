/*
 * Covers the menu scene through Play sessions: entry with a name, the daily gem claim against the
 * server's cooldown, buying and equipping paint in the garage, and the choices a race start saves
 * in ObscuredPrefs. Garage enters as Alice and opens the garage before a test's own commands.
 * Restart edits the server's records before the game relaunches, which lets each test set up the
 * accounts or timestamps it needs.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using MelrevexServer;
using UnityEngine.UI;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The Menu: entry, daily gems, the garage (buying, equipping) and starting a race.</summary>
    public class MenuTests
    {
        /// <summary>A new guest named Alice in the garage, then the commands.</summary>
        static string Garage(Play play, params string[] commands)
        {
            play.Menu("Alice");
            play.Garage();
            return play.Do(commands);
        }

        [Fact]
        public void EntryAsksForNameThenShowsGemsCountdownAndServerPopup()
        {
            using (Play play = new Play())
            {
                string menu = play.Menu("Alice");
                // Entry shows a banner and a server popup over the menu. Tapping the popup opens
                // the server's web page, and a plain Do then shows the new account's name, 100
                // gems and a ready claim.
                Assert.Contains("[Banner(Clone)]", menu);
                Assert.Contains("[Popup(Clone)]", menu);
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "web", play.Printed("tap Popup(Clone)"));
                menu = play.Do();
                Assert.Contains("PlayerName: Alice", menu);
                Assert.Contains("Gems: 100 gems", menu);
                Assert.Contains("[DailyGems] READY", menu);
                Assert.Equal("Alice", play.Records.accounts[0].name);
            }
        }

        [Fact]
        public void AnEmptyOrTakenNameIsAskedAgainThenTheGarageIsSetUp()
        {
            using (Play play = new Play())
            {
                // The added account already holds the name Speedy, so typing that name later is
                // refused as taken.
                play.Restart(state => state.accounts.Add(new Account { id = 99, token = "other", name = "Speedy", name_updated = "Y" }));
                play.Guest();
                play.Do("tap OK");
                // Each UpdateName waits one second for its reply. An empty NameInput gives the
                // insert message, and the taken name gives the exists message.
                Assert.Contains("MessageText: Please insert your name.", play.Do("tap UpdateName", "wait 1"));
                Assert.Contains("MessageText: Name already exists.", play.Do("tap OK", "type NameInput Speedy", "tap UpdateName", "wait 1"));
                // Named settles on a free name. Holding ActionButton for 1.2 s in the garage then
                // starts the game.
                play.Named("Ace");
                Assert.Contains("PlayerName: Ace", play.Garage());
                Assert.Contains("== Game ==", play.Do("hold ActionButton 1.2"));
            }
        }

        [Fact]
        public void DailyGemsAddServerAmountThenAlreadyClaimedWhileServerCooldownRuns()
        {
            using (Play play = new Play())
            {
                string menu = Garage(play, "tap DailyGems", "wait 1");
                // The claim adds the server's amount, 10 here (100 to 110), and the countdown
                // starts just under 24 hours.
                Assert.Contains("Gems: 110 gems", menu);
                Assert.Contains("[DailyGems] 23:59:5", menu);

                // Back with 30 s of the server's real-time cooldown left: the menu counts them down in play time.
                play.Restart(state => state.accounts[0].daily_gem_time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400 + 30);
                play.Do("wait 2");
                play.Garage();
                // daily_gem_time lies 86400 − 30 s in the past, so 30 s are left. Wait 2 plus wait
                // 31 makes 33 s, which is past them, so the button reads READY.
                Assert.Contains("[DailyGems] READY", play.Do("wait 31"));
                // The server goes down as the cooldown is asked after the claim: it is asked again every five seconds.
                int asked = 0;
                LANRAREX.Unity.Game.Manager.PrintLog = true;
                // PrintLog puts the manager's requests on Application's log. There the handler
                // counts account_detail requests and stops the server on each one.
                UnityEngine.Application.logMessageReceivedThreaded += (text, trace, type) => { if (text.Contains("account_detail?")) { asked++; play.Session.Server.Stop(); } };
                menu = play.Do("tap DailyGems", "wait 1");
                Assert.Contains("MessageTitle: Already Claimed", menu);
                Assert.Contains("Gems: 110 gems", menu);
                play.Do("wait 7");
                // Over wait 1 plus wait 7, eight seconds in all, the failed cooldown request is
                // asked at the claim and once five seconds later, so twice.
                Assert.Equal(2, asked);
            }
        }

        [Fact]
        public void GarageShowsStatsAndPriceBuysPaintWithGemsAndEquipsIt()
        {
            using (Play play = new Play())
            {
                // Car 3 costs 150 gems, more than a new guest's 100, so buying it ends in the
                // refusal.
                string garage = Garage(play, "tap SwipeRight", "send VehicleSelection SwipeToVehicle 3",
                    "send VehicleSelection DisplayVehicleStats 3", "send VehicleStats SwitchStats");
                Assert.Contains("CarName: Titanus Oligarch", garage);
                Assert.Contains("[ActionButton] BUY", garage);
                Assert.Contains("Price: 150", garage);
                Assert.Equal("Tier4", Session.Find("Speed").GetComponent<Image>().sprite.name);
                // Holding ActionButton for 1.2 s runs its current action, BUY here. After the
                // refusal no Yes is left on screen, and OK opens the shop.
                garage = play.Do("hold ActionButton 1.2", "tap Yes", "wait 1");
                Assert.Contains("MessageText: Not enough gems!", garage);
                Assert.DoesNotContain("[Yes]", garage);

                Assert.Contains("ProductName: Gem Pouch", play.Do("tap OK", "wait 1"));

                garage = play.Do("tap CloseShop", "send VehicleSelection SwipeToVehicle 2", "tap Paint2", "hold ActionButton 1.2");
                // Paint2 on car 2 costs 30 gems: 100 − 30 leaves 70 and the button turns to APPLY.
                // After OK, holding the button equips the paint, so it reads START.
                Assert.Contains("Paint Scheme 2 : <size=30><color=#FFFF00>30 Gem(s)", garage);
                garage = play.Do("tap Yes", "wait 1");
                Assert.Contains("MessageText: Purchase success!", garage);
                Assert.Contains("Gems: 70 gems", garage);
                Assert.Contains("[ActionButton] APPLY", garage);
                Assert.Contains("[ActionButton] START", play.Do("tap OK", "hold ActionButton 1.2"));
                Assert.Contains(play.Records.accounts[0].items, x => x.id == 5013);
            }
        }

        [Fact]
        public void HoldingStartSavesTheCarAndLoadsLevelOne()
        {
            using (Play play = new Play())
            {
                // Malaysia races the LAMBORGHINI in its own first paint (VehicleElement.Activate); the garage shows the same.
                Garage(play);
                Assert.Equal("LAMBORGHINIPaint1", Session.Find("LAMBORGHINI").GetComponent<UnityEngine.MeshRenderer>().sharedMaterial.name);
                Assert.Contains("== Game ==", play.Do("hold ActionButton 1.2"));
                // Starting saves level 1 along with the car's name, paint choice and id. Play.Pref
                // reads a pref back as a string.
                Assert.Equal(1, ObscuredPrefs.GetInt("CURRENTLEVEL", 0));
                Assert.Equal("LAMBORGHINI", Play.Pref("VEHICLESELECTION"));
                Assert.Equal("CHOICE_ONE", Play.Pref("COLORSELECTION"));
                Assert.Equal("5003", Play.Pref("VEHICLESELECTIONID"));

                // A saved paint that its car no longer has: the garage opens on the LAMBORGHINI.
                ObscuredPrefs.SetString("VEHICLESELECTION", "DODGE");
                ObscuredPrefs.SetString("COLORSELECTION", "CHOICE_TWO");
                // Saving before Restart makes the relaunch read DODGE with CHOICE_TWO, and the
                // three-second wait lets it reach the menu.
                ObscuredPrefs.Save();
                play.Restart();
                play.Do("wait 3");
                Assert.Contains("[ActionButton] START", play.Garage());
            }
        }

        [Fact]
        public void SriLankaAsksForDialogAndShowsAndRacesTheLamborghiniInItsPlainPaint()
        {
            using (Play play = new Play())
            {
                Assert.Contains("ConfirmationText: Are you a Dialog Game Hero subscriber?", play.Do("tap SriLanka", "wait 2"));
                play.Do("tap No", "wait 2");
                play.Named("Ravi");
                play.Garage();
                // In Sri Lanka, after No to the carrier question, the garage shows the plain
                // variant of the same first paint.
                Assert.Equal("LAMBORGHINIPaint1Plain", Session.Find("LAMBORGHINI").GetComponent<UnityEngine.MeshRenderer>().sharedMaterial.name);
                // It keeps that paint once it brakes.
                play.Do("hold ActionButton 1.2", "wait 1", Play.Go, "hold BrakeButton 0.5");
                Assert.Equal("LAMBORGHINIPaint1Plain", UnityEngine.GameObject.Find("Car/LAMBORGHINI/Body/Paint").GetComponent<UnityEngine.MeshRenderer>().sharedMaterial.name);
            }
        }
    }
}
