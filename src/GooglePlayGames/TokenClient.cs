using System;

namespace GooglePlayGames
{
    /// <summary>
    /// Meant for internal use only! Will not call the callbacks on the main
    /// thread.
    /// </summary>
    internal interface TokenClient
    {
        /// <summary>
        /// Gets the email of the signed in user. This will return null if the
        /// token has not yet been fetched.
        /// </summary>
        /// <returns>The email.</returns>
        string GetEmail();

        /// <summary>
        /// Gets the auth code of the signed in user. This will return null if the
        /// token has not yet been fetched.
        /// </summary>
        /// <returns>The auth code.</returns>
        string GetAuthCode();

        /// <summary>
        /// Gets the ID token.
        /// </summary>
        /// <returns>The token.</returns>
        string GetIdToken();

        /// <summary>
        /// Triggers the signout from the GMS SignInHelper library.  This will clear the local cache
        /// </summary>
        void Signout();

        /// <summary>
        /// Each Set flag selects something to request with the token. GetEmail and GetAuthCode
        /// return null until the token has been fetched.
        /// </summary>
        void SetRequestAuthCode(bool flag, bool forceRefresh);

        void SetRequestEmail(bool flag);

        void SetRequestIdToken(bool flag);

        /// <summary>
        /// The web client id and account name are request settings like the flags above. The doc
        /// comments place the fetch in FetchTokens.
        /// </summary>
        void SetWebClientId(string webClientId);

        void SetAccountName(string accountName);

        void AddOauthScopes(string[] scopes);

        void SetHidePopups(bool flag);

        /// <summary>
        /// Checks if the deferred login or fetch callbacks needs to be invoked.
        /// </summary>
        /// <returns><c>true</c>, if to run was needsed, <c>false</c> otherwise.</returns>
        bool NeedsToRun();

        /// <summary>
        /// Fetchs the tokens asynchronously.
        /// </summary>
        /// <param name="callback">Callback.</param>
        void FetchTokens(Action<int> callback);
    }
}
