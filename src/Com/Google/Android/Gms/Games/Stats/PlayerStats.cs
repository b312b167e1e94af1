using System.Xml.Serialization;

namespace Com.Google.Android.Gms.Games.Stats
{
	/** A set of aggregate stats for the current player. */
	public interface Stats
	{
		/**
		     * Retrieves a set of aggregate statistics about the current user's play data for the current
		     * game tied to the GoogleApiClient.
		     *
		     * @param forceReload {@code true} to retrieve data from the network; {@code false} to use the
		     *     local cache, if available.
		     * @return a {@link PendingResult} that can be used to fetch the statistics.
		     */
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats (Com.Google.Android.Gms.Common.Api.GoogleApiClient api, bool forceReload);
	}

	/** Interface describing a result of Stats.loadPlayerStats */
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		/** Returns the requested {@link PlayerStats} object if available; {@code null} otherwise. */
		PlayerStats getPlayerStats ();
	}

}
