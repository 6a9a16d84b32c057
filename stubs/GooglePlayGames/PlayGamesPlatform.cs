// Stand-in for Google Play Games for Unity (GooglePlayGames.PlayGamesPlatform), a sign-in service not rebuilt: the phone's player signs in, and a configuration that asks for one gets a server auth code made for that sign-in.
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private readonly PlayGamesClientConfiguration configuration;
        private string serverAuthCode;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform(configuration);
        }

        // Makes this the active social platform; nothing else here reads it.
        public static void Activate()
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            serverAuthCode = configuration.IsRequestingAuthCode ? Guid.NewGuid().ToString("N") : null;
            callback(true);
        }

        public string GetServerAuthCode()
        {
            return serverAuthCode;
        }
    }
}
