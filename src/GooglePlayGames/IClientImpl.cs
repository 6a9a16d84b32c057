using System;

namespace GooglePlayGames
{
    /// <summary>
    /// Meant for internal use only! Will not call the callbacks on the main
    /// thread.
    /// </summary>
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration
            CreatePlatformConfiguration(
                GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        void SetGravityForPopups(IntPtr apiClient,
            GooglePlayGames.BasicApi.Gravity gravity);

        TokenClient CreateTokenClient(bool reset);

        /// <summary>
        /// The callback may run off the main thread, so marshal to it before touching Unity
        /// objects.
        /// </summary>
        void GetPlayerStats(IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes,
            GooglePlayGames.BasicApi.PlayerStats> callback);
    }
}
