using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats {
    /// <summary>
    /// Proxy interface class to represent GPGS Stats Result
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result
    {
        /// <summary>
        /// The stats payload of the load result; its status comes from Result.getStatus.
        /// </summary>
        PlayerStats getPlayerStats();
    }
    /// <summary>
    /// Interface class to represent GPGS Stats Implement
    /// </summary>
    public interface Stats {
         /// <summary>
         /// Loading is asynchronous: the stats are read from the returned PendingResult once it
         /// completes.
         /// </summary>
         PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats( GoogleApiClient client,
                                                                     bool forceReload);
    }
}
