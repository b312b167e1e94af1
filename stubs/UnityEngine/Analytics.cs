// Stand-ins for Unity Analytics and Unity Ads (UnityEngine.Analytics, UnityEngine.Advertisements):
// analytics writes a line for each event that it is sent, as a debug build's log would. Ads are a
// service that is not rebuilt: an ad is always ready, and a shown ad writes a line and is watched
// to the end; its answer comes on the next frame, as the plugin's does once the ad closes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0,
        NotInitialized = 1,
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Unity Analytics: " + customEventName
                + (eventData == null ? "" : string.Concat(eventData.Select(v => " " + v.Key + "=" + v.Value))));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Console.WriteLine("Unity Analytics: transaction " + productId + " " + amount + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2,
    }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get { return true; } }
        public static bool IsReady() { return true; }
        public static bool IsReady(string placementId) { return true; }

        /// <summary>The ad is shown and watched to the end; the result comes on the next frame.</summary>
        public static void Show(ShowOptions options)
        {
            Console.WriteLine("Unity Ads: rewarded video shown, finished");
            if (options != null && options.resultCallback != null)
                Engine.NextFrame(() => options.resultCallback(ShowResult.Finished));
        }
    }
}
