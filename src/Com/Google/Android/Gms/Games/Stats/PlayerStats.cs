/*
 * Read-only contract for per-player statistics: floats for session length, churn, percentiles,
 * spend probabilities and projected spend, and integers for days since last played, purchases and
 * sessions.
 */
namespace Com.Google.Android.Gms.Games.Stats {
    /// <summary>
    /// Interface class to represent GPGS PlayerLevel
    /// </summary>
    public interface PlayerStats {
         
        float getAverageSessionLength() ;
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases() ;
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
}
