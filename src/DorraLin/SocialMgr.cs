/*
 * Wraps Google Play Games sign-in and keeps the last outcome in PlayerPrefs, so a player who
 * signed out isn't prompted on the next launch. Init activates the platform with saved games
 * enabled, then signs in unless the stored flag is 0. The three delegates are one-shot: each is
 * set to null right after it fires, so callers assign them again before every attempt.
 */
namespace DorraLin
{
	using UnityEngine;
	using GooglePlayGames;
	using GooglePlayGames.BasicApi;

	public class SocialMgr : Singleton<SocialMgr>
	{
		/// <summary>
		/// Holds 1 after a successful sign-in and 0 after a failure or sign-out; absent on first
		/// run.
		/// </summary>
		private const string LoginStatusKey = "GPGS_Login";


		public delegate void SocialGameLoginDelegate();
		public SocialGameLoginDelegate OnLoginSuccessDelegate;
		public SocialGameLoginDelegate OnLoginFailureDelegate;
		public SocialGameLoginDelegate OnLoginCompleteDelegate;

		public bool IsLoggedIn
		{
			get { return PlayGamesPlatform.Instance.localUser.authenticated; }
		}

		// Use this for initialization
		public void Init()
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("Social Init");
			}

			GooglePlayGames.OurUtils.Logger.WarningLogEnabled = false;

			var config =
				new PlayGamesClientConfiguration.Builder()
				.EnableSavedGames()
				.Build();

			PlayGamesPlatform.DebugLogEnabled = false;
			PlayGamesPlatform.InitializeInstance(config);

			PlayGamesPlatform.Activate();
			// A missing key or a stored 1 starts an interactive sign-in. A stored 0 skips sign-in
			// and fires only the completion callback, not the failure one.
			if (!PlayerPrefs.HasKey(LoginStatusKey))
				SignIn(false);
			else if(PlayerPrefs.GetInt(LoginStatusKey) == 1)
				SignIn(false);
			else
			{
				if (OnLoginCompleteDelegate != null)
				{
					OnLoginCompleteDelegate();
					OnLoginCompleteDelegate = null;
				}
			}
		}

		/// <summary>
		/// When already authenticated, fires success and completion at once; otherwise the outcome
		/// arrives later in SignInCallback.
		/// </summary>
		public void SignIn(bool isSilent)
		{
			if (!IsLoggedIn)
			{
				if (Debug.isDebugBuild)
				{
					Debug.Log("Social Logging In");
				}
				PlayGamesPlatform.Instance.Authenticate(SignInCallback, isSilent);
			}
			else
			{
				if (OnLoginSuccessDelegate != null)
				{
					OnLoginSuccessDelegate();
					OnLoginSuccessDelegate = null;
				}
				if (OnLoginCompleteDelegate != null)
				{
					OnLoginCompleteDelegate();
					OnLoginCompleteDelegate = null;
				}
			}
		}

		public void SignOut()
		{
			if (IsLoggedIn)
			{
				PlayGamesPlatform.Instance.SignOut();
				// Storing 0 makes the next Init skip the automatic sign-in.
				PlayerPrefs.SetInt(LoginStatusKey, 0);
			}
		}

		/// <summary>
		/// Stores the flag before any callback runs. Success or failure fires first, and completion
		/// fires last on both paths.
		/// </summary>
		private void SignInCallback(bool success)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("Social Login Complete: " + success);
			}
			if (success)
			{
				Debug.Log("Google Play Games sign-in successfully");
				PlayerPrefs.SetInt(LoginStatusKey, 1);
			}
			else
			{
				Debug.Log("Google Play Games sign-in failed");
				PlayerPrefs.SetInt(LoginStatusKey, 0);
			}

			if (success && OnLoginSuccessDelegate != null)
			{
				OnLoginSuccessDelegate();
				OnLoginSuccessDelegate = null;
			}
			else if (!success && OnLoginFailureDelegate != null)
			{
				OnLoginFailureDelegate();
				OnLoginFailureDelegate = null;
			}

			if (OnLoginCompleteDelegate != null)
			{
				OnLoginCompleteDelegate();
				OnLoginCompleteDelegate = null;
			}
		}
	}
}
