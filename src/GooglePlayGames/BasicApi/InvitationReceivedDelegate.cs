#if (UNITY_ANDROID || UNITY_IPHONE || UNITY_IOS || UNITY_WP8 || UNITY_WINRT || (UNITY_OSX && GPG_TVOS_SUPPORT)) && !UNITY_EDITOR

using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Called when an invitation is received.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}

#endif
