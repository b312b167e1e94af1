namespace GameAnalyticsSDK.Events
{
    using GameAnalyticsSDK.Wrapper;

    /// <summary>
    /// Each overload supplies one to three progression tiers, with or without a score. All of them
    /// funnel into CreateEvent, so routing to the wrapper is decided in one place.
    /// </summary>
    public static class GA_Progression
    {
        /// <summary>
        /// Track progression event with for player without score parameter 
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            CreateEvent(progressionStatus, progression01, null, null, null);
        }

        /// <summary>
        /// Track progression event with for player without score parameter 
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null);
        }

        /// <summary>
        /// Track progression event with for player without score parameter 
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null);
        }

        /// <summary>
        /// Track progression event with for player with score parameter 
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            CreateEvent(progressionStatus, progression01, null, null, score);
        }

        /// <summary>
        /// Track progression event with for player with score parameter 
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score);
        }

        /// <summary>
        /// Track progression event with for player with score parameter 
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score);
        }

        /// <summary>
        /// A null score selects the wrapper call without a score, so an explicit score of 0 is
        /// still sent as a score. Tiers left unused are passed as null, and they are always the
        /// later ones, so tiers fill from progression01 upward.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score)
        {
            if (score.HasValue)
            {
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value);
            }
            else
            {
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
            }
        }
    }
}
