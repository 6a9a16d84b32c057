namespace Com.Google.Android.Gms.Common.Api {

/// <summary>
/// A callback interface for receiving results proxy for Android.
/// </summary>
public interface ResultCallback<R> where R : Result {
    /// <summary>
    /// Receives the completed result; the constraint on R guarantees getStatus is available on it.
    /// </summary>
    void onResult(R result);
}
}
