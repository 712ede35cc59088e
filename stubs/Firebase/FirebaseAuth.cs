// Stand-in for Firebase Auth (Firebase Unity SDK, Firebase.Auth): anonymous sign-in and the sign-in with
// a Google or Facebook credential each give a uid of their own, made once and kept in PlayerPrefs.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
	public class UserMetadata
	{
		/// <summary>Milliseconds since 1970, UTC.</summary>
		public ulong CreationTimestamp { get; internal set; }
		public ulong LastSignInTimestamp { get; internal set; }
	}

	public class FirebaseUser
	{
		public string UserId { get; private set; }
		public UserMetadata Metadata { get; private set; }

		internal FirebaseUser(string userId, ulong created)
		{
			UserId = userId;
			Metadata = new UserMetadata { CreationTimestamp = created, LastSignInTimestamp = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
		}
	}

	public class Credential
	{
		internal readonly string Provider;

		internal Credential(string provider)
		{
			Provider = provider;
		}
	}

	public static class GoogleAuthProvider
	{
		public static Credential GetCredential(string idToken, string accessToken)
		{
			return new Credential("google.com");
		}
	}

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			return new Credential("facebook.com");
		}
	}

	public class FirebaseAuth
	{
		const string AnonymousUidKey = "FirebaseAuth.AnonymousUid";

		static FirebaseAuth s_DefaultInstance;

		public static FirebaseAuth DefaultInstance
		{
			get
			{
				if (s_DefaultInstance == null)
					s_DefaultInstance = new FirebaseAuth();
				return s_DefaultInstance;
			}
		}

		public FirebaseUser CurrentUser { get; private set; }

		public Task<FirebaseUser> SignInAnonymouslyAsync()
		{
			return Task.FromResult(SignIn(AnonymousUidKey, "anonymously"));
		}

		/// <summary>The user of the credential's provider on this machine: its own uid, kept as the anonymous one is.</summary>
		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			return Task.FromResult(SignIn("FirebaseAuth." + credential.Provider + ".Uid", "with " + credential.Provider));
		}

		/// <summary>The user whose uid is kept under the key, made at its first sign-in.</summary>
		FirebaseUser SignIn(string key, string how)
		{
			string uid = PlayerPrefs.GetString(key, "");
			if (uid.Length == 0)
			{
				uid = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(key, uid);
				PlayerPrefs.SetString(key + ".Created", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
			}
			ulong created;
			ulong.TryParse(PlayerPrefs.GetString(key + ".Created", "0"), out created);
			CurrentUser = new FirebaseUser(uid, created);
			Debug.Log("[Firebase] signed in " + how + ": " + uid);
			return CurrentUser;
		}

		public void SignOut()
		{
			CurrentUser = null;
		}
	}
}
