namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Start choice used when loading leaderboard scores.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Display top scores of this leaderboard.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Display the player's center score (plus nearby scores) of this leaderboard.
        /// </summary>
        PlayerCentered = 2
    }
}
