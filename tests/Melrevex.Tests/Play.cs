using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using MelrevexServer;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melrevex.Tests
{
    /// <summary>A player's session: the host's scenes and the server stand-in on a fresh data folder.</summary>
    public sealed class Play : IDisposable
    {
        /// <summary>The countdown animation's event that starts the race.</summary>
        public const string Go = "send StartCountdown StartGame";

        public readonly string Data = Path.Combine(Path.GetTempPath(), "melrevex-test-" + Guid.NewGuid().ToString("N"));
        public Session Session;
        readonly string carrier;
        readonly string server;
        readonly string connection;

        public Play(string carrier = Session.DefaultCarrier, string server = null, string connection = "wifi")
        {
            this.carrier = carrier;
            this.server = server;
            this.connection = connection;
            Session = new Session(Data, carrier, server, connection);
        }

        /// <summary>Types each command as a player would, then returns what the screen shows.</summary>
        public string Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                string printed = Session.Do(command);
                Assert.False(printed.StartsWith("no visible object") || printed.StartsWith("no active object") || printed.StartsWith("unknown command") || printed.StartsWith("not a number"), command + ": " + printed);
            }
            return Session.Screen();
        }

        /// <summary>What the phone prints (opened addresses, shares) while the commands run.</summary>
        public string Printed(params string[] commands)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                Do(commands);
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>A new guest of the country: the carrier question answered No, up to the Menu's name prompt.</summary>
        public string Guest(string country = "Malaysia")
        {
            return Do("tap " + country, "wait 2", "tap No", "wait 2");
        }

        /// <summary>Answers the name prompt and waits for the Menu's setup.</summary>
        public string Named(string name)
        {
            return Do("tap OK", "type NameInput " + name, "tap UpdateName", "wait 1", "tap OK", "wait 1");
        }

        /// <summary>A new guest in Malaysia, named, in the Menu.</summary>
        public string Menu(string name = "Racer")
        {
            Guest();
            return Named(name);
        }

        /// <summary>A new named guest races the given level, as a player gets there.</summary>
        public string Race(int level = 1)
        {
            Menu();
            return Drive(level);
        }

        /// <summary>From the Menu into the garage, on the car the viewer's animation swipes to (2: LAMBORGHINI).</summary>
        public string Garage()
        {
            return Do("tap ClosePopup", "tap Splash", "send VehicleSelection SwipeToVehicle 2");
        }

        /// <summary>
        /// From the Menu: the garage's LAMBORGHINI, START held, and each level before the given one
        /// finished with Next; returns at that level's countdown.
        /// </summary>
        public string Drive(int level = 1)
        {
            Garage();
            Do("hold ActionButton 1.2");
            for (int done = 1; done < level; done++)
                Do("wait 1", Go, "enter Car WinBox", "wait 1", "tap Next", "wait 2");
            return Do("wait 1");
        }

        /// <summary>Quits and starts the game again on the same phone and server records.</summary>
        public void Restart()
        {
            Session.Dispose();
            Session = new Session(Data, carrier, server, connection);
        }

        /// <summary>Changes the server's records, then quits and starts the game again.</summary>
        public void Restart(Action<ServerState> change)
        {
            ServerState state = Records;
            change(state);
            state.Save(Session.Server.StatePath);
            Restart();
        }

        /// <summary>The server's records file as it is now.</summary>
        public ServerState Records { get { return ServerState.Load(Session.Server.StatePath); } }

        /// <summary>The number in the last SMS the carrier sent: a reset code or a new password.</summary>
        public string Sms()
        {
            return Regex.Match(Records.messages.Last().text, "[0-9]+").Value;
        }

        public static string Pref(string key)
        {
            return ObscuredPrefs.GetString(key, string.Empty);
        }

        public void Dispose()
        {
            Session.Dispose();
            try
            {
                Directory.Delete(Data, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
