using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.Auth;
using Firebase.Analytics;

/// <summary>
/// Signs the account in to Firebase Auth with Google, Facebook or as a guest. While
/// SignIn runs, isRunningLogin is true; afterwards userID holds the Firebase user id, or is empty
/// when the sign-in failed. A successful method is saved as "LOGIN_TYPE" (GOOGLE, FACEBOOK, ANONYMOUS), which
/// the server select screen uses to sign in again at the next start; LogOut removes it.
/// </summary>
public class FireBaseManager : MonoSingleton<FireBaseManager>
{
    public enum E_LOGIN_TYPE
    {
        E_GOOGLE,
        E_FACEBOOK,
        E_ANONYMOUS
    }

    private bool _isRunningLogin = false;
    public bool isRunningLogin
    {
        get { return _isRunningLogin; }
    }

    private string _userID = string.Empty;
    public string userID
    {
        get { return _userID; }
    }

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void SignIn(E_LOGIN_TYPE loginType)
    {
        if (_isRunningLogin)
            return;

        _isRunningLogin = true;
        _userID = string.Empty;
        StartCoroutine(CoSignIn(loginType));
    }

    IEnumerator CoSignIn(E_LOGIN_TYPE loginType)
    {
        Credential credential = null;

        if (loginType == E_LOGIN_TYPE.E_GOOGLE)
            credential = GoogleAuthProvider.GetCredential(null, null);
        else if (loginType == E_LOGIN_TYPE.E_FACEBOOK)
            credential = FacebookAuthProvider.GetCredential(null);

        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        Task authTask = (credential != null) ? (Task)auth.SignInWithCredentialAsync(credential) : auth.SignInAnonymouslyAsync();
        while (authTask.IsCompleted == false)
            yield return null;

        if (authTask.IsFaulted || authTask.IsCanceled || auth.CurrentUser == null)
        {
            Debug.Log("[Login] Firebase sign-in failed: " + authTask.Exception);
        }
        else
        {
            FirebaseUser user = auth.CurrentUser;
            _userID = user.UserId;

            SelsaLia.AccountManager.instance.CreationTime = DateTimeOffset.FromUnixTimeMilliseconds((long)user.Metadata.CreationTimestamp).LocalDateTime;
            SelsaLia.AccountManager.instance.LastSignInTime = DateTimeOffset.FromUnixTimeMilliseconds((long)user.Metadata.LastSignInTimestamp).LocalDateTime;

            if (loginType == E_LOGIN_TYPE.E_GOOGLE)
                PlayerPrefs.SetString("LOGIN_TYPE", "GOOGLE");
            else if (loginType == E_LOGIN_TYPE.E_FACEBOOK)
                PlayerPrefs.SetString("LOGIN_TYPE", "FACEBOOK");
            else
                PlayerPrefs.SetString("LOGIN_TYPE", "ANONYMOUS");
            PlayerPrefs.Save();
        }

        _isRunningLogin = false;
    }

    public void LogOut()
    {
        FirebaseAuth.DefaultInstance.SignOut();
        PlayerPrefs.DeleteKey("LOGIN_TYPE");
        PlayerPrefs.Save();
        _userID = string.Empty;
    }

    /// <summary>Analytics event for entering a dungeon, e.g. "pvp".</summary>
    public static void FireBaseEventDungeonStart(string dungeonName)
    {
        FirebaseAnalytics.LogEvent("dungeon_start", "dungeon", dungeonName);
    }
}
