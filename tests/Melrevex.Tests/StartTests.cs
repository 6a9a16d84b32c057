/*
 * Covers the first launch up to the Menu: country and language pickers, carrier, guest and
 * mobile-password sign-in, password reset by SMS code, the update prompt and the checks a
 * returning start makes. Tests read the client's saved prefs through Play.Pref and the server's
 * accounts and messages through play.Records. Deleting playerprefs.json then restarting gives a
 * new phone with the same server records, and stopping or starting Session.Server cuts or restores
 * the connection.
 */
using System;
using System.IO;
using System.Linq;
using MelrevexServer;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>A player's first start, sign-in and returning start, up to the Menu.</summary>
    public class StartTests
    {
        [Fact]
        public void MalaysiaIsSavedAndTheNextStartSkipsThePickers()
        {
            using (Play play = new Play())
            {
                // A first start shows the country picker before anything else.
                Assert.Contains("[Malaysia]", play.Do());
                string screen = play.Do("tap Malaysia", "wait 2");
                Assert.StartsWith("== Launch ==", screen);
                Assert.Contains("Are you a Celcom Game Hero subscriber?", screen);
                // Picking Malaysia saves its country and language codes.
                Assert.Equal("MYS", Play.Pref(LocalizationManager.PrefSelectedContry));
                Assert.Equal("ENG", Play.Pref(LocalizationManager.PrefSelectedLanguage));

                // The restart keeps the saved prefs, so the pickers are skipped.
                play.Restart();
                screen = play.Do("wait 2");
                Assert.StartsWith("== Launch ==", screen);
                Assert.DoesNotContain("[Malaysia]", screen);
            }
        }

        [Fact]
        public void GuestSignInOpensTheMenuWithANewAccount()
        {
            using (Play play = new Play())
            {
                // Guest answers the carrier question No and stops at the Menu's name prompt, which
                // is already on the Menu.
                string screen = play.Guest();
                Assert.StartsWith("== Menu ==", screen);
                string token = Play.Pref("TOKEN");
                Assert.NotEmpty(token);
                // The saved token belongs to an account on the server.
                Assert.Contains(play.Records.accounts, account => account.token == token);
            }
        }

        [Fact]
        public void CarrierSignInLooksUpThePhoneNumber()
        {
            using (Play play = new Play())
            {
                // Answering Yes signs in by the phone's number, which the server stores as the
                // account's msisdn.
                Assert.StartsWith("== Menu ==", play.Do("tap Malaysia", "wait 2", "tap Yes", "wait 2"));
                Assert.Equal("60120000001", play.Records.accounts.Single().msisdn);

                // Offline on a new phone: the failed lookup goes on to the guest fallback, which offers a retry.
                File.Delete(Path.Combine(play.Data, "playerprefs.json"));
                play.Restart();
                play.Do("tap Malaysia", "wait 2");
                // The server is stopped after the country pick, so only the carrier lookup and its
                // fallback meet the failure.
                play.Session.Server.Stop();
                Assert.Contains("Request failed. Please check your connection. Retry?", play.Do("tap Yes", "wait 2"));
            }
        }

        [Fact]
        public void IndonesiaAsksLanguageThenMobileAndPassword()
        {
            using (Play play = new Play())
            {
                // Indonesia shows a language picker before sign-in.
                Assert.Contains("[Bahasa]", play.Do("tap Indonesia"));
                // Next with an empty mobile number shows the empty-number message.
                string screen = play.Do("tap Bahasa", "wait 2", "tap Next");
                Assert.Contains("Nomor ponsel tidak boleh kosong.", screen);
                // With a number, Login without a password shows the empty-password message.
                screen = play.Do("tap OK", "type MobileInput 0812345", "tap Next", "tap Login");
                Assert.Contains("Kata sandi tidak boleh kosong.", screen);
                screen = play.Do("tap OK", "type PasswordInput secret", "tap Login", "wait 2");
                Assert.StartsWith("== Menu ==", screen);
                // The account is created under the typed number.
                Assert.Equal("0812345", play.Records.accounts.Single().msisdn);
            }
        }

        [Fact]
        public void ResetCodeFromTheSmsSetsANewPasswordAndTheOldOneIsRefused()
        {
            using (Play play = new Play())
            {
                // The steps up to the password field, repeated after each new phone.
                string[] signIn = { "tap Indonesia", "tap Bahasa", "wait 2", "type MobileInput 0812345", "tap Next" };
                play.Do(signIn);
                // The first login creates the account with the password secret; its token is kept
                // to compare later.
                play.Do("type PasswordInput secret", "tap Login", "wait 2");
                string token = Play.Pref("TOKEN");
                Action newPhone = () =>
                {
                    File.Delete(Path.Combine(play.Data, "playerprefs.json"));
                    play.Restart();
                };

                newPhone();
                play.Do(signIn);
                // An unknown number: the message, then the number's panel again and no reset panel left open.
                string screen = play.Do("tap ForgotPassword", "type ResetMobileInput 0899999", "tap SendReset", "wait 1", "tap OK");
                Assert.Contains("[Next]", screen);
                Assert.DoesNotContain("Reset", screen);
                // The known number gets a code by SMS and the code panel opens.
                screen = play.Do("tap Next", "tap ForgotPassword", "type ResetMobileInput 0812345", "tap SendReset", "wait 1");
                Assert.Contains("[SendCode]", screen);
                // A 1 put before the sent code makes a wrong code, which is refused.
                Assert.Contains("MessageText: Invalid code, Please try again", play.Do("type ResetCodeInput 1" + play.Sms(), "tap SendCode", "wait 1"));
                // The right code resets the password, and the new password goes out as the next
                // SMS.
                screen = play.Do("tap OK", "type ResetCodeInput " + play.Sms(), "tap SendCode", "wait 1");
                Assert.Contains("Kata sandi diatur ulang. Silakan masuk dengan kata sandi baru.", screen);
                string password = play.Sms();

                // The launcher falls back to a guest account when the sign-in is refused.
                Assert.StartsWith("== Menu ==", play.Do("tap OK", "type MobileInput 0812345", "tap Next", "type PasswordInput secret", "tap Login", "wait 2"));
                Assert.NotEqual(string.Empty, Play.Pref("TOKEN"));
                // A different token shows the old password was refused and a new guest account
                // took its place.
                Assert.NotEqual(token, Play.Pref("TOKEN"));

                newPhone();
                play.Do(signIn);
                // The new password signs in to the first account, bringing back its token.
                Assert.StartsWith("== Menu ==", play.Do("type PasswordInput " + password, "tap Login", "wait 2"));
                Assert.Equal(token, Play.Pref("TOKEN"));
            }
        }

        [Fact]
        public void ANewerVersionInTheStoreDataAsksForAnUpdate()
        {
            using (Play play = new Play())
            {
                // The store data beside the server assembly is copied into the data folder with
                // android_version raised from 1.0 to 1.1.
                string store = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "store.json"));
                File.WriteAllText(Path.Combine(play.Data, "store.json"), store.Replace("\"android_version\": \"1.0\"", "\"android_version\": \"1.1\""));
                // The restart makes the server read the changed store data.
                play.Restart();
                Assert.Contains("MessageTitle: New Update Available", play.Do("tap Malaysia", "wait 2"));
            }
        }

        [Fact]
        public void ReturningPlayerGoesStraightToTheMenu()
        {
            using (Play play = new Play())
            {
                // A guest sign-in leaves the saved token a returning start uses.
                play.Guest();
                play.Restart();
                Assert.StartsWith("== Menu ==", play.Do("wait 3"));

                // The server fails the account's details (it owns an item the store no longer has): a retry is offered.
                play.Restart(state => state.accounts[0].items.Add(new OwnedItem()));
                Assert.Contains("Request failed. Please check your connection. Retry?", play.Do("wait 3"));
            }
        }

        [Fact]
        public void UnknownTokenClearsTheDataAndRelaunchesIntoSignIn()
        {
            using (Play play = new Play())
            {
                play.Guest();
                // Removing every account leaves the saved token unknown to the server.
                play.Restart(state => state.accounts.Clear());
                string screen = play.Do("wait 3");
                Assert.Contains("Session Not Found", screen);
                // The token pref is cleared along with the rest of the data.
                Assert.Equal(string.Empty, Play.Pref("TOKEN"));
                // OK relaunches into the carrier question.
                screen = play.Do("tap OK", "wait 3");
                Assert.StartsWith("== Launch ==", screen);
                Assert.Contains("Are you a Celcom Game Hero subscriber?", screen);
            }
        }

        [Fact]
        public void ServerNotAnsweringOffersARetry()
        {
            using (Play play = new Play())
            {
                // Stopping the server before the first tap makes the launch request fail.
                play.Session.Server.Stop();
                Assert.Contains("Request failed. Please check your connection. Retry?", play.Do("tap Malaysia", "wait 2"));
                // The server answers again: Yes launches again.
                play.Session.Server.Start();
                Assert.Contains("Are you a Celcom Game Hero subscriber?", play.Do("tap Yes", "wait 2"));
            }
        }
    }
}
