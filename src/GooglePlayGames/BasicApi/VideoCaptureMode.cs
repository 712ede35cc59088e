#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Technique to use when saving a video.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// An unknown mode was used.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Use Mediastore API.  This allows the user to edit the video in the Google Photos
        /// application, including clipping (trimming) the video to eliminate start / end pad time.
        /// Note this API is only available on Android and is best if it is acceptable to have the
        /// user edit the video before sharing.
        /// </summary>
        File = 0,

        /// <summary>
        /// Use the stream API.  This allows the game to provide FD for saving snapshot data. There
        /// is no editing that can be done with this method. Note this method works on iOS also and
        /// should be used if editing is unwanted.
        /// </summary>
        Stream = 1,

    }
}
#endif
