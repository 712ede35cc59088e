// Stand-in for the Singular SDK (SingularSDK): events and the custom user id are logged, not sent.
using System.Text;
using UnityEngine;

public class SingularSDK : MonoBehaviour
{
	static string s_CustomUserId;

	public static void SetCustomUserId(string customUserId)
	{
		s_CustomUserId = customUserId;
		Debug.Log("[Singular] custom user id " + customUserId);
	}

	/// <summary>Logs the event with its arguments read as name/value pairs.</summary>
	public static void Event(string name, params object[] args)
	{
		StringBuilder line = new StringBuilder("[Singular] event ").Append(name);
		if (s_CustomUserId != null)
			line.Append(" (user ").Append(s_CustomUserId).Append(')');
		for (int i = 0; i + 1 < args.Length; i += 2)
			line.Append(i == 0 ? ": " : ", ").Append(args[i]).Append('=').Append(args[i + 1]);
		Debug.Log(line.ToString());
	}
}
