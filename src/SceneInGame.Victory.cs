/*
 * Builds the victory results screen and then plays out the score tally that follows it.
 * ShowVictoryMainPanel creates a scaled results container with content that depends on the start
 * mode: crown conditions, a boss rush leaderboard pair, or a daily dungeon reward icon. It also
 * adds the total score, a gold tab, the darklet art, sparkles and a hidden OK button, then pops
 * the content area in and calls CheckHighScore once its entry animation finishes. The Show*
 * methods form a chain (base score, dark dot bonus, charger bonus, gold) that shares m_finalScore,
 * scoreTextGobs and finalScoretext. Each step either sets text at once when m_bSkipVictory is
 * true, or queues a counter through CounterTickerGUIText whose end callback starts the next step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class SceneInGame : SceneMenuHUD
{	
	#region Functions - Results Screens
	/// <summary>
	/// Called with the results widgets (resultsContentArea, resultsScreenBG, resultsGlow) already
	/// present; it fills them rather than creating them, and assigns guiPanelVictoryCrowns,
	/// shareButton, finalScoretext, scoreTextGobs and victoryConfirmButton for later steps.
	/// </summary>
	private void ShowVictoryMainPanel()
	{
		AudioManager.Instance.PlayOnce (117, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		resultsContentArea.GetComponent<GUILiteDynamicPanel>().SetText(SceneText.Localized.InGame_VictoryTitle.ToUpper());
		resultsScreenBG.SetActive(true);
		guiPanelBlackOverlay.SetActive(false);
		resultsGlow.SetActive(true);
		resultsContentArea.GetComponent<GUILiteDynamicPanel>().SetHeaderColour(false);
		
		// Heights are in scaled GUI units: the raw pixel height is divided by the scene's X scale,
		// and the two clearances are subtracted to get the space left for the background and for
		// the HUD.
		float screenHeight = Screen.height/SceneManager.Instance.XScale;
		float bgHeight = screenHeight - SceneSettings.InGame_Total_BG_Clearence;
		float hudHeight = screenHeight - SceneSettings.InGame_Total_HUD_Clearence;
		GameObject resultsContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Results", new Vector2(0,-85), 7, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		GameObject playerContainer = null;
		GameObject nextPlayerContainer = null;
		// prevIndex and currIndex stay at -1 outside boss rush; the leaderboard branch replaces
		// them with the ranks found from the leaderboard list, where -0.5 is handled as a special
		// case below.
		float prevIndex = -1f;
		float currIndex = -1f;
		int nextPlayerIndex = -1;

		// Unity's PlayerPrefs.GetString returns an empty string for a missing key, so this
		// first-play report runs only when the stored value is exactly "false", and it sets "true"
		// so it fires once.
		if (PlayerPrefs.GetString("Played").Equals("false"))
		{
			PlayerPrefs.SetString("Played", "true");
			AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.player_update, "played");
			Dictionary<string, object> playedParams = new Dictionary<string, object>();
			playedParams.Add("Played", 1);
			AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.player_update, playedParams);
		}
		
		//Stars (if there are any)
		if (LevelManager.Instance.StartMode == StartModeType.DRAW || LevelManager.Instance.StartMode == StartModeType.PROLOGUE)
		{
			// Vertical gap between crown rows; with a base of 100 the three rows sit at 100, 157.5
			// and 215.
			float starCondSpace = 57.5f;
			
			GameObject guiPanelStarObjBG = SceneManager.Instance.CreatePanel("GUI-Panel-StarObjBG", new Vector2(0, 260), "Textures/GUI/WorldMap/box_starcondition", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			resultsContainer.GetComponent<GUILite>().AddChild(guiPanelStarObjBG);

			GameObject guiTextStarObjHeader = SceneManager.Instance.CreateText("GUI-Text-StarObjHeader", SceneText.Localized.WorldMap_CrownConditions.ToUpper(), new Rect(0,102,515,50), SceneText.DefaultFont, 1, 42, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			guiPanelStarObjBG.GetComponent<GUILite>().AddChild(guiTextStarObjHeader);
			guiTextStarObjHeader.GetComponent<Text>().resizeTextForBestFit = true;
			
			guiPanelVictoryCrowns = new GameObject[3];
			
			for(int i = 0;i < 3; i++)
			{
				//Create each star
				string iconExt = savedCrowns[i]?"crown":"crown_empty";
				// savedCrowns[i] chooses between the filled and empty crown texture, so earned
				// crowns show filled and the rest show empty.
				guiPanelVictoryCrowns[i] 	= SceneManager.Instance.CreatePanel("GUI-Panel-StarIcon-" + i, new Vector2(-220, 100 + starCondSpace*i), "Textures/GUI/InGame/Results/" + iconExt, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false);
				guiPanelStarObjBG.GetComponent<GUILite>().AddChild(guiPanelVictoryCrowns[i]);
				guiPanelVictoryCrowns[i].transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				
				//Create the text for the star icon
				string display = string.Empty;
				// Index 0 to 2 maps to the three crown condition strings; the loop bound of 3
				// keeps every case covered.
				switch(i)
				{
					case 0: display = SceneText.Localized.WorldMap_CrownCondOne; break;
					case 1: display = SceneText.Localized.WorldMap_CrownCondTwo; break;
					case 2: display = SceneText.Localized.WorldMap_CrownCondThree; break;
				}
				GameObject guiText = SceneManager.Instance.CreateText("GUI-Text-StarCondition-" + i, display, new Rect(200,0,780,80), SceneText.DefaultFont, 1, 32, TextAnchor.MiddleLeft, GUIAnchorPoint.MIDDLE_LEFT, false);
				guiPanelVictoryCrowns[i].GetComponent<GUILite>().AddChild(guiText);
				guiText.GetComponent<Text>().resizeTextForBestFit = true;
				guiText.GetComponent<Text>().resizeTextMaxSize = 64;
			}
		}
		else if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
		{
			ulong prevHighScore = m_saveGame.BossRushHighScore;
			ulong currScore = m_finalScore;
			// The shown score is never lower than the stored boss rush best: with a best of 9000
			// and a run of 7000, 9000 is used.
			if (currScore < prevHighScore)
			{
				currScore = prevHighScore;
			}
			// The friends list is used only for a signed-in user with more than one entry;
			// otherwise the global leaderboard is used.
			bool isValidList = !UserDataManager.Instance.IsGuest() && FriendsList.Instance.mFriendList.Count > 1;
			// The friends list is copied into a new List so that removing the user below leaves
			// FriendsList.Instance.mFriendList unchanged; the global leaderboard is used as the
			// same list object.
			List<FriendsList.FriendUser> finalList = isValidList ? new List<FriendsList.FriendUser>(FriendsList.Instance.mFriendList) : FriendsList.Instance.mGlobalLeaderboard;
			if (isValidList)
			{
				for (int j = 0; j < finalList.Count; j++)
				{
					// Removes the first entry whose social ID matches the user's, ignoring case,
					// so the player is not ranked against their own stored score.
					if (finalList[j].mSocialID.Equals(UserDataManager.Instance.GetUserSocialID(), StringComparison.OrdinalIgnoreCase))
					{
						if (UnityEngine.Debug.isDebugBuild)
						{
							UnityEngine.Debug.Log("Removing user: "+finalList[j].ToString());
						}
						finalList.RemoveAt(j);
						break;
					}
				}
			}
			string name = UserDataManager.Instance.IsGuest() ? "Guest" : UserDataManager.Instance.GetDisplayName();
			FriendsList.FriendUser player = new FriendsList.FriendUser(name, UserDataManager.Instance.GetUserSocialID(), DarkletTeamManager.Instance.DarkletLeader.DarkletTypeID, DarkletTeamManager.Instance.DarkletLeader.Level, currScore);
			// Both ranks are computed against the same list with the player removed, so comparing
			// them shows whether this run moved the player up.
			prevIndex = FriendsList.FindRankByScore(prevHighScore, finalList);
			currIndex = FriendsList.FindRankByScore(currScore, finalList);
			// With currIndex 2.5 and prevIndex 3.5, nextPlayerIndex is (int)3.0 = 3; in the other
			// branch it would be (int)2.0 = 2. When currIndex is -0.5, this branch gives index 0.
			if (currIndex < prevIndex || currIndex == -0.5f)
			{
				//User has gotten a lower rank, find and show the user above the player
				nextPlayerIndex = (int)(currIndex+0.5f);
			}
			else //user still has the same rank, find and show the user below the player
			{
				nextPlayerIndex = (int)(currIndex-0.5f);
			}
			// With an empty list the player fills the neighbour slot; that container is then
			// hidden by the SetActive call further down.
			FriendsList.FriendUser nextPlayer = finalList.Count > 0 ? finalList[nextPlayerIndex] : player;
			// Sound 108 plays when the rank improved or when prevIndex is -0.5; every other case
			// plays 109.
			if (currIndex < prevIndex || prevIndex == -0.5f)
			{
				AudioManager.Instance.PlayOnce (108, SoundLibrary.GetSoundLayerString(SoundLayers.SFX));
				if (!UserDataManager.Instance.IsGuest() && currScore > prevHighScore)
				{
					// The share button is built only for signed-in users who beat their stored
					// best, and it starts hidden.
					shareButton = SceneManager.Instance.CreateButton("GUI-Button-BossRushShare", new Vector2(210, -490), "Textures/GUI/Gacha/Shop/tab_premium", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
					resultsContainer.GetComponent<GUILite>().AddChild(shareButton);
					GameObject shareTxt = SceneManager.Instance.CreateText("GUI-Text-Share", SceneText.Localized.General_Share.ToUpper(), Vector2.zero, SceneText.DefaultFont, 2, 32, GUIAnchorPoint.MIDDLE_MIDDLE, false);
					shareButton.GetComponent<GUILite>().AddChild(shareTxt);
					shareButton.SetActive(false);
				}
			}
			else
			{
				AudioManager.Instance.PlayOnce (109, SoundLibrary.GetSoundLayerString(SoundLayers.SFX));
			}
			//If the player is at the bottom, switch their container with the player above
			Vector2 playerPos = (prevIndex == -0.5f) ? new Vector2(80, -340) : new Vector2(80, -185);
			playerContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Leaderboard-Player", playerPos, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
			resultsContainer.GetComponent<GUILite>().AddChild(playerContainer);
			
			GameObject createPanelPlayerBG = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-Player", new Rect(0, 0, 425, 100), "Sprites/tab_purple", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			playerContainer.GetComponent<GUILite>().AddChild(createPanelPlayerBG);
			GameObject createOutlineName = SceneManager.Instance.CreateOutlinedText("GUI-Text-LeaderboardName-Player",  player.mName, new Rect(40, 7, 365, 45), SceneText.DefaultFont, 1, 36, TextAnchor.MiddleLeft, GUIAnchorPoint.TOP_LEFT);
			createPanelPlayerBG.GetComponent<GUILite>().AddChild(createOutlineName);
			createOutlineName.GetComponent<Text>().resizeTextForBestFit = true;
			GameObject createTextScore = SceneManager.Instance.CreateText("GUI-Text-LeaderboardScore-Player", currScore.ToString(),  new Vector2(50, 50), SceneText.DefaultFont, 1, 26, GUIAnchorPoint.TOP_LEFT);
			createPanelPlayerBG.GetComponent<GUILite>().AddChild(createTextScore);
			
			// Builds a darklet instance only to render the leader's profile portrait at the stored
			// leader level; Init runs before Level is set.
			DarkletInstance team = new DarkletInstance(player.mDarkletLeader);
			team.Init();
			team.Level = player.mDarkletLeaderLevel;
			GameObject createPanelProfile = team.GetProfile(true);
			createPanelProfile.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.MIDDLE_LEFT);
			createPanelProfile.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			createPanelPlayerBG.GetComponent<GUILite>().AddChild(createPanelProfile);
			createPanelProfile.GetComponent<RectTransform>().anchoredPosition = new Vector2(-40,0);
			
			// The shown rank is (int)(currIndex + 1.5), so a currIndex of 2.5 shows 4 and -0.5
			// shows 1.
			GameObject createPanelRanking = SceneManager.Instance.CreateOutlinedText("GUI-Text-Ranking", ((int)(currIndex+1.5f)).ToString(), new Vector2(-360, -2), SceneText.DefaultFont, 2, 46, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			createPanelPlayerBG.GetComponent<GUILite>().AddChild(createPanelRanking);
			
			Vector2 nextPlayerPos = (prevIndex == -0.5f) ? new Vector2(80, -185) : new Vector2(80, -340);
			nextPlayerContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Leaderboard-NextPlayer", nextPlayerPos, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
			resultsContainer.GetComponent<GUILite>().AddChild(nextPlayerContainer);
			nextPlayerContainer.SetActive(finalList.Count > 0);
			
			GameObject createNextPlayerBG = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-Player", new Rect(37.5f, 0, 350, 100), "Sprites/tab_grey", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			nextPlayerContainer.GetComponent<GUILite>().AddChild(createNextPlayerBG);
			GameObject createNextPlayerName = SceneManager.Instance.CreateOutlinedText("GUI-Text-LeaderboardName-Player",  nextPlayer.mName, new Rect(40, 7, 365, 45), SceneText.DefaultFont, 1, 36, TextAnchor.MiddleLeft, GUIAnchorPoint.TOP_LEFT);
			createNextPlayerBG.GetComponent<GUILite>().AddChild(createNextPlayerName);
			createNextPlayerName.GetComponent<Text>().resizeTextForBestFit = true;
			GameObject createNextPlayerText = SceneManager.Instance.CreateText("GUI-Text-LeaderboardScore-Player", nextPlayer.mBossRushScore.ToString(),  new Vector2(50, 50), SceneText.DefaultFont, 1, 26, GUIAnchorPoint.TOP_LEFT);
			createNextPlayerBG.GetComponent<GUILite>().AddChild(createNextPlayerText);
			
			DarkletInstance nextTeam = new DarkletInstance(nextPlayer.mDarkletLeader);
			nextTeam.Init();
			nextTeam.Level = nextPlayer.mDarkletLeaderLevel;
			GameObject createNextPanelProfile = nextTeam.GetProfile(true);
			createNextPanelProfile.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.MIDDLE_LEFT);
			createNextPanelProfile.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			createNextPlayerBG.GetComponent<GUILite>().AddChild(createNextPanelProfile);
			createNextPanelProfile.GetComponent<RectTransform>().anchoredPosition = new Vector2(-40,0);
			
			// If the neighbour is listed after the player, its rank goes up by one more to make
			// room for the player's own row. For example, currIndex 2.5 and nextPlayerIndex 3 give
			// rank 5 against the player's 4, while nextPlayerIndex 2 gives rank 3.
			int nextPlayerRank = nextPlayerIndex+1;
			if (nextPlayerIndex > currIndex)
			{
				++nextPlayerRank;
			}
			GameObject createNextPanelRanking = SceneManager.Instance.CreateOutlinedText("GUI-Text-NextRanking", nextPlayerRank.ToString(), new Vector2(-320, -2), SceneText.DefaultFont, 2, 46, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			createNextPlayerBG.GetComponent<GUILite>().AddChild(createNextPanelRanking);
			AchievementsManager.Instance.PostScoreGooglePlayLeaderboard((long)m_finalScore);
		}
		else if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON)
		{
			string icon = string.Empty;
			// Chooses the large loot image that matches the daily dungeon reward type.
			switch (LevelManager.Instance.DailyDungeonMode)
			{
				case DailyDungeonMode.CORE:
					icon = "Textures/GUI/Equipment/coreslootimage_big";
					break;
				case DailyDungeonMode.ORB:
					icon = "Textures/GUI/IAP/orblootimage_big";
					break;
				case DailyDungeonMode.XP:
					icon = "Textures/GUI/Gacha/Common/xpdarkletslootimage_big";
					break;
			}
			GameObject createRewardIcon = SceneManager.Instance.CreatePanel("GUI-Panel-RewardIcon", new Vector2(0,247.5f), icon, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			resultsContainer.GetComponent<GUILite>().AddChild(createRewardIcon);
			// A second copy of the same icon is added as a child and fades in with PingPong
			// wrapping, so it pulses over the still icon as a glow.
			GameObject createIconGlow = SceneManager.Instance.CreatePanel("GUI-Panel-RewardIconGlow", new Vector2(0,0), icon, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			createRewardIcon.GetComponent<GUILite>().AddChild(createIconGlow);
			createIconGlow.GetComponent<GUILite>().FadeIn(2);
			createIconGlow.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
			createRewardIcon.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
		}

		//Add Total Score Title
		GameObject guiTextScoreTitle = SceneManager.Instance.CreateText("GUI-Text-TotalScoreTitle", SceneText.Localized.InGame_ScoreTitle.ToUpper(), new Vector2(145,60), SceneText.DefaultFont, 1, 40, GUIAnchorPoint.MIDDLE_MIDDLE, TOTAL_SCORE_TITLE_COLOR);
		resultsContainer.GetComponent<GUILite>().AddChild(guiTextScoreTitle);

		//Add Final Score
		m_finalScore += (ulong)(m_darkDotsAlive*1000);
		m_finalScore += (ulong)(m_chargersCleared*1000);

		finalScoretext = SceneManager.Instance.CreateText("GUI-Text-TotalScore", m_finalScore.ToString(), new Rect(145,-15,350,100), SceneText.DefaultFont, 1, 75, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		finalScoretext.GetComponent<Text>().resizeTextForBestFit = true;
		finalScoretext.GetComponent<Text>().resizeTextMaxSize = 75;
		resultsContainer.GetComponent<GUILite>().AddChild(finalScoretext);

		//Add Darketeam reward
		GameObject rewardContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-SubScores", new Vector2(0,0), 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		resultsContainer.GetComponent<GUILite>().AddChild(rewardContainer);

		// A 3 by 2 grid of score text objects, indexed by row and then column, that the Show*
		// steps address as [row,0] and [row,1].
		scoreTextGobs = new GameObject[3,2];

		// This loop runs once and builds a single tab at row 0, with the gold amount text and the
		// first results icon.
		for (int i = 0; i < 1; i++)
		{
			GameObject bg = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + i, new Rect(145,-200,338,67), "Sprites/tab_grey", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			rewardContainer.GetComponent<GUILite>().AddChild(bg);
			
			// In boss rush the gold shown is scaled by the boss rush gold multiplier;
			// ShowGoldCollected applies the same scaling.
			float goldScore = m_gold;
			if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
			{
				goldScore *= BossRushManager.Instance.GoldMultiplier;
			}
			scoreTextGobs[i,0] = SceneManager.Instance.CreateOutlinedText("GUI-Text-Amount", goldScore.ToString(), new Vector2(25, 0), SceneText.DefaultFont, 1, 42, GUIAnchorPoint.MIDDLE_RIGHT, false);
			bg.GetComponent<GUILite>().AddChild(scoreTextGobs[i,0]);

			GameObject createIconBG = SceneManager.Instance.CreatePanel("GUI-Panel-IconBG-" + i, new Vector2(40, 0), "Textures/GUI/BossRush/consumable_bg", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
			bg.GetComponent<GUILite>().AddChild(createIconBG);
			createIconBG.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			
			GameObject createIconBorder = SceneManager.Instance.CreatePanel("GUI-Panel-IconBorder-" + i, Vector2.zero, "Textures/GUI/Gacha/Inventory/common", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			createIconBG.GetComponent<GUILite>().AddChild(createIconBorder);
			createIconBG.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			
			GameObject createIcon = SceneManager.Instance.CreatePanel("GUI-Panel-Icon-" + i, Vector2.zero, "Textures/GUI/InGame/Results/results_icon" + (i+1), 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			createIconBG.GetComponent<GUILite>().AddChild(createIcon);
		}

		// In boss rush, when the neighbour row index is below currIndex, the lose art is used and
		// later moved and left without glow; every other case uses the win art.
		string httpKeyWin = LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && nextPlayerIndex < currIndex ? "Textures/GUI/InGame/Results/dd_lose" : "Textures/GUI/InGame/Results/dd_win";
		// Outside boss rush the art starts off screen at -700, because the entry animation slides
		// it up from there.
		Vector3 posWin = LevelManager.Instance.StartMode == StartModeType.BOSSRUSH ? new Vector2(-165, -80) : new Vector2(-165, -700);
		GameObject darkletWin = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletWin", posWin, httpKeyWin, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		resultsContainer.GetComponent<GUILite>().AddChild(darkletWin);
		if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && nextPlayerIndex < currIndex)
		{
			darkletWin.GetComponent<RectTransform>().anchoredPosition = new Vector2(-185, -100);
			resultsGlow.SetActive(false);
		}
		GameObject resultsCloud = SceneManager.Instance.CreatePanel("GUI-Panel-Clouds", new Vector2(-135,-300), "Textures/GUI/InGame/Results/results_cloud", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		resultsContainer.GetComponent<GUILite>().AddChild(resultsCloud);
		
		//Create Confirm Button
		victoryConfirmButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-VictoryContinue", new Vector2(0, -325), SceneText.Localized.General_OK, 6, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		resultsContainer.GetComponent<GUILite>().AddChild(victoryConfirmButton);
		// The OK button is created hidden; nothing in this method shows it.
		victoryConfirmButton.SetActive(false);

		//Scaling Based on Screen Size
		resultsContainer.transform.localScale = resultsContainer.transform.localScale / (820/bgHeight);
		Vector3 panelSize = resultsContainer.transform.localScale;
		// The content area gets the container scale converted back to GUI units. Its height is
		// then set to hudHeight divided by that factor, so after scaling it still covers exactly
		// hudHeight.
		float scaleFactor = panelSize.x/SceneManager.Instance.XScale;
		resultsContentArea.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		resultsContentArea.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, hudHeight / scaleFactor);
		resultsContentArea.GetComponent<GUILite>().AddChild(resultsContainer);
		// Hide the boss rush leaderboard things for non boss rush runs
		if (LevelManager.Instance.StartMode != StartModeType.BOSSRUSH)
		{
			// Hidden here so that the non boss rush entry animation can show it when the pop-in
			// ends.
			darkletWin.SetActive(false);
		}

		//Playing the animation
		resultsContentArea.GetComponent<GUILite>().AddScaling(new Vector3(0,0,0), new Vector3(scaleFactor*1.2f,scaleFactor*1.2f,scaleFactor*1.2f), TIMER_FLICKER_INTERVAL_SUPER_FAST, Easing.TYPE.LERP);
		resultsContentArea.GetComponent<GUILite>().AddScaling(new Vector3(scaleFactor*1.2f,scaleFactor*1.2f,scaleFactor*1.2f), new Vector3(scaleFactor,scaleFactor,scaleFactor), 0.1f, Easing.TYPE.LERP);
		resultsContentArea.GetComponent<GUILite>().OnScaleEnd(()=>
		{
			// playerContainer and nextPlayerContainer are assigned only in the boss rush branch,
			// and this callback uses them only on that path.
			if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
			{
				// The player and neighbour rows trade their two positions, and CheckHighScore
				// waits for the row move and then the sparkle fade to finish.
				if (nextPlayerIndex > currIndex && prevIndex != -0.5f)
				{
					//Flying the player up two spots if they are on the leaderboard above their current spot
					playerContainer.GetComponent<GUILite>().AddAnimation(new Vector2(80, -340), 0.35f, Easing.TYPE.LERP);
					nextPlayerContainer.GetComponent<GUILite>().AddAnimation(new Vector2(80, -185), 0.35f, Easing.TYPE.LERP);
					GameObject sparkle = SceneManager.Instance.CreatePanel("GUI-Panel-Sparkles", new Vector2(-80, 0), "Textures/GUI/InGame/Results/sparkles_many", 10, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
					playerContainer.GetComponent<GUILite>().AddChild(sparkle);
					sparkle.SetActive(false);
					playerContainer.GetComponent<GUILite>().OnAnimationEnd(()=>
					{
						float sparkleTime = 0.75f;
						sparkle.SetActive(true);
						sparkle.GetComponent<GUILite>().AddScaling(new Vector3(0,0,0), new Vector3(3,3,3), sparkleTime);
						// The fade rate is 1/0.75, so the sparkle fades over the same 0.75 seconds
						// it takes to grow to three times its size.
						sparkle.GetComponent<GUILite>().FadeOut((1/sparkleTime), -1);
						sparkle.GetComponent<GUILite>().OnFadeEnd(()=>
						{
							CheckHighScore();
						});
					});
				}
				else
				{
					// With no row swap, the high score check follows the pop-in straight away.
					CheckHighScore();
				}
			}
			else
			{
				darkletWin.SetActive(true);
				// Two chained moves slide the darklet from -700 up to 0 and then settle it at -80,
				// giving an overshoot; CheckHighScore runs when both moves end.
				darkletWin.GetComponent<GUILite>().AddAnimation(new Vector2(-165, -700), new Vector2(-165, 0), 0.3f, Easing.TYPE.LERP);
				darkletWin.GetComponent<GUILite>().AddAnimation(new Vector2(-165, 0), new Vector2(-165, -80), 0.15f, Easing.TYPE.LERP);
				darkletWin.GetComponent<GUILite>().OnAnimationEnd(()=>
				{
					if (LevelManager.Instance.StartMode != StartModeType.BOSSRUSH)
					{
						CheckHighScore();
					}
				});
			}
		});
		// The glow grows from zero to 2.1 over the same interval as the content area's first
		// scaling step, so both appear together.
		resultsGlow.GetComponent<GUILite>().AddScaling(new Vector3(0,0,0), new Vector3(2.1f,2.1f,2.1f), TIMER_FLICKER_INTERVAL_SUPER_FAST, Easing.TYPE.LERP);

		for (int i = 0; i < SceneSettings.Victory_SparklePos.Length; i++) 
		{
			GameObject sparkle = SceneManager.Instance.CreatePanel("GUI-Panel-Victor-Sparkles-" + i, SceneSettings.Victory_SparklePos[i],  "Textures/GUI/Gacha/Shop/spark1", 7, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			resultsContainer.GetComponent<GUILite>().AddChild(sparkle);
			// Each sparkle gets a random size between 0.2 and 1.5 times its base scale, so the
			// sparkle layout varies between runs.
			sparkle.transform.localScale = sparkle.transform.localScale*UnityEngine.Random.Range(0.2f, 1.5f);
			// The first three sparkles pulse at once; the rest start fully transparent and begin
			// pulsing only after their rotation step ends, which staggers them.
			if (i < 3)
			{
				sparkle.GetComponent<GUILite>().FadeIn(0.5f);
				sparkle.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
			}
			else 
			{
				sparkle.GetComponent<GUILiteImage>().GUIImage.color = new Color(1,1,1,0);
				sparkle.GetComponent<GUILite>().AddRotation(0, 0, 2);
				sparkle.GetComponent<GUILite>().OnRotateEnd(()=>
				{
					sparkle.GetComponent<GUILite>().FadeIn(0.5f);
					sparkle.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
				});
			}
		}
	}

	/// <summary>
	/// Queues a counter by adding to three parallel lists at the same index, so entry n of each
	/// list belongs to one counter: the text to update, the value to count to, and the callback for
	/// when it ends.
	/// </summary>
	public void CounterTickerGUIText(GUILiteText guiTextObject, ulong tickToValue, OnNumberCounterEndDelegate OnCounterEnd)
	{
		m_counterTexts.Add(guiTextObject);
		m_counterValues.Add(tickToValue);
		m_counterOnEnd.Add(OnCounterEnd);
	}

	public void ShowBaseScore()
	{
		// In skip mode every step sets its final text at once and calls the next step directly, so
		// the whole chain runs in one call stack down to CheckHighScore.
		if (m_bSkipVictory)
		{
			finalScoretext.GetComponent<GUILiteText>().SetText(m_finalScore.ToString());
			ShowBonusDarkDotsLeft();
		}
		else
		{
			// Otherwise each step starts only from the end callback of the previous counter, so
			// the counters play one after another.
			CounterTickerGUIText(finalScoretext.GetComponent<GUILiteText>(), m_finalScore, ()=>
			                     {
				ShowBonusDarkDotsLeft();
			}
			                     );
		}
	}

	public void ShowBonusDarkDotsLeft()
	{
		// Shows the dark dot count as a multiplier label, for example "x3".
		scoreTextGobs[0,0].GetComponent<GUILiteText>().SetText("x" + m_darkDotsAlive);

		// The same 1000 per dark dot rule as in the results build is applied here to m_finalScore,
		// and the total counter ticks to the new value.
		int bonus = m_darkDotsAlive*1000;
		m_finalScore += (ulong)bonus;

		if (m_bSkipVictory)
		{
			scoreTextGobs[0,1].GetComponent<GUILiteText>().SetText(bonus.ToString());
			finalScoretext.GetComponent<GUILiteText>().SetText(m_finalScore.ToString());
			ShowBonusChargersCleared();
		}
		else
		{
			// Nested counters: the bonus counter runs first, and only when it ends does the total
			// counter tick to the updated m_finalScore.
			CounterTickerGUIText(scoreTextGobs[0,1].GetComponent<GUILiteText>(), (ulong)bonus, ()=>
			                     {
				CounterTickerGUIText(finalScoretext.GetComponent<GUILiteText>(), m_finalScore, ()=>
				                     {
					ShowBonusChargersCleared();
				}
				                     );
			}
			                     ); 
		}
	}

	public void ShowBonusChargersCleared()
	{
		scoreTextGobs[1,0].GetComponent<GUILiteText>().SetText("x" + m_chargersCleared);

		// 1000 per charger cleared; 4 chargers add 4000 here, and the same amount is shown in the
		// [1,1] text.
		m_finalScore += (ulong)(m_chargersCleared*1000); //Charger Bonus

		if (m_bSkipVictory)
		{
			scoreTextGobs[1,1].GetComponent<GUILiteText>().SetText((m_chargersCleared*1000).ToString());
			finalScoretext.GetComponent<GUILiteText>().SetText(m_finalScore.ToString());
			ShowGoldCollected();
		}
		else
		{
			// The same two-stage ordering as the dark dot step: the bonus counter runs, then the
			// total counter, then the gold step.
			CounterTickerGUIText(scoreTextGobs[1,1].GetComponent<GUILiteText>(), (ulong)(m_chargersCleared*1000), ()=>
			                     {
				CounterTickerGUIText(finalScoretext.GetComponent<GUILiteText>(), m_finalScore, ()=>
				                     {
					ShowGoldCollected();
				}
				                     );
			}
			                     );
		}
	}

	public void ShowGoldCollected()
	{
		// Gold is held as a float so the boss rush multiplier can scale it, then floored for
		// display: 125 gold with a 1.5 multiplier gives 187.5, shown as 187.
		float goldAmount = m_gold;
		if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
		{
			goldAmount *= BossRushManager.Instance.GoldMultiplier;
		}
		scoreTextGobs[2,0].GetComponent<GUILiteText>().SetText(Mathf.FloorToInt(goldAmount).ToString());
		// The last step of the tally chain; the high score check runs after the gold text is set,
		// with no counter in between.
		CheckHighScore();
	}
	#endregion
}
