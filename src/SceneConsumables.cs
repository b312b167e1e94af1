/*
 * Drives a pre-game menu scene with three panels: a leaderboard view, a consumables shop and a
 * boss-reward list. Start waits until asset bundles and the global leaderboard are ready, and
 * Update keeps calling it until it completes. Start then builds the shop prices, the boss-reward
 * grid and, through LoadLeaderBoard, a six-row global podium plus a friends list for signed-in
 * users. Friends rows carry send-energy buttons whose 24-hour cooldowns are kept in
 * m_friendsNextGiftTime, filled at build time and on each send, and counted down each frame in
 * Update. GUIButtonUpHandler switches between the panels, buys items, sends energy and starts the
 * run.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.Unity;

public class SceneConsumables : SceneMenuHUD
{
	private const int mTutorialItemSlot = 1;

	[Header("SceneConsumables Pointers")]
	private GameObject[] m_friendsLeaderboardButtons;
	/// <summary>
	/// Cooldown text for each friends row, a child of that row's button, using the same index and
	/// null where the button is null.
	/// </summary>
	private GameObject[] m_friendsLeaderboardCooldown;

	/// <summary>
	/// Maps a friends row index to the server time when energy can be sent again; it holds only
	/// rows still cooling down, and Update removes each one once its time passes.
	/// </summary>
	private Dictionary<int,DateTime> m_friendsNextGiftTime;

	[SerializeField]
	private GUILiteDynamicPanel[] m_panelList;
	[SerializeField]
	private GameObject[] m_buttonList;
	[SerializeField]
	private GUILiteText[] m_costList;

	[SerializeField]
	private GUILiteButton guiGlobalButton;
	[SerializeField]
	private GUILiteButton guiFriendsButton;

	[SerializeField]
	private GUILiteText m_leaderboardReset;

	[SerializeField]
	private GUILiteButton guiButtonAddFriend;

	[SerializeField]
	private GameObject m_consumablesContainer;
	[SerializeField]
	private GameObject m_leaderboardContainer;
	private GameObject m_bossRewardsContainer;

	private GameObject guiLeaderboardGlobalContainer;
	private GameObject guiLeaderboardFriendsContainer;

	/// <summary>
	/// Set true only once the friends list has been built for a non-guest; it gates Update's
	/// countdown loop, which reads the arrays and dictionary that exist only in that case.
	/// </summary>
	bool m_isLeaderBoardAvaliable = false;

	[SerializeField] GUILiteDynamicButton guiButtonLeaderboardStart;

	[SerializeField]
	private GUILiteCostButton m_guiButtonStart;
	/// <summary>
	/// Base gold price for each slot; a claimed VIP tier 1 takes 10% off with rounding, so 500
	/// becomes 450, both in the cost labels and in the purchase handler.
	/// </summary>
	private int[] m_purchaseCost = { 500, 500, 500, 500 };

	public SceneConsumables()
	{}

	public override void OnEnable()
	{
		base.OnEnable();
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void Start()
	{
		// An early return leaves m_IsInit false, so Update calls Start again on a later frame once
		// both conditions hold.
		if(!DDAssetBundleManager.Instance.HasLoaded || !FriendsList.Instance.IsGlobalLeaderboardReady)
			return;
		else
			m_saveGame = SaveGameManager.Instance.SaveGame;

		AudioManager.Instance.PlayLoop(1, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);

		base.Start();

		InitHUD(true, true);

		DialogueManager.Instance.Init();
		DialogueManager.Instance.LoadDialogue();
		DialogueManager.Instance.KillContainers();

		m_hasWorldDialogue = true;

		ConsumablesManager.Instance.Init();
        ConsumablesManager.Instance.RefreshInventory();

		m_isLeaderBoardAvaliable = false;

		gameObject.AddComponent<InventoryBackground>().Title = SceneText.Localized.Endless_Leaderboard;

		// Screen height in scaled units minus the fixed clearance; the containers below are scaled
		// against this value.
		float screenHeight = Screen.height/SceneManager.Instance.XScale;
		float totalHeight = screenHeight - SceneSettings.Gacha_Total_BG_Clearence;

		// Fills exactly four cost labels, so m_costList and m_purchaseCost need at least four
		// entries.
		for(int i=0;i<4;++i)
		{
			int cost = m_purchaseCost[i];
			if(m_saveGame.IsVipTierClaimed(1)) 
				cost = Mathf.RoundToInt(cost * 0.9f);

			m_costList[i].SetText(cost.ToString());
		}

		// The start cost shown here (1 or 10) matches the energyUsage that GUIButtonUpHandler
		// checks and charges for "GUI-Button-Start".
		if(m_saveGame.IsKingBundleRedeemed)
		{
			m_guiButtonStart.SetCost(1);
		}
		else
		{
			m_guiButtonStart.SetCost(10);
		}

		m_guiButtonStart.EnableButtonAnimation();

		// Dividing by 820/totalHeight multiplies the scale by totalHeight/820, so a totalHeight of
		// 615 shrinks the container to 0.75 of its scale.
		m_consumablesContainer.transform.localScale/= (820/totalHeight);

		// Vertical offset is the top and bottom clearance difference divided by -4, then
		// multiplied by XScale when applied; the boss-rewards and leaderboard containers reuse the
		// same formula.
		float offsetY = (SceneSettings.Gacha_Top_HUD_Clearence - SceneSettings.Gacha_Bottom_HUD_Clearence) / -4f;
		m_consumablesContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, offsetY * SceneManager.Instance.XScale);
		m_consumablesContainer.SetActive(false);

		// The boss-rewards panel is built entirely in code and hidden until
		// "GUI-Button-BossRewards" is pressed.
		m_bossRewardsContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-BossRewards", new Vector2(0, SceneSettings.Gacha_Content_Offset), 
			6, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		GameObject subtitle = SceneManager.Instance.CreateOutlinedText("GUI-Text-BossRewardsSubTitle", SceneText.Localized.Endless_BossTreasureSubtitle, new Rect(0, -305, 575, 100), SceneText.DefaultFont, 6, 32, TextAnchor.UpperCenter, GUIAnchorPoint.TOP_MIDDLE, false);
		m_bossRewardsContainer.GetComponent<GUILite>().AddChild(subtitle);

		GameObject icons = SceneManager.Instance.CreatePanelContainer("GUI-Container-BossRewardIcons", new Vector2(0, 380), 7, 
			GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		m_bossRewardsContainer.GetComponent<GUILite>().AddChild(icons);

		// Each entry is read as {resource type, quantity, boss number}; index 2 drives both the
		// claimed check and the "Nth Boss" label.
		List<int[]> bossRushRewards = ItemSettings.BossRushRewardsList;
		float spacingX = 155f, spacingY = 190f;
		int currCol = 0, currRow = 0;
		// Rewards fill rows of up to four, each row centred: x = -(155*(colCount-1)/2) + col*155.
		// With six rewards, row 0 lands at -232.5, -77.5, 77.5 and 232.5, and row 1 (colCount 2)
		// at -77.5 and 77.5, with y = 197.5 + row*190.
		int colCount = bossRushRewards.Count >= 4 ? 4 : bossRushRewards.Count;

		for(int i=0;i<bossRushRewards.Count;++i)
		{
			ResourceType resourceType = (ResourceType)bossRushRewards[i][0];
			int quantity = bossRushRewards[i][1];

			// The sort order 4+i rises with each panel.
			GameObject panel = SceneManager.Instance.CreateItemPanel("GUI-Panel-Reward-" + i, 
				new Vector2(-(spacingX * (colCount-1) / 2f) + currCol * spacingX, 197.5f + currRow * spacingY), resourceType, 4 + i, GUIAnchorPoint.TOP_MIDDLE, quantity, true, false, false);
			icons.GetComponent<GUILite>().AddChild(panel);

			// A claimed reward is tinted grey and gets a tick overlay drawn at twice its size.
			if(m_saveGame.IsBossRushRewardClaimed(bossRushRewards[i][2]))
			{
				panel.GetComponent<GUILiteImage>().SetColorOfSelfAndChildren(new UnityEngine.Color(0.5f, 0.5f, 0.5f), false);
				GameObject tick = SceneManager.Instance.CreatePanel("GUI-Panel-Claimed", new Vector2(0, 0), "Textures/GUI/Gacha/Common/tick", 5, 
					GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
				panel.GetComponent<GUILite>().AddChild(tick);
				tick.transform.localScale = new Vector3(2,2,2);
			}

			GameObject number = SceneManager.Instance.CreateOutlinedText("GUI-Text-BossNumber", 
				SceneText.ConvertToPositionString(bossRushRewards[i][2]) + SceneText.Localized.Punctuation_Space + SceneText.Localized.Endless_Boss, new Vector2(0,-12.5f), SceneText.DefaultFont, 
				1, 28, GUIAnchorPoint.BOTTOM_MIDDLE, false);
			panel.GetComponent<GUILite>().AddChild(number);
			number.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);

			currCol++;
			// The wrap is skipped after the last item, so currRow and colCount only advance when
			// another reward follows.
			if(currCol >= 4 && i != bossRushRewards.Count-1)
			{
				currCol = 0;
				currRow++;
				// Recomputes the row width from the rewards left; with six rewards, row 1 gets 6-4
				// = 2 columns.
				colCount = bossRushRewards.Count - currRow*4 >= 4 ? 4 : bossRushRewards.Count - currRow*4;
			}
		}

		// Hours are rounded up, so 2.1 hours shows as 3; only a rounded value of exactly 1 uses
		// the singular text.
		int hoursLeftToDailyReset = Mathf.CeilToInt((float)m_saveGame.GetTimeSpanToDailyReset().TotalHours);
		string resetMessage = hoursLeftToDailyReset == 1 ? SceneText.Localized.Endless_BossTreasureResetSingular : SceneText.Localized.Endless_BossTreasureResetPlural;
		GameObject resetCounter = SceneManager.Instance.CreateText("GUI-Text-ResetCounter", String.Format(resetMessage,hoursLeftToDailyReset.ToString()), new Vector2(-275,-430), 
			SceneText.DefaultFont, 1, 28, GUIAnchorPoint.MIDDLE_LEFT, false, false);
		m_bossRewardsContainer.GetComponent<GUILite>().AddChild(resetCounter);

		GameObject button = SceneManager.Instance.CreateDynamicButton("GUI-Button-BossRewardsConfirm", new Vector2(-285,-430), 
			SceneText.Localized.General_OK, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
		m_bossRewardsContainer.GetComponent<GUILite>().AddChild(button);

		m_bossRewardsContainer.transform.localScale/= (820/totalHeight);
		m_bossRewardsContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, offsetY * SceneManager.Instance.XScale);
		m_bossRewardsContainer.SetActive(false);

		LoadLeaderBoard();

		AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.screen_view, new Dictionary<String, object>(){
			{ "Screen", "consumables" }
		});

		// Set last so Update stops retrying Start only after every panel has been built.
		m_IsInit = true;
	}

	/// <summary>
	/// Builds the global podium and, for non-guests, the scrollable friends list inside
	/// m_leaderboardContainer, then scales and positions that container like the other panels.
	/// </summary>
	private void LoadLeaderBoard()
	{
		// Puts the tab buttons in the same state as the "GUI-Button-Global" case, because the
		// global list is the one shown first.
		guiFriendsButton.SetButtonAsActive(true);
		guiLeaderboardGlobalContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-GlobalLeaderboard", new Vector2(45, 240), 1,
		                                                                             GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		m_leaderboardContainer.GetComponent<GUILite>().AddChild(guiLeaderboardGlobalContainer);
		
		float offsetY = 15;
		FriendsList.FriendUser[] podium;
		int[] rankings;
		// GeneratePodium fills podium and rankings, and the loop reads indices 0 to 5 of both, so
		// it relies on at least six entries.
		FriendsList.Instance.GeneratePodium(FriendsList.Instance.mGlobalLeaderboard, out podium, out rankings);
		// Rows are stacked 110 units apart starting at 15: 15, 125, 235 and so on up to 565.
		for (int i = 0; i < 6; ++i) {
			GameObject container = SceneManager.Instance.CreatePanelContainer("GUI-Container-Leaderboard-" + i, new Vector2(0, offsetY), 
			                                                                  1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false);
			guiLeaderboardGlobalContainer.GetComponent<GUILite>().AddChild(container);
			
			string texturePath = "tab_grey";
			// The player's own row gets the purple tab; social IDs are compared without regard to
			// case.
			if(podium[i].mSocialID.Equals(UserDataManager.Instance.GetUserSocialID(), StringComparison.InvariantCultureIgnoreCase)) {
				texturePath = "tab_purple";
			}
			GameObject panel = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + i, 
			                                                                  new Rect(0, -33, 338, 67), "Sprites/" + texturePath, 1, 
			                                                                  GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			container.GetComponent<GUILite>().AddChild(panel);
			// Only the top row gets the number-one border, drawn at sort order 0 inside the tab.
			if(i == 0) {
				GameObject gold = SceneManager.Instance.CreatePanel("GUI-Panel-LeaderBorder", new Vector2(0, 0), 
				                                                    "Textures/GUI/BossRush/leaderboard_no1", 0, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
				panel.GetComponent<GUILite>().AddChild(gold);
			}
			
			GameObject text = SceneManager.Instance.CreateOutlinedText("GUI-Text-LeaderboardName-" + i, podium[i].mName, new Rect(70, 7, 252, 32), 
			                                                           SceneText.DefaultFont, 1, 25, TextAnchor.MiddleLeft, GUIAnchorPoint.TOP_LEFT, false);
			panel.GetComponent<GUILite>().AddChild(text);
			text.GetComponent<Text>().resizeTextForBestFit = true;
			
			GameObject score = SceneManager.Instance.CreateText("GUI-Text-LeaderboardScore-" + i, podium[i].mBossRushScore.ToString(), new Vector2(72.5f, 36.5f), 
			                                                    SceneText.DefaultFont, 1, 18, GUIAnchorPoint.TOP_LEFT, false, false);
			panel.GetComponent<GUILite>().AddChild(score);
			
			DarkletInstance leader = new DarkletInstance(podium[i].mDarkletLeader);
			leader.Init();
			leader.Level = podium[i].mDarkletLeaderLevel;
			GameObject profile = leader.GetProfile(true);
			profile.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.MIDDLE_LEFT);
			profile.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0.5f);
			panel.GetComponent<GUILite>().AddChild(profile);
			profile.GetComponent<RectTransform>().anchoredPosition = new Vector2(15f,0f);
			profile.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

			// Only rows 0 to 2 get a gold, silver or bronze medal; the other rows leave
			// medalTexture empty and skip the panel.
			string medalTexture = String.Empty;
			switch(i)
			{
			case 0: medalTexture = "Textures/GUI/BossRush/medal_gold"; break;
			case 1: medalTexture = "Textures/GUI/BossRush/medal_silver"; break;
			case 2: medalTexture = "Textures/GUI/BossRush/medal_bronze"; break;
			}

			if(medalTexture != String.Empty)
			{
				GameObject medal = SceneManager.Instance.CreatePanel("GUI-Panel-Medal", new Vector2(-120f,0), 
					medalTexture, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false, false);
				panel.GetComponent<GUILite>().AddChild(medal);
			}
			
			// Medal rows lift the rank number slightly higher (-7.5 instead of -2).
			float rankingY = i < 3 ? -7.5f : -2;
			// The global rank comes from the rankings array rather than the row position, unlike
			// the friends list below.
			GameObject ranking = SceneManager.Instance.CreateOutlinedText("GUI-Text-Ranking", rankings[i].ToString(), new Vector2(-241, rankingY), 
			                                                              SceneText.DefaultFont, 2, 32, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			panel.GetComponent<GUILite>().AddChild(ranking);
			
			offsetY += 110;
		}

		GameObject divider = SceneManager.Instance.CreatePanel("GUI-Panel-Divider", new Vector2(-45, -323), "Textures/GUI/Common/divider", 1,
		                                                       GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		guiLeaderboardGlobalContainer.GetComponent<GUILite>().AddChild(divider);
		
		// Guests get no friends list: the Friends tab is disabled and m_isLeaderBoardAvaliable
		// stays false, so Update skips the gift countdown.
		if(!UserDataManager.Instance.IsGuest()) {
			List<FriendsList.FriendUser> friendList = FriendsList.Instance.mFriendList;
			
			guiLeaderboardFriendsContainer = SceneManager.Instance.CreateScrollRect("GUI-Container-FriendsLeaderboard", new Rect(-5, -240, 600, 647.5f),
			                                                                             1, GUIScrollAxis.VERTICAL_ONLY, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
			m_leaderboardContainer.GetComponent<GUILite>().AddChild(guiLeaderboardFriendsContainer);
			
			// Both arrays are sized to the friend count, so row index i is shared by the buttons,
			// the cooldown texts, the dictionary keys and the send handler's lookup into
			// mFriendList.
			m_friendsLeaderboardButtons = new GameObject[friendList.Count];
			m_friendsLeaderboardCooldown = new GameObject[friendList.Count];
			m_friendsNextGiftTime = new Dictionary<int, DateTime>();

			offsetY = 15;
			for(int i=0; i < friendList.Count; ++i) {
				GameObject container = SceneManager.Instance.CreatePanelContainer("GUI-Container-Leaderboard-" + i, new Vector2(0, offsetY), 
				                                                                  1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false);
				guiLeaderboardFriendsContainer.GetComponent<GUILiteScrollRect>().AddChild(container);
				
				string texturePath = "tab_grey";
				if(friendList[i].mSocialID.Equals(UserDataManager.Instance.GetUserSocialID(), StringComparison.InvariantCultureIgnoreCase)) {
					texturePath = "tab_purple";
				}
				GameObject panel = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + i, 
				                                                                  new Rect(0, -33, 338, 67), "Sprites/" + texturePath, 1,
				                                                                  GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
				container.GetComponent<GUILite>().AddChild(panel);
				if(i == 0) {
					GameObject gold = SceneManager.Instance.CreatePanel("GUI-Panel-Tab-" + i, new Vector2(0, 0), 
					                                                    "Textures/GUI/BossRush/leaderboard_no1", 0, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
					panel.GetComponent<GUILite>().AddChild(gold);
				}
				
				GameObject text = SceneManager.Instance.CreateOutlinedText("GUI-Text-LeaderboardName-" + i, friendList[i].mName, new Rect(70, 7, 252, 32),
				                                                           SceneText.DefaultFont, 1, 25, TextAnchor.MiddleLeft, GUIAnchorPoint.TOP_LEFT, false);
				panel.GetComponent<GUILite>().AddChild(text);
				text.GetComponent<Text>().resizeTextForBestFit = true;
				
				GameObject score = SceneManager.Instance.CreateText("GUI-Text-LeaderboardScore-" + i, friendList[i].mBossRushScore.ToString(), new Vector2(72.5f, 36.5f),
				                                                    SceneText.DefaultFont, 1, 18, GUIAnchorPoint.TOP_LEFT, false, false);
				panel.GetComponent<GUILite>().AddChild(score);
				
				// No send button is created on the player's own row.
				if(!friendList[i].mSocialID.Equals(UserDataManager.Instance.GetUserSocialID(), System.StringComparison.InvariantCultureIgnoreCase)) {
					m_friendsLeaderboardButtons[i] = SceneManager.Instance.CreateButton("GUI-Button-FriendsSendEnergy-" + i, 
					                                                                    new Vector2(-115, 0), 
					                                                                    "Textures/GUI/BossRush/button_energy",
					                                                                    "Textures/GUI/BossRush/button_energy_sent",
					                                                                    1, GUIStretchType.SQUARE_RATIO, 
					                                                                    GUIAnchorPoint.MIDDLE_RIGHT);
					panel.GetComponent<GUILite>().AddChild(m_friendsLeaderboardButtons[i]);
					
					// The cooldown text starts hidden and is registered as the button's text
					// object.
					m_friendsLeaderboardCooldown[i] = SceneManager.Instance.CreateOutlinedText("GUI-Button-EnergyCooldown-" + i, "00:00", 
					                                                                           new Vector2(0, -5), SceneText.DefaultFont, 1,
					                                                                           18, GUIAnchorPoint.BOTTOM_MIDDLE, false);
					m_friendsLeaderboardButtons[i].GetComponent<GUILite>().AddChild(m_friendsLeaderboardCooldown[i]);
					m_friendsLeaderboardButtons[i].GetComponent<GUILiteButton>().SetButtonTextGob(m_friendsLeaderboardCooldown[i]);
					m_friendsLeaderboardCooldown[i].SetActive(false);
					
					// Friends whose stored gift stamp equals the string form of a default DateTime
					// skip the cooldown check; a stamp that fails to parse is also skipped.
					if(UserDataManager.Instance.GetGiftTimeStamp(friendList[i].mSocialID) != new DateTime().ToString())
					{
						DateTime time;
						string timeStamp = UserDataManager.Instance.GetGiftTimeStamp(friendList[i].mSocialID);
						if(DateTime.TryParse(timeStamp, out time))
						{
							// The cooldown is 24 hours from the stored stamp, measured against
							// server time. A stamp of 10:00 with server time 20:30 shows 13:30:00
							// and keeps the button disabled.
							DateTime nextSendTime = time.AddHours(24);
							if(AWSAppDataManager.Instance.ServerTime() < nextSendTime)
							{
								m_friendsLeaderboardButtons[i].GetComponent<GUILiteButton>().Disable(false);
								TimeSpan timeLeft = nextSendTime - AWSAppDataManager.Instance.ServerTime();
								
								// Each part is zero-padded to two digits (5 becomes "05");
								// TimeSpan.Hours leaves out whole days, which is fine because the
								// remaining time is under 24 hours.
								int hour = timeLeft.Hours;
								string hours = hour.ToString();
								if(hour < 10)
									hours = "0"+hours;
								
								int minute = timeLeft.Minutes;
								string minutes = minute.ToString();
								if(minute < 10)
									minutes = "0"+minutes;
								
								int second = timeLeft.Seconds;
								string seconds = second.ToString();
								if(second < 10)
									seconds = "0"+seconds;
								
								string coundown = hours+SceneText.Localized.Punctuation_Colon+minutes+SceneText.Localized.Punctuation_Colon+seconds;
								m_friendsLeaderboardCooldown[i].GetComponent<GUILiteText>().SetText(coundown);
								m_friendsLeaderboardCooldown[i].SetActive(true);
								
								// Registers the row so Update keeps the countdown running and
								// re-enables the button at expiry; each i is added at most once in
								// this loop.
								m_friendsNextGiftTime.Add(i, nextSendTime);
							}
						}
					}
				}
				
				DarkletInstance leader = new DarkletInstance(friendList[i].mDarkletLeader);
				leader.Init();
				leader.Level = friendList[i].mDarkletLeaderLevel;
				GameObject profile = leader.GetProfile(true);
				profile.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.MIDDLE_LEFT);
				profile.GetComponent<RectTransform>().pivot = new Vector2(0.5f,0.5f);
				panel.GetComponent<GUILite>().AddChild(profile);
				profile.GetComponent<RectTransform>().anchoredPosition = new Vector2(15f,0f);
				profile.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				
				string medalTexture = String.Empty;
				switch(i)
				{
				case 0: medalTexture = "Textures/GUI/BossRush/medal_gold"; break;
				case 1: medalTexture = "Textures/GUI/BossRush/medal_silver"; break;
				case 2: medalTexture = "Textures/GUI/BossRush/medal_bronze"; break;
				}
				
				if(medalTexture != String.Empty)
				{
					GameObject medal = SceneManager.Instance.CreatePanel("GUI-Panel-Medal", new Vector2(-120f,0), 
					                                                     medalTexture, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false, false);
					panel.GetComponent<GUILite>().AddChild(medal);
				}
				
				float rankingY = i < 3 ? -7.5f : -2;
				// The friends rank is the list position plus one, so it depends on mFriendList
				// already being in score order.
				GameObject ranking = SceneManager.Instance.CreateOutlinedText("GUI-Text-Ranking", (i + 1).ToString(), new Vector2(-241, rankingY), 
				                                                              SceneText.DefaultFont, 2, 32, GUIAnchorPoint.MIDDLE_MIDDLE, false);
				panel.GetComponent<GUILite>().AddChild(ranking);
				
				offsetY += 110;
			}
			
			// The friends list starts hidden, matching the tab state set at the top of this
			// method.
			guiLeaderboardFriendsContainer.SetActive(false);

			// The scroll height is adjusted only after every row has been added.
			guiLeaderboardFriendsContainer.GetComponent<GUILiteScrollRect>().AdjustScrollViewHeight(60f);


			m_isLeaderBoardAvaliable = true;
		}
		else
		{
			guiFriendsButton.Disable(false);
		}

		guiButtonLeaderboardStart.GetComponent<GUILiteDynamicButton>().EnableButtonAnimation();

		// Guests also have the invite button disabled.
		if(UserDataManager.Instance.IsGuest()) {
			guiButtonAddFriend.GetComponent<GUILiteButton>().Disable(true);
		}

		// Scales and positions the leaderboard container with the same totalHeight/820 factor and
		// offset formula as in Start.
		float screenHeight = Screen.height/SceneManager.Instance.XScale;
		float totalHeight = screenHeight - SceneSettings.Gacha_Total_BG_Clearence;
		
		m_leaderboardContainer.transform.localScale/= (820/totalHeight);
		
		float offsetY1 = (SceneSettings.Gacha_Top_HUD_Clearence - SceneSettings.Gacha_Bottom_HUD_Clearence) / -4f;
		m_leaderboardContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, offsetY1 * SceneManager.Instance.XScale);
	}

	public override void Update()
	{
		base.Update();
		// Messenger.Update is advanced by the frame time on every frame.
		Messenger.Update(Time.deltaTime);

		// Retries initialisation each frame until assets and the global leaderboard are ready.
		if(!m_IsInit && DDAssetBundleManager.Instance.HasLoaded && FriendsList.Instance.IsGlobalLeaderboardReady) 
			Start();

		if(m_leaderboardReset != null)
		{
			// More than one day left shows whole days rounded up (1.2 days shows 2); otherwise it
			// shows a zero-padded hh:mm:ss countdown.
			TimeSpan time = Settings.GetTimeToNextReset();
			if(time.TotalDays > 1)
			{
				m_leaderboardReset.SetText(String.Format(SceneText.Localized.Endless_RankingDays, Mathf.CeilToInt((float)time.TotalDays).ToString()));
			}
			else
			{
				string hour = time.Hours.ToString();
				if(time.Hours < 10)
					hour = "0"+hour;
				
				string minute = time.Minutes.ToString();
				if(time.Minutes < 10)
					minute = "0"+minute;
				
				string second = time.Seconds.ToString();
				if(time.Seconds < 10)
					second = "0"+second;
				
				m_leaderboardReset.SetText(String.Format(SceneText.Localized.Endless_RankingCountdown, hour+SceneText.Localized.Punctuation_Colon+minute+SceneText.Localized.Punctuation_Colon+second));
			}
		}

		// Only runs after the friends list exists, because it indexes the button and cooldown
		// arrays by the dictionary keys.
		if(m_isLeaderBoardAvaliable)
		{
			// Expired keys are collected and removed after the foreach, because removing from a
			// Dictionary while enumerating it throws InvalidOperationException.
			List<int> dictionaryRemovalList = new List<int>();
			foreach(KeyValuePair<int,DateTime> item in m_friendsNextGiftTime)
			{
				if(AWSAppDataManager.Instance.ServerTime() < item.Value)
				{
					// The button is disabled again on each frame the cooldown is still running.
					m_friendsLeaderboardButtons[item.Key].GetComponent<GUILiteButton>().Disable(false);
					
					TimeSpan time = item.Value - AWSAppDataManager.Instance.ServerTime();
					
					int hour = time.Hours;
					string hours = hour.ToString();
					if(hour < 10)
						hours = "0"+hours;
					
					int minute = time.Minutes;
					string minutes = minute.ToString();
					if(minute < 10)
						minutes = "0"+minutes;
					
					int second = time.Seconds;
					string seconds = second.ToString();
					if(second < 10)
						seconds = "0"+seconds;
					
					string coundown = hours+SceneText.Localized.Punctuation_Colon+minutes+SceneText.Localized.Punctuation_Colon+seconds;
					m_friendsLeaderboardCooldown[item.Key].GetComponent<GUILiteText>().SetText(coundown);
				}
				else
				{
					// At expiry the countdown is hidden, the button re-enabled and the entry
					// queued for removal.
					m_friendsLeaderboardCooldown[item.Key].SetActive(false);
					m_friendsLeaderboardButtons[item.Key].GetComponent<GUILiteButton>().Enable(false);
					dictionaryRemovalList.Add(item.Key);
				}
			}
			
			foreach(int i in dictionaryRemovalList)
				m_friendsNextGiftTime.Remove(i);
		}

	}

	/// <summary>
	/// Plays the button-down sound for the listed IDs and the consumable and send-energy prefixes
	/// and reports them as handled; any other ID, including "GUI-Button-AddFriend", returns false
	/// after the base handler declines it.
	/// </summary>
	public override bool GUIButtonDownHandler(GameObject obj)
	{
		if(base.GUIButtonDownHandler(obj))
			return true;

		switch(obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-Back":
		case "GUI-Button-ComicContainer":
		case "GUI-Button-Prev":
		case "GUI-Button-Next":
		case "GUI-Button-LeaderboardStart":
		case "GUI-Button-Start":
		case "GUI-Button-Global":
		case "GUI-Button-Friends":
		case "GUI-Button-BossRewards":
		case "GUI-Button-BossRewardsConfirm":
			AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		default:
			if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Consumables_") ||
			   obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-GlobalSendEnergy-") ||
			   	obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-FriendsSendEnergy-"))
			{
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
			}
			break;
		}

		return false;
	}

	public override bool GUIButtonUpHandler(GameObject obj)
	{
		if(base.GUIButtonUpHandler(obj))
			return true;
		// The slot index is the text after the last underscore: "GUI-Button-Consumables_2" gives
		// 2, costs m_purchaseCost[2] and adds item 3. A suffix that does not parse does nothing,
		// but the press is still reported as handled.
		if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Consumables_"))
		{
			string id = obj.GetComponent<GUILiteButton>().ID;
			id = id.Substring(id.LastIndexOf("_")+1);
			
			int index;
			if(int.TryParse(id,out index))
			{
				int cost = m_purchaseCost[index];

				// The price is worked out again the same way the label was, so the charge matches
				// the shown cost.
				if(m_saveGame.IsVipTierClaimed(1)) 
					cost = Mathf.RoundToInt(cost * 0.9f);

				// SpendGold deducts only on success; a false result shows the
				// insufficient-currency box instead.
				if(m_saveGame.SpendGold(cost))
				{
					AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.DAILY, 2, 1);
					ConsumablesManager.Instance.AddItem(index + 1);

					// After a purchase the slot button is disabled and reskinned, child 0 is
					// hidden and child 1 shown, and the panel turns purple.
					m_buttonList[index].GetComponent<GUILiteButton>().Disable(false);
					m_buttonList[index].GetComponent<GUILiteButton>().LoadTexture("Sprites/gui_button_normal");
					m_buttonList[index].transform.GetChild(0).gameObject.SetActive(false);
					m_buttonList[index].transform.GetChild(1).gameObject.SetActive(true);

					m_panelList[index].LoadTexture("Sprites/tab_purple");
					cashShop.UpdateCurrency();
				}
				else
				{
					new ConfirmationBox(SceneText.Localized.Endless_InsufficientCurrency, false, "Insufficient Currency", String.Empty, false);
				}

			}
			return true;
		}
		else if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-FriendsSendEnergy-"))
		{
			// The row index is the last '-' part of the ID, so "GUI-Button-FriendsSendEnergy-3"
			// indexes row 3 of mFriendList, the same order the rows were built in.
			string[] IDs = obj.GetComponent<GUILiteButton>().ID.Split('-');
			string id = IDs[IDs.Length-1];
			
			int index;
			if(int.TryParse(id,out index))
			{
				UserDataManager.Instance.SendEnergy(FriendsList.Instance.mFriendList[index].mSocialID);
				
				m_friendsLeaderboardButtons[index].GetComponent<GUILiteButton>().Disable(false);
				
				m_friendsLeaderboardCooldown[index].SetActive(true);
				// Shows "24:00:00" right away; Update overwrites it with the live remaining time
				// on the next frame.
				m_friendsLeaderboardCooldown[index].GetComponent<GUILiteText>().SetText(24+SceneText.Localized.Punctuation_Colon+"00"+SceneText.Localized.Punctuation_Colon+"00");

				AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.DAILY, 1, 1);

				// Registers the 24-hour cooldown from current server time so Update can count it
				// down.
				m_friendsNextGiftTime.Add(index, AWSAppDataManager.Instance.ServerTime().AddHours(24));
			}
			return true;
		}
		switch(obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-Start":

			// Costs 1 energy with the King bundle and 10 otherwise, matching the cost label set in
			// Start.
			int energyUsage = 10;
			if(m_saveGame.IsKingBundleRedeemed)
				energyUsage = 1;

			if(m_saveGame.EnergyLeft >= energyUsage)
			{
				LevelManager.Instance.Mode = EditMode.NONE;
				LevelManager.Instance.StartMode = StartModeType.BOSSRUSH;

				AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.DAILY, 5, 1);
				// Cleared before leaving the scene so Update stops running the gift countdown.
				m_isLeaderBoardAvaliable = false;

				// The event receives the attempt count from before the increment; if
				// DailyCustomEvent returns true, the stored count goes back to 0. A stored 2 sends
				// 2, then stores 3, or 0 if the event reports true.
				int dailyAttempt = PlayerPrefs.GetInt("EndlessDailyAttempt", 0);
				PlayerPrefs.SetInt("EndlessDailyAttempt", dailyAttempt + 1);

				if(AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.endless_modeattempt, new Dictionary<string, object>(){
					{ "Attempts", dailyAttempt }
				})) PlayerPrefs.SetInt("EndlessDailyAttempt", 0);

                SceneManager.Instance.GoToScene("SceneInGame", true, true);
            }
			else
			{
				// With too little energy, the buy-energy panel opens and the scene is not left.
				cashShop.CreateBuyEnergyPanel(true);
			}

			return true;

		case "GUI-Button-BossRewards":
			m_consumablesContainer.SetActive(false);
			m_bossRewardsContainer.SetActive(true);
			GetComponent<InventoryBackground>().Title = SceneText.Localized.Endless_BossTreasure;
			return true;

		// The friends container is only built for non-guests, and the Friends tab is disabled for
		// guests in LoadLeaderBoard.
		case "GUI-Button-Friends":
			guiFriendsButton.SetButtonAsActive(false);
			guiGlobalButton.SetButtonAsActive(true);
			guiLeaderboardFriendsContainer.SetActive(true);
			guiLeaderboardGlobalContainer.SetActive(false);
			return true;
		case "GUI-Button-Global":
			guiFriendsButton.SetButtonAsActive(true);
			guiGlobalButton.SetButtonAsActive(false);
			// Guests have no friends container, so it is null-checked here.
			if(guiLeaderboardFriendsContainer != null) {
				guiLeaderboardFriendsContainer.SetActive(false);
			}
			guiLeaderboardGlobalContainer.SetActive(true);
			return true;
		case "GUI-Button-LeaderboardStart":
			m_leaderboardContainer.SetActive(false);
			m_consumablesContainer.SetActive(true);
			GetComponent<InventoryBackground>().Title = SceneText.Localized.Endless_Consumables;
			return true;
		case "GUI-Button-AddFriend":
			UserDataManager.Instance.FacebookInvite();
			return true;
		case "GUI-Button-BossRewardsConfirm":
			m_bossRewardsContainer.SetActive(false);
			m_consumablesContainer.SetActive(true);
			GetComponent<InventoryBackground>().Title = SceneText.Localized.Endless_Consumables;
			return true;
		// Back goes one level at a time: from consumables to the leaderboard, from boss rewards to
		// consumables, otherwise out to "SceneChallenges".
		case "GUI-Button-Back":
			if(m_consumablesContainer.activeSelf)
			{
				if(m_leaderboardContainer)
					m_leaderboardContainer.SetActive(true);

				m_consumablesContainer.SetActive(false);
				GetComponent<InventoryBackground>().Title = SceneText.Localized.Endless_Leaderboard;
			}
			else if(m_bossRewardsContainer.activeSelf)
			{
				m_bossRewardsContainer.SetActive(false);
				m_consumablesContainer.SetActive(true);
				GetComponent<InventoryBackground>().Title = SceneText.Localized.Endless_Consumables;
			}
			else
			{
				m_isLeaderBoardAvaliable = false;
				SceneManager.Instance.GoToScene("SceneChallenges");
			}
			return true;
		}
		
		return false;
	}
}
