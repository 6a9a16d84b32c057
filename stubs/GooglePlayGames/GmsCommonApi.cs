// Stand-in for Google Play Games for Unity (Android Java bindings, Com.Google.Android.Gms.Common.Api): types the game's interface files name.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}
