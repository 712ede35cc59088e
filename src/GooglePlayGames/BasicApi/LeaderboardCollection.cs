#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Collection of a leaderboard.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// The public collection (all players).
        /// </summary>
        Public = 1,
        /// <summary>
        /// Social collection. This will only return the player, and that player's friends.
        /// </summary>
        Social = 2,
    }
}
#endif
