namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Which collection of scores to use when loading leaderboard scores.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// Scores of all players.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Scores of the player's social circle only.
        /// </summary>
        Social = 2
    }
}
