/*
 * Exercises the menu panels through Play sessions, checking screen text, sprite names, prefs and
 * the server's account records. OnlyPrize rewrites the server's store data in play.Data so the
 * lucky draw holds one prize. Draw then restarts the game with that data, opens the war chest and
 * taps a chest. Restart with an edit of the server's records sets up subscribers, rivals and
 * balances, and stopping the server makes requests fail.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using MelrevexServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The manager's menu panels: shop, settings, rankings, help, link account, name, war chest.</summary>
    public class PanelTests
    {
        /// <summary>
        /// Switch states show as sprite names, such as VFXSwitchOff.
        /// </summary>
        static string Sprite(string name)
        {
            return GameObject.Find(name).GetComponent<Image>().sprite.name;
        }

        /// <summary>The server's store data with only the given lucky draw prize, read at its next start; its images may name a missing file.</summary>
        static void OnlyPrize(Play play, int id, string image = "blank.png")
        {
            // The template is the store.json beside the GameServer assembly, not the edited copy,
            // so each call starts again from the full prize list.
            JObject store = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "store.json")));
            // Keeps only the prizes whose id matches, wrapped in a new JArray, so an id that
            // matches nothing gives an empty list. Through the JSON text it swaps every blank.png
            // for image, so missing.png points the downloads at a file that is not there.
            store["prizes"] = JArray.Parse(new JArray(store["prizes"].Where(prize => (int)prize["id"] == id)).ToString().Replace("blank.png", image));
            // The server reads this copy only when it next starts, so a Restart must follow.
            File.WriteAllText(Path.Combine(play.Data, "store.json"), store.ToString());
        }

        /// <summary>The next start with only the given prize in the store data, then the garage's war chest and a tap on the chest.</summary>
        static string Draw(Play play, int id, string chest, string image = "blank.png")
        {
            OnlyPrize(play, id, image);
            play.Restart();
            // Three seconds let the relaunch reach the menu before the garage and war chest open,
            // and the chest then gets three seconds for the prize and its images.
            play.Do("wait 3");
            play.Garage();
            return play.Do("tap Warchest", "wait 1", "tap " + chest, "wait 3");
        }

        [Fact]
        public void ShopListsGemPackagesAndBuyingEndsUnpaid()
        {
            using (Play play = new Play())
            {
                play.Menu("Speedy");
                string screen = play.Do("tap ShopButton", "wait 1");
                Assert.Contains("ProductName: Gem Pouch <size=20>X</size><size=25>50</size>", screen);
                Assert.Contains("ProductName: Gem Chest <size=20>X</size><size=25>300</size>", screen);
                // Buying is never paid in this session, so it ends at the retry prompt. No cancels
                // it, and the balance stays 100 both on screen and on the server.
                Assert.Contains("Request failed. Please check your connection. Retry?", play.Do("tap Buy", "wait 1"));
                screen = play.Do("tap No");
                Assert.Contains("MessageText: Purchase cancelled.", screen);
                Assert.Contains("Gems: 100 gems", screen);
                Assert.Equal(100, play.Records.accounts.Single().gem_balance);
            }
        }

        [Fact]
        public void SettingsSwitchesFlip()
        {
            using (Play play = new Play())
            {
                play.Menu("Speedy");
                play.Do("tap SettingsButton");
                // VFX starts off and BGM on. One tap of each flips both sprites, saves BGM as
                // false and mutes the music channel.
                Assert.Equal("VFXSwitchOff", Sprite("VFXSwitch"));
                play.Do("tap BGMSwitch", "tap VFXSwitch");
                Assert.Equal("BGMSwitchOff", Sprite("BGMSwitch"));
                Assert.Equal("VFXSwitchOn", Sprite("VFXSwitch"));
                Assert.False(ObscuredPrefs.GetBool("BGM", true));
                Assert.True(GameObject.Find("BGMChannel").GetComponent<AudioSource>().mute);
            }
        }

        [Fact]
        public void RankingsListTheServersRowsAndAnErrorClosesThePanel()
        {
            using (Play play = new Play())
            {
                play.Menu("Speedy");
                // Restart adds a rival account and a score for each. Ace ranks first with 5200 and
                // Speedy second with 3100, the player is listed by name, and no row is labelled
                // You.
                play.Restart(state =>
                {
                    state.accounts.Add(new Account { id = 99, token = "other", name = "Ace" });
                    state.scores.Add(new ScoreRecord { account_id = 99, total = 5200, time = 1 });
                    state.scores.Add(new ScoreRecord { account_id = state.accounts[0].id, total = 3100, time = 2 });
                });
                string screen = play.Do("wait 3", "tap RankingsButton", "wait 1");
                Assert.Contains("Rank: 1\nName: Ace\nScore: 5200\nRank: 2\nName: Speedy\nScore: 3100", screen);
                Assert.Contains("[LeaderboardSubscribe]", screen);
                Assert.DoesNotContain("Name: You", screen);

                // With the server stopped, the panel reports it unresponsive and closes without
                // showing its close button. OK then returns to the garage.
                play.Session.Server.Stop();
                screen = play.Do("tap GarageButton", "tap RankingsButton", "wait 1");
                Assert.Contains("MessageText: Server not responsive. Please try again later.", screen);
                Assert.DoesNotContain("CloseLeaderboard", screen);
                Assert.Contains("PlayerName: Speedy", play.Do("tap OK"));
            }
        }

        [Fact]
        public void HelpPagesStepAndCloseGoesBackToTheGarage()
        {
            using (Play play = new Play())
            {
                play.Menu("Speedy");
                // Help opens on the first page with only a right arrow. Two steps right reach the
                // last page, where only the left arrow shows.
                string screen = play.Do("tap Splash", "tap HelpButton");
                Assert.Contains("[HelpRight]", screen);
                Assert.DoesNotContain("[HelpLeft]", screen);
                screen = play.Do("tap HelpRight", "tap HelpRight");
                Assert.Contains("[HelpLeft]", screen);
                Assert.DoesNotContain("[HelpRight]", screen);
                screen = play.Do("tap CloseHelp");
                Assert.DoesNotContain("HelpPage1", screen);
                Assert.Contains("PlayerName: Speedy", screen);
            }
        }

        [Fact]
        public void LinkingThePhoneNumberAndGoogleLinksThem()
        {
            using (Play play = new Play(connection: "mobile"))
            {
                play.Menu("Speedy");
                string screen = play.Do("tap LinkButton", "wait 1");
                Assert.Contains("GoogleStatus: <color=#969696>Logged Out</color>", screen);
                Assert.Contains("TelcoStatus: <color=#969696>Not Subscribed</color>", screen);
                // On mobile data, LinkTelco links the session's number, which the server stores as
                // 60120000001, and clears the loading message.
                screen = play.Do("tap LinkTelco", "wait 1");
                Assert.Contains("MessageText: Account linking successful.", screen);
                Assert.DoesNotContain("LoadingMessage", screen);
                Assert.Equal("60120000001", play.Records.accounts.Single().msisdn);

                // Google linking stores the auth code that PlayGamesPlatform hands out as the
                // account's google_code.
                screen = play.Do("tap OK", "tap LinkGoogle", "wait 1");
                Assert.Contains("MessageText: Account linking successful.", screen);
                Assert.Contains("GoogleStatus: <color=#00FF00>Connected</color>", screen);
                Assert.Equal(PlayGamesPlatform.Instance.GetServerAuthCode(), play.Records.accounts.Single().google_code);
            }
        }

        [Fact]
        public void WarChestAsksANonSubscriberToSubscribeWhichEndsUnpaid()
        {
            using (Play play = new Play(connection: "mobile"))
            {
                play.Menu("Speedy");
                // A non-subscriber's war chest shows Subscribe instead of the chests. The attempt
                // fails on credit, and the account stays N.
                string screen = play.Do("tap Splash", "tap Warchest");
                Assert.Contains("[Subscribe] Subscribe", screen);
                Assert.DoesNotContain("ChestDescription", screen);
                Assert.Contains("MessageText: Insufficient credit.", play.Do("tap Subscribe", "wait 1"));
                Assert.Equal("N", play.Records.accounts.Single().telco_subscription);
            }
        }

        [Fact]
        public void ASubscribersChestGivesAPrizeForAGemAndATwoOptionPrizeIsExchanged()
        {
            using (Play play = new Play())
            {
                play.Menu("Speedy");
                OnlyPrize(play, 1);
                // Status A makes the account a subscriber. The draw then costs one gem (100 to 99)
                // and records prize 1.
                play.Restart(state => state.accounts[0].telco_subscription = "A");
                play.Do("wait 3");
                play.Garage();
                string screen = play.Do("tap Warchest", "wait 1", "tap Chest2", "wait 1");
                Assert.Contains("ChestDescription: Check out your prize!", screen);
                Assert.Contains("PrizeName: Melrevex Cap", screen);
                Assert.Contains("Gems: 99 gems", screen);
                Account account = play.Records.accounts.Single();
                Assert.Equal(99, account.gem_balance);
                Assert.Equal(1, account.prizes.Single().prize_id);

                // With only prize 3 in the store, the chest shows its two options on either side.
                // Picking the right one records exchanged_option 32 on the newest prize.
                screen = Draw(play, 3, "Chest1");
                Assert.Contains("[PrizeLeft] Grandstand Seat", screen);
                Assert.Contains("[PrizeRight] Pit Lane Walk", screen);
                Assert.Contains("MessageText: Your Race Day Ticket: Pit Lane Walk.", play.Do("tap PrizeRight", "wait 1"));
                Assert.Equal(32, play.Records.accounts.Single().prizes.Last().exchanged_option);

                // Prize images that fail to download: the two-option chest opens all the same, the single prize's says so.
                Assert.Contains("[PrizeLeft] Grandstand Seat", Draw(play, 3, "Chest1", "missing.png"));
                // Draw rebuilds the store from the full file, so prize 1 comes back, this time
                // with an image that cannot be fetched.
                screen = Draw(play, 1, "Chest1", "missing.png");
                Assert.Contains("MessageText: Server not responsive.", screen);
                Assert.DoesNotContain("LoadingMessage", screen);

                // A zero balance stops Chest3 at the gem check before any prize is drawn.
                play.Restart(state => state.accounts[0].gem_balance = 0);
                play.Do("wait 3");
                play.Garage();
                Assert.Contains("MessageText: Not enough gems.", play.Do("tap Warchest", "wait 1", "tap Chest3", "wait 1"));
            }
        }

        [Fact]
        public void InIndonesiaTheWarChestSignsASubscriberInAfterAPasswordReset()
        {
            using (Play play = new Play())
            {
                // In Indonesia the launch signs in with a mobile number and password before the
                // name is set.
                play.Do("tap Indonesia", "tap English", "wait 2", "type MobileInput 0812345", "tap Next", "type PasswordInput secret", "tap Login", "wait 2");
                play.Named("Budi");
                // The added subscriber's password is not one the player typed, so the war chest's
                // sign-in stops at the login form until a reset.
                play.Restart(state => state.accounts.Add(new Account { id = 99, token = "subscriber", name = "Sub", name_updated = "Y", msisdn = "0819999", telco_subscription = "A", password = "forgotten" }));
                play.Do("wait 3");
                play.Garage();
                string screen = play.Do("tap Warchest", "type MobileInput 0819999", "tap Next", "wait 1");
                Assert.Contains("[Login]", screen);
                play.Do("tap ForgotPassword", "type ResetMobileInput 0819999", "tap SendReset", "wait 1");
                // play.Sms() gives the texted code. It is used once to confirm the reset and again
                // as the password for the next login, which switches the garage to Sub.
                screen = play.Do("type ResetCodeInput " + play.Sms(), "tap SendCode", "wait 1");
                Assert.Contains("MessageText: Password reset. Please log in with your new password.", screen);
                screen = play.Do("tap OK", "type MobileInput 0819999", "tap Next", "wait 1", "type PasswordInput " + play.Sms(), "tap Login", "wait 2");
                Assert.Contains("MessageText: Subscription successful.", screen);
                Assert.Contains("PlayerName: Sub", screen);
            }
        }
    }
}
