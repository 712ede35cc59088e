#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source when loading data.  If a cache source is specified, there may or may not be
    /// the underlying data.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Use the cache else the network.
        /// </summary>
        ReadCacheOrNetwork = 0,
        /// <summary>
        /// Use the Network.
        /// </summary>
        ReadNetworkOnly = 1,
    }
}
#endif
