// Stand-in for Firebase Auth (Firebase Unity SDK, Firebase.Auth): anonymous sign-in gives a uid made
// once and kept in PlayerPrefs; Google and Facebook sign-in find no account on this machine and fail.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public class FirebaseException : Exception
	{
		public FirebaseException(string message) : base(message)
		{
		}
	}
}

namespace Firebase.Auth
{
	public class FirebaseUser
	{
		public string UserId { get; private set; }

		internal FirebaseUser(string userId)
		{
			UserId = userId;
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
			string uid = PlayerPrefs.GetString(AnonymousUidKey, "");
			if (uid.Length == 0)
			{
				uid = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(AnonymousUidKey, uid);
			}
			CurrentUser = new FirebaseUser(uid);
			Debug.Log("[Firebase] signed in anonymously: " + uid);
			return Task.FromResult(CurrentUser);
		}

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			// No provider account on this machine: the task faults as it does when the user cancels.
			Debug.Log("[Firebase] sign-in with " + credential.Provider + ": no account on this machine");
			return Task.FromException<FirebaseUser>(new FirebaseException(
				"No " + credential.Provider + " account on this machine; sign-in cancelled."));
		}

		public void SignOut()
		{
			CurrentUser = null;
		}
	}
}
