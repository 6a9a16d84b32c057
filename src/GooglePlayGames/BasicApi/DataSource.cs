namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source.  Use READ_CACHE_OR_NETWORK for the default behavior that
    /// will attempt to read from disk first, and if there a stale version present, will read
    /// from a network.  Use READ_NETWORK_ONLY to only attempt to read from network,
    /// and not disk (ie only when you are doing a refresh).
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Zero is the default for an unset DataSource field, so an uninitialized value means
        /// cache-or-network.
        /// </summary>
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly = 1
    }
}
