#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Suggested video quality levels. Implementations may return higher or lower quality levels,
    /// and the implementation will make the final determination as to what the video is captured at.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// An unknown quality level.  This may be the result of a capture of a video from a
        /// newer GMS version.  Newer games using this feature should test on older GMS versions.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Standard definition video.
        /// </summary>
        SD = 0,

        /// <summary>
        /// High definition video.
        /// </summary>
        HD = 1,

        /// <summary>
        /// Extra high definition video.
        /// </summary>
        XHD = 2,

        /// <summary>
        /// Full high definition video.
        /// </summary>
        FullHD = 3,

    }
}
#endif
