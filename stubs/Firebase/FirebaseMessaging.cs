// Stand-in for Firebase Cloud Messaging (Firebase Unity SDK, Firebase.Messaging): no push service; the
// token-registration flag is kept across runs in PlayerPrefs, as the SDK keeps it.
using UnityEngine;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		const string TokenRegistrationKey = "FirebaseMessaging.TokenRegistrationOnInitEnabled";

		public static bool TokenRegistrationOnInitEnabled
		{
			get { return PlayerPrefs.GetInt(TokenRegistrationKey, 1) != 0; }
			set { PlayerPrefs.SetInt(TokenRegistrationKey, value ? 1 : 0); }
		}
	}
}
