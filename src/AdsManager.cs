using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video ads: an ad may be offered when one is ready, and watching it to the end grants
/// the reward through the callback.
/// </summary>
public class AdsManager : Singleton<AdsManager>
{
    public bool IsReady
    {
        get { return Advertisement.IsReady(); }
    }

    /// <summary>
    /// Shows a rewarded ad; the callback learns whether it was watched to the end.
    /// </summary>
    public void ShowAd(Action<bool> onAdFinished)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result => onAdFinished(result == ShowResult.Finished);
        Advertisement.Show(options);
    }
}
