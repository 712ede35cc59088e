#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// State of the video capture overlay.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// An unknown state.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// The overlay is shown and the user has not begun recording.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// The user is recording the game play.
        /// </summary>
        Started = 2,

        /// <summary>
        /// The user has stopped recording but has not told the game to save the video file.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// The user has dismissed the overlay.  A new overlay widget will be created
        /// if recording is set to resume.
        /// </summary>
        Dismissed = 4,
    }
}
#endif
