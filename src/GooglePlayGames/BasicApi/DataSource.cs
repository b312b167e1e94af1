namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// The source from which to read when loading player and friend lists, game data, etc.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from the cache, if the cache contains the necessary information,
        /// otherwise, retrieve from the server and cache the results for later use.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Read from the server, always retrieving the most recent data, fails if we are not
        /// connected to the network. If successful, the results should be cached for later use.
        /// </summary>
        ReadNetworkOnly
    }

    /// <summary>
    /// A <see cref="System.Action{Invitation, Boolean}"/> that is called when we are notified
    /// of an invitation sent to the local player from another player.  The second argument
    /// indicates whether the invitation should be automatically accepted.  This happens when
    /// the player clicks on a notification in the Android notification area to accept the
    /// invitation.
    /// </summary>
    /// <param name="invitation">The invitation that has been received.</param>
    /// <param name="shouldAutoAccept">If true, the invitation should be automatically accepted,
    /// if false, the game should display the invitation in a custom user interface.</param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
