/*
 * Builds the defeat results screen for the in-game scene and resumes play when the player
 * continues. ShowDefeatPanel puts the score, banner, clouds and mode-dependent buttons under
 * defeatContainer, scales that container to the screen height and attaches it to
 * resultsContentArea. ContinueFromAd and ContinueGame decide whether a continue is free or paid
 * with premium currency, restore background music, destroy defeatContainer and resume the game
 * once a black overlay has faded. m_continueCount links the two sides: it picks the ad button or
 * the cost button when the panel is built, and it decides whether a continue is free.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
//TMP using DDDDatabase;

public partial class SceneInGame : SceneMenuHUD
{
	void ShowDefeatPanel ()
	{
		resultsScreenBG.SetActive (true);
		resultsContentArea.GetComponent<GUILiteDynamicPanel> ().SetHeaderColour (true); // We're showing the results screen so we should use header text.
		resultsContentArea.GetComponent<GUILiteDynamicPanel> ().SetText (SceneText.Localized.InGame_DefeatTitle);
        
		// Screen height is converted into unscaled units; for example, a height of 1080 with an
		// XScale of 1.5 gives 720, and the two clearances are then subtracted to get the
		// background and HUD target heights.
		float iTempHeight = Screen.height / (float)SceneManager.Instance.XScale; // Scale the visual scale vars according to screen dimensions.		
		float iTotalBGScale = iTempHeight - SceneSettings.InGame_Total_BG_Clearence;
		float iTotalHudScale = iTempHeight - SceneSettings.InGame_Total_HUD_Clearence;
        
		// Every defeat element is parented under this container, so ContinueGame can remove the
		// whole screen by destroying just this object.
		defeatContainer = SceneManager.Instance.CreatePanelContainer ("GUI-Container-Defeat", new Vector2 (0, -85), 7, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        
		GameObject totalScoreTitle = SceneManager.Instance.CreateText ("GUI-Text-TotalScoreTitle", SceneText.Localized.InGame_ScoreTitle.ToUpper (), new Vector2 (0, 395), SceneText.DefaultFont, 1, 40, GUIAnchorPoint.MIDDLE_MIDDLE, TOTAL_SCORE_TITLE_COLOR);
		defeatContainer.GetComponent<GUILite> ().AddChild (totalScoreTitle);

		GameObject totalScoreLabel = SceneManager.Instance.CreateText ("GUI-Text-TotalScore", m_finalScore.ToString (), new Rect (0, 330, 550, 100), SceneText.DefaultFont, 1, 75, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
		totalScoreLabel.GetComponent<Text> ().resizeTextForBestFit = true;
		totalScoreLabel.GetComponent<Text> ().resizeTextMaxSize = 75;
		defeatContainer.GetComponent<GUILite> ().AddChild (totalScoreLabel);


		// This first banner stays static and holds the announcement text; a second copy with the
		// same texture and position is made below to carry the fade.
		GameObject defeatBannerObject = SceneManager.Instance.CreatePanel ("GUI-Panel-Banner", new Vector2 (000, 240), "Textures/GUI/InGame/Results/gradient_lose", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (defeatBannerObject);
        
		GameObject bannerObject = SceneManager.Instance.CreatePanel ("GUI-Panel-Banner", new Vector2 (000, 240), @"Textures/GUI/InGame/Results/gradient_lose", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (bannerObject);
		// With FadeMode set to PingPong, the second banner keeps alternating its fade over the
		// static one rather than fading once.
		bannerObject.GetComponent<GUILite> ().FadeIn (2.0f, 1, false);
		bannerObject.GetComponent<GUILite> ().FadeMode = WrapMode.PingPong;
        
        
		announcementText = SceneManager.Instance.CreateText ("GUI-Text-Announcement", SceneText.Localized.InGame_Defeat.ToUpper (), Vector2.zero, SceneText.DefaultFont, 1, 46, GUIAnchorPoint.MIDDLE_MIDDLE, LOSE_COLOR);
		defeatBannerObject.GetComponent<GUILite> ().AddChild (announcementText);
        
		GameObject subScoreContainer = SceneManager.Instance.CreatePanelContainer ("GUI-Container-SubScores", new Vector2 (0, 0), 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (subScoreContainer);
        
		GameObject defeatDarklet = SceneManager.Instance.CreatePanel ("GUI-Panel-DarkletLose", new Vector2 (0, 0), @"Textures/GUI/InGame/Results/dd_lose", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (defeatDarklet);
        
		GameObject cloudOne = SceneManager.Instance.CreatePanel ("GUI-Panel-CloudsOne", new Vector2 (-300, 135), @"Textures/GUI/InGame/Results/results_cloud", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (cloudOne);
        
		GameObject cloudTwo = SceneManager.Instance.CreatePanel ("GUI-Panel-CloudsTwo", new Vector2 (365, 045), @"Textures/GUI/InGame/Results/results_cloud", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (cloudTwo);
		// A negative x scale mirrors the cloud, so one texture gives both left- and right-facing
		// clouds.
		cloudTwo.transform.localScale = new Vector3 (-1, 1, 1);
        
        
		GameObject cloudThree = SceneManager.Instance.CreatePanel ("GUI-Panel-CloudsThree", new Vector2 (+170, -275), @"Textures/GUI/InGame/Results/results_cloud", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (cloudThree);
        
		GameObject cloudFour = SceneManager.Instance.CreatePanel ("GUI-Panel-CloudsFour", new Vector2 (-170, -275), @"Textures/GUI/InGame/Results/results_cloud", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		defeatContainer.GetComponent<GUILite> ().AddChild (cloudFour);
		cloudFour.transform.localScale = new Vector3 (-1, 1, 1);
        
        
		// Only DRAW and BOSSRUSH get continue, retry and exit buttons, DAILY_DUNGEON gets exit
		// only, and any other mode gets no buttons from this method.
		if (LevelManager.Instance.StartMode == StartModeType.DRAW || LevelManager.Instance.StartMode == StartModeType.BOSSRUSH) {
			// The cost stays 0 in the tutorial and is 5 elsewhere, which matches the
			// SpendPremium(5, true) check in ContinueGame that the tutorial skips.
			int iContinueCost = 0;
			if (ManagerSettings.World_CurrentElement != WorldElements.Tutorial) {
				iContinueCost = 5;
				cashShop.SetHudVisibility (true);	// shows cash shop but don't need to update data
			}

			GameObject guiButtonContinue = null;
			// The first continue is offered through an ad; after one continue has been used, a
			// cost button showing iContinueCost is built instead.
			if (m_continueCount == 0) {
				guiButtonContinue = SceneManager.Instance.CreateDynamicButton ("GUI-Button-DefeatContinue", new Vector2 (+215, -305), string.Empty, 200, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
				defeatContainer.GetComponent<GUILite> ().AddChild (guiButtonContinue);

				// When IsKingBundleRedeemed is set, the button shows only a claim text with no
				// play icon and no watch-video label.
				if(m_saveGame.IsKingBundleRedeemed)
				{
					GameObject guiAdsText = SceneManager.Instance.CreateOutlinedText( "GUI-Text-AdsText", "Claim Ad-free Reward".ToUpper(), new Rect( 0, 0, 155, 55 ), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE );
					guiButtonContinue.GetComponent<GUILite>().AddChild( guiAdsText );
				}
				else
				{
					// show play icon
					GameObject guiAdsIcon = SceneManager.Instance.CreatePanel( "GUI-Panel-AdsIcon", new Vector2( +25, 0 ), @"Textures/GUI/Common/icon_playvid", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT );
					guiButtonContinue.GetComponent<GUILite>().AddChild( guiAdsIcon );
					guiAdsIcon.transform.localScale = new Vector3( 0.75f, 0.75f, 0.75f );
					
					// show reward title
					GameObject guiAdsText = SceneManager.Instance.CreateOutlinedText( "GUI-Text-AdsText", SceneText.Localized.General_WatchAVid.ToUpper(), new Rect( +30, 0, 90, 55 ), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_RIGHT );
					guiButtonContinue.GetComponent<GUILite>().AddChild( guiAdsText );
				}
                
				// show reward
				GameObject guiAdsReward = SceneManager.Instance.CreateOutlinedText( "GUI-Text-AdsReward", SceneText.Localized.InGame_OneFreeContinue.ToUpper(), new Vector2( 0, -30 ), SceneText.DefaultFont, 1, 22, GUIAnchorPoint.BOTTOM_MIDDLE );
				guiButtonContinue.GetComponent<GUILite>().AddChild( guiAdsReward );
                
				guiButtonContinue.GetComponent<GUILiteDynamicButton>().EnableButtonAnimation();
			} else {
				guiButtonContinue = SceneManager.Instance.CreateCostButton ("GUI-Button-DefeatContinue", new Vector2 (+215, -305), SceneText.Localized.InGame_ContinueText, @"Textures/GUI/MenuHUD/pureaether", iContinueCost, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
				defeatContainer.GetComponent<GUILite> ().AddChild (guiButtonContinue);
				guiButtonContinue.GetComponent<GUILiteCostButton> ().EnableButtonAnimation ();
			}
            
			// The exit, retry and continue buttons share one row at x = -205, 0 and +215.
			guiButtonMainMenu = SceneManager.Instance.CreateDynamicButton ("GUI-Button-DefeatExit", new Vector2 (-205, -305), SceneText.Localized.InGame_Exit, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			GameObject guiButtonRetry = SceneManager.Instance.CreateDynamicButton ("GUI-Button-DefeatRetry", new Vector2 (-0, -305), SceneText.Localized.InGame_Retry, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			
			defeatContainer.GetComponent<GUILite> ().AddChild (guiButtonContinue);
			defeatContainer.GetComponent<GUILite> ().AddChild (guiButtonMainMenu);
			defeatContainer.GetComponent<GUILite> ().AddChild (guiButtonRetry);
		} else if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON) {
			guiButtonMainMenu = SceneManager.Instance.CreateDynamicButton ("GUI-Button-DefeatExit", new Vector2 (0, -305), SceneText.Localized.InGame_Exit, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			defeatContainer.GetComponent<GUILite> ().AddChild (guiButtonMainMenu);
		}
        
		// Dividing by 820 / iTotalBGScale multiplies the scale by iTotalBGScale / 820; for
		// example, a target of 656 shrinks the container to 0.8 of its scale.
		defeatContainer.transform.localScale /= (820f / iTotalBGScale); // Get line footer to target height.
        
		// Removing XScale gives a scale for resultsContentArea, and its height is then divided by
		// that scale so that the result fills iTotalHudScale once scaled: with 0.8 and 700, the
		// size is set to 875, which renders as 700.
		float iRescaleFooterVal = defeatContainer.transform.localScale.x / SceneManager.Instance.XScale;
		resultsContentArea.transform.localScale = new Vector3 (iRescaleFooterVal, iRescaleFooterVal, iRescaleFooterVal);
        
		resultsContentArea.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, iTotalHudScale / iRescaleFooterVal);
		// The container is attached only after the sizing above, so it joins the content area at
		// its final scale.
		resultsContentArea.GetComponent<GUILite> ().AddChild (defeatContainer);
	}

	/// <summary>
	/// This is called with the ad result; when the ad was not watched it does nothing, and the
	/// defeat screen stays up.
	/// </summary>
	public void ContinueFromAd( bool isAdWatched)
	{
		// only continue when ad is watched	    
		if(isAdWatched)
		{
			ContinueGame();
		}            
	}
    
	private void ContinueGame()
	{
		// The continue goes ahead in the tutorial, or on the first continue outside POWERBOSS, or
		// else only if 5 premium currency can be spent; short-circuit evaluation means
		// SpendPremium is called only when neither free case applies, so a free continue charges
		// nothing.
		if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial || ((m_continueCount == 0 && LevelManager.Instance.StartMode != StartModeType.POWERBOSS) || m_saveGame.SpendPremium (5, true))) {
			cashShop.UpdateCurrency ();
			cashShop.SetHudVisibility (false);	// hide hud
			// The count is raised before the fade callback and the analytics, so both use the new
			// value, and the next defeat panel shows the cost button.
			m_continueCount++;

			// Boss music is chosen by whether an object tagged Boss exists: 12 on a Boss stage
			// type, 13 otherwise.
			if (GameObject.FindGameObjectWithTag ("Boss") != null) {
				if (ManagerSettings.World_CurrentStageType == StageTypes.Boss) {
					AudioManager.Instance.PlayLoop (12, SoundLibrary.GetSoundLayerString (SoundLayers.BGM));
				} else {
					AudioManager.Instance.PlayLoop (13, SoundLibrary.GetSoundLayerString (SoundLayers.BGM));
				}
			} else {
				// Each element maps to loop 3 to 11, and any element not listed, such as the
				// tutorial, keeps the default of 3.
				int AUD = 3;
				switch (ManagerSettings.World_CurrentElement) {
				case WorldElements.Wind:
					AUD = 3;
					break;
				case WorldElements.Earth:
					AUD = 4;
					break;
				case WorldElements.Fire:
					AUD = 5;
					break;
				case WorldElements.Ice:
					AUD = 6;
					break;
				case WorldElements.Lightning:
					AUD = 7;
					break;
				case WorldElements.Magma:
					AUD = 8;
					break;
				case WorldElements.Mud:
					AUD = 9;
					break;
				case WorldElements.Water:
					AUD = 10;
					break;
				case WorldElements.Dark:
					AUD = 11;
					break;
				}
				AudioManager.Instance.PlayLoop (AUD, SoundLibrary.GetSoundLayerString (SoundLayers.BGM));
			}
			resultsScreenBG.SetActive (false);
			// Destroying the container removes every defeat element built in ShowDefeatPanel,
			// including its buttons.
			GameObject.Destroy (defeatContainer);
			guiPanelBlackOverlay.SetActive (true);
			guiPanelBlackOverlay.GetComponent<GUILitePanel> ().FadeOut (1);
			// Gameplay resumes only when the overlay fade ends; the overlay is reset to white and
			// hidden first, so it is ready for its next use.
			guiPanelBlackOverlay.GetComponent<GUILite> ().OnFadeEnd (delegate () { 
				guiPanelBlackOverlay.GetComponent<Image> ().color = Color.white;
				guiPanelBlackOverlay.SetActive (false);
                
				// The flags are cleared first, and then the unpause, flock respawn and continue
				// messages are sent.
				m_bIsGameStarted = true;
				m_bIsPaused = false;
				new MessageGameGUI (GameGUIEvents.GAME_UNPAUSE);
				new MessageFlockRespawn ();
				new MessageGameContinue ();

				// reset boss timer and deducts 1 try if power boss
				if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS) {
					// In POWERBOSS the timer returns to 60 seconds and its red flicker state is
					// cleared; UpdateBossTimer refreshes the display, and one try is deducted and
					// saved.
					m_bossTimer = 60f;
					guiBossTimer.GetComponent<GUILiteText> ().SetColor (Color.white);
					m_isTimerRed = false;
					m_redFlickerInterval = 0;
					UpdateBossTimer ();
					m_saveGame.PowerBossTries--;
					m_saveGame.Save (true);	// save new data
				}
				// The camera's auto speed is set to 8 as play restarts.
				CameraManager.Instance.AutoSpeed = 8f;
			});
            
			// analytics
			Dictionary<string, string> uiDictionary = new Dictionary<string, string> {
				{ "af_content_type", "Continue: " + LevelManager.Instance.StartMode.ToString ()},
				{ "af_content_id", "Height: " + CameraManager.Instance.CameraPosition.y.ToString () + 
				  				   "Continues: " + m_continueCount.ToString () + 
								   "Level: " + LevelManager.Instance.CurrentLevel.ToString ()}
			};
			// The general event packs the mode into one string, and the height, continue count and
			// level into another.
			AnalyticsManager.Instance.EventDictionary (AnalyticsSettings.Event.general, uiDictionary);
            
			// The level_continue event sends the same facts as typed values, with the continue
			// count and height as numbers rather than text.
			Dictionary<string, object> eventDictionary = new Dictionary<string, object> {
				{ "Mode", LevelManager.Instance.StartMode.ToString() },
				{ "Level", "Level: " + LevelManager.Instance.CurrentLevel },
				{ "Continues", m_continueCount },
				{ "Height", CameraManager.Instance.CameraPosition.y }
			};
			AnalyticsManager.Instance.CustomEvent (AnalyticsSettings.Event.level_continue, eventDictionary);
		} else {
			// Without enough premium currency only a confirmation box appears: the defeat screen,
			// the music and m_continueCount are all left unchanged.
			new ConfirmationBox (SceneText.Localized.InGame_InsufficientAether, false, "Insufficient Aether");
		}
	}
}
