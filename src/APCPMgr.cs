/*
 * Wraps the APCP agent singleton. Init creates and connects the client. The connect callback
 * records whether it succeeded, then requests caching of the more-games content and of all
 * interstitials. IsMoreGamesCached stays false until that success. ShowInterstitial shows only the
 * announcement interstitial and sets TimerMgr's time scale to 0 when the show call reports
 * success; the interstitial's callback sets it back to 1.
 */
using UnityEngine;

public class APCPMgr : Singleton<APCPMgr>
{	
	#region Variables
	private bool mIsInit = false;
	public bool RequiresAnnouncementInterstitial = false;
	#endregion
	
	public bool IsMoreGamesCached
	{
		get { return mIsInit && Evmevan.APCP.APCPAgent.Instance.isMoreGameReady(); }
	}
	
	public void Init()
	{
		Evmevan.APCP.APCPAgent.createInstanceIfNeeded();
		Evmevan.APCP.APCPAgent.Instance.setAutoCacheMoreGame(true);
		Evmevan.APCP.APCPAgent.Instance.initClient();
		Evmevan.APCP.APCPAgent.Instance.connect(OnInitCallback);
	}
	
	void OnInitCallback(bool _success)
	{
		mIsInit = _success;
		if (_success)
		{
			if (!Evmevan.APCP.APCPAgent.Instance.isMoreGameReady())
				Evmevan.APCP.APCPAgent.Instance.cacheMoreGame();
			Evmevan.APCP.APCPAgent.Instance.cacheAllInterstitials();
		}
	}
	
	public void ShowMoreGames()
	{
		Evmevan.APCP.APCPAgent.Instance.showMoreGame(OnMoreGameCallback);
	}
	
	void OnMoreGameCallback()
	{
	}
	
	public void ShowInterstitial(InterstitialLocations location)
	{
		// Cleared on every call, including calls for locations that show nothing.
		RequiresAnnouncementInterstitial = false;
		string id = "";
		switch (location)
		{
		case InterstitialLocations.NEWADDEDANNOUNCEMENT:
			id = "announcement";
			break;
		}
		
		if (location == InterstitialLocations.NEWADDEDANNOUNCEMENT)
		{
			if (Debug.isDebugBuild)
				Debug.Log("Displaying interstitial: " + id);
			// Pause TimerMgr ONLY when we're successful in showing the interstitial
			if (Evmevan.APCP.APCPAgent.Instance.showInterstitial(id, OnInterstitialCallback))
				Singleton<TimerMgr>.Instance.mTimeScale = 0f;
		}
	}
	
	void OnInterstitialCallback()
	{
		Singleton<TimerMgr>.Instance.mTimeScale = 1f;
	}
}
