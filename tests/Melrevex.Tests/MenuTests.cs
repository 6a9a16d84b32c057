using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Host;
using MelrevexServer;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The Menu: entry, daily gems, the garage (buying, equipping) and starting a race.</summary>
    public class MenuTests
    {
        /// <summary>A new guest names himself "Alice" when asked and waits for the menu's setup.</summary>
        static string Enter(Play play)
        {
            Assert.Contains("MessageText: Please insert your name.", play.Do("tap Malaysia", "wait 2", "tap No", "wait 2"));
            return play.Do("tap OK", "type NameInput Alice", "tap UpdateName", "wait 1", "tap OK", "wait 1");
        }

        /// <summary>Into the garage with the car the viewer's animation swipes to (2: LAMBORGHINI).</summary>
        static string Garage(Play play, params string[] commands)
        {
            Enter(play);
            play.Do("tap ClosePopup", "tap Splash", "send VehicleSelection SwipeToVehicle 2");
            return play.Do(commands);
        }

        [Fact]
        public void EntryAsksForNameThenShowsGemsCountdownAndServerPopup()
        {
            using (Play play = new Play())
            {
                string menu = Enter(play);
                Assert.Contains("[Banner(Clone)]", menu);
                Assert.Contains("[Popup(Clone)]", menu);
                TextWriter console = Console.Out;
                StringWriter printed = new StringWriter();
                Console.SetOut(printed);
                try
                {
                    menu = play.Do("tap Popup(Clone)");
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Contains("OpenURL: " + play.Session.ServerUrl + "web", printed.ToString());
                Assert.Contains("PlayerName: Alice", menu);
                Assert.Contains("Gems: 100 gems", menu);
                Assert.Contains("[DailyGems] READY", menu);
                Assert.Equal("Alice", play.Session.Server.ReadState().accounts[0].name);
            }
        }

        [Fact]
        public void AnEmptyOrTakenNameIsAskedAgainThenTheGarageIsSetUp()
        {
            using (Play play = new Play())
            {
                ServerState state = play.Session.Server.ReadState();
                state.accounts.Add(new Account { id = 99, token = "other", name = "Speedy", name_updated = "Y" });
                state.Save(play.Session.Server.StatePath);
                play.Restart();
                play.Do("tap Malaysia", "wait 2", "tap No", "wait 2", "tap OK");
                Assert.Contains("MessageText: Please insert your name.", play.Do("tap UpdateName", "wait 1"));
                Assert.Contains("MessageText: Name already exists.", play.Do("tap OK", "type NameInput Speedy", "tap UpdateName", "wait 1"));
                string garage = play.Do("tap OK", "type NameInput Ace", "tap UpdateName", "wait 1", "tap OK", "wait 1", "tap ClosePopup", "tap Splash", "send VehicleSelection SwipeToVehicle 2");
                Assert.Contains("PlayerName: Ace", garage);
                Assert.Contains("== Game ==", play.Do("hold ActionButton 1.2"));
            }
        }

        [Fact]
        public void DailyGemsAddServerAmountThenAlreadyClaimedWhileServerCooldownRuns()
        {
            using (Play play = new Play())
            {
                string menu = Garage(play, "tap DailyGems", "wait 1");
                Assert.Contains("Gems: 110 gems", menu);
                Assert.Contains("[DailyGems] 23:59:5", menu);

                // Back with 30 s of the server's real-time cooldown left: the menu counts them down in play time.
                string state = Path.Combine(play.Data, "server_state.json");
                JObject records = JObject.Parse(File.ReadAllText(state));
                records["accounts"][0]["daily_gem_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400 + 30;
                File.WriteAllText(state, records.ToString());
                play.Restart();
                Assert.Contains("[DailyGems] READY", play.Do("wait 2", "tap ClosePopup", "tap Splash", "wait 31"));
                menu = play.Do("tap DailyGems", "wait 1");
                Assert.Contains("MessageTitle: Already Claimed", menu);
                Assert.Contains("Gems: 110 gems", menu);
            }
        }

        [Fact]
        public void GarageShowsStatsAndPriceBuysPaintWithGemsAndEquipsIt()
        {
            using (Play play = new Play())
            {
                string garage = Garage(play, "tap SwipeRight", "send VehicleSelection SwipeToVehicle 3",
                    "send VehicleSelection DisplayVehicleStats 3", "send VehicleStats SwitchStats");
                Assert.Contains("CarName: Titanus Oligarch", garage);
                Assert.Contains("[ActionButton] BUY", garage);
                Assert.Contains("Price: 150", garage);
                Assert.Equal("Tier4", Session.Find("Speed").GetComponent<Image>().sprite.name);
                garage = play.Do("hold ActionButton 1.2", "tap Yes", "wait 1");
                Assert.Contains("MessageText: Not enough gems!", garage);
                Assert.DoesNotContain("[Yes]", garage);

                Assert.Contains("ProductName: Gem Pouch", play.Do("tap OK", "wait 1"));

                garage = play.Do("tap CloseShop", "send VehicleSelection SwipeToVehicle 2", "tap Paint2", "hold ActionButton 1.2");
                Assert.Contains("Paint Scheme 2 : <size=30><color=#FFFF00>30 Gem(s)", garage);
                garage = play.Do("tap Yes", "wait 1");
                Assert.Contains("MessageText: Purchase success!", garage);
                Assert.Contains("Gems: 70 gems", garage);
                Assert.Contains("[ActionButton] APPLY", garage);
                Assert.Contains("[ActionButton] START", play.Do("tap OK", "hold ActionButton 1.2"));
                Assert.Contains(play.Session.Server.ReadState().accounts[0].items, x => x.id == 5013);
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
                Assert.Equal(1, ObscuredPrefs.GetInt("CURRENTLEVEL", 0));
                Assert.Equal("LAMBORGHINI", Play.Pref("VEHICLESELECTION"));
                Assert.Equal("CHOICE_ONE", Play.Pref("COLORSELECTION"));
                Assert.Equal("5003", Play.Pref("VEHICLESELECTIONID"));
            }
        }

        [Fact]
        public void SriLankaAsksForDialogAndShowsAndRacesTheLamborghiniInItsPlainPaint()
        {
            using (Play play = new Play())
            {
                Assert.Contains("ConfirmationText: Are you a Dialog Game Hero subscriber?", play.Do("tap SriLanka", "wait 2"));
                play.Do("tap No", "wait 2", "tap OK", "type NameInput Ravi", "tap UpdateName", "wait 1", "tap OK", "wait 1",
                    "tap ClosePopup", "tap Splash", "send VehicleSelection SwipeToVehicle 2");
                Assert.Equal("LAMBORGHINIPaint1Plain", Session.Find("LAMBORGHINI").GetComponent<UnityEngine.MeshRenderer>().sharedMaterial.name);
                play.Do("hold ActionButton 1.2", "wait 1");
                Assert.Equal("LAMBORGHINIPaint1Plain", UnityEngine.GameObject.Find("Car/LAMBORGHINI/Body/Paint").GetComponent<UnityEngine.MeshRenderer>().sharedMaterial.name);
            }
        }
    }
}
