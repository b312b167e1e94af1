/// <summary>
/// Holder type for the daily element enum.
/// </summary>
public class NetworkData
{
	/// <summary>
	/// The service that the player signs in with; a guest has none.
	/// </summary>
	public enum SocialPlatform
	{
		Guest,
		Facebook
	}

	/// <summary>
	/// The order sets the integer values. Reordering changes any stored or transmitted value.
	/// </summary>
	public enum DailyElements
	{	
		AIR,
		ELECTRIC,
		FIRE,
		MAGMA,
		EARTH,
		MUD,
		WATER,
		ICE,
		AETHER,
		/// <summary>
		/// No daily dungeon of this kind today.
		/// </summary>
		NONE
	}
}
