#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies which section of a leaderboard to display initially. This only affects which set of
    /// scores is initially shown to the user if he does not have a high score.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Open the leaderboard at the top scores.
        /// </summary>
        TopScores = 1,
        /// <summary>
        /// Open the leaderboard at a section based on the player's rank.
        /// </summary>
        PlayerCentered = 2,

    }
}

#endif
