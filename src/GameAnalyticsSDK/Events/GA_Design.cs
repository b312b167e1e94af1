namespace GameAnalyticsSDK.Events
{
    using GameAnalyticsSDK.Wrapper;

    /// <summary>
    /// Each overload forwards the event name to GA_Wrapper unchanged. No check is made here for the
    /// ':' rule.
    /// </summary>
    public static class GA_Design
    {
        /// <summary>
        /// Track design event with float value
        /// </summary>
        /// <param name="eventName"> A string identifying the event and indicating its relative location in the design taxonomy. Event IDs cannot contain the “:” symbol. </param>
        /// <param name="eventValue"> The value attached to the event. </param>
        public static void NewEvent(string eventName, float eventValue)
        {
            CreateNewEvent(eventName, eventValue);
        }

        /// <summary>
        /// Track design event without float value
        /// </summary>
        /// <param name="eventName"> A string identifying the event and indicating its relative location in the design taxonomy. Event IDs cannot contain the “:” symbol. </param>
        public static void NewEvent(string eventName)
        {
            CreateNewEvent(eventName, null);
        }

        /// <summary>
        /// A null eventValue selects the wrapper call without a value, so an event sent with 0
        /// stays distinct from one sent with no value.
        /// </summary>
        private static void CreateNewEvent(string eventName, float? eventValue)
        {
            if (eventValue.HasValue)
            {
                GA_Wrapper.AddDesignEvent(eventName, eventValue.Value);
            }
            else
            {
                GA_Wrapper.AddDesignEvent(eventName);
            }
        }
    }
}
