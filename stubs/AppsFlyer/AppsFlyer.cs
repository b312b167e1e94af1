// Stand-in for the AppsFlyer analytics plugin: it keeps the events that the game tracks; nothing
// is sent.
using System.Collections.Generic;

public static class AppsFlyer
{
    /// <summary>Not AppsFlyer's: the events kept, one line each.</summary>
    public static readonly List<string> Tracked = new List<string>();

    private static string s_customerUserId = "";

    public static void init(string devKey) { }
    public static void setAppID(string appId) { }
    public static void setIsDebug(bool debug) { }
    public static void trackAppLaunch() { Tracked.Add("launch"); }
    public static void createValidateInAppListener(string objectName, string success, string failure) { }
    public static void loadConversionData(string objectName, string success, string failure) { }
    public static string getAppsFlyerId() { return s_customerUserId; }
    public static void setCurrencyCode(string currencyCode) { }
    public static void setCustomerUserID(string id) { s_customerUserId = id; }

    public static void trackRichEvent(string eventName, Dictionary<string, string> values)
    {
        Tracked.Add(eventName);
    }
}
