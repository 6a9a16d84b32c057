// Stand-in for Google Play Games for Unity (GooglePlayGames.Native.PInvoke): types the game's interface files name.
namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
