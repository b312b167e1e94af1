namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event visibility used in requesting data from Cloud Event Service.
    ///
    /// Please note hidden events will remain hidden while in the Debug phase of the
    /// published project.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Event that is hidden to users, but is available for use in programmatic ways.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Event that is visible to users.
        /// </summary>
        Revealed = 2
    }
}
