using System;
using System.IO;
using Host;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melrevex.Tests
{
    /// <summary>A player's session: the host's scenes and the server stand-in on a fresh data folder.</summary>
    public sealed class Play : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "melrevex-test-" + Guid.NewGuid().ToString("N"));
        public Session Session;

        public Play(string carrier = Session.DefaultCarrier)
        {
            Session = new Session(Data, carrier);
        }

        /// <summary>Types each command as a player would, then returns what the screen shows.</summary>
        public string Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                string printed = Session.Do(command);
                Assert.False(printed.StartsWith("no visible object") || printed.StartsWith("no active object") || printed.StartsWith("unknown command"), command + ": " + printed);
            }
            return Session.Screen();
        }

        /// <summary>Quits and starts the game again on the same phone and server records.</summary>
        public void Restart(string carrier = Session.DefaultCarrier)
        {
            Session.Dispose();
            Session = new Session(Data, carrier);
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
