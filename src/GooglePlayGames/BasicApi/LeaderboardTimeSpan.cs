#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Timespan of a leaderboard. This is used when loading scores.  If this timespan is different
    /// than the timespan a score was made in it will not appear in the list when calling either
    /// ShowLeaderboardUI with a LeaderboardTimeSpan.
    ///
    /// For most leaderboards callers should use AllTimeScores.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Scores during the last day (24 hours).
        /// </summary>
        Daily = 1,
        /// <summary>
        /// Scores during the last Week.
        /// </summary>
        Weekly = 2,
        /// <summary>
        /// All time scores.
        /// </summary>
        AllTime = 3
    }
}
#endif
