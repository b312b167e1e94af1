/*
 * Forwards game analytics to AppsFlyer and Unity Analytics through one instance created once per
 * process. Init starts the AppsFlyer SDK and registers its callbacks. The Event helpers turn an
 * AnalyticsSettings.Event into its AppsFlyer event name, wrap a single value in a parameter
 * dictionary and send it through RichEvent. CustomEvent sends to Unity Analytics instead, and
 * DailyCustomEvent limits each key to one send per day, using a server timestamp kept in
 * PlayerPrefs. SetUserID gives both services the same ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager
{

    /// <summary>
    /// Created when the class is first used; the private constructor allows no other instance.
    /// </summary>
    static AnalyticsManager m_instance = new AnalyticsManager();

    AnalyticsManager()
    {
        Awake();
    }

    ~AnalyticsManager()
    {
        OnDestroy();
    }

    public static AnalyticsManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
    }

    public void Init()
    {
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");

        // For detailed logging
        AppsFlyer.setIsDebug(false);
        AppsFlyer.trackAppLaunch();

        // Results arrive by name at a GameObject called AppsFlyerTrackerCallbacks, so these method
        // names must match methods on that object.
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");

        Debug.Log("AppsFlyerId = " + AppsFlyer.getAppsFlyerId());

    }

    public void EventBoolean(AnalyticsSettings.Event key, bool value)
    {
        Dictionary<string, string> temp = new Dictionary<string, string>();
        // bool.ToString gives "True" or "False", sent under af_success.
        temp.Add("af_success", value.ToString());
        RichEvent(AnalyticsSettings.Events(key), temp);
    }

    public void EventString(AnalyticsSettings.Event key, string value)
    {
        Dictionary<string, string> temp = new Dictionary<string, string>();
        temp.Add("af_content_id", value);
        RichEvent(AnalyticsSettings.Events(key), temp);
    }

    public void EventDictionary(AnalyticsSettings.Event key, Dictionary<string, string> values)
    {
        RichEvent(AnalyticsSettings.Events(key), values);
    }

    /// <summary>
    /// Used to track rich in app events
    /// </summary>
    /// <param name="key">Name of the event.</param>
    /// <param name="values">Event parameter keys and values.</param>
    public void RichEvent(string key, Dictionary<string, string> values)
    {

        // Only the event name is logged, not the parameter values.
        if (Debug.isDebugBuild)
        {
            Debug.Log("Analytics Rich Event Sim - KEY: " + key);
        }

        AppsFlyer.trackRichEvent(key, values);
    }

    public void SetIAPStoreParameters(string currency_code)
    {
        AppsFlyer.setCurrencyCode(currency_code);
    }

    public void SetUserID(string userID)
    {
        AppsFlyer.setCustomerUserID(userID);
        Analytics.SetUserId(userID);
    }

    public void CustomEvent(AnalyticsSettings.Event key, Dictionary<string, object> values)
    {
        // The enum's integer value is used as an index into UnityInAppEvents, so their orders must
        // match; a value past the end throws.
        Analytics.CustomEvent(AnalyticsSettings.UnityInAppEvents[(int)key], values);
    }

    public bool DailyCustomEvent(AnalyticsSettings.Event key, Dictionary<string, object> values)
    {
 
        // Each key has its own PlayerPrefs entry, named "DailyCustomEvent:" plus the enum member's
        // name.
        string timestamp = PlayerPrefs.GetString("DailyCustomEvent:" + key.ToString(), string.Empty);
        DateTime storedDate = DateTime.MinValue;

        if (timestamp.Equals(string.Empty))
        {
            CustomEvent(key, values);
            PlayerPrefs.SetString("DailyCustomEvent:" + key.ToString(), AWSAppDataManager.Instance.ServerTime().ToString());
            if(Debug.isDebugBuild) Debug.Log("DailyCustomEvent:" + key.ToString());
            return true;
        }
        else if (DateTime.TryParse(timestamp, out storedDate))
        {
            // Needs strictly more than 24 hours since the stored server time, so at exactly 24
            // hours nothing is sent.
            if ((AWSAppDataManager.Instance.ServerTime() - storedDate).TotalHours > 24)
            {
                CustomEvent(key, values);
                PlayerPrefs.SetString("DailyCustomEvent:" + key.ToString(), AWSAppDataManager.Instance.ServerTime().ToString());
                if (Debug.isDebugBuild) Debug.Log("DailyCustomEvent:" + key.ToString());
                return true;
            }
        }
        else
        {
            // A stamp that cannot be parsed is replaced with the current server time and nothing
            // is sent, so this key next fires more than 24 hours later.
            PlayerPrefs.SetString("DailyCustomEvent:" + key.ToString(), AWSAppDataManager.Instance.ServerTime().ToString());
        }

        // Also reached when 24 hours or less have passed since the last send.
        return false;
    }

    private void OnDestroy()
    {
    }

}
