namespace GooglePlayGames.BasicApi
{
    /// <summary>Data Source used when loading stuff.</summary>
    public enum DataSource
    {
        /// <summary>
        /// May return cached data and falls back to the network.
        /// </summary>
        ReadCacheOrNetwork,
        /// <summary>
        /// Always queries the network and skips the cache.
        /// </summary>
        ReadNetworkOnly
    }
}
