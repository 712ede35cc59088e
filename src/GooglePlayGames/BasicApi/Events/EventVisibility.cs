#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR
namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event visibility.
    /// </summary>
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2,
    }
}
#endif
