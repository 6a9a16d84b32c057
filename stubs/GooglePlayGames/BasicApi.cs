// Stand-in for Google Play Games for Unity (GooglePlayGames.BasicApi): types the game's interface files name.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
    }

    public enum CommonStatusCodes
    {
    }

    public class PlayerStats
    {
    }
}
