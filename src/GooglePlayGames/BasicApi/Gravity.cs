#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}

#endif
