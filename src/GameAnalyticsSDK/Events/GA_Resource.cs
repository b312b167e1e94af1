namespace GameAnalyticsSDK.Events
{
    using GameAnalyticsSDK.Wrapper;

    public static class GA_Resource
    {
        /// <summary>
        /// Track resource event - sink, source and undefined
        /// </summary>
        /// <param name="flowType"> How the resource currencies needs to registers in the report - "undefined", "sink", "source" </param>
        /// <param name="currency"> The currency type that is released/gained. Reference to the source and sink for resource circulation </param>
        /// <param name="amount"> The changed amount of the in-game resource transaction </param>
        /// <param name="itemType"> Indicates the sort of items that are sold. I.e. different types of microtransactions - ie. Power-up, weapon, bonus lives, health, in-game currency </param>
        /// <param name="itemId"> Tracking of which ingame item is sent/sold - ie. PowerUp1, PowerUp2, Ammo1, Sword 1, Shotgun2, 5 lives, 2 health, 100 gems, 10000coins </param>
        public static void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            // Forwards all five arguments unchanged. Flow type, amount sign and item ids are not
            // checked here, so any rule about them is left to GA_Wrapper.
            GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
        }
    }
}
