// Stand-in for the Google Play Games plug-in's Android bindings (Com.Google.Android.Gms.*): the types
// that its interfaces in src/Com name; there is no Play Games service on this machine.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
