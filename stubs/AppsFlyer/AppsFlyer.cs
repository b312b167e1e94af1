// Stand-in for the AppsFlyer analytics plugin: it writes a line for each event that the game
// tracks, as a debug build's log would; nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
    private static string s_customerUserId = "";

    public static void init(string devKey) { }
    public static void setAppID(string appId) { }
    public static void setIsDebug(bool debug) { }
    public static void trackAppLaunch() { Console.WriteLine("AppsFlyer: launch"); }
    public static void createValidateInAppListener(string objectName, string success, string failure) { }
    public static void loadConversionData(string objectName, string success, string failure) { }
    public static string getAppsFlyerId() { return s_customerUserId; }
    public static void setCurrencyCode(string currencyCode) { }
    public static void setCustomerUserID(string id) { s_customerUserId = id; }

    public static void trackRichEvent(string eventName, Dictionary<string, string> values)
    {
        Console.WriteLine("AppsFlyer: " + eventName + string.Concat(values.Select(v => " " + v.Key + "=" + v.Value)));
    }
}
