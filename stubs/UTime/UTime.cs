// Stand-in for the UTime plug-in (Assets.UTime), which asks a time server for the UTC time: the time
// here is the machine's clock.
using System;
using System.Net.NetworkInformation;

namespace Assets.UTime
{
	public static class UTime
	{
		public static void GetUtcTimeAsync(Action<bool, string, DateTime> callback)
		{
			callback(true, null, DateTime.UtcNow);
		}

		public static void HasConnection(Action<bool> callback)
		{
			callback(NetworkInterface.GetIsNetworkAvailable());
		}
	}
}
