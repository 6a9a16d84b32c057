// Stand-in for Google Play Games for Unity (Android Java bindings, Com.Google.Android.Gms.Games.Stats): types the game's interface files name.
namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
