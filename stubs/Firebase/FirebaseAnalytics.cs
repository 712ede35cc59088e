// Stand-in for Firebase Analytics (Firebase Unity SDK, Firebase.Analytics): events are logged, not sent.
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
			Debug.Log("[Firebase] event " + name + ": " + parameterName + "=" + parameterValue);
		}
	}
}
