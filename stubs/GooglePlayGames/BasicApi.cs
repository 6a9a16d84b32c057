// Stand-in for Google Play Games for Unity (GooglePlayGames.BasicApi): the client configuration the sign-in takes, and types the game's interface files name.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool IsRequestingAuthCode { get; private set; }

        public class Builder
        {
            private bool requestAuthCode;

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                requestAuthCode = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingAuthCode = requestAuthCode };
            }
        }
    }

    public enum CommonStatusCodes
    {
    }

    public class PlayerStats
    {
    }
}
