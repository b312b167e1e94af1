// Stand-in for the GameAnalytics SDK's native wrapper (GameAnalyticsSDK.Wrapper): it writes a line
// for each event that the game sends, as a debug build's log would; nothing is sent.
using System;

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
        private static void Print(string line)
        {
            // Nothing is validated here, so every call prints, whereas the SDK drops events whose
            // names or currencies fail its checks.
            Console.WriteLine("GameAnalytics: " + line);
        }

        public static void AddDesignEvent(string eventName) { Print("design " + eventName); }
        public static void AddDesignEvent(string eventName, float eventValue) { Print("design " + eventName + " " + eventValue); }

        public static void AddProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03)
        {
            Print("progression " + status + " " + progression01 + " " + progression02 + " " + progression03);
        }

        public static void AddProgressionEventWithScore(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            Print("progression " + status + " " + progression01 + " " + progression02 + " " + progression03 + " " + score);
        }

        public static void AddResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Print("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
        }
    }
}
