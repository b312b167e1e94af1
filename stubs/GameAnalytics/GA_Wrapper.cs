// Stand-in for the GameAnalytics SDK's native wrapper (GameAnalyticsSDK.Wrapper): it keeps the
// events that the game sends, as a device with no connection would queue them; nothing is sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start = 1,
        Complete = 2,
        Fail = 3,
    }

    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2,
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        /// <summary>Not the SDK's: the events kept, one line each.</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void AddDesignEvent(string eventName) { Sent.Add("design " + eventName); }
        public static void AddDesignEvent(string eventName, float eventValue) { Sent.Add("design " + eventName + " " + eventValue); }

        public static void AddProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03)
        {
            Sent.Add("progression " + status + " " + progression01 + " " + progression02 + " " + progression03);
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            Sent.Add("progression " + status + " " + progression01 + " " + progression02 + " " + progression03 + " " + score);
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Sent.Add("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }
    }
}
