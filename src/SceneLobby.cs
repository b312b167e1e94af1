/*
 * Drives the lobby menu scene. Once asset bundles are loaded, it starts the music, sets three
 * sunbeam overlays pulsing, places the team's darklet sprites on an orbit and applies tutorial
 * locks to the main buttons. It then runs an intro chain: a download reward, unseen server
 * messages, announcements and finally the daily login grid. A lucky wheel popup lays reward icons
 * on the outer cells of a 4x4 grid, picks a target through weighted random tiers and steps a glow
 * around that ring, slowing by distance until it lands, then grants and saves the prize. Button
 * presses come in two phases: the down handler only plays a click for known IDs, and the up
 * handler performs the action. The save game cached in m_saveGame is the state read and written
 * throughout.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Extends the shared menu HUD. Every override here also calls its base version, so base HUD
/// behaviour runs alongside the lobby's own.
/// </summary>
public class SceneLobby : SceneMenuHUD
{
	/// <summary>
	/// Announcement Spacing
	/// </summary>
	private const float ANNOUNCEMENT_SPACING = 10.0f;

	/// <summary>
	/// Sunbeams MIN fade time.
	/// </summary>
	private const float MIN_SUNBEAM_FADE_TIME = 2.0f;

	/// <summary>
	/// Sunbeams MAX fade time.
	/// </summary>
	private const float MAX_SUNBEAM_FADE_TIME = 7.0f;

	/// <summary>
	/// Ellipse height.
	/// </summary>
	private const float ELLIPSE_HALF_HEIGHT = 135.0f;

	/// <summary>
	/// Ellipse width.
	/// </summary>
	private const float ELLIPSE_HALF_WIDTH = 180.0f;

	/// <summary>
	/// The darklet rotation speed factor.
	/// </summary>
	private const float DARKLET_ROTATION_SPEED_FACTOR = 0.75f;

	/// <summary>
	/// The lucky wheel fast interval.
	/// </summary>
	private const float LUCKY_WHEEL_FAST_INTERVAL = 0.05f;

	/// <summary>
	/// The lucky wheel med interval.
	/// </summary>
	private const float LUCKY_WHEEL_MED_INTERVAL = 0.2f;

	/// <summary>
	/// The lucky wheel slow interval.
	/// </summary>
	private const float LUCKY_WHEEL_SLOW_INTERVAL = 0.6f;

	/// <summary>
	/// The lucky wheel super slow interval.
	/// </summary>
	private const float LUCKY_WHEEL_SUPER_SLOW_INTERVAL = 1.25f;

	/// <summary>
	/// The lucky wheel super super slow interval.
	/// </summary>
	private const float LUCKY_WHEEL_SUPER_SUPER_SLOW_INTERVAL = 2.0f;

	/// <summary>
	/// The lucky wheel slow index offset. (i.e. number of adjacent rewards away before it stops)
	/// </summary>
	private const int LUCKY_WHEEL_SLOW_INDEX_OFFSET = 6;

	/// <summary>
	/// The lucky wheel super slow index offset.
	/// </summary>
	private const int LUCKY_WHEEL_SUPER_SLOW_INDEX_OFFSET = 3;

	/// <summary>
	/// The lucky wheel fast animation duration.
	/// </summary>
	private const float LUCKY_WHEEL_FAST_ANIMATION_DURATION = 1.0f;

	/// <summary>
	/// The lucky wheel medium animation duration.
	/// </summary>
	private const float LUCKY_WHEEL_MEDIUM_ANIMATION_DURATION = 4.0f;

	/// <summary>
	/// GUI DailyReward BG.
	/// </summary>
	private GameObject guiDailyRewardBG;

	/// <summary>
	/// GUI Announcements BG.
	/// </summary>
	private GameObject guiAnnouncementsBGBox;

	/// <summary>
	/// GUI Announcements BG.
	/// </summary>
	private GameObject guiAnnouncementScrollView;

	/// <summary>
	/// GUI button like.
	/// </summary>
	[Header("SceneLobby Pointers")]
	[SerializeField]
	private GameObject guiButtonLike;
	
	/// <summary>
	/// GUI button Google Play.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonGooglePlay;

	/// <summary>
	/// The guibutton google pla y_ achievements.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonGooglePlayAchievements;
	
	/// <summary>
	/// The guibutton google pla y_ leaderboards.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonGooglePlayLeaderboards;

	/// <summary>
	/// GUI overlay black panel
	/// </summary>
	[SerializeField]
	private GameObject guiPanelBlackOverlay;

	/// <summary>
	/// GUI beam one.
	/// </summary>
	[SerializeField]
	private GameObject guiBeamOne;
	
	/// <summary>
	/// GUI beam two.
	/// </summary>
	[SerializeField]
	private GameObject guiBeamTwo;
	
	/// <summary>
	/// GUI beam three.
	/// </summary>
	[SerializeField]
	private GameObject guiBeamThree;

	/// <summary>
	/// The daily login background.
	/// </summary>
	private GameObject dailyLoginBgGob;

	/// <summary>
	/// The GUI button get reward.
	/// </summary>
	private GameObject guiButtonGetReward;
	
	/// <summary>
	/// The GUI button story mode.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonStoryMode;

	/// <summary>
	/// The guibutton challenges.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonChallenges;

	/// <summary>
	/// The darklets.
	/// </summary>
	[SerializeField]
	private List<ComponentUISpriteAnimator> m_darklets;

	/// <summary>
	/// The darklet angels.
	/// </summary>
	private List<float> m_darkletAngels;

	/// <summary>
	/// The current announce Y position.
	/// </summary>
	private float m_currAnnounceYPos;

	/// <summary>
	/// true if announcements have been loaded already
	/// </summary>
	private bool m_announcementsLoaded;

	/// <summary>
	/// GUI Lucky Wheel container.
	/// </summary>
	private GameObject guiLuckyWheelContainer;

	/// <summary>
	/// GUI Lucky Wheel prompt subtitle.
	/// </summary>
	private GameObject guiLuckyWheelSubtitle;

	/// <summary>
	/// GUI Rewards Icons Container.
	/// </summary>
	private GameObject guiLuckyWheelRewardsContainer;

	/// <summary>
	/// GUI Lucky Wheel Roll Button.
	/// </summary>
	private GameObject guiLuckyWheelRollButton;

	/// <summary>
	/// GUI list of social buttons
	/// </summary>
	[SerializeField]
	private List<GameObject> guiSocialButtons;

	/// <summary>
	/// King bundle offer button. Start sets its NewAmount to -1 while the bundle is unseen, and
	/// pressing it sets NewAmount back to 0.
	/// </summary>
	[SerializeField]
	private GUILiteButton guiKingBundleButton;

	/// <summary>
	/// True while the wheel glow is stepping. Both button handlers return true without acting while
	/// it is set, and Update only advances the wheel when it is set.
	/// </summary>
	private bool m_isLuckyWheelAnimating;
	/// <summary>
	/// Grid index (0–15) the glow currently sits on. It only ever holds outer-ring cells, never 5,
	/// 6, 9 or 10.
	/// </summary>
	private int m_luckyWheelCurrentHightlightedReward;
	/// <summary>
	/// Grid index chosen by GenerateLuckyWheelTarget when a roll starts; the animation ends when
	/// the highlight reaches it.
	/// </summary>
	private int m_luckyWheelTargetReward;
	/// <summary>
	/// Interval in seconds that will be used for the step after the next one. It starts at 0.05 and
	/// rises toward 2.0 as the glow nears the target.
	/// </summary>
	private float m_luckyWheelCurrentSpeed;
	/// <summary>
	/// Countdown to the next glow step. When it reaches zero or below, it is reloaded from
	/// m_luckyWheelCurrentSpeed.
	/// </summary>
	private float m_luckyWheelAnimationTimer;
	/// <summary>
	/// Seconds since the roll started. It selects the fast phase, the easing phase and the
	/// distance-driven phase.
	/// </summary>
	private float m_luckyWheelAnimationTotalTime;
	/// <summary>
	/// Holds the glow at the medium interval after the 4 second mark. It stays set until the
	/// distance to the target first equals the slow offset plus one, so the glow passes by before
	/// the final slowdown.
	/// </summary>
	private bool m_luckyWheelRequiresFlyby;
	/// <summary>
	/// Cycles through 0, 1 and 2 to choose which sound layer the next step's tick plays on.
	/// </summary>
	private int m_luckyWheelSFXSoundLayerSwitch;

	/// <summary>
	/// Icons for Lucky Wheel Rewards.
	/// </summary>
	private GameObject[] m_luckyWheelRewardIcons;

	/// <summary>
	/// GUI Rewards Glow.
	/// </summary>
	private GameObject guiLuckyWheelRewardGlow;

	/// <summary>
	/// GUI non-pointer to grab the position for LuckyWheelButton.
	/// </summary>
	[SerializeField]
	private GameObject guiLuckyWheelButton;

	/// <summary>
	/// The day titles.
	/// </summary>
	private string[] m_dayTitles = new string[]{ SceneText.Localized.DailyLogin_DayOne, 
		SceneText.Localized.DailyLogin_DayTwo, 
		SceneText.Localized.DailyLogin_DayThree, 
		SceneText.Localized.DailyLogin_DayFour, 
		SceneText.Localized.DailyLogin_DayFive, 
		SceneText.Localized.DailyLogin_DaySix, 
		SceneText.Localized.DailyLogin_DaySeven };

	/// <summary>
	/// Only defers to the base HUD; all lobby setup waits for Start.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Removes the listener added in OnEnable, so a disabled lobby no longer reacts to
	/// CONFIRMATION_BOXES_CLEAR.
	/// </summary>
	public override void OnDisable()
	{
		Messenger.Remove(typeof(MessageGameGUI), OnGameGUI);
		base.OnDisable();
	}

	/// <summary>
	/// Subscribes OnGameGUI before the base enable; this is paired with the removal in OnDisable.
	/// </summary>
	public override void OnEnable ()
	{
		Messenger.Listen(typeof(MessageGameGUI), OnGameGUI);
		base.OnEnable();
	}

	/// <summary>
	/// Builds the lobby. It can run more than once, because Update calls it again each frame until
	/// m_IsInit is set, so an early return while bundles are still loading only postpones setup.
	/// </summary>
	public override void Start()
	{
		if (!DDAssetBundleManager.Instance.HasLoaded)
		{
			// Nothing is set up and m_IsInit stays false, so Update retries once the asset bundles
			// report loaded.
			return;
		}

		// Cached save game used by every later step and handler in this scene.
		m_saveGame = SaveGameManager.Instance.SaveGame;

		// Starts the looping background track on the BGM layer before the base HUD starts.
		AudioManager.Instance.PlayLoop(1, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);

		base.Start();

		// Records the lobby as the current world; the story button later overwrites it when
		// leaving.
		m_saveGame.CurrWorld = WorldElements.Lobby;

		// Random.Range with int arguments excludes the maximum, so this is 0 or 1, which picks
		// whether the beam starts by fading in or out.
		float fadeDirection = UnityEngine.Random.Range(0, 2);
		// Reciprocal of a random duration between 2 and 7 seconds, so the value lies between about
		// 0.14 and 0.5. For example, a draw of 0.4 gives 2 + 0.4 × 5 = 4, so 0.25.
		float fadeTime = 1.0f / (MIN_SUNBEAM_FADE_TIME + UnityEngine.Random.Range(0.0f, 1.0f) * (MAX_SUNBEAM_FADE_TIME - MIN_SUNBEAM_FADE_TIME));
		if (fadeDirection == 0)
		{
			this.guiBeamOne.GetComponent<GUILiteImage>().FadeIn(fadeTime, 1f);
		}
		else
		{
			this.guiBeamOne.GetComponent<GUILiteImage>().FadeOut(fadeTime);
		}
		// PingPong wrap keeps the beam fading back and forth after its first fade, so the three
		// beams pulse out of step with each other.
		this.guiBeamOne.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;

		// The second beam draws its own direction and speed.
		fadeDirection = UnityEngine.Random.Range(0, 2);
		fadeTime = 1.0f / (MIN_SUNBEAM_FADE_TIME + UnityEngine.Random.Range(0.0f, 1.0f) * (MAX_SUNBEAM_FADE_TIME - MIN_SUNBEAM_FADE_TIME));
		if (fadeDirection == 0)
		{
			this.guiBeamTwo.GetComponent<GUILiteImage>().FadeIn(fadeTime, 1f);
		}
		else
		{
			this.guiBeamTwo.GetComponent<GUILiteImage>().FadeOut(fadeTime);
		}
		this.guiBeamTwo.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
		
		// The same independent draw is made for the third beam.
		fadeDirection = UnityEngine.Random.Range(0, 2);
		fadeTime = 1.0f / (MIN_SUNBEAM_FADE_TIME + UnityEngine.Random.Range(0.0f, 1.0f) * (MAX_SUNBEAM_FADE_TIME - MIN_SUNBEAM_FADE_TIME));
		if (fadeDirection == 0)
		{
			this.guiBeamThree.GetComponent<GUILiteImage>().FadeIn(fadeTime, 1f);
		}
		else
		{
			this.guiBeamThree.GetComponent<GUILiteImage>().FadeOut(fadeTime);
		}
		this.guiBeamThree.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
		
		// Reset Lucky Wheel daily roll counter
		TimeSpan secondsLeft = m_saveGame.LuckyWheelNextReset - AWSAppDataManager.Instance.ServerTime();
		// A reset time already in the past means the daily window has expired. The counters are
		// cleared before the notification check below reads them.
		if (secondsLeft.TotalSeconds < 0)
		{
			m_saveGame.ResetLuckyWheelRollCount();
		}

		// Trigger New Amount for Lucky Wheel notification
		if (m_saveGame.LuckyWheelNumRegularRollsTaken < ItemSettings.LuckyWheelNumRegularRolls || m_saveGame.LuckyWheelNumAdsRollsTaken < ItemSettings.LuckyWheelNumAdsRolls)
		{
			// NewAmount is set to -1 whenever a regular or ad roll remains; Update repeats the
			// same test after each roll.
			guiLuckyWheelButton.GetComponent<GUILiteButton>().NewAmount = -1;
		}

		InitHUD(true, true);

		// Load Darklet Sprites
		m_darkletAngels = new List<float>();
		// Copied into a new list, so the loop works on a snapshot of the team.
		List<DarkletInstance> darkletInstances = new List<DarkletInstance>(DarkletTeamManager.Instance.List);
		for (int i = 0; i < darkletInstances.Count; i++)
		{
			DarkletInstance darkletInstance = darkletInstances[i];
			// Team member i drives sprite slot i, so m_darklets needs at least as many slots as
			// the team has members.
			m_darklets[i].LoadSprite(DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>("Gacha/" + darkletInstance.DarkletTypeID + "/ingame"));

			// The primary darklet gets angle 0, and Update never moves it, because its loop starts
			// at index 1.
			if (i == 0)
			{
				m_darkletAngels.Add(0);
			}
			else
			{
				// Each other darklet gets 2π/(Count−1) × i. With three members that is π for i=1
				// and 2π for i=2, which PosOnEllipse places at (−180, 0) and (180, 0).
				m_darkletAngels.Add(2 * Mathf.PI / (darkletInstances.Count - 1) * i); // Primary - 0, others spread evenly around the ellipse
			}
		}

		// Enable the button when user is not a guest user
		if (!UserDataManager.Instance.IsGuest())
		{
			// Guests never see the like button; this code only switches it on, never off.
			guiButtonLike.SetActive(true);
		}

		if (!m_saveGame.IsKingBundleSeen)
		{
			// -1 flags the king bundle as unseen until its button is pressed.
			guiKingBundleButton.NewAmount = -1;
		}

		// Records a daily player update event tagged with the lobby screen.
		AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.player_update, new Dictionary<string, object>{
			{"Screen", "lobby"}
		});

		// Before the main tutorial is done, the wheel and challenges stay disabled. Story mode is
		// also disabled while the tutorial is completing; otherwise it shows a tutorial pointer.
		if (!m_saveGame.TutorialComplete)
		{
			guiLuckyWheelButton.GetComponent<GUILiteButton>().Disable(true);
			guiButtonChallenges.GetComponent<GUILiteButton>().Disable(true);

			if (m_saveGame.TutorialCompleting)
			{
				guiButtonStoryMode.GetComponent<GUILiteButton>().Disable(true);
			}
			else
			{
				guiButtonStoryMode.GetComponent<GUILiteButton>().SetTutorialPointer(false);
			}
		}

		// A player past the equipment tutorial with the dot tutorial pending gets every main
		// button and both HUD rows locked and the world dialogue loaded. OnSceneEvent fires the
		// DOTMISSED dialogue for the same case.
		if (!m_saveGame.DotTutorialCleared && m_saveGame.EquipmentTutorialCleared)
		{
			guiLuckyWheelButton.GetComponent<GUILiteButton>().Disable(true);
			guiButtonChallenges.GetComponent<GUILiteButton>().Disable(true);
			guiButtonStoryMode.GetComponent<GUILiteButton>().Disable(true);
			DisableBottomButtons();
			DisableTopButtons();
			DialogueManager.Instance.Init();
			DialogueManager.Instance.LoadDialogue();
			m_hasWorldDialogue = true;
		}
        
		// The intro chain only runs when neither tutorial lock above applies. The download reward
		// is granted once, and only for saves loaded from the server; its flag is set first so a
		// repeat Start cannot grant it twice.
		if (m_saveGame.TutorialComplete && (m_saveGame.DotTutorialCleared || !m_saveGame.EquipmentTutorialCleared))
		{
			if (!m_saveGame.HasCollectedDownloadReward && m_saveGame.IsLoadFromServer)
			{
				m_saveGame.HasCollectedDownloadReward = true;
				List<int[]> downloadRewards = ItemSettings.DownloadRewards;
				// The reward is granted before the box is shown, so the box only displays the
				// items. OnConfirmBox handles "Close-Download Reward" by loading announcements.
				ItemSettings.ProcessReward(downloadRewards);
				ConfirmationBox box = new ConfirmationBox(string.Empty,
					false,
					"Download Reward",
					downloadRewards);
			}
		}

		// show message box
		if (!UserDataManager.Instance.IsGuest())
		{
			// Server messages are shown only to signed-in users, each in its own confirmation box.
			foreach (UserDataManager.Message msg in UserDataManager.Instance.GetMessagesList())
			{
				if (!string.IsNullOrEmpty(msg.TextBody))
				{
					DateTime timeSent = DateTime.MinValue;
					TimeSpan timeBetween = TimeSpan.Zero;
					
					// If the time fails to parse, timeSent stays MinValue and only the seen flag
					// decides.
					if (DateTime.TryParse(msg.Time, out timeSent))
					{
						timeBetween = AWSAppDataManager.Instance.ServerTime() - timeSent;
					}
					
					// The message is shown when its saved flag is 0 (not yet marked) or when it
					// was sent more than 30 days before server time. In either case the flag is
					// then stored as 1.
					if (SaveGameManager.Instance.LoadInt("MessageSeen_" + msg.MsgID) == 0 || (timeSent != DateTime.MinValue && timeBetween.TotalDays > 30)) // Setting it to 30 day for now. Might need to enable the serve rules to be updated to test it
					{
						new ConfirmationBox(msg.TextBody,
						                    false,
						                    "Display Message " + msg.MsgID);
						
						SaveGameManager.Instance.SaveInt("MessageSeen_" + msg.MsgID, 1);
					}
				}
			}
		}

		// Announcements are skipped here while any confirmation box is open, such as the download
		// reward. That box's close handler, or the CONFIRMATION_BOXES_CLEAR message, continues the
		// chain later.
		if (m_saveGame.TutorialComplete && (m_saveGame.DotTutorialCleared || !m_saveGame.EquipmentTutorialCleared))
		{
			if (!SceneManager.Instance.HasConfirmBoxes)
			{
				LoadAnnouncements();
			}
		}
		
		// Set last, so Update stops retrying Start and starts moving darklets only after setup has
		// finished.
		m_IsInit = true;
	}

	/// <summary>
	/// Loads the announcements.
	/// </summary>
	private void LoadAnnouncements()
	{
		// Set at once so CONFIRMATION_BOXES_CLEAR does not also open the daily rewards; they come
		// from the close callback below instead.
		m_announcementsLoaded = true;
		
		List<AWSAppDataManager.Announcements> activeAnnouncements = new List<AWSAppDataManager.Announcements>();
		
		// Server saves show the server's announcement list; other saves show only the download
		// prompt announcement.
		if (m_saveGame.IsLoadFromServer)
		{
			activeAnnouncements = new List<AWSAppDataManager.Announcements>(AWSAppDataManager.Instance.GetAnnouncements());
		}
		else
		{
			activeAnnouncements.Add(SceneSettings.DownloadPrompt_Announcement);
		}
		
		// Seen announcements are collected first and removed in a second pass, because removing
		// inside the indexed loop would shift later elements past the index.
		List<AWSAppDataManager.Announcements> seenAnnouncements = new List<AWSAppDataManager.Announcements>();
		for (int i = 0; i < activeAnnouncements.Count; i++)
		{
			if (!m_saveGame.IsNewAnnouncement(activeAnnouncements[i]))
			{
				seenAnnouncements.Add(activeAnnouncements[i]);
			}
		}
		foreach (AWSAppDataManager.Announcements announcements in seenAnnouncements)
		{
			activeAnnouncements.Remove(announcements);
		}
		
		// Registered before the pages are created, so closing the announcement pages moves on to
		// the daily login rewards.
		SceneManager.Instance.OnAnnouncementsClose = delegate {
			// invoke nect intro part
			LoadDailyRewards();
		};
		
		SceneManager.Instance.CreateAnnouncementPages(activeAnnouncements);
	}

	/// <summary>
	/// Sets the enabled social buttons.
	/// </summary>
	/// <param name="isEnabled">Is enabled.</param>
	public void SetEnabledSocialButtons(bool isEnabled)
	{
		// Applies to every object in guiSocialButtons; each one must carry a GUILiteButton.
		foreach(GameObject iconButton in guiSocialButtons)
		{
			if (isEnabled)
			{
				iconButton.GetComponent<GUILiteButton>().Enable(true);
			}
			else
			{
				iconButton.GetComponent<GUILiteButton>().Disable(true);
			}
		}
	}

	/// <summary>
	/// Loads the daily rewards.
	/// </summary>
	private void LoadDailyRewards()
	{
		// The popup appears only while a login reward is available and the tutorial is done. The
		// flag is cleared and the reward granted before any UI is built, so the grant does not
		// wait on the collect button.
		if (m_saveGame.TutorialComplete && m_saveGame.IsLoginRewardAvailable)
		{
			guiPanelBlackOverlay.SetActive(true);

			m_saveGame.IsLoginRewardAvailable = false;
			// DailyLoginRewards is indexed first by cycle and then by day. Each entry is an int
			// pair of resource type and amount, read below as [0] and [1].
			ItemSettings.ProcessReward(ItemSettings.DailyLoginRewards[m_saveGame.CurrentLoginCycle][m_saveGame.CurrentLoginBonus], false);

			// Root of the popup. The collect button handler hides and destroys it, and Update
			// checks it for the Android back key.
			dailyLoginBgGob = new GameObject("Daily Login Background");
			dailyLoginBgGob.AddComponent<InventoryBackground>().Title = SceneText.Localized.DailyLogin_DailyRewardTitle;
			dailyLoginBgGob.GetComponent<InventoryBackground>().SetBackgroundDepth(70);
			dailyLoginBgGob.GetComponent<InventoryBackground>().SetVisibleBackground(false);
			dailyLoginBgGob.GetComponent<InventoryBackground>().SetBlackout(false);

			// Depth 71 places the content just above the background, which was set to depth 70.
			GameObject containerGob = SceneManager.Instance.CreatePanelContainer("GUI-Container-DailyLogin",
				Vector2.zero,
				71,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);

			GameObject labelGob = SceneManager.Instance.CreateText("GUI-Label-Title",
				SceneText.Localized.DailyLogin_Desc,
				new Vector2(0, 390),
				SceneText.DefaultFont,
				2,
				40,
				GUIAnchorPoint.MIDDLE_MIDDLE);
			containerGob.GetComponent<GUILite>().AddChild(labelGob);

			GameObject textTodayGob = SceneManager.Instance.CreateText("GUI-Label-TodayLoot",
				SceneText.Localized.DailyLogin_TodayLoot,
				new Vector2(0, 340),
				SceneText.DefaultFont,
				2,
				40,
				GUIAnchorPoint.MIDDLE_MIDDLE);
			containerGob.GetComponent<GUILite>().AddChild(textTodayGob);

			// Today's item, drawn at 1.5× scale above the grid of the whole cycle.
			GameObject todayLoot = SceneManager.Instance.CreateItemPanel("GUI-Panel-TodayLoot",
				new Vector2(0, 195),
				(ResourceType)ItemSettings.DailyLoginRewards[m_saveGame.CurrentLoginCycle][m_saveGame.CurrentLoginBonus][0],
				3,
				GUIAnchorPoint.MIDDLE_MIDDLE,
				ItemSettings.DailyLoginRewards[m_saveGame.CurrentLoginCycle][m_saveGame.CurrentLoginBonus][1]);
			containerGob.GetComponent<GUILite>().AddChild(todayLoot);
			todayLoot.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

			// Glow behind today's item at the same position, spinning a full turn every 4 seconds
			// in a loop.
			GameObject panelTodayLootGlow = SceneManager.Instance.CreatePanel("GUI-Panel-LootGlow",
				new Vector2(0, 195),
				"Textures/GUI/InGame/Results/rays_purple_small_sprite",
				1,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
			containerGob.GetComponent<GUILite>().AddChild(panelTodayLootGlow);
			panelTodayLootGlow.GetComponent<GUILite>().AddRotation(0f, -360f, 4f, Easing.TYPE.LERP);
			panelTodayLootGlow.GetComponent<GUILite>().RotationMode = WrapMode.Loop;
			panelTodayLootGlow.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

			// Its ID, GUI-Button-DailyReward, is handled in GUIButtonUpHandler, which closes this
			// popup.
			guiButtonGetReward = SceneManager.Instance.CreateDynamicButton("GUI-Button-DailyReward",
			                                                               new Vector2(0f, -370f), 
			                                                               SceneText.Localized.DailyLogin_CollectReward,
			                                                               13,
			                                                               GUIStretchType.SQUARE_RATIO,
			                                                               GUIAnchorPoint.BOTTOM_MIDDLE);
			containerGob.GetComponent<GUILite>().AddChild(guiButtonGetReward);

			dailyLoginBgGob.GetComponent<InventoryBackground>().Content = containerGob;

			// The first row holds 3 items and later rows hold 4. The x offset is (1 − cols)/2 ×
			// 150 + 150x: row 0 gives −150, 0 and 150 at y −30, and row 1 gives −225, −75, 75 and
			// 225 at y −190, so seven days fill 3 + 4.
			int cols = 3;
			int x = 0;
			int y = 0;
			for (int i = 0; i < ItemSettings.DailyLoginRewards[m_saveGame.CurrentLoginCycle].Count; i++)
			{
				GameObject loot = SceneManager.Instance.CreateItemPanel("GUI-Panel-Loot-" + i,
					new Vector2(((float)(1 - cols) / 2.0f) * 150 + 150 * x, -30.0f - 160 * y),
					(ResourceType)ItemSettings.DailyLoginRewards[m_saveGame.CurrentLoginCycle][i][0],
					4 + y,
					GUIAnchorPoint.MIDDLE_MIDDLE,
					ItemSettings.DailyLoginRewards[m_saveGame.CurrentLoginCycle][i][1]);
				containerGob.GetComponent<GUILite>().AddChild(loot);

				string spriteName = "mini_header_purple";
				// m_dayTitles has seven entries, read by the same index i as the cycle's rewards.
				string textDayTitle = m_dayTitles[i].ToUpper();
				Color textColor = Color.white;

				// Purple header strip pinned to the top of each item, carrying that day's title.
				GameObject textGob = SceneManager.Instance.CreatePanel("GUI-Panel-LootHeader" + i,
					new Vector2(0, -20),
					"Textures/GUI/Gacha/Common/" + spriteName,
					3,
					GUIStretchType.SQUARE_RATIO,
					GUIAnchorPoint.TOP_MIDDLE);
				loot.GetComponent<GUILite>().AddChild(textGob);

				GameObject textGob2 = SceneManager.Instance.CreateText("GUI-Text-LootHeader" + i,
					textDayTitle,
					new Vector2(0, 1),
					SceneText.DefaultFont,
					1,
					24,
					GUIAnchorPoint.MIDDLE_MIDDLE,
					textColor);
				textGob.GetComponent<GUILite>().AddChild(textGob2);

				loot.transform.localScale = Vector3.one;

				// Future days are tinted 50% grey on the panel and its direct children, past days
				// get a tick, and today's panel keeps its own colours.
				if (i > m_saveGame.CurrentLoginBonus)
				{
					textGob2.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f);

					Image loot_Image = loot.GetComponent<Image>();
					loot_Image.color = new Color(0.5f, 0.5f, 0.5f);
					// foreach over a Transform visits only direct children, not deeper
					// descendants.
					foreach (Transform childTrans in loot.transform)
					{
						if (childTrans.gameObject.GetComponent<Image>() != null)
						{
							Image child_Image = childTrans.gameObject.GetComponent<Image>();
							child_Image.color = new Color(0.5f, 0.5f, 0.5f);
						}
						if (childTrans.gameObject.GetComponent<GUILiteText>() != null)
						{
							childTrans.gameObject.GetComponent<GUILiteText>().SetColor(new Color(0.5f, 0.5f, 0.5f));
						}
					}
				}
				else if (i < m_saveGame.CurrentLoginBonus)
				{
					GameObject claimed = SceneManager.Instance.CreatePanel("GUI-Panel-Claimed",
						new Vector2(0, 0),
						"Textures/GUI/Gacha/Common/tick",
						5,
						GUIStretchType.SQUARE_RATIO,
						GUIAnchorPoint.MIDDLE_MIDDLE);
					loot.GetComponent<GUILite>().AddChild(claimed);
					claimed.transform.localScale = new Vector3(2, 2, 2);
				}

				// cols switches to 4 once the first row is full and stays 4 for every later row.
				x++;
				if (x >= cols)
				{
					x = 0;
					y++;
					cols = 4;
				}
			}
		}
	}
	
	/// <summary>
	/// Creates Lucky Wheel.
	/// </summary>
	private void CreateLuckyWheel()
	{
		// Rebuilding is allowed: any earlier wheel is destroyed first. Start of day resets and
		// finished rolls use this to refresh the wheel.
		if (guiLuckyWheelContainer != null)
		{
			Destroy(guiLuckyWheelContainer);
		}

		guiLuckyWheelContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-LuckyWheel", 
			new Vector2(0, SceneSettings.Gacha_Content_Offset), 
			67, 
			GUIStretchType.SQUARE_RATIO, 
			GUIAnchorPoint.MIDDLE_MIDDLE);
		
		// Blank when no regular roll remains; Update then fills this subtitle with the reset
		// countdown.
		string promptText = m_saveGame.LuckyWheelNumRegularRollsTaken < ItemSettings.LuckyWheelNumRegularRolls ? SceneText.Localized.LuckyWheel_TapToRoll.ToUpper() : string.Empty;
		guiLuckyWheelSubtitle = SceneManager.Instance.CreateOutlinedText("GUI-Text-Subtitle",
			promptText,
			new Vector2(0, 375),
			SceneText.DefaultFont,
			2,
			38,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		
		guiLuckyWheelContainer.GetComponent<GUILite>().AddChild(guiLuckyWheelSubtitle);
		
		guiLuckyWheelRewardsContainer = SceneManager.Instance.CreatePanelContainer("GUI-Contanier-Rewards",
			new Vector2(0, 50),
			5,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		
		guiLuckyWheelContainer.GetComponent<GUILite>().AddChild(guiLuckyWheelRewardsContainer);
		
		GameObject logoGlow = SceneManager.Instance.CreatePanel("GUI-Panel-LogoGlow",
			new Vector2(0, 0),
			"Textures/GUI/InGame/Results/rays_purple",
			1,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		guiLuckyWheelRewardsContainer.GetComponent<GUILite>().AddChild(logoGlow);
		// The rays behind the wheel rotate a full turn every 5 seconds in a loop.
		logoGlow.GetComponent<GUILitePanel>().AddRotation(0f, -360f, 5.0f, Easing.TYPE.LERP);
		logoGlow.GetComponent<GUILitePanel>().RotationMode = WrapMode.Loop;
		logoGlow.transform.localScale = new Vector3(DARKLET_ROTATION_SPEED_FACTOR, DARKLET_ROTATION_SPEED_FACTOR, DARKLET_ROTATION_SPEED_FACTOR);
		
		GameObject darkletWin = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletWin",
			new Vector2(0, 35),
			"Textures/GUI/InGame/Results/dd_win",
			2,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		guiLuckyWheelRewardsContainer.GetComponent<GUILite>().AddChild(darkletWin);
		darkletWin.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		
		GameObject text = SceneManager.Instance.CreateOutlinedText("GUI-Text-PrizesReset",
			SceneText.Localized.LuckyWheel_PrizesResetEveryday.ToUpper(),
			new Rect(0.0f, -114.0f, 225.0f, 90.0f),
			SceneText.DefaultFont,
			3,
			30,
			TextAnchor.MiddleCenter,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		
		guiLuckyWheelRewardsContainer.GetComponent<GUILite>().AddChild(text);
		
		// Generated a list of icons for reference.
		m_luckyWheelRewardIcons = new GameObject[16];
		
		int currCol = 0;
		int currRow = 0;
		int maxTiles = 4;
		for (int i = 0; i < 16; i++)
		{
			// Only the 12 outer cells get reward icons.
			if (!(i == 5 || i == 6 || i == 9 || i == 10))
			{
				GUIShopState itemRarityColor = GUIShopState.None;
				// Cells 0, 3, 12, 14 and 15 are coloured rare or uncommon depending on the saved
				// rare index list; the other seven outer cells are common.
				if (i != 0 && i != 3 && i != 12 && i != 14 && i != 15)
				{
					itemRarityColor = GUIShopState.Common;
				}
				else
				{
					if (m_saveGame.LuckyWheelRareRewardIndices.Contains(i))
					{
						itemRarityColor = GUIShopState.Rare;
					}
					else
					{
						itemRarityColor = GUIShopState.Uncommon;
					}
				}
								
				// Cell centres sit 145 apart around the origin, at −217.5 + 145·col for x and
				// −217.5 + 145·row for y. Cell 0 is therefore at (−217.5, −217.5) and cell 15 at
				// (217.5, 217.5).
				m_luckyWheelRewardIcons[i] = SceneManager.Instance.CreateItemPanel("GUI-Panel-Reward-" + i,
					new Vector2(-(145.0f * (maxTiles - 1) / 2.0f) + (currCol * 145), -(145.0f * (maxTiles - 1) / 2.0f) + (currRow * 145)),
					(ResourceType)ItemSettings.LuckyWheelRewards[i][0],
					5,
					GUIAnchorPoint.MIDDLE_MIDDLE,
					ItemSettings.LuckyWheelRewards[i][1],
					true,
					false,
					false,
					itemRarityColor);
				
				guiLuckyWheelRewardsContainer.GetComponent<GUILite>().AddChild(m_luckyWheelRewardIcons[i]);
				
				m_luckyWheelRewardIcons[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				
				// Cells already won are dimmed to 70% and marked with a tick; the ring walk in
				// GetAdjacentLuckyWheelIndex skips them.
				if (m_saveGame.IsLuckyWheelRewardObtained(i))
				{
					m_luckyWheelRewardIcons[i].GetComponent<GUILiteImage>().SetColorOfSelfAndChildren(new Color(0.7f, 0.7f, 0.7f));
					
					GameObject claimed = SceneManager.Instance.CreatePanel("GUI-Panel-Claimed", 
						new Vector2(0, 0),
						"Textures/GUI/Gacha/Common/tick",
						5,
						GUIStretchType.SQUARE_RATIO,
						GUIAnchorPoint.MIDDLE_MIDDLE);
					m_luckyWheelRewardIcons[i].GetComponent<GUILite>().AddChild(claimed);
					claimed.transform.localScale = new Vector3(2, 2, 2);
				}
			}
			
			currCol++;
			if (currCol >= maxTiles)
			{
				currCol = 0;
				currRow++;
			}
		}
		
		// Create Roll Button
		if (m_saveGame.GetLuckyWheelNumAvailableRewards() > 0)
		{
			if (m_saveGame.LuckyWheelNumRegularRollsTaken < ItemSettings.LuckyWheelNumRegularRolls)
			{
				guiLuckyWheelRollButton = SceneManager.Instance.CreateButton("GUI-Button-LuckyWheelRoll", 
				                                                             new Vector2(0f, -310),
				                                                             "Textures/GUI/Gacha/Shop/tab_elemental", 
				                                                             3, 
				                                                             GUIStretchType.SQUARE_RATIO,
				                                                             GUIAnchorPoint.MIDDLE_MIDDLE);
				guiLuckyWheelContainer.GetComponent<GUILite>().AddChild(guiLuckyWheelRollButton);
				
				GameObject textRollButton = SceneManager.Instance.CreateOutlinedText("GUI-ButtonText-LuckyWheelRoll",
				                                                                     SceneText.Localized.LuckyWheel_Roll.ToUpper(),
				                                                                     Vector2.zero,
				                                                                     SceneText.DefaultFont,
				                                                                     7,
				                                                                     32,
				                                                                     GUIAnchorPoint.MIDDLE_MIDDLE);
				guiLuckyWheelRollButton.GetComponent<GUILite>().AddChild(textRollButton);
			}
			else if(m_saveGame.LuckyWheelNumAdsRollsTaken < ItemSettings.LuckyWheelNumAdsRolls)
			{
				guiLuckyWheelRollButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-AdsLuckyWheelRoll",
				                                                                    new Vector2(0f, -305),
				                                                                    string.Empty,
				                                                                    200,
				                                                                    3,
				                                                                    GUIStretchType.SQUARE_RATIO,
				                                                                    GUIAnchorPoint.MIDDLE_MIDDLE);
				
				guiLuckyWheelContainer.GetComponent<GUILite>().AddChild(guiLuckyWheelRollButton);
				
				// With the king bundle redeemed, the button offers the roll without an ad, and
				// GUIButtonUpHandler grants it directly.
				if(m_saveGame.IsKingBundleRedeemed)
				{
					GameObject textRollButton = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText",
					                                                                     "Claim Ad-free Reward".ToUpper(),
					                                                                     new Rect(0.0f, 0.0f, 155.0f, 55.0f),
					                                                                     SceneText.DefaultFont,
					                                                                     1,
					                                                                     20,
					                                                                     TextAnchor.MiddleCenter,
					                                                                     GUIAnchorPoint.MIDDLE_MIDDLE);
					guiLuckyWheelRollButton.GetComponent<GUILite>().AddChild(textRollButton);
				}
				else
				{
					GameObject logoVid = SceneManager.Instance.CreatePanel("GUI-Panel-AdsIcon",
					                                                       new Vector2(25, 0),
					                                                       "Textures/GUI/Common/icon_playvid",
					                                                       1,
					                                                       GUIStretchType.SQUARE_RATIO,
					                                                       GUIAnchorPoint.MIDDLE_LEFT);
					guiLuckyWheelRollButton.GetComponent<GUILite>().AddChild(logoVid);
					logoVid.transform.localScale = new Vector3(DARKLET_ROTATION_SPEED_FACTOR, DARKLET_ROTATION_SPEED_FACTOR, DARKLET_ROTATION_SPEED_FACTOR);
					
					GameObject textRollButton = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText",
					                                                                     SceneText.Localized.General_WatchAVid.ToUpper(),
					                                                                     new Rect(30.0f, 0.0f, 90.0f, 55.0f),
					                                                                     SceneText.DefaultFont,
					                                                                     1,
					                                                                     20,
					                                                                     TextAnchor.MiddleCenter,
					                                                                     GUIAnchorPoint.MIDDLE_RIGHT);
					guiLuckyWheelRollButton.GetComponent<GUILite>().AddChild(textRollButton);
				}
				
				GameObject textAds = SceneManager.Instance.CreateIconedText("GUI-Text-AdsReward",
				                                                            SceneText.Localized.LuckyWheel_ForOneFreeRoll.ToUpper(),
				                                                            new Vector2(0.0f, -37.5f),
				                                                            SceneText.DefaultFont,
				                                                            1,
				                                                            26,
				                                                            GUIAnchorPoint.BOTTOM_MIDDLE,
				                                                            true,
				                                                            false,
				                                                            false);
				guiLuckyWheelRollButton.GetComponent<GUILite>().AddChild(textAds);
				
				guiLuckyWheelRollButton.transform.localScale = Vector3.one;
			}
		}
		
		// Initialize Background
		guiPopupBG.GetComponent<InventoryBackground>().Title = SceneText.Localized.LuckyWheel_Title;
		guiPopupBG.GetComponent<InventoryBackground>().Content = guiLuckyWheelContainer;
		guiPopupBG.GetComponent<InventoryBackground>().SetVisible(true);
	}

	/// <summary>
	/// Generates a lucky wheel reward
	/// </summary>
	/// <returns>The index of the reward to be acquired.</returns>
	private int GenerateLuckyWheelTarget()
	{
		// Determine item rarity
		float dice = UnityEngine.Random.Range(0f, 1f);
		// Loops until a cell is chosen. A tier with nothing left re-rolls the dice instead of
		// returning.
		int itemToReturn = -1;
		while (itemToReturn == -1)
		{
			// Up to 0.8, the result is a random unwon common cell: one of 1, 2, 4, 7, 8, 11 or 13.
			if (dice <= 0.8f)
			{
				// 80% to get a prize
				if (m_saveGame.IsLuckyWheelRewardObtained(1) &&
					m_saveGame.IsLuckyWheelRewardObtained(2) &&
					m_saveGame.IsLuckyWheelRewardObtained(4) &&
					m_saveGame.IsLuckyWheelRewardObtained(7) &&
					m_saveGame.IsLuckyWheelRewardObtained(8) &&
					m_saveGame.IsLuckyWheelRewardObtained(11) &&
					m_saveGame.IsLuckyWheelRewardObtained(13))
				{
					// All common and uncommon prizes are obtained. Re-roll.
					dice = UnityEngine.Random.Range(0f, 1f);
				}
				else
				{
					// Dynamically determine the reward
					do
					{
						// Range(0, 16) excludes 16. Draws repeat until one lands on an unwon
						// common cell.
						itemToReturn = UnityEngine.Random.Range(0, 16);
					} while (itemToReturn == 5 || 
						itemToReturn == 6 || 
						itemToReturn == 9 || 
						itemToReturn == 10 || 
						itemToReturn == 0 || 
						itemToReturn == 3 || 
						itemToReturn == 12 || 
						itemToReturn == 14 || 
						itemToReturn == 15 ||
						m_saveGame.IsLuckyWheelRewardObtained(itemToReturn));
				}
			}
			else if (dice <= 0.95000005f)
			{
				// Count number of rares that are NOT obtained
				int numRaresNotObtained = 3;
				if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(0) && m_saveGame.IsLuckyWheelRewardObtained(0))
				{
					numRaresNotObtained--;
				}
				if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(3) && m_saveGame.IsLuckyWheelRewardObtained(3))
				{
					numRaresNotObtained--;
				}
				if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(12) && m_saveGame.IsLuckyWheelRewardObtained(12))
				{
					numRaresNotObtained--;
				}
				if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(14) && m_saveGame.IsLuckyWheelRewardObtained(14))
				{
					numRaresNotObtained--;
				}
				if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(15) && m_saveGame.IsLuckyWheelRewardObtained(15))
				{
					numRaresNotObtained--;
				}

				if (numRaresNotObtained == 0)
				{
					// All rare prizes are obtained. Re-roll.
					dice = UnityEngine.Random.Range(0f, 1f);
				}
				else
				{
					// 15% to get a Lunas
					// Dynamically determine the reward
					do
					{
						// Draws one of cells 0, 3, 12, 14 or 15 and keeps it only if it is neither
						// in the saved rare list nor won yet, repeating until one passes.
						int raritySwitch = UnityEngine.Random.Range(0, 5);
						switch(raritySwitch)
						{
						case 0:
							if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(0) && !m_saveGame.IsLuckyWheelRewardObtained(0))
							{
								itemToReturn = 0;
							}
							break;
						case 1:
							if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(3) && !m_saveGame.IsLuckyWheelRewardObtained(3))
							{
								itemToReturn = 3;
							}
							break;
						case 2:
							if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(12) && !m_saveGame.IsLuckyWheelRewardObtained(12))
							{
								itemToReturn = 12;
							}
							break;
						case 3:
							if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(14) && !m_saveGame.IsLuckyWheelRewardObtained(14))
							{
								itemToReturn = 14;
							}
							break;
						case 4:
							if (!m_saveGame.LuckyWheelRareRewardIndices.Contains(15) && !m_saveGame.IsLuckyWheelRewardObtained(15))
							{
								itemToReturn = 15;
							}
							break;
						}
					} while (itemToReturn == -1);
				}
			}
			else
			{
				// 5% to get a rare prize
				// Dynamically determine the reward
				bool allRaresObtained = true;
				// Above 0.95, the target comes from the saved rare index list. ToArray iterates a
				// copy of that list.
				foreach (int raresIdx in m_saveGame.LuckyWheelRareRewardIndices.ToArray())
				{
					if (!m_saveGame.IsLuckyWheelRewardObtained(raresIdx))
					{
						allRaresObtained = false;
						break;
					}
				}
				if (allRaresObtained)
				{
					// All rare prizes are obtained. Re-roll.
					dice = UnityEngine.Random.Range(0f, 1f);
				}
				else
				{
					do
					{
						// Range(0, Count) picks a position in the rare list, which is then mapped
						// to its grid cell.
						int raritySwitch = UnityEngine.Random.Range(0, m_saveGame.LuckyWheelRareRewardIndices.Count);
						if (!m_saveGame.IsLuckyWheelRewardObtained(m_saveGame.LuckyWheelRareRewardIndices[raritySwitch]))
						{
							itemToReturn = m_saveGame.LuckyWheelRareRewardIndices[raritySwitch];
						}
					} while (itemToReturn == -1);
				}
			}
		}
		return itemToReturn;
	}
	
	/// <summary>
	/// Callback when completed ad watching.
	/// </summary>
	/// <param name="isAdWatched">If set to <c>true</c> is ad watched.</param>
	public void RedeemLuckyWheelRollFromAd(bool isAdWatched)
	{
		// Passed to AdsManager.ShowAd as the completion callback, and also called directly with
		// true when the king bundle is redeemed. A false result starts nothing, and the roll
		// button stays shown.
		if (isAdWatched)
		{
			// Start animation
			StartLuckyWheelAnimation();
		}
	}

	/// <summary>
	/// Starts the animation of the lucky wheel.
	/// </summary>
	private void StartLuckyWheelAnimation()
	{
		// Hidden at once so the same roll cannot be requested twice; the rebuilt wheel brings a
		// fresh button after the roll.
		guiLuckyWheelRollButton.SetActive(false);
		
		// Determine current index
		// Dynamically determine the index
		do
		{
			// The starting cell is a random unwon outer cell, chosen independently of the target.
			m_luckyWheelCurrentHightlightedReward = UnityEngine.Random.Range(0, 16);
		} while (m_luckyWheelCurrentHightlightedReward == 5 || 
			m_luckyWheelCurrentHightlightedReward == 6 || 
			m_luckyWheelCurrentHightlightedReward == 9 || 
			m_luckyWheelCurrentHightlightedReward == 10 || 
			m_saveGame.IsLuckyWheelRewardObtained(m_luckyWheelCurrentHightlightedReward));
		
		// Initialize Target
		m_luckyWheelTargetReward = GenerateLuckyWheelTarget();
		
		// Any glow left from an earlier roll is removed before a new one is made.
		if(guiLuckyWheelRewardGlow != null)
		{
			Destroy(guiLuckyWheelRewardGlow);
		}
		
		// Create Reward Glow
		guiLuckyWheelRewardGlow = SceneManager.Instance.CreatePanel("GUI-Panel-RewardGlow",
			Vector2.zero,
			"Textures/GUI/Gacha/Inventory/portrait_glow",
			4,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		guiLuckyWheelRewardsContainer.GetComponent<GUILite>().AddChild(guiLuckyWheelRewardGlow);
		guiLuckyWheelRewardGlow.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		
		// The glow shares the icons' parent, so copying localPosition places it exactly over the
		// starting cell.
		guiLuckyWheelRewardGlow.transform.localPosition = m_luckyWheelRewardIcons[m_luckyWheelCurrentHightlightedReward].transform.localPosition;
		
		// Initialize variables
		m_luckyWheelAnimationTimer = 0f;
		// A timer of 0 makes the first Update of the animation step immediately.
		m_luckyWheelAnimationTotalTime = 0f;
		m_isLuckyWheelAnimating = true;
		m_luckyWheelRequiresFlyby = true;
		m_luckyWheelCurrentSpeed = LUCKY_WHEEL_FAST_INTERVAL;
	}

	/// <summary>
	/// Gets the index of the adjacent lucky wheel.
	/// </summary>
	/// <returns>The adjacent lucky wheel index.</returns>
	/// <param name="currIndex">Current index</param>
	/// <param name="isNext">If set to <c>true</c> checks next index. .</param>
	private int GetAdjacentLuckyWheelIndex(int currIndex, bool isNext)
	{
		// With isNext true, the outer ring runs 0→4→8→12→13→14→15→11→7→3→2→1→0. With isNext false,
		// it walks the same ring backward.
		int nextIndex = -1;
		if (isNext)
		{
			switch(currIndex)
			{
			case 0:
				nextIndex = 4;
				break;
			case 1:
				nextIndex = 0;
				break;
			case 2:
				nextIndex = 1;
				break;
			case 3:
				nextIndex = 2;
				break;
			case 4:
				nextIndex = 8;
				break;
			case 7:
				nextIndex = 3;
				break;
			case 8:
				nextIndex = 12;
				break;
			case 11:
				nextIndex = 7;
				break;
			case 12:
				nextIndex = 13;
				break;
			case 13:
				nextIndex = 14;
				break;
			case 14:
				nextIndex = 15;
				break;
			case 15:
				nextIndex = 11;
				break;
			}
		}
		else
		{
			switch(currIndex)
			{
			case 0:
				nextIndex = 1;
				break;
			case 1:
				nextIndex = 2;
				break;
			case 2:
				nextIndex = 3;
				break;
			case 3:
				nextIndex = 7;
				break;
			case 4:
				nextIndex = 0;
				break;
			case 7:
				nextIndex = 11;
				break;
			case 8:
				nextIndex = 4;
				break;
			case 11:
				nextIndex = 15;
				break;
			case 12:
				nextIndex = 8;
				break;
			case 13:
				nextIndex = 12;
				break;
			case 14:
				nextIndex = 13;
				break;
			case 15:
				nextIndex = 14;
				break;
			}
		}
		
		// Check if it's the only available reward left
		if(m_saveGame.GetLuckyWheelNumAvailableRewards() == 1)
		{
			// With a single reward left, the glow stays where it is; this also stops the recursion
			// below from circling the ring.
			return currIndex;
		}
		
		if (m_saveGame.IsLuckyWheelRewardObtained(nextIndex))
		{
			// Won cells are skipped by recursing to the following one. For example, going forward
			// from 0 with cell 4 won lands on 8.
			return GetAdjacentLuckyWheelIndex(nextIndex, isNext);
		}
		
		return nextIndex;
	}

	/// <summary>
	/// Gets the index distance of the current index to the target index
	/// </summary>
	/// <returns>The index distance to target.</returns>
	private int GetIndexDistanceToTarget()
	{
		int indexDistance = 0;
		// Walks backward from the target until it meets the current cell, counting steps; this
		// equals the forward steps the glow still has to take. For example, with current 0, target
		// 12 and nothing won, 12→8→4→0 gives 3.
		for(int i = m_luckyWheelTargetReward; i != m_luckyWheelCurrentHightlightedReward; i = GetAdjacentLuckyWheelIndex(i, false))
		{
			indexDistance++;
		}
		return indexDistance;
	}

	/// <summary>
	/// Raises the game G event.
	/// </summary>
	/// <param name="m">M.</param>
	public void OnGameGUI(Message m)
	{
		// parse the message
		MessageGameGUI message = (MessageGameGUI)m;
		// Only CONFIRMATION_BOXES_CLEAR is handled. It opens the daily rewards when Start skipped
		// announcements because a box was open.
		GameGUIEvents ev = message.GameEvent;
		switch (ev)
		{
		case GameGUIEvents.CONFIRMATION_BOXES_CLEAR:
			// load the daily rewards if the announcements weren't loaded prior due to a confirmation box
			if(!m_announcementsLoaded)
			{
				LoadDailyRewards();
			}
			break;
		}
	}


	/// <summary>
	/// Raises the ConfirmBox event.
	/// </summary>
	/// <param name="m">The m component.</param>
	public override void OnConfirmBox(Message m)
	{
		base.OnConfirmBox(m);
		MessageConfirmBoxConfirm message = (MessageConfirmBoxConfirm)m;
		
		// Closing the download reward box created in Start continues the intro with announcements.
		switch (message.ID)
		{
		case "Close-Download Reward":
			LoadAnnouncements();
            break;
		}
	}
	
	/// <summary>
	/// Handler for when a GUI button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if button handling is successful, <c>false</c> otherwise.</returns>
	/// <param name="obj">Target button game object.</param>
	public override bool GUIButtonDownHandler(GameObject obj)
	{
		// All presses are swallowed while the wheel spins, so neither the base HUD nor this scene
		// reacts.
		if(m_isLuckyWheelAnimating)
		{
			return true;
		}
		
		if(base.GUIButtonDownHandler(obj))
		{
			return true;
		}
		
		// Wheel buttons are recognised only after the wheel has been built. Here they just play
		// the click; the action waits for button up.
		if(guiLuckyWheelContainer != null)
		{
			switch (obj.GetComponent<GUILiteButton>().ID)
			{
			case "GUI-Button-Back":
			case "GUI-Button-LuckyWheelRoll":
			case "GUI-Button-AdsLuckyWheelRoll":
				AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
			default:
				break;
			}
		}
		
		// Returning false for unknown IDs reports the press as unhandled to the caller.
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-Challenges":
		case "GUI-Button-Story":
		case "GUI-Button-DailyReward":
		case "GUI-Button-Like":
		case "GUI-Button-GPGS":
		case "GUI-Button-GPGS-Achievements":
		case "GUI-Button-GPGS-Leaderboards":
		case "GUI-Button-ServerReset":
		case "GUI-Button-LuckyWheel":
		case "GUI-Button-KingBundle":
			AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Handler for when a GUI button is released.
	/// </summary>
	/// <returns><c>true</c>, if button handling is successful, <c>false</c> otherwise.</returns>
	/// <param name="obj">Target button game object.</param>
	public override bool GUIButtonUpHandler(GameObject obj)
	{
		if(m_isLuckyWheelAnimating)
		{
			return true;
		}
		
		if(base.GUIButtonUpHandler(obj))
		{
			return true;
		}
		
		if(guiLuckyWheelContainer != null)
		{
			switch (obj.GetComponent<GUILiteButton>().ID)
			{					
			// Closes the wheel popup and disables the shop back button again, undoing what
			// GUI-Button-LuckyWheel enabled.
			case "GUI-Button-Back":
				cashShop.BackButton.GetComponent<GUILiteButton>().Disable(false);
				guiPopupBG.GetComponent<InventoryBackground>().SetVisible(false);
				return true;
			case "GUI-Button-LuckyWheelRoll":
				// Starts the roll; the button is hidden both here and inside
				// StartLuckyWheelAnimation.
				StartLuckyWheelAnimation();
				
				obj.SetActive(false);
				
				return true;
			case "GUI-Button-AdsLuckyWheelRoll":
				// A redeemed king bundle skips the ad; otherwise the ad result arrives in
				// RedeemLuckyWheelRollFromAd.
				if(m_saveGame.IsKingBundleRedeemed)
				{
					RedeemLuckyWheelRollFromAd(true);
				}
				else
				{
					// Show watch ad prompt
					AdsManager.Instance.ShowAd(RedeemLuckyWheelRollFromAd);
				}
				return true;
			default:
				break;
			}
		}
		
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-LuckyWheel":
			// Builds the popup and enables the shop back button so it can close it again.
			CreateLuckyWheel();
			cashShop.BackButton.GetComponent<GUILiteButton>().Enable(false);
			return true;
		case "GUI-Button-ServerReset":
			// Needed to delete playerpref data when reloading from server.
			PlayerPrefs.DeleteAll();
			m_saveGame.Save(true);

			UserDataManager.Instance.SetServerSaveDataLoadState();
			
			SceneManager.Instance.CreateNetworkLoadScreen();
			return true;
		case "GUI-Button-Challenges":
			AWSAppDataManager.Instance.UpdateDailyChallenges();
			// Daily challenges are refreshed before the scene switch.
			SceneManager.Instance.GoToScene("SceneChallenges", true, false);
			return true;
		case "GUI-Button-Story":
			// Before the tutorial is complete, any tutorial step still available sends the player
			// to the world map. With none available, the level after the last cleared one starts
			// directly in game in draw mode.
			if (!m_saveGame.TutorialComplete)
			{
				// if we haven't completed these tutorials before
				if (m_saveGame.LevelUpTutorialAvailable || 
				    m_saveGame.GachaTutorialAvailable || 
				    m_saveGame.EvolveTutorialAvailable || 
				    m_saveGame.TeamTutorialAvailable || 
				    m_saveGame.LeaderTutorialAvailable || 
				    m_saveGame.StageOneTutorialAvailable)
				{
					// goto world map
					// only if has play stage 1 tutorial etc
					SceneManager.Instance.GoToScene("SceneWorldMap", true, false);		
				}
				else
				{
					m_saveGame.CurrWorld = WorldElements.Tutorial;
					LevelManager.Instance.Mode = EditMode.NONE;
					LevelManager.Instance.StartMode = StartModeType.DRAW;
					LevelManager.Instance.CurrentLevel = (m_saveGame.LastClearedLevel + 1);
					SceneManager.Instance.GoToScene("SceneInGame", true, true);
				}
				
			}
			else
			{
				m_saveGame.CurrWorld = WorldElements.World_Map;
				SceneManager.Instance.GoToScene("SceneWorldMap", true, false);
			}
			return true;
		case "GUI-Button-DailyReward":
			// The popup is hidden and destroyed. The reward was already granted in
			// LoadDailyRewards, so the box only shows it; HUD indicators, currency and the black
			// overlay are then refreshed.
			dailyLoginBgGob.GetComponent<InventoryBackground>().SetVisible(false);
			Destroy(dailyLoginBgGob);
			ConfirmationBox box = new ConfirmationBox(string.Empty, 
				false, 
				"Daily",
				new List<int[]>() {ItemSettings.DailyLoginRewards[m_saveGame.CurrentLoginCycle][m_saveGame.CurrentLoginBonus]});
			RefreshHUDIndicators();
			cashShop.UpdateCurrency();
			guiPanelBlackOverlay.SetActive(false);
			return true;
		case "GUI-Button-Like":
			UserDataManager.Instance.FacebookPageLike();
			return true;
		// Toggles the two sub-buttons. When shown, they slide from y 165 and 230 down to 100 over
		// 0.1 s and are deactivated when the slide ends; when hidden, they are activated first and
		// slide back up.
		case "GUI-Button-GPGS":
			//Hide achievement button and leaderboard button OnClick
			if(guiButtonGooglePlayAchievements.activeSelf == true)
			{
				//RunAnimation
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,165f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().OnAnimationEnd(delegate {
					guiButtonGooglePlayAchievements.SetActive(false);
				});
				
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,230f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().OnAnimationEnd(delegate {
					guiButtonGooglePlayLeaderboards.SetActive(false);
				});
				
				
			}
			else // Show achievement button and leaderboard button
			{
				guiButtonGooglePlayAchievements.SetActive(true);
				//RunAnimation
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,100f),new Vector2(-75f,165f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().OnAnimationEnd(delegate {
					
				});
				
				guiButtonGooglePlayLeaderboards.SetActive(true);
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,100f),new Vector2(-75f,230f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().OnAnimationEnd(delegate {
					
				});
			}
			
			return true;
			
		case "GUI-Button-GPGS-Achievements":
			// When already signed in, the sub-buttons are hidden and achievements opened.
			// Otherwise the same steps are stored as the OnGPGPSLogIn callback before sign-in is
			// requested.
			if(AchievementsManager.Instance.IsLoggedInGooglePlay())
			{
				//Hide the buttons
				//RunAnimation
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,165f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().OnAnimationEnd(delegate {
					guiButtonGooglePlayAchievements.SetActive(false);
				});
				
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,230f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().OnAnimationEnd(delegate {
					guiButtonGooglePlayLeaderboards.SetActive(false);
				});
				
				AchievementsManager.Instance.ShowGooglePlayAchievements();
			}
			else
			{
				AchievementsManager.Instance.OnGPGPSLogIn = delegate {
					guiButtonGooglePlayAchievements.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,165f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
					guiButtonGooglePlayAchievements.GetComponent<GUILite>().OnAnimationEnd(delegate {
						guiButtonGooglePlayAchievements.SetActive(false);
					});
					
					guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,230f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
					guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().OnAnimationEnd(delegate {
						guiButtonGooglePlayLeaderboards.SetActive(false);
					});
					
					AchievementsManager.Instance.ShowGooglePlayAchievements();
				};
				AchievementsManager.Instance.LogInGooglePlay();
			}
			return true;
			
		case "GUI-Button-GPGS-Leaderboards":
			// Same flow as achievements, ending with the leaderboards view instead.
			if(AchievementsManager.Instance.IsLoggedInGooglePlay())
			{
				//Hide the buttons
				//RunAnimation
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,165f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayAchievements.GetComponent<GUILite>().OnAnimationEnd(delegate {
					guiButtonGooglePlayAchievements.SetActive(false);
				});
				
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,230f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
				guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().OnAnimationEnd(delegate {
					guiButtonGooglePlayLeaderboards.SetActive(false);
				});
				
				AchievementsManager.Instance.ShowGooglePlayLeaderboards();
			}
			else
			{
				AchievementsManager.Instance.OnGPGPSLogIn = delegate {
					guiButtonGooglePlayAchievements.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,165f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
					guiButtonGooglePlayAchievements.GetComponent<GUILite>().OnAnimationEnd(delegate {
						guiButtonGooglePlayAchievements.SetActive(false);
					});
					
					guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().AddAnimation(new Vector2(-75f,230f),new Vector2(-75f,100f),0.1f,Easing.TYPE.LERP);
					guiButtonGooglePlayLeaderboards.GetComponent<GUILite>().OnAnimationEnd(delegate {
						guiButtonGooglePlayLeaderboards.SetActive(false);
					});
					
					AchievementsManager.Instance.ShowGooglePlayLeaderboards();
				};
				AchievementsManager.Instance.LogInGooglePlay();
			}
			return true;
		case "GUI-Button-KingBundle":
			// Marks the bundle seen in the save and clears its badge before opening the bundle
			// announcement.
			m_saveGame.IsKingBundleSeen = true;
			guiKingBundleButton.NewAmount = 0;
			SceneManager.Instance.CreateKingBundleAnnouncemt();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// SceneEvent handler
	/// </summary>
	/// <param name="m">M.</param>
	public override void OnSceneEvent(Message m)
	{
		base.OnSceneEvent(m);
		MessageSceneEvent message = (MessageSceneEvent)m;
		SceneEvent ev = message.Event;
		
		switch (ev)
		{
		// On READY, the same dot-tutorial case that locked the buttons in Start fires the
		// DOTMISSED dialogue and points at the equipment button.
		case SceneEvent.READY:
			// Trigger dialogue box if player hasn't collect the DD
			if(!m_saveGame.DotTutorialCleared && m_saveGame.EquipmentTutorialCleared)
			{
				new MessageDialogueTrigger("DOTMISSED");				
				ShowPointerToHUD(BottomButtons.EQUIPMENT);
			}
			break;
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update()
	{
		// Android back key. With the daily popup open, it simulates a full press of the collect
		// button. Otherwise, if the shop back button is not interactable and no box or
		// announcement is showing, it asks whether to quit. m_BackButtonPressed stops repeats, and
		// the scene init and exit states are ignored.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) 
		{
			if (!m_BackButtonPressed && SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_INIT && SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_EXITING)
			{
				if (dailyLoginBgGob != null && dailyLoginBgGob.activeInHierarchy)
				{
					GUIButtonDownHandler(guiButtonGetReward);
					GUIButtonUpHandler(guiButtonGetReward);
					m_BackButtonPressed = true;
				}
				else if (cashShop.BackButton != null && !cashShop.BackButton.GetComponent<Button>().interactable && SceneManager.Instance.ConfirmBox == null && !SceneManager.Instance.IsAnnouncementsShowing)
				{
					new ConfirmationBox(SceneText.Localized.MenuHUD_QuitAppWarning, true, "Quit App");
					m_BackButtonPressed = true;
				}
			}
		}
		
		base.Update();
		
		// After the base update, the shared update manager and the message queue are ticked with
		// this frame's delta.
		UpdateManager.Instance.DoUpdate(Time.deltaTime);
		Messenger.Update(Time.deltaTime);
		
		// Retries Start while it is still returning early for unloaded bundles.
		if (!m_IsInit && DDAssetBundleManager.Instance.HasLoaded)
		{
			Start();
		}

		// Update Darklets position
		if (m_IsInit && m_darklets != null && m_darklets[1] != null)
		{
			// Index 0 stays fixed. Each other darklet is placed at its angle, which then grows by
			// 0.75 rad per second, wrapped below 2π, so a full lap takes about 8.4 seconds.
			for (int i = 1; i < m_darklets.Count && i < m_darkletAngels.Count; i++)
			{
				m_darklets[i].transform.localPosition = PosOnEllipse(m_darkletAngels[i]);
				m_darkletAngels[i] = (m_darkletAngels[i] + Time.deltaTime * DARKLET_ROTATION_SPEED_FACTOR) % (2 * Mathf.PI);
			}
		}
		
		// Update Lucky Wheel countdown
		if (guiLuckyWheelSubtitle != null &&
			m_saveGame.LuckyWheelNumRegularRollsTaken >= ItemSettings.LuckyWheelNumRegularRolls)
		{
			// Update countdown
			TimeSpan secondsLeft = m_saveGame.LuckyWheelNextReset - AWSAppDataManager.Instance.ServerTime();
			// Refresh count if top of hour
			if (secondsLeft.TotalSeconds < 0)
			{
				// The reset time has passed while regular rolls are used up. The counters are
				// reset and the wheel rebuilt at once unless a roll is animating; in that case the
				// countdown shows zero until the roll ends.
				if (!m_isLuckyWheelAnimating)
				{
					m_saveGame.ResetLuckyWheelRollCount();
					CreateLuckyWheel();
				}
				else
				{
					secondsLeft = new TimeSpan(0);
				}
			}
			
			// Formats H:MM:SS with the localized separator; for example, 1 h 5 min 9 s gives
			// 1:05:09. Hours is the TimeSpan hours component, so whole days are not counted.
			StringBuilder timerString = new StringBuilder(8);
			timerString.Append(secondsLeft.Hours.ToString());
			timerString.Append(SceneText.Localized.Punctuation_Colon);
			if (secondsLeft.Minutes < 10)
			{
				timerString.Append("0");
			}
			timerString.Append(secondsLeft.Minutes.ToString());
			timerString.Append(SceneText.Localized.Punctuation_Colon);
			if (secondsLeft.Seconds < 10)
			{
				timerString.Append("0");
			}
			timerString.Append(secondsLeft.Seconds.ToString());
			guiLuckyWheelSubtitle.GetComponent<GUILiteText>().SetText (string.Format(SceneText.Localized.LuckyWheel_NextRollCountdown, timerString.ToString()));
		}
		
		if(m_isLuckyWheelAnimating)
		{
			// Update animation timer
			m_luckyWheelAnimationTotalTime += Time.deltaTime;
			
			// Counts down to the next step. At zero the timer is reloaded with the interval chosen
			// on the previous step, so an interval set below only applies from the step after.
			if(m_luckyWheelAnimationTimer > 0)
			{
				m_luckyWheelAnimationTimer -= Time.deltaTime;
			}
			else
			{
				m_luckyWheelAnimationTimer = m_luckyWheelCurrentSpeed;
				
				// Slow down over time
				if(m_luckyWheelAnimationTotalTime < LUCKY_WHEEL_FAST_ANIMATION_DURATION)
				{
					// During the first second, the glow steps every 0.05 s.
					m_luckyWheelCurrentSpeed = LUCKY_WHEEL_FAST_INTERVAL;
				}
				else if(m_luckyWheelAnimationTotalTime < LUCKY_WHEEL_MEDIUM_ANIMATION_DURATION)
				{
					// From 1 to 4 seconds, the interval eases linearly from 0.05 to 0.2. For
					// example, at 2.5 s, t = 1.5 / 3 = 0.5, giving 0.125.
					m_luckyWheelCurrentSpeed = Mathf.Lerp(LUCKY_WHEEL_FAST_INTERVAL, LUCKY_WHEEL_MED_INTERVAL, (m_luckyWheelAnimationTotalTime - LUCKY_WHEEL_FAST_ANIMATION_DURATION) / (LUCKY_WHEEL_MEDIUM_ANIMATION_DURATION - LUCKY_WHEEL_FAST_ANIMATION_DURATION));
				}
				else if(m_luckyWheelAnimationTotalTime < LUCKY_WHEEL_MEDIUM_ANIMATION_DURATION)
				{
					m_luckyWheelCurrentSpeed = LUCKY_WHEEL_MED_INTERVAL;
				}
				else
				{
					// Dynamically determine where it stops
					int luckyWheelSlowIndexOffset = LUCKY_WHEEL_SLOW_INDEX_OFFSET;
					int luckyWheelSuperSlowIndexOffset = LUCKY_WHEEL_SUPER_SLOW_INDEX_OFFSET;
					
					// With 7 or fewer rewards left, both offsets shrink by 8 minus that count. For
					// example, 5 left gives slow 6 − 3 = 3 and super slow 3 − 3 = 0.
					if(m_saveGame.GetLuckyWheelNumAvailableRewards() <= 7)
					{
						luckyWheelSlowIndexOffset -= (8 - m_saveGame.GetLuckyWheelNumAvailableRewards());
						luckyWheelSuperSlowIndexOffset -= (8 - m_saveGame.GetLuckyWheelNumAvailableRewards());
					}
					
					// Flyby ends the first time the glow is exactly slow offset + 1 steps from the
					// target (7 with the defaults), so the slowdown covers only the last stretch.
					if (GetIndexDistanceToTarget() == luckyWheelSlowIndexOffset + 1)
					{
						m_luckyWheelRequiresFlyby = false;
					}

					if(m_luckyWheelRequiresFlyby)
					{
						// During flyby, the pace holds at the medium 0.2 s.
						m_luckyWheelCurrentSpeed = LUCKY_WHEEL_MED_INTERVAL;
					}
					else
					{
						// Check if it's time to end
						if(m_luckyWheelCurrentHightlightedReward == m_luckyWheelTargetReward)
						{
							// The glow has landed on the target. The animation flag is cleared
							// first so no tick sound plays below; then the reward is granted,
							// shown, counted and saved, and the wheel rebuilt.
							m_isLuckyWheelAnimating = false;
							
							// Acquire earned prize
							ItemSettings.ProcessReward(ItemSettings.LuckyWheelRewards[m_luckyWheelTargetReward],
								false);

							new ConfirmationBox(string.Empty,
							                    false,
							                    "Lucky Wheel Reward",
							                    new List<int[]> { ItemSettings.LuckyWheelRewards[m_luckyWheelTargetReward] });

							// Destroy stuff
							Destroy(guiLuckyWheelRewardGlow);
							// Nulled so the step block at the end of this update skips the
							// destroyed glow.
							guiLuckyWheelRewardGlow = null;
							
							// Increment the roll counter
							if (m_saveGame.LuckyWheelNumRegularRollsTaken < ItemSettings.LuckyWheelNumRegularRolls)
							{
								// Regular rolls are used up first, and taking one also sets the
								// next reset time. Ad rolls only increase their own count.
								m_saveGame.LuckyWheelNumRegularRollsTaken++;
								m_saveGame.LuckyWheelNextReset = m_saveGame.GetNextLuckyWheelReset();
							}
							else
							{
								m_saveGame.LuckyWheelNumAdsRollsTaken++;
							}

							// Control display of New icon
							if (m_saveGame.LuckyWheelNumRegularRollsTaken < ItemSettings.LuckyWheelNumRegularRolls ||
							    m_saveGame.LuckyWheelNumAdsRollsTaken < ItemSettings.LuckyWheelNumAdsRolls)
							{
								guiLuckyWheelButton.GetComponent<GUILiteButton>().NewAmount = -1;
							}
							else
							{
								guiLuckyWheelButton.GetComponent<GUILiteButton>().NewAmount = 0;
							}
							
							// Save obtained reward
							m_saveGame.SetLuckyWheelRewardCollectionState(m_luckyWheelTargetReward, true);
							m_saveGame.Save(true);
							
							CreateLuckyWheel();
						}
						else
						{
							// Check if the current index is 2 steps away from target index
							if (GetIndexDistanceToTarget() == 3 &&
							    (m_luckyWheelTargetReward == 0 || 
							(!m_saveGame.IsLuckyWheelRewardObtained(0) && m_luckyWheelTargetReward == GetAdjacentLuckyWheelIndex(0, true)) || 
							m_luckyWheelTargetReward == 3 || 
							(!m_saveGame.IsLuckyWheelRewardObtained(3) && m_luckyWheelTargetReward == GetAdjacentLuckyWheelIndex(3, true)) || 
							m_luckyWheelTargetReward == 12 || 
							(!m_saveGame.IsLuckyWheelRewardObtained(12) && m_luckyWheelTargetReward == GetAdjacentLuckyWheelIndex(12, true)) || 
							m_luckyWheelTargetReward == 15 || 
							(!m_saveGame.IsLuckyWheelRewardObtained(15) && m_luckyWheelTargetReward == GetAdjacentLuckyWheelIndex(15, true))))
							{
								// Extra slow down before final decision
								m_luckyWheelCurrentSpeed = LUCKY_WHEEL_SUPER_SUPER_SLOW_INTERVAL;
							}
							else if (GetIndexDistanceToTarget() <= luckyWheelSuperSlowIndexOffset)
							// Check if it's a few steps away from target index
							{
								// Within the super slow offset (3 by default), steps are 1.25 s
								// apart. The 2 s case above applies only at exactly 3 steps from a
								// target that is cell 0, 3, 12 or 15, or the unwon cell right
								// after one of them.
								m_luckyWheelCurrentSpeed = LUCKY_WHEEL_SUPER_SLOW_INTERVAL;
							}
							else if(GetIndexDistanceToTarget() <= luckyWheelSlowIndexOffset)
							{
								// Within the slow offset (6 by default), steps are 0.6 s apart;
								// for example, at 5 steps away.
								m_luckyWheelCurrentSpeed = LUCKY_WHEEL_SLOW_INTERVAL;
							}
							else
							{
								// Farther out, the glow keeps the medium 0.2 s pace.
								m_luckyWheelCurrentSpeed = LUCKY_WHEEL_MED_INTERVAL;
							}
						}
					}
				}
				
				if(guiLuckyWheelRewardGlow != null)
				{
					// Each step moves the glow one unwon cell forward around the ring and snaps it
					// onto that icon.
					m_luckyWheelCurrentHightlightedReward = GetAdjacentLuckyWheelIndex(m_luckyWheelCurrentHightlightedReward, true);
					guiLuckyWheelRewardGlow.transform.localPosition = m_luckyWheelRewardIcons[m_luckyWheelCurrentHightlightedReward].transform.localPosition;
					
					// Play an SFX that's quite long to create the illusion of ringing bells.
					SoundLayers audioLayer;
					switch(m_luckyWheelSFXSoundLayerSwitch)
					{
					case 0:
						audioLayer = SoundLayers.SFX;
						break;
					case 1:
						audioLayer = SoundLayers.SFX_BOSS_HIT;
						break;
					case 2:
						audioLayer = SoundLayers.SFX_LASER;
						break;
					default:
						audioLayer = SoundLayers.SFX;
						break;
					}
					
					// Only play the sound while the animation is ongoing, and stop when the wheel ends.
					if (m_isLuckyWheelAnimating)
					{
						// Ticks play only while animating, rotating through three layers so
						// consecutive long clips play on different layers.
						AudioManager.Instance.PlayOnce(110, SoundLibrary.GetSoundLayerString(audioLayer));
						m_luckyWheelSFXSoundLayerSwitch = (m_luckyWheelSFXSoundLayerSwitch + 1) % 3;
					}
				}
			}
		}
	}

	/// <summary>
	/// Transports to the proper position on the ellipse.
	/// 0f is along the right side of the ellipse circumfrence, then counter-clockwise.
	/// </summary>
	/// <returns>The on ellipse.</returns>
	/// <param name="angle">Angle.</param>
	private Vector3 PosOnEllipse(float angle)
	{
		float y;
		float x;
		float rads;
		// The angle is negated, so increasing angles move from (180, 0) to (0, −135) at π/2 and
		// (−180, 0) at π. x uses the 180 half-width and y the 135 half-height.
		rads = -angle % (2 * Mathf.PI);
		x = ELLIPSE_HALF_WIDTH * Mathf.Cos(rads);
		
		y = ELLIPSE_HALF_HEIGHT * Mathf.Sin(rads);
		
		return new Vector3(x, y, 0f);
	}
	
	/// <summary>
	/// Enables handling of GUI button presses for the bottom HUD buttons.
	/// </summary>
	public override void EnableBottomButtons()
	{
		// Re-enables story and challenges, which Start may have disabled for tutorials, before the
		// base enables its own bottom buttons.
		guiButtonStoryMode.GetComponent<GUILiteButton>().Enable(true);
		guiButtonChallenges.GetComponent<GUILiteButton>().Enable(true);
		
		base.EnableBottomButtons();
	}
}
