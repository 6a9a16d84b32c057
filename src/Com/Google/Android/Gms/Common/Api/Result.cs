using Com.Google.Android.Gms.Games;
namespace Com.Google.Android.Gms.Common.Api {
    /// <summary>
    /// Interface class to represent Google Play Service common Result
    /// </summary>
    public interface Result {
        /// <summary>
        /// Returns the status for this result
        /// </summary>
        /// <returns>The status.</returns>
        Status getStatus();
    }
}
