namespace Com.Google.Android.Gms.Games.Stats
{
	/// <summary>
	/// Various stats about the current user of this application.
	/// </summary>
	public interface Stats
	{

		/// <summary>
		/// Retrieves the stats about the user using the app.
		/// </summary>
		/// <returns> The pending result for the asynchronous call. When it becomes available,
		/// your callbacks will be invoked with an object of type Stats.LoadPlayerStatsResult which will
		/// contain the requested data. This result in turn contains a PlayerStats object.
		/// </returns>
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}

	/// <summary>
	/// Extends Result, so one object carries both the status and the stats. A ResultCallback over
	/// this type receives both in a single call, and the status decides whether the stats can be
	/// used.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result
	{

		/// <summary>
		/// Gets the resulting PlayerStats object if the request succeeded. Before doing anything
		/// with this object, your callback code should check the status of this object by
		/// calling getStatus() to verify that the object is valid.
		/// </summary>
		/// <returns> The player stats.
		/// </returns>
		PlayerStats getPlayerStats();
	}

}
