/*
 * Runs the menu HUD shared by the menu scenes: the top cash-shop bar, the bottom navigation
 * buttons with their badge counts, the settings and lose-tips popups, reward and notification
 * confirmation boxes, tutorial pointers, and a panel that slides in to count up the Darklet star
 * total. m_saveGame must hold the save before InitHUD runs, because almost every method reads or
 * writes it. InitHUD sets up the cash shop and popup frame, locks buttons during the tutorial and
 * opens pending boxes. Once the cash shop and confirmation box have passed on a press,
 * GUIButtonDownHandler only plays the click sound, while GUIButtonUpHandler does the work. Answers
 * from confirmation boxes return through OnConfirmBox, matched by box ID. A READY scene event is
 * ignored while boxes remain and is posted again once they clear, which starts the tutorial
 * dialogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SceneMenuHUD : SceneGUI
{
	/// <summary>
	/// Seconds between the counter reaching its target and the panel starting to slide back out;
	/// Update counts this in m_dotPanelAnimationDelayTimer.
	/// </summary>
	private const float DOT_PANEL_ANIMATION_DELAY = 0.25f;
	/// <summary>
	/// Seconds the displayed star count takes to move from m_currDotPoints to m_targetDotPoints;
	/// Update divides the elapsed timer by this value to get the fraction of the way.
	/// </summary>
	private const float DOT_POINTS_COUNTER_ANIMATION_TIME = 1f;
	/// <summary>
	/// Duration of each slide, both the slide in started in CreateDotPointsPanel and the slide back
	/// out started in Update.
	/// </summary>
	private const float DOT_PANEL_ANIMATION_TIME = 1f;

	/// <summary>
	/// Save data read and written by nearly every method here. Update only reaches it after the
	/// m_IsInit check, and the resume handler tests it for null, but InitHUD, the button handlers
	/// and the message handlers use it directly.
	/// </summary>
	protected SaveGame m_saveGame = null;

	/// <summary>
	/// Serialized so the scene can set up the top bar. It supplies the back button, the top-button
	/// enable and disable calls, currency and energy refreshes, and the popup background.
	/// </summary>
	[SerializeField]
	protected UICashShop cashShop = new UICashShop();
	/// <summary>
	/// Shared popup frame that both the settings panel and the lose-tips panel fill. It is only
	/// assigned in InitHUD when hasTop is true, so those panels need a HUD that was set up with the
	/// top bar.
	/// </summary>
	protected InventoryBackground guiPopupBG = null;
	/// <summary>
	/// The BGM, SFX and double-tap toggle buttons are created in CreateSettingsPanel and relabelled
	/// by the Reset*Text methods, which expect these fields to already hold the buttons.
	/// </summary>
	private GameObject guiBGMToggle = null;
	private GameObject guiSFXToggle = null;
	private GameObject guiDoubleTapButton = null;
	private GameObject guiSettingsBG = null;
	private GameObject guiQuitSettings = null;
	/// <summary>
	/// Non-null once the settings panel has been built. GUIButtonDownHandler and GUIButtonUpHandler
	/// use it to decide whether to try the settings button IDs.
	/// </summary>
	private GameObject guiSettingsContainer = null;
	/// <summary>
	/// Non-null once the lose-tips panel has been built. It makes the button handlers check the
	/// lose-tips IDs, but only after the settings branch has had its turn.
	/// </summary>
	private GameObject guiLoseTipsContainer = null;

	// Common.
	[SerializeField, Header("MenuHUD Pointers")]
	private GameObject guiButtonEquip = null;
	/// <summary>
	/// The four bottom navigation buttons are wired in the Inspector and are used without null
	/// checks by the enable, disable and badge methods.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonShop = null;
	[SerializeField]
	private GameObject guiButtonTeam = null;
	[SerializeField]
	private GameObject guiButtonMemories = null;
	[SerializeField]
	private GameObject guiButtonSettings = null;
	
	// DOT Popup container.
	private GameObject guiDotNotificationContainer = null;
	/// <summary>
	/// The notification container stays at a fixed place. The dummy container inside it is what
	/// slides, so Update can move it out and then destroy the outer container, which removes
	/// everything at once.
	/// </summary>
	private GameObject guiDotDummyContainer = null;

	/// <summary>
	/// Text object whose value Update rewrites each frame while the count animates.
	/// </summary>
	private GameObject guiDotPts = null;

	/// <summary>
	/// Set by the slide-in completion callback and cleared when the slide-out starts. While it is
	/// true, Update runs the counter and the delay timers.
	/// </summary>
	private bool m_isDotPointsAnimating = false;
	private float m_dotPointAnimationTimer = 0;
	private float m_dotPanelAnimationDelayTimer = 0;
	/// <summary>
	/// Starting value of the displayed count. InitHUD sets it to the saved star count,
	/// CreateDotPointsPanel(int) may shift it, and Update sets it to the target once counting ends.
	/// </summary>
	private int m_currDotPoints = 0;
	/// <summary>
	/// Value the counter moves toward. It is read from the save only when the slide in ends, so
	/// stars added before then are included.
	/// </summary>
	private int m_targetDotPoints = 0;
	
	/// <summary>
	/// If user has left the app.
	/// </summary>
	private bool mHasLeftApp = false;
	/// <summary>
	/// Remembers whether the back button was already not interactable when settings opened during
	/// the tutorial, so closing settings can disable it again instead of leaving it enabled.
	/// </summary>
	private bool m_backButtonIsDisabled = false;
	/// <summary>
	/// Set when a READY scene event is handled. While it is false, a CONFIRMATION_BOXES_CLEAR
	/// message posts READY again, so tutorial dialogue waits until the opening boxes are dismissed.
	/// </summary>
	private bool m_isSceneReady = false;

	/// <summary>
	/// Set by InitHUD when it loads world-map dialogue, so the EXIT scene event knows to clean that
	/// dialogue up.
	/// </summary>
	protected bool m_hasWorldDialogue = false;
	private bool m_hasMemoryDialogueShown = false;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public override void OnDisable()
	{
		// Unsubscribes the same two handlers OnEnable subscribes, so a disabled HUD no longer
		// reacts to scene or GUI messages.
		Messenger.Remove(typeof(MessageSceneEvent), this.OnSceneEvent);
		Messenger.Remove(typeof(MessageGameGUI), this.OnGameGUIMessage);
		
		base.OnDisable();
	}
					
	/// <summary>
	/// Raises the enable event
	/// </summary>
	public override void OnEnable()
	{		
		// Scene events drive the tutorial flow in OnSceneEvent, and GUI messages carry box
		// clearing, reward refreshes and unpausing to OnGameGUIMessage.
		Messenger.Listen(typeof(MessageSceneEvent), this.OnSceneEvent);
		Messenger.Listen(typeof(MessageGameGUI), this.OnGameGUIMessage);
		
		base.OnEnable();	
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public override void Start()
	{
		base.Start();
		// The base Start runs first, then the network loading overlay is removed so the menu
		// becomes visible.
		SceneManager.Instance.RemoveNetworkLoadScreen();
	}
			
	/// <summary>
	///  Update is called once per frame
	/// </summary>
	public override void Update()
	{	
		// On Android, Escape is the hardware back key. It is turned into a press and release of
		// the cash-shop back button, so it goes through exactly the same handling as tapping that
		// button.
		if(Application.platform == RuntimePlatform.Android) 
		{
            // The back key is ignored while a scene is loading or exiting, while a confirmation
            // box is open, when the back button is missing or not interactable, or after an
            // earlier press has set m_BackButtonPressed.
            bool canProcessMainMenu = SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_LOADING &&
                                      SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_EXITING &&
                                      SceneManager.Instance.ConfirmBox == null &&
				                      cashShop.BackButton != null && cashShop.BackButton.GetComponent<Button>().interactable &&
				                      !m_BackButtonPressed;
            
            if (Input.GetKeyDown(KeyCode.Escape) && canProcessMainMenu)
            {
                GUIButtonDownHandler(cashShop.BackButton);
                GUIButtonUpHandler(cashShop.BackButton);
                
                // While this flag stays true, later Escape presses skip the simulated tap.
                m_BackButtonPressed = true;
            }
        }

		base.Update();

		// Everything below needs the initialised HUD and the save data, so it is skipped until
		// m_IsInit is set.
		if ( !m_IsInit )
			return;

		if( m_isDotPointsAnimating )
		{
			// There are three phases. For one second the count moves toward the target. Then the
			// value snaps to the exact target and a 0.25 s pause runs. Then the dummy container
			// slides back to x = -305 and, when that slide ends, the whole notification container
			// is destroyed.
			if( m_dotPointAnimationTimer >= DOT_POINTS_COUNTER_ANIMATION_TIME )
			{
				// The delay timer is still zero only on the first frame after counting ends, so
				// the exact target is written once, covering any rounding left by the last
				// counting frame.
				if( m_dotPanelAnimationDelayTimer == 0 )
				{
					m_currDotPoints = m_targetDotPoints;
					guiDotPts.GetComponent<GUILiteText>().SetText( m_currDotPoints.ToString() );
				}
				if ( m_dotPanelAnimationDelayTimer >= DOT_PANEL_ANIMATION_DELAY )
				{
					m_isDotPointsAnimating = false;
					
					guiDotDummyContainer.GetComponent<GUILite>().AddAnimation( new Vector2(-305, 15), DOT_PANEL_ANIMATION_TIME, Easing.TYPE.COSERP );
					// Destroying the outer container also removes the dummy, icon, cloud and text
					// created under it in CreateDotPointsPanel.
					guiDotDummyContainer.GetComponent<GUILite>().OnAnimationEnd( delegate {
						Destroy( guiDotNotificationContainer );
					});
				}
				else
				{
					m_dotPanelAnimationDelayTimer += Time.deltaTime;
				}
			}
			else
			{
				m_dotPointAnimationTimer += Time.deltaTime;
				
				// Linear progress from the start value: with m_currDotPoints 10, target 20 and 0.5
				// s elapsed, the offset is round(10 × 0.5) = 5, so 15 is shown. m_currDotPoints
				// itself stays 10 until the snap.
				int offset = Mathf.RoundToInt( ( m_targetDotPoints - m_currDotPoints ) * ( m_dotPointAnimationTimer/DOT_POINTS_COUNTER_ANIMATION_TIME ) );
				guiDotPts.GetComponent<GUILiteText>().SetText( ( m_currDotPoints + offset ).ToString() );
			}
		}

		// A negative time to the daily reset means the reset moment has passed. The daily modes
		// are reset here without reloading the scene, unlike the resume handler.
		if( m_saveGame.GetTimeSpanToDailyReset().TotalSeconds < 0 )
		{
			m_saveGame.ResetDailyModes();
		}
		
		if( cashShop != null )
		{
			cashShop.UpdateEnergyUI ();
		}
	}
	
	
	/// <summary>
	/// Raises the confirm box event.
	/// </summary>
	/// <param name="m">M.</param>
	public override void OnConfirmBox( Message m )
	{
		// Each check below is independent and matches on the box ID, so one ID could match more
		// than one block, for example a ratings ID that also appears in the switch.
		base.OnConfirmBox( m );
		
		MessageConfirmBoxConfirm e = (MessageConfirmBoxConfirm)m;
		// The download offer leads to the download on the main menu, as the lobby's Update does.
		if( e.ID == "DownloadRewards" )
		{
			// The flag is read after the main menu loads; OnSceneEvent shows the download prompt
			// when it is set and the tutorial is complete.
			m_saveGame.RequiresDownloadPrompt = true;
			SceneManager.Instance.GoToScene( "SceneMainMenu" );
		}
		// Purchase IDs end in a numeric offset after the last '-', for example "BuyPremium-3" buys
		// offset 3. IDs containing "Close" are the box being dismissed, not a purchase. A last
		// segment that is not an integer makes int.Parse throw.
		if( e.ID.Contains("BuyPremium-") && !e.ID.Contains("Close") )
		{
			string[] Id = e.ID.Split('-');
			int Offset = int.Parse( Id[Id.Length-1] );
			
			IAPStore.Instance.BuyProduct_Aether( Offset );
			
			// After the purchase call the premium tab and currency display are rebuilt from the
			// cash shop's data.
			cashShop.SetUpPremiumTab();
			cashShop.UpdateCurrency();
		}

		// The ratings answers are told apart by the localized button text inside the ID, so these
		// checks depend on the current language's strings.
		if( e.ID.Contains("Ratings Prompt") )
		{
			if( e.ID.Contains( SceneText.Localized.RatingsPrompt_Never ) )
			{
				if( Debug.isDebugBuild )
					Debug.Log( "Never Show Ratings" );
				// Choosing "Never" sets LastBossFought to Dark and records that the prompt has
				// been shown; "Not now" below does the same reset without that record.
				m_saveGame.LastBossFought = (int)WorldElements.Dark;
				m_saveGame.HasRatingsPromptShown = true;
				m_saveGame.Save( true );
			}
			else if( e.ID.Contains( SceneText.Localized.RatingsPrompt_NotNow ) )
			{
				if( Debug.isDebugBuild )
					Debug.Log( "Ratings Not Now" );
				
				// LastBossFought is copied into LastBossDefeated before it is overwritten.
				// HasRatingsPromptShown stays false, so the prompt can appear again.
				m_saveGame.LastBossDefeated = m_saveGame.LastBossFought;
				m_saveGame.LastBossFought = (int)WorldElements.Dark;
				m_saveGame.Save( true );
			}
			else if( e.ID.Contains( SceneText.Localized.RatingsPrompt_RateUs ) )
			{
				if( Debug.isDebugBuild )
					Debug.Log( "Redirect to app store" );

				// The store page only opens on Android. The empty branch leaves that installer
				// without a redirect, but the save flags below are still set, so the prompt stops
				// appearing on every platform.
				if( Application.platform == RuntimePlatform.Android ) 
				{
					// This string comes from Settings.
					if( Settings.ANDROID_INSTALLER_PACKAGE_NAME == "com.android.vending" )    // My setting for Google Play.
					{
						Application.OpenURL("market://details?id=com.lorravik.DarkDot");
					}
					else if( Settings.ANDROID_INSTALLER_PACKAGE_NAME == "com.amazon.venezia" )   // My setting for Amazon.
					{
						// Amazon Curosity does not have a rating dialog.
					}
					else
					{
						Application.OpenURL("market://details?id=com.lorravik.DarkDot");
					}
				}

				m_saveGame.LastBossFought = (int)WorldElements.Dark;
				m_saveGame.HasRatingsPromptShown = true;
				m_saveGame.Save( true );
			}
		}
		
		switch( e.ID )
		{
			case "Close-First Clear":
				// Pairs with the First Clear box InitHUD opens, whose reward list shows the same
				// 60 gold and 8 premium. The flag is cleared only here, so InitHUD keeps showing
				// the box until it is closed.
				m_saveGame.HasFirstClearReward = false;

				m_saveGame.AddGold( 60, false );
				m_saveGame.AddPremium( 8, false, true );
				m_saveGame.Save( true );

				if( cashShop != null ) cashShop.UpdateCurrency();
				break;
			case "Close-New Crowns":
				// Rewards scale with the crown count, matching the amounts InitHUD shows: two new
				// crowns grant 20 gold and 6 premium. Resetting the increment to zero stops
				// InitHUD from offering the box again.
				m_saveGame.AddGold( 10 * m_saveGame.NewCrownIncrement, false );
				m_saveGame.AddPremium( 3 * m_saveGame.NewCrownIncrement, false, true );
				m_saveGame.NewCrownIncrement = 0;
				m_saveGame.Save( true );
				
				if( cashShop != null ) cashShop.UpdateCurrency();
				break;
			case "Close-All Crowns":
				// Fixed 10 gold and 3 premium, the same amounts listed in InitHUD's All Crowns
				// box; clearing the flag makes the reward a one-time grant.
				m_saveGame.HasAllCrownClearReward = false;

				m_saveGame.AddGold( 10, false );
				m_saveGame.AddPremium( 3, false, true );
				m_saveGame.Save( true );

				if( cashShop != null ) cashShop.UpdateCurrency();
			break;
			case "Skip Tutorial":
				
				// Gives the player the inventory and currency of a finished tutorial run. Gold and
				// premium are first spent down to zero, so the balance ends at exactly 40 gold and
				// 16 premium whatever it was before.
				PlayerInventoryManager.Instance.SetPostTutorialInventory();
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Disabled;
				
				m_saveGame.SpendGold( m_saveGame.Gold );
				m_saveGame.SpendPremium( m_saveGame.Premium );
				
				m_saveGame.AddGold( 40, false ); // 20 Tutorial gold + 20 Level End.
				m_saveGame.AddPremium( 16, false, false );
				
				// Adds the difference up to 30, so the star count ends at 30. For example, with 12
				// stars the call adds 18, and with 35 it passes -5.
				m_saveGame.IncrementDarkletStarCount( 30 - m_saveGame.DarkletStarCount, false );
				
				m_saveGame.GachaTutorialAvailable = false;
				m_saveGame.TeamTutorialAvailable = false;
				m_saveGame.EvolveTutorialAvailable = false;						
				m_saveGame.LevelUpTutorialAvailable = false;
				m_saveGame.LeaderTutorialAvailable = false;
				
				// Every world-map tutorial flag is cleared, but stage one is made available and
				// the tutorial is marked neither completing nor complete, so play resumes from the
				// first stage on the world map with LastClearedLevel at 0.
				m_saveGame.StageOneTutorialAvailable = true;
				m_saveGame.TutorialCompleting = false;
				m_saveGame.TutorialComplete = false;						
				
				m_saveGame.LastClearedLevel = 0;
				
				m_saveGame.Save( true );
				
				// Analytics: Tutorial Skipped.
				AnalyticsManager.Instance.EventString( AnalyticsSettings.Event.tutorial_skipped, "true" );
				AnalyticsManager.Instance.CustomEvent( AnalyticsSettings.Event.tutorial_skipped, new Dictionary<string, object>() {
														{ "skipped", "true" }});
				
				SceneManager.Instance.GoToScene( "SceneWorldMap" );
			break;
			case "Quit App":
				
				if( Debug.isDebugBuild )
					Debug.Log( "Quitting App" );
				
				Application.Quit();
				break;
		}
	}

	/// <summary>
	/// Initialises the HUD and shows any pending notifications.
	/// </summary>
	/// <param name="hasTop">If the scene has the top bar.</param>
	/// <param name="hasBottom">If the scene has the bottom buttons.</param>
	protected void InitHUD( bool hasTop, bool hasBottom )
	{
		// Records the star count before anything is shown, so a later CreateDotPointsPanel can
		// tell whether the start value has already been shifted.
		m_currDotPoints = m_saveGame.DarkletStarCount;

		if( hasTop )
		{
			// The save is passed by ref. guiPopupBG depends on this branch, so the settings and
			// lose-tips panels need the top bar.
			cashShop.Init( ref m_saveGame );
			guiPopupBG = cashShop.VIPBackground;
		}

		if( hasBottom )
		{
			RefreshHUDIndicators();

			// During the tutorial every top and bottom button is locked; tutorial pointers later
			// enable one button at a time through ShowPointerToHUD.
			if( !m_saveGame.TutorialComplete )
			{
				DisableBottomButtons();
				DisableTopButtons();
			}
		}

		// Load the dialogue for the world map tutorials.
		bool isWorldMap = SceneManager.Instance.SceneName == "SceneWorldMap";
		// Dialogue is loaded on the world map while any of four tutorials is pending, or in any
		// scene while the tutorial is completing. m_hasWorldDialogue makes the EXIT event release
		// it.
		bool hasWorldMapTutorial = m_saveGame.LevelUpTutorialAvailable ||
		                           m_saveGame.EvolveTutorialAvailable ||
		                           m_saveGame.TeamTutorialAvailable ||
		                           m_saveGame.GachaTutorialAvailable;
		if( ( isWorldMap && hasWorldMapTutorial ) || m_saveGame.TutorialCompleting )
		{
			DialogueManager.Instance.Init();
			DialogueManager.Instance.LoadDialogue();
			m_hasWorldDialogue = true;
		}

		if( m_saveGame.RequiresEndingPrompt )
		{
			// Notification flags below are cleared as soon as their box is created, so each shows
			// once. The reward flags further down are cleared only when their box is closed in
			// OnConfirmBox.
			new ConfirmationBox( SceneText.Localized.MenuHUD_EndingPopupText, false, "Ending" );
			m_saveGame.RequiresEndingPrompt = false;
		}

		// Rewards.
		if( m_saveGame.HasFirstClearReward )
		{
			// Each reward entry is a pair of an index and an amount; index 0 holds the gold amount
			// and index 1 the premium amount granted in OnConfirmBox.
			new ConfirmationBox( SceneText.Localized.InGame_FirstClearText, 
			                     SceneText.Localized.InGame_Congrats, 
			                     false, 
			                     "First Clear", 
			                     new List<int[]>() {
				new int[] { 0, 60 },
				new int[] { 1, 8 },
			});
		}

		if( m_saveGame.NewCrownIncrement > 0 )
		{
			// The crown count is inserted into the localized text, and the list shows 10 gold and
			// 3 premium per crown, as granted when the box closes.
			new ConfirmationBox( string.Format( SceneText.Localized.InGame_NewCrownRewardText, m_saveGame.NewCrownIncrement.ToString() ), 
			                     SceneText.Localized.InGame_Congrats, 
			                     false, 
			                     "New Crowns", 
			                     new List<int[]>() {
				new int[] { 0, 10 * m_saveGame.NewCrownIncrement },
				new int[] { 1, 3 * m_saveGame.NewCrownIncrement },
			});
		}

		if( m_saveGame.HasAllCrownClearReward )
		{
			new ConfirmationBox( SceneText.Localized.InGame_AllCrownRewardText, 
			                     SceneText.Localized.InGame_Congrats, 
			                     false, 
			                     "All Crowns", 
			                     new List<int[]>() {
				new int[] { 0, 10 },
				new int[] { 1, 3 },
			});
		}

		// Notifications.
		if( m_saveGame.IsPoweredBossNowAvailable )
		{
			new ConfirmationBox( SceneText.Localized.Notifications_PoweredBossAvail, false, "Powered Boss Avail" );
			m_saveGame.IsPoweredBossNowAvailable = false;
			m_saveGame.Save( false );
		}

		if( m_saveGame.IsCoreLootRunNowAvailable )
		{
			new ConfirmationBox( SceneText.Localized.Notifications_CoreRunAvail, false, "Core Run Avail" );
			m_saveGame.IsCoreLootRunNowAvailable = false;
			m_saveGame.Save( false );
		}

		if( m_saveGame.IsOrbLootRunNowAvailable )
		{
			new ConfirmationBox( SceneText.Localized.Notifications_OrbRunAvail, false, "Orb Run Avail" );
			m_saveGame.IsOrbLootRunNowAvailable = false;
			m_saveGame.Save( false );
		}

		if( m_saveGame.IsXPDarkletLootRunNowAvailable )
		{
			new ConfirmationBox( SceneText.Localized.Notifications_XPDarkletRunAvail, false, "XP Darklet Run Avail" );
			m_saveGame.IsXPDarkletLootRunNowAvailable = false;
			m_saveGame.Save( false );
		}

		if( m_saveGame.IsNewMemoryNowAvailable )
		{
			new ConfirmationBox( SceneText.Localized.Notifications_NewMemory, false, "New Memory Avail" );
			m_saveGame.IsNewMemoryNowAvailable = false;
			m_saveGame.Save( false );
		}

		if( m_saveGame.RewardsToCollect.Count > 0 )
		{
			// The current list is handed to the box and the save then gets a new empty list, so
			// the box keeps the old entries while later rewards collect in the new one.
			new ConfirmationBox( string.Empty, false, "Reward", m_saveGame.RewardsToCollect );
			m_saveGame.RewardsToCollect = new List<int[]>();
			m_saveGame.Save( false );
		}

		// Powered boss level up.
		if( m_saveGame.PoweredBossCleared != WorldElements.World_Map && m_saveGame.PoweredBossCleared != WorldElements.Dark )
		{
			// PoweredBossCleared uses World_Map as "none" and Dark is never announced. The level
			// is indexed by the element's integer value, and the text shows the step from the
			// previous level: level 3 reads as 2 to 3.
			int bossLevel = m_saveGame.PowerBossLevel[(int)m_saveGame.PoweredBossCleared];
			string levelUpText = string.Format( SceneText.Localized.PowerBoss_BossLevelUp, 
			                                    ( bossLevel - 1 ).ToString(), 
			                                    bossLevel.ToString() );

			new ConfirmationBox( levelUpText, 
			                     false, 
			                     "Boss Level Up", 
			                     "Textures/GUI/PowerBoss/boss_" + m_saveGame.PoweredBossCleared.ToString().ToLower(), 
			                     true );

			// Setting World_Map back into the field marks the level-up as announced.
			m_saveGame.PoweredBossCleared = WorldElements.World_Map;
			m_saveGame.Save( false );
		}
	}

	/// <summary>
	/// Create the Dot counter panel.
	/// </summary>
	public void CreateDotPointsPanel( int starOffset )
	{
		// The panel is only shown once the Dot tutorial is cleared, and both overloads return
		// early otherwise.
		if( !m_saveGame.DotTutorialCleared ) return;

		// The start value is shifted only if it still equals the saved count set by InitHUD. For
		// example, with 50 saved and an offset of -5 the counter starts at 45 and counts up to 50;
		// a second call does not shift it again.
		if ( m_currDotPoints == m_saveGame.DarkletStarCount )
		{
			m_currDotPoints += starOffset;
		}
		
		CreateDotPointsPanel();
	}

	public void CreateDotPointsPanel()
	{
		if( !m_saveGame.DotTutorialCleared ) return;

		// Both timers are reset, so a fresh counter runs its full second and its delay. The
		// animating flag stays unchanged until the slide in ends.
		m_dotPointAnimationTimer = 0;
		m_dotPanelAnimationDelayTimer = 0;

		guiDotNotificationContainer = SceneManager.Instance.CreatePanelContainer( "GUI-Container-DOTNotification", 
				                                                                  new Vector2( 0, 15 ), 
				                                                                  90,
		                                                                          GUIStretchType.SQUARE_RATIO,
		                                                                          GUIAnchorPoint.TOP_LEFT,
				                                                                  false );

		// The dummy starts at x = -305, and the slide below moves it to x = 25. Update later moves
		// it back to -305 before destroying the outer container.
		guiDotDummyContainer = SceneManager.Instance.CreatePanelContainer( "GUI-Container-DOTDummy", 
		                                                                   new Vector2( -305, 15 ),
		                                                                   1,
		                                                                   GUIStretchType.SQUARE_RATIO,
		                                                                   GUIAnchorPoint.TOP_LEFT,
		                                                                   false );
		guiDotNotificationContainer.GetComponent<GUILite>().AddChild( guiDotDummyContainer );

		GameObject guiIcon = SceneManager.Instance.CreatePanel( "GUI-Panel-DOTIcon",  
		                                                        new Vector2( 0, 0 ),
		                                                        "Textures/GUI/DOT/hd_dark_logo",
		                                                        1,
		                                                        GUIStretchType.SQUARE_RATIO,
		                                                        GUIAnchorPoint.TOP_LEFT,
		                                                        false,
		                                                        false );
		guiDotDummyContainer.GetComponent<GUILite>().AddChild( guiIcon );
		// Child objects are scaled after they are attached, so their sizes are relative to the
		// sliding container.
		guiIcon.transform.localScale = new Vector3( .5f, .5f, .5f );
		
		GameObject guiCloud = SceneManager.Instance.CreatePanel( "GUI-Panel-Cloud",
		                                                         new Vector2( -60, 50 ),
		                                                         "Textures/GUI/InGame/Results/results_cloud",
		                                                         1,
		                                                         GUIStretchType.SQUARE_RATIO,
		                                                         GUIAnchorPoint.TOP_LEFT,
		                                                         false,
		                                                         false );
		guiDotDummyContainer.GetComponent<GUILite>().AddChild( guiCloud );
		guiCloud.transform.localScale = new Vector3( .4f, .4f, .4f );

		GameObject guiPurpleTab = SceneManager.Instance.CreateCustomDynamicPanel( "GUI-Panel-Tab",
		                                                                     new Rect( 145, 50, 160, 60 ),
		                                                                     "Sprites/tab_purple",
		                                                                     1,
		                                                                     GUIStretchType.SQUARE_RATIO,
		                                                                     GUIAnchorPoint.TOP_LEFT );
		guiDotDummyContainer.GetComponent<GUILite>().AddChild( guiPurpleTab );

		GameObject guiDotTitle = SceneManager.Instance.CreateOutlinedText( "GUI-Text-DOTTitle",
		                                                                   string.Format( SceneText.Localized.DOT_NumPts, 
		                                                                                  ( SceneText.Localized.DOT_Title + SceneText.Localized.Punctuation_Space ) ),
		                                                                   new Vector2( 0, -2.5f ),
		                                                                   SceneText.DefaultFont,
		                                                                   1,
		                                                                   32,
		                                                                   GUIAnchorPoint.TOP_MIDDLE,
		                                                                   false);
		guiPurpleTab.GetComponent<GUILite>().AddChild( guiDotTitle );
		guiDotTitle.GetComponent<RectTransform>().pivot = new Vector2( .5f, 0 );
		
		// The points text starts at m_currDotPoints, which is the possibly shifted value, and
		// guiDotPts is kept so Update can change it.
		guiDotPts = SceneManager.Instance.CreateOutlinedText( "GUI-Text-DOTPts", 
		                                                      m_currDotPoints.ToString(),
		                                                      new Vector2( 0, 2.5f ),
		                                                      SceneText.DefaultFont,
		                                                      1,
		                                                      32,
		                                                      GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                      false );
		guiPurpleTab.GetComponent<GUILite>().AddChild( guiDotPts );
		
		// The scene's vertical scale is applied on all three axes, then the result is reduced to
		// 80 percent.
		guiDotNotificationContainer.transform.localScale = new Vector3( SceneManager.Instance.YScale, SceneManager.Instance.YScale, SceneManager.Instance.YScale );
		guiDotNotificationContainer.transform.localScale *= .8f;

		guiDotDummyContainer.GetComponent<GUILite>().AddAnimation( new Vector2(25, 15), DOT_PANEL_ANIMATION_TIME, Easing.TYPE.SINERP );
		// Counting starts only when the slide in ends, and the target is read from the save at
		// that moment.
		guiDotDummyContainer.GetComponent<GUILite>().OnAnimationEnd( delegate {
			m_isDotPointsAnimating = true;
			m_targetDotPoints = m_saveGame.DarkletStarCount;
		});
	}
	
	/// <summary>
	/// Creates the lose tips panel.
	/// </summary>
	protected void CreateLoseTipsPanel()
	{
		// Clear tutorial.
		m_saveGame.RequiresLoseTips = false;
		// The flags are cleared and saved before the panel is built, so the tips appear once per
		// trigger even if the panel never closes normally.
		m_saveGame.LossCounter = 0;
		m_saveGame.Save( false );

		AudioManager.Instance.PlayOnce( 303, SoundLibrary.GetSoundLayerString( SoundLayers.GUI ) );
		
		guiLoseTipsContainer = SceneManager.Instance.CreatePanelContainer( "GUI-Container-LoseTips", 
		                                                                   new Vector2( 0, SceneSettings.Gacha_Content_Offset ), 
		                                                                   67,
		                                                                   GUIStretchType.SQUARE_RATIO,
		                                                                   GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                                   false );

		GameObject guiSubtitle = SceneManager.Instance.CreateOutlinedText( "GUI-Text-Subtitle", 
		                                                                          SceneText.Localized.LoseTips_Subtitle.ToUpper(),
		                                                                          new Vector2( 0, -410 ),
		                                                                          SceneText.DefaultFont,
		                                                                          1,
		                                                                          36,
		                                                                          GUIAnchorPoint.TOP_MIDDLE,
		                                                                          false);
		guiLoseTipsContainer.GetComponent<GUILite>().AddChild( guiSubtitle );
		
		GameObject guiImageBG = SceneManager.Instance.CreatePanel( "GUI-Panel-Banner",  
		                                                           new Vector2( 0, 165 ),
		                                                           "Textures/GUI/Gacha/Shop/gacha_premium",
		                                                           1,
		                                                           GUIStretchType.SQUARE_RATIO,
		                                                           GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                           false,
		                                                           false );
		guiLoseTipsContainer.GetComponent<GUILite>().AddChild( guiImageBG );
		guiImageBG.transform.localScale = new Vector3( .75f, .75f, .75f );

		// The Morph and Level Up buttons sit 135 units to either side of the centre.
		// GUIButtonUpHandler sends them to the shop and inventory scenes.
		GameObject guiMorphButton = SceneManager.Instance.CreateButton( "GUI-Button-LoseTipsMorph",  
		                                                                new Vector2( -135, -30 ),
		                                                                "Textures/GUI/Gacha/Shop/tab_premium",
		                                                                6,
		                                                                GUIStretchType.SQUARE_RATIO,
		                                                                GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                                false );
		guiLoseTipsContainer.GetComponent<GUILite>().AddChild( guiMorphButton );

		GameObject guiMorphButtonText = SceneManager.Instance.CreateOutlinedText( "GUI-ButtonText-LoseTipsMorph", 
		                                                                          SceneText.Localized.MenuHUD_Morph.ToUpper(),
		                                                                          Vector2.zero,
		                                                                          SceneText.DefaultFont,
		                                                                          7,
		                                                                          32,
		                                                                          GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                                          false);
		guiMorphButton.GetComponent<GUILite>().AddChild( guiMorphButtonText );

		GameObject guiLevelUpButton = SceneManager.Instance.CreateButton( "GUI-Button-LoseTipsLevelUp",  
		                                                                  new Vector2( 135, -30 ),
		                                                                  "Textures/GUI/Gacha/Shop/tab_premium",
		                                                                  6,
		                                                                  GUIStretchType.SQUARE_RATIO,
		                                                                  GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                                        false );
		guiLoseTipsContainer.GetComponent<GUILite>().AddChild( guiLevelUpButton );

		GameObject guiLevelUpButtonText = SceneManager.Instance.CreateOutlinedText( "GUI-ButtonText-LoseTipsLevelUp", 
		                                                                            SceneText.Localized.Gacha_LevelUp.ToUpper(),
		                                                                            Vector2.zero,
		                                                                            SceneText.DefaultFont,
		                                                                            7,
		                                                                            32,
		                                                                            GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                                           false);
		guiLevelUpButton.GetComponent<GUILite>().AddChild( guiLevelUpButtonText );
		
		// Dialogue.
		GameObject guiDialogueContainer = SceneManager.Instance.CreatePanelContainer( "GUI-Container-Dialogue", 
		                                                                              new Vector2( -300, -550 ),
		                                                                              1,
		                                                                              GUIStretchType.SQUARE_RATIO,
		                                                                              GUIAnchorPoint.BOTTOM_LEFT,
		                                                                              false);
		guiLoseTipsContainer.GetComponent<GUILite>().AddChild( guiDialogueContainer );

		GameObject guiTipsDialogueBox = SceneManager.Instance.CreatePanel( "GUI-Panel-DialogueBox",
		                                                                   new Vector2( 170, 245 ),
		                                                                   "Textures/GUI/Dialogue/box_dialogue",
		                                                                   5,
		                                                                   GUIStretchType.SQUARE_RATIO,
		                                                                   GUIAnchorPoint.BOTTOM_LEFT,
		                                                                   false,
		                                                                   false );
		guiDialogueContainer.GetComponent<GUILite>().AddChild( guiTipsDialogueBox );

		// The tips text is attached to the dialogue box before the box is scaled to 0.75, so the
		// text shrinks with it.
		GameObject guiExtraText = SceneManager.Instance.CreateText( "GUI-Text-DDText", 
		                                                            SceneText.Localized.LoseTips_ExtraTips,
		                                                            new Rect( 80, 45, 425, 165 ),
		                                                            SceneText.DefaultFont,
		                                                            2,
		                                                            32,
		                                                            TextAnchor.UpperLeft,
		                                                            GUIAnchorPoint.TOP_LEFT,
		                                                            false,
		                                                            false);
		guiTipsDialogueBox.GetComponent<GUILite>().AddChild( guiExtraText );
		guiTipsDialogueBox.transform.localScale = new Vector3( .75f, .75f, .75f );
		
		GameObject guiNecroAnimatedPanel = SceneManager.Instance.CreateAnimatedPanel( "GUI-Panel-Darklet",
		                                                                              new Vector2( 0, 168 ),
		                                                                              new List<string>()
		                                                                              {
			"Textures/GUI/Dialogue/dialogue_dot_argh1",
			"Textures/GUI/Dialogue/dialogue_dot_argh2",
			"Textures/GUI/Dialogue/dialogue_dot_argh3",
		},
		                                                                              18, // 6 frames per 1/3 second.
		                                                                              6,
		                                                                              GUIStretchType.SQUARE_RATIO,
		                                                                              GUIAnchorPoint.BOTTOM_LEFT,
		                                                                              false );
		guiDialogueContainer.GetComponent<GUILite>().AddChild( guiNecroAnimatedPanel );
		// The three frame textures repeat for as long as the panel exists.
		guiNecroAnimatedPanel.GetComponent<GUILiteAnimatedPanel>().Loop();
		
		GameObject guiNecroPanel = SceneManager.Instance.CreatePanel( "GUI-Panel-Stand",  
		                                                              new Vector2( 20, 165 ),
		                                                              "Textures/GUI/Dialogue/dialogue_dotstand",
		                                                              1,
		                                                              GUIStretchType.SQUARE_RATIO,
		                                                              GUIAnchorPoint.BOTTOM_LEFT,
		                                                              false,
		                                                              false );
		guiDialogueContainer.GetComponent<GUILite>().AddChild( guiNecroPanel );
		
		// The same popup frame used by settings is retitled and given this container; only the
		// content object changes.
		guiPopupBG.GetComponent<InventoryBackground>().Title = SceneText.Localized.LoseTips_Title;
		guiPopupBG.GetComponent<InventoryBackground>().Content = guiLoseTipsContainer;
		guiPopupBG.GetComponent<InventoryBackground>().SetVisible( true );

		// Disable controls.
		DisableTopButtons();
		DisableBottomButtons();
		DisableBottomButton( BottomButtons.SETTINGS );
		EnableBottomButton( BottomButtons.BACK );
	}
	
	/// <summary>
	/// Creates the HUD Settings panel.
	/// </summary>
	protected void CreateSettingsPanel() 
	{
		// The old settings container is destroyed before a new one is built, so refreshing after a
		// sign-in change does not stack two copies.
		if( guiSettingsContainer != null )
		{
			Destroy( guiSettingsContainer );
		}
		
		guiSettingsContainer = SceneManager.Instance.CreatePanelContainer( "GUI-Container-Settings", 
		                                                                   new Vector2( 0, SceneSettings.Gacha_Content_Offset ), 
		                                                                   67,
		                                                                   GUIStretchType.SQUARE_RATIO,
		                                                                   GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                                   false );
		
		// The toggles start with empty labels; the Reset*Text calls further down fill them from
		// the saved state.
		guiBGMToggle = SceneManager.Instance.CreateDynamicButton( "GUI-Button-BGM",  
		                                                          new Vector2( -135, 340 ),
		                                                          string.Empty,
		                                                          255,
		                                                          24,
		                                                          GUIStretchType.SQUARE_RATIO,
		                                                          GUIAnchorPoint.MIDDLE_MIDDLE );
		guiSFXToggle = SceneManager.Instance.CreateDynamicButton( "GUI-Button-SFX",  
		                                                          new Vector2( 135, 340 ),
		                                                          string.Empty,
		                                                          255,
		                                                          24,
		                                                          GUIStretchType.SQUARE_RATIO,
		                                                          GUIAnchorPoint.MIDDLE_MIDDLE );

		guiDoubleTapButton = SceneManager.Instance.CreateDynamicButton( "GUI-Button-DoubleTap",  
		                                                                new Vector2( 0, 215 ),
		                                                                string.Empty,
		                                                                525,
		                                                                24,
		                                                                GUIStretchType.SQUARE_RATIO,
		                                                                GUIAnchorPoint.MIDDLE_MIDDLE );

		// Enable the How To Play button if tutorial is complete.
		if( m_saveGame.TutorialComplete || m_saveGame.StageOneTutorialAvailable || m_saveGame.TutorialCompleting )
		{
			GameObject guiHowToPlayButton = SceneManager.Instance.CreateDynamicButton( "GUI-Button-HowToPlay",
			                                                                           new Vector2( 0, 90 ),
			                                                                           SceneText.Localized.MenuHUD_HowToPlay,
			                                                                           525,
			                                                                           24,
			                                                                           GUIStretchType.SQUARE_RATIO,
			                                                                           GUIAnchorPoint.MIDDLE_MIDDLE );
			guiSettingsContainer.GetComponent<GUILite>().AddChild( guiHowToPlayButton );
		}
		else
		{
			GameObject guiSkipTutorialButton = SceneManager.Instance.CreateDynamicButton( "GUI-Button-Skip-Tutorial",  
			                                                                              new Vector2( 0, 90 ),
			                                                                              SceneText.Localized.MenuHUD_SkipTutorial,
			                                                                              525,
			                                                                              24,
			                                                                              GUIStretchType.SQUARE_RATIO,
			                                                                              GUIAnchorPoint.MIDDLE_MIDDLE );
			guiSettingsContainer.GetComponent<GUILite>().AddChild( guiSkipTutorialButton );
		}

		GameObject guiWebsiteButton = SceneManager.Instance.CreateDynamicButton( "GUI-Button-Website",
		                                                                         new Vector2( -135, -35 ),
		                                                                         SceneText.Localized.MenuHUD_Website,
		                                                                         255,
		                                                                         24,
		                                                                         GUIStretchType.SQUARE_RATIO,
		                                                                         GUIAnchorPoint.MIDDLE_MIDDLE );

		GameObject guiFacebookButton = SceneManager.Instance.CreateDynamicButton( "GUI-Button-Facebook",
		                                                                          new Vector2( 135, -35 ),
		                                                                          SceneText.Localized.MenuHUD_FacebookPage,
		                                                                          255,
		                                                                          24,
		                                                                          GUIStretchType.SQUARE_RATIO,
		                                                                          GUIAnchorPoint.MIDDLE_MIDDLE );
		                                                                          
		// Get Facebook button status.
		string strFacebookLogStatus = UserDataManager.Instance.IsGuest() ? SceneText.Localized.MenuHUD_FacebookLogin : SceneText.Localized.MenuHUD_FacebookLogout;
		
		GameObject guiFacebookLogButton = SceneManager.Instance.CreateDynamicButton( "GUI-Button-FacebookLog",
		                                                                             new Vector2( 0, -160 ),
		                                                                             strFacebookLogStatus,
		                                                                             525,
		                                                                             24,
		                                                                             GUIStretchType.SQUARE_RATIO,
		                                                                             GUIAnchorPoint.MIDDLE_MIDDLE );
			
		// Feedback Button.
		GameObject GUIFeedbackButton = SceneManager.Instance.CreateCustomDynamicButton( "GUI-Button-Feedback",
		                                                                                 new Rect( -135, -285, 255, 82 ),
		                                                                                 "Textures/GUI/Gacha/Shop/tab_common",
		                                                                                 24,
		                                                                                 GUIStretchType.SQUARE_RATIO,
		                                                                                 GUIAnchorPoint.MIDDLE_MIDDLE );

		GameObject feedbackText = SceneManager.Instance.CreateText( "GUI-Text-Feedback",
		                                                            SceneText.Localized.MenuHUD_Feedback.ToUpper(),
		                                                            new Vector2( 0, 1.5f ),
		                                                            SceneText.DefaultFont,
		                                                            1,
		                                                            28,
		                                                            GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                            Color.white );
		feedbackText.GetComponent<GUILiteText>().SetOutline( Color.black, new Vector2( 1.5f, 1.5f ) );
		GUIFeedbackButton.GetComponent<GUILite>().AddChild( feedbackText );
		
		// Log in/log out of Google Play.
		bool IsGPGSLoggedIn = AchievementsManager.Instance.IsLoggedInGooglePlay();
		string GPGSButtonSpritePath = IsGPGSLoggedIn ? "Textures/GUI/Gacha/Shop/tab_common" : "Textures/GUI/Gacha/Shop/tab_premium";
		string GPGSButtonText = IsGPGSLoggedIn ? SceneText.Localized.MenuHUD_LogOut : SceneText.Localized.MenuHUD_LogIn;

		GameObject GUIGPGSLogButton = SceneManager.Instance.CreateCustomDynamicButton( "GUI-Button-GPGSLog",
		                                                                                new Rect( 135, -285, 255, 82 ),
		                                                                                GPGSButtonSpritePath,
		                                                                                24,
		                                                                                GUIStretchType.SQUARE_RATIO,
		                                                                                GUIAnchorPoint.MIDDLE_MIDDLE );

		GameObject GPGSLogText = SceneManager.Instance.CreateText( "GUI-Text-GPGSLog",
		                                                           GPGSButtonText.ToUpper(),
		                                                           new Vector2( 25, 1.5f ),
		                                                           SceneText.DefaultFont,
		                                                           1,
		                                                           28,
		                                                           GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                           Color.white );
		GPGSLogText.GetComponent<GUILiteText>().SetOutline( Color.black, new Vector2( 1.5f, 1.5f ) );
		GUIGPGSLogButton.GetComponent<GUILite>().AddChild( GPGSLogText );
		
		GameObject GUIGPGSIcon = SceneManager.Instance.CreatePanel( "GUI-Panel-GPGSIcon",  
		                                                            new Vector2( 15, 0 ),
		                                                            "Textures/GUI/MenuHUD/button_googleplay",
		                                                            1,
		                                                            GUIStretchType.SQUARE_RATIO,
		                                                            GUIAnchorPoint.MIDDLE_LEFT,
		                                                            false,
		                                                            false );
		GUIGPGSLogButton.GetComponent<GUILite>().AddChild( GUIGPGSIcon );
		GUIGPGSIcon.transform.localScale = new Vector3( .5f, .5f, .5f );

		// Build Version.
		GameObject guiVersion = SceneManager.Instance.CreateText( "GUI-Text-Version",
		                                                          "Build version: v" + Application.version,
		                                                          new Vector2( -270, -390 ),
		                                                          SceneText.DefaultFont,
		                                                          1,
		                                                          20,
		                                                          GUIAnchorPoint.BOTTOM_LEFT,
		                                                          false,
		                                                          false );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( guiVersion );
		
		// These run after the toggles exist, since each writes the label of a button created
		// above.
		ResetBGMButtonText();
		ResetSFXButtonText();
		ResetDoubleTapText();

		guiSettingsContainer.GetComponent<GUILite>().AddChild( guiBGMToggle );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( guiSFXToggle );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( guiDoubleTapButton );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( guiWebsiteButton );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( guiFacebookLogButton );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( guiFacebookButton );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( GUIFeedbackButton );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( GUIGPGSLogButton );
		guiSettingsContainer.GetComponent<GUILite>().AddChild( SceneManager.Instance.CreateDynamicButton( "GUI-Button-Language", new Vector2( 0, -410 ),
		                                                          SceneText.Localized.MenuHUD_LanguageSelect, 525, 24, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE ) );
		
		guiPopupBG.GetComponent<InventoryBackground>().Title = SceneText.Localized.MenuHUD_Settings;
		guiPopupBG.GetComponent<InventoryBackground>().Content = guiSettingsContainer;
		guiPopupBG.GetComponent<InventoryBackground>().SetVisible( true );
		
		// In the lobby the back button is made non-interactive while settings are open; closing
		// settings disables it again.
		if( SceneManager.Instance.SceneName == "SceneLobby" )
		{
			cashShop.BackButton.GetComponent<GUILiteButton>().Enable( false );
		}

		if( !m_saveGame.TutorialComplete )
		{
			// The current interactable state is stored before the button is enabled for closing
			// settings. The close branch reads this flag to disable the button again.
			m_backButtonIsDisabled = !cashShop.BackButton.GetComponent<UnityEngine.UI.Button>().interactable;				
			cashShop.BackButton.GetComponent<GUILiteButton>().Enable( false );
		}
	}
	
	IEnumerator LoadFacebookPage( string id ) {
		// Opens the page in the app first and waits one second. If the application was paused
		// meanwhile, the flag is set and nothing more happens; otherwise the web page opens
		// instead.
		mHasLeftApp = false;		
		Application.OpenURL( "fb://page/" + id );		
		yield return new WaitForSeconds( 1.0f );
		if( mHasLeftApp ) {
			mHasLeftApp = false;
		} else {
			Application.OpenURL( "https://www.facebook.com/" + id );
		}
	}

	/// <summary>
	/// Raises the GUI button down handler event.
	/// </summary>
	/// <returns><c>true</c>, if GUI button down handler was called, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public override bool GUIButtonDownHandler( GameObject obj ) 
	{
		// Cash Shop button handling.
		if( cashShop.HandleDown( obj ) )
		{
			return true;
		}
		
		// Confirm Box button handling.
		if( SceneManager.Instance.ConfirmBox != null && SceneManager.Instance.ConfirmBox.HandleButtonDown( obj ) )
		{
			return true;
		}
		
		// Settings menu.
		if( guiSettingsContainer != null )
		{
			switch( obj.GetComponent<GUILiteButton>().ID )
			{
				case "GUI-Button-Settings":
				case "GUI-Button-BGM":
				case "GUI-Button-SFX":
				case "GUI-Button-UnlockModes":
				case "GUI-Button-DoubleTap":
				case "GUI-Button-Intro":
				case "GUI-Button-Website":
				case "GUI-Button-Facebook":
				case "GUI-Button-FacebookLog":
				case "GUI-Button-Language":
				case "GUI-Button-Feedback":
				case "GUI-Button-HowToPlay":
				case "GUI-Button-GPGSLog":
					AudioManager.Instance.PlayOnce( 101, SoundLibrary.GetSoundLayerString( SoundLayers.GUI ) );
					return true;
			}
		}
		
		// Popup menu.
		if( guiLoseTipsContainer != null )
		{
			switch( obj.GetComponent<GUILiteButton>().ID )
			{
				case "GUI-Button-LoseTipsLevelUp":
				case "GUI-Button-LoseTipsMorph":
					AudioManager.Instance.PlayOnce( 101, SoundLibrary.GetSoundLayerString( SoundLayers.GUI ) );
					return true;
			}
		}
		
		// Handle Announcement buttons.
		if( obj.GetComponent<GUILiteButton>().ID.Contains( "GUI-Button-AnnouncementButtons-" ) )
		{
			AudioManager.Instance.PlayOnce( 101, SoundLibrary.GetSoundLayerString( SoundLayers.GUI ) );
			return true;
		}
		
		switch( obj.GetComponent<GUILiteButton>().ID )
		{
		case "GUI-Button-Skip-Tutorial":
		case "GUI-Button-CloseAnnouncement":
		case "GUI-Button-Back":
		case "GUI-Button-Settings":
		case "GUI-Button-Memories":
		case "GUI-Button-Team":
		case "GUI-Button-Equipment":
		case "GUI-Button-Shop":
				AudioManager.Instance.PlayOnce( 101, SoundLibrary.GetSoundLayerString( SoundLayers.GUI ) );
			return true;
		}
		
		return false;
	}	
	/// <summary>
	/// Raises the GUI button up handler event.
	/// </summary>
	/// <returns><c>true</c>, if GUI button up handler was called, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public override bool GUIButtonUpHandler( GameObject obj )
	{	
		// Cash Shop button handling.
		if( cashShop.HandleUp( obj ) )
		{
			return true;
		}
		
		if( SceneManager.Instance.ConfirmBox != null && SceneManager.Instance.ConfirmBox.HandleButtonUp( obj ) )
		{
			return true;
		}
		
		// Handle Announcement buttons.
		if( obj.GetComponent<GUILiteButton>().ID.Contains( "GUI-Button-AnnouncementButtons-" ) )
		{
			string[] id = obj.GetComponent<GUILiteButton>().ID.Split('-');
			switch( id[3] )
			{
				case "DownloadPrompt":
					if( id[4] == "Update" )
					{
						m_saveGame.RequiresDownloadPrompt = true;
						// The next announcement page starts before the scene change, and the flag
						// tells the main menu to show the download prompt.
						StartCoroutine( SceneManager.Instance.CreateAnnouncementNextPage() );
						SceneManager.Instance.GoToScene( "SceneMainMenu" );
					}
					else
					{
						StartCoroutine( SceneManager.Instance.CreateAnnouncementNextPage() );
					}
				break;
				case "SoftLaunch":
					if( id[4] == "Website" )
					{
						Application.OpenURL( "http://www.game-site.example/" );
						if( Debug.isDebugBuild )
							Debug.Log( "Launching website" );
					}
					else if( id[4] == "Facebook" )
					{
						StartCoroutine( LoadFacebookPage( "YOUR_FACEBOOK_PAGE_ID" ) );
						if( Debug.isDebugBuild )
							Debug.Log( "Launching Facebook" );
					}
					else
					{
						StartCoroutine( SceneManager.Instance.CreateAnnouncementNextPage() );
					}
				break;
				case "King Bundle":
					switch( id[4] )
					{
					case "Redeem":
						// Analytics: KingBundle puchase.
						AnalyticsManager.Instance.EventString( AnalyticsSettings.Event.purchase_kingbundle, "Is_Purchase: false" );
						AnalyticsManager.Instance.CustomEvent( AnalyticsSettings.Event.purchase_kingbundle, new Dictionary<string, object>() {
							{ "Is_Purchase", false }});

						SaveGameManager.Instance.SaveGame.IsKingBundleRedeemed = true;
						StartCoroutine( SceneManager.Instance.CreateAnnouncementNextPage() );
						break;
					}

					// The button's last segment must equal the formatted price exactly. Currency
					// USD with price 4.99 gives "US$4.99"; any other currency code gets no prefix.
					string price_currencycode = string.Empty;
					
					switch ( IAPStore.Instance.GetItemsList()[5].currencycode )
					{
					case "USD":
						price_currencycode = "US$";
						break;
					case "SGD":
						price_currencycode = "S$";
						break;
					}
					
					string price = price_currencycode + IAPStore.Instance.GetItemsList()[5].price_numerical;
					
					if( id[4] == price )
					{
						IAPStore.Instance.BuyKingBundle();
						StartCoroutine( SceneManager.Instance.CreateAnnouncementNextPage() );
					}
					else if( id[4] == SceneText.Localized.General_OK || id[4] == SceneText.Localized.General_Close )
					{
						StartCoroutine( SceneManager.Instance.CreateAnnouncementNextPage() );
					}
					break;
			}
			
			// Every announcement ID counts as handled, even when no case matched.
			return true;
		}
		
		// Handle Settings menu buttons.
		if( guiSettingsContainer != null )
		{
			switch( obj.GetComponent<GUILiteButton>().ID )
			{
				case "GUI-Button-Settings":
				case "GUI-Button-Back":
					// The back button is disabled again if settings had enabled it: always in the
					// lobby, or during the tutorial when it had been disabled before the panel
					// opened.
					if ( SceneManager.Instance.SceneName == "SceneLobby" || 
					    ( !m_saveGame.TutorialComplete && m_backButtonIsDisabled ) )
					{
						cashShop.BackButton.GetComponent<GUILiteButton>().Disable( false ); 
					}
					guiPopupBG.GetComponent<InventoryBackground>().SetVisible( false );
					return true;
	            case "GUI-Button-BGM":	
					// The audio layer is flipped first and then the saved flag, so the label
					// written by ResetBGMButtonText follows the save.
					AudioManager.Instance.ToggleVolume( SoundLibrary.GetSoundLayerString( SoundLayers.BGM ) );
					
					m_saveGame.ToggleAudioBGM();
					m_saveGame.Save( false );
					
					ResetBGMButtonText();
					return true;
				case "GUI-Button-SFX":
					// The sound effects setting covers four layers, including the GUI layer that
					// plays the click sound, so all of them change together.
					AudioManager.Instance.ToggleVolume( SoundLibrary.GetSoundLayerString( SoundLayers.SFX ) );
					AudioManager.Instance.ToggleVolume( SoundLibrary.GetSoundLayerString( SoundLayers.SFX_BOSS_HIT ) );
					AudioManager.Instance.ToggleVolume( SoundLibrary.GetSoundLayerString( SoundLayers.SFX_LASER ) );
					AudioManager.Instance.ToggleVolume( SoundLibrary.GetSoundLayerString( SoundLayers.GUI ) );

					m_saveGame.ToggleAudioSFX();
					m_saveGame.Save( false );
					
					ResetSFXButtonText();
					return true;
				case "GUI-Button-HowToPlay":
					Application.OpenURL( "http://www.game-site.example/how-to-play-dark-dot" );
					return true;
				case "GUI-Button-GPGSLog":
					// Signing out rebuilds the panel at once. Signing in is asynchronous, so the
					// rebuild is set as the login callback and runs when login reports back.
					if( AchievementsManager.Instance.IsLoggedInGooglePlay() )
					{
						AchievementsManager.Instance.LogOutGooglePlay();
						CreateSettingsPanel();
					}
					else 
					{
						AchievementsManager.Instance.LogInGooglePlay();
						
						// Refresh setings page.
						AchievementsManager.Instance.OnGPGPSLogIn = delegate
						{
							CreateSettingsPanel();
						};
					}
					return true;
				case "GUI-Button-Website":
					Application.OpenURL( "http://www.game-site.example/" );
					return true;
				case "GUI-Button-FacebookLog":
					UserDataManager.Instance.LogOut ();
					return true;
				case "GUI-Button-Facebook":
					StartCoroutine( LoadFacebookPage( "YOUR_FACEBOOK_PAGE_ID" ) );
					return true;
				case "GUI-Button-Language":
					// The two locales alternate. Any other current locale falls through to the
					// English default.
					Localizations nextLocale = Localizations.English;
					switch( SceneText.CurrLocale )
					{
						case Localizations.Chinese_Simplified:
							nextLocale = Localizations.English;
							break;
							
						case Localizations.English:
							nextLocale = Localizations.Chinese_Simplified;
							break;
					}
					
					SceneText.SetLocalization( nextLocale, true );
					m_saveGame.Language = nextLocale;
					m_saveGame.Save( false );

					// Reloading the current scene rebuilds every text in the new language.
					SceneManager.Instance.GoToScene( SceneManager.Instance.SceneName );
					return true;
				case "GUI-Button-DoubleTap":
					m_saveGame.IsDoubleTapEnabled = !m_saveGame.IsDoubleTapEnabled;
					ResetDoubleTapText();
					return true;
				case "GUI-Button-UnlockModes":
				{
					// Marks the tutorial complete, sets the progress level and grants large
					// amounts of currency and resources, then refreshes the inventory before
					// loading the lobby.
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Disabled;
					m_saveGame.TutorialComplete = true;
					m_saveGame.GachaTutorialAvailable = false;
					m_saveGame.TeamTutorialAvailable = false;
					m_saveGame.EvolveTutorialAvailable = false;						
					m_saveGame.LevelUpTutorialAvailable = false;
					m_saveGame.LeaderTutorialAvailable = false;
					m_saveGame.LastClearedLevel = 103;
					
					m_saveGame.AddGold( 100000, false );
					m_saveGame.AddPremium( 10000, false, true );
					ItemSettings.ProcessReward( new List<int[]>() {
						new int[2] { (int)ResourceType.RANDOM_CORE_PART, 1000 },
						new int[2] { (int)ResourceType.PHOENIX_DARKLET, 10000 },
					});
						
					m_saveGame.Save( false );
					
					// Refresh inventory.
					PlayerInventoryManager.Instance.RefreshInventoryWithUnlockGame();

					SceneManager.Instance.GoToScene( "SceneLobby" );

					return true;
				}
				case "GUI-Button-Feedback":
					Application.OpenURL( "http://www.game-site.example/#!gameplay-feedback/ezqmp" );
				return true;
			}
		}
		
		// Handle Lose Tips buttons.
		if( guiLoseTipsContainer != null )
		{
			switch( obj.GetComponent<GUILiteButton>().ID )
			{
				// Closing the tips restores every button. In the lobby the back button is then
				// disabled again, because EnableBottomButton had enabled it.
				case "GUI-Button-Back":
					guiPopupBG.GetComponent<InventoryBackground>().SetVisible( false );
					EnableBottomButtons();
					EnableBottomButton( BottomButtons.SETTINGS );
					EnableTopButtons();
					if( SceneManager.Instance.SceneName == "SceneLobby" )
					{
						DisableBottomButton( BottomButtons.BACK );
					}
				return true;
				case "GUI-Button-LoseTipsLevelUp":
					SceneManager.Instance.GoToScene( "SceneInventory" );
				return true;
				case "GUI-Button-LoseTipsMorph":
					SceneManager.Instance.GoToScene( "SceneShop" );
				return true;
			}
		}
		
		switch( obj.GetComponent<GUILiteButton>().ID ) 
		{
		case "GUI-Button-Skip-Tutorial":
			// Only opens the warning box; the actual reset happens in OnConfirmBox when the "Skip
			// Tutorial" answer comes back.
			new ConfirmationBox( SceneText.Localized.MenuHUD_SkipTutorialWarning, true, "Skip Tutorial" );
			return true;
		case "GUI-Button-CloseAnnouncement":
			StartCoroutine( SceneManager.Instance.CreateAnnouncementNextPage() );
		    break;
		case "GUI-Button-Shop":
			// Shop and Team do nothing when their scene is already loaded, but still return true.
			// Team sets the inventory view to the team state first.
			if( SceneManager.Instance.SceneName != "SceneShop" )
			{
				SceneManager.Instance.GoToScene( "SceneShop" ); 
			}
		    return true;
		case "GUI-Button-Team":
			if( SceneManager.Instance.SceneName != "SceneInventory" )
			{
				PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.team;
				SceneManager.Instance.GoToScene( "SceneInventory" ); 
			}
			return true;
		case "GUI-Button-Equipment":
			SceneManager.Instance.GoToScene( "SceneEquipment" );
			return true;
		case "GUI-Button-Memories":
			SceneManager.Instance.GoToScene( "SceneMemories" );
			return true;
		case "GUI-Button-Settings":
			CreateSettingsPanel();
			return true;
		}
		
		return false;
	}	
	
	/// <summary>
	/// Reoslves the BGM button text.
	/// </summary>
	private void ResetBGMButtonText()
	{
		// Reads the saved flag rather than the audio layer; the BGM button handler flips both
		// together.
		if( m_saveGame.AudioBGM )
		{
			guiBGMToggle.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.MenuHUD_BgmOn;
		}
		else
		{
			guiBGMToggle.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.MenuHUD_BgmOff;
		}
	}
	
	/// <summary>
	/// Reoslves the SFX button text.
	/// </summary>
	private void ResetSFXButtonText()
	{
		if( m_saveGame.AudioSFX )
		{
			guiSFXToggle.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.MenuHUD_SfxOn;
		}
		else
		{
			guiSFXToggle.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.MenuHUD_SfxOff;
		}
	}
	
	/// <summary>
	/// Reoslves the double tap text.
	/// </summary>
	private void ResetDoubleTapText()
	{
		// The double-tap button handler changes the flag just before calling this, so the label
		// shows the new state.
		if( m_saveGame.IsDoubleTapEnabled )
		{
			guiDoubleTapButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.MenuHUD_DoubleTapToDrawOn;
		}
		else
		{
			guiDoubleTapButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.MenuHUD_DoubleTapToDrawOff;
		}
	}
	
	/// <summary>
	/// Raises the application pause event.
	/// </summary>
	void OnApplicationPause()
	{
		// Marks that the application was paused; LoadFacebookPage checks this flag after its
		// one-second wait.
		mHasLeftApp = true;
	}

	/// <summary>
	/// Raises the daily reset event.
	/// </summary>
	/// <param name="isPaused">If the app is paused.</param>
	private void OnApplicationPause( bool isPaused )
	{	
		// Only resuming is checked. If the daily reset time passed while away, the modes are reset
		// and the current scene is reloaded to show them.
		if( !isPaused )
		{
			if( m_saveGame != null ) // SaveGame can sometimes register as null when Looger is displayed.
			{
				if( m_saveGame.GetTimeSpanToDailyReset().TotalSeconds < 0 )
				{
					m_saveGame.ResetDailyModes();
					SceneManager.Instance.GoToScene( SceneManager.Instance.SceneName );
				}
			}
		}
	}
	
	/// <summary>
	/// Raises the scene event event.
	/// </summary>
	public virtual void OnSceneEvent( Message m )
	{	
		MessageSceneEvent e = (MessageSceneEvent)m;
		
		// READY is dropped while confirmation boxes are pending. OnGameGUIMessage posts it again
		// when they clear, so this runs after the player dismisses every opening box.
		if ( SceneManager.Instance.HasConfirmBoxes ) return;

		if( e.Event == SceneEvent.READY )
		{	
			// The tutorial steps are tried in a fixed priority: morph, team, level up, evolve and
			// leader on the world map, then tutorial completion in any scene. Only the first match
			// runs.
			if( !m_saveGame.TutorialComplete )
			{	
				// Morph tutorial.
				if( m_saveGame.GachaTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" )
				{
					// The morph tutorial needs 80 premium, so the balance is raised to exactly 80.
					// A player with 30 receives 50; one with 80 or more receives nothing.
					if( m_saveGame.Premium < 80 ) 
					{
						m_saveGame.AddPremium( 80 - m_saveGame.Premium, false, true ); 
						cashShop.UpdateCurrency();
					}
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Enabled;
					new MessageDialogueTrigger( "GACHATUTORIAL" ); 
				}
				// Team tutorial.
				else if( m_saveGame.TeamTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" )
				{
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Enabled;
					new MessageDialogueTrigger( "MORPHEND" ); 
				}
				// Level up tutorial.
				else if( m_saveGame.LevelUpTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" )
				{
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Enabled;
					new MessageDialogueTrigger( "LEVELUPTUTORIAL" ); 
				}
				// Evolve tutorial.
				else if( m_saveGame.EvolveTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" )
				{
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Enabled;
					new MessageDialogueTrigger( "EVOLVETUTORIAL" ); 
				}
				// Leader tutorial.
				else if( m_saveGame.LeaderTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" )
				{
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Enabled;
					// The leader step has no dialogue trigger; it only points at the Team button
					// and locks the others.
					ShowPointerToHUD( BottomButtons.TEAM );

				}
				else if( m_saveGame.TutorialCompleting )
				{
					new MessageDialogueTrigger( "TUTORIALEND" ); 
				}
			}
			else if( m_saveGame.RequiresDownloadPrompt )
			{
				SceneManager.Instance.CreateDownloadRewardsPrompt();
				m_saveGame.RequiresDownloadPrompt = false;
			}
			// Marked ready even when no tutorial step matched, so later box clearings do not post
			// READY again.
			m_isSceneReady = true;
		} 
		else if( e.Event == SceneEvent.EXIT )  
		{
			// Releases the dialogue InitHUD loaded; the flag stops it from being cleaned up twice.
			if( m_hasWorldDialogue )
			{
				DialogueManager.Instance.CleanUp(); 
				m_hasWorldDialogue = false;
			}
		}				
	}

	
	/// <summary>
	/// Raises the HUD message event.
	/// </summary>
	private void OnGameGUIMessage( Message m )
	{	
		MessageGameGUI e = (MessageGameGUI)m;

		switch( e.GameEvent )
		{
			case GameGUIEvents.CONFIRMATION_BOXES_CLEAR:
			    // This is the second half of the READY handshake: once the boxes clear on a scene
			    // that is not yet ready, READY is posted again.
			    if( !m_isSceneReady )
				    new MessageSceneEvent( SceneManager.Instance.SceneName, SceneEvent.READY );
			    break;
		    case GameGUIEvents.REWARDS_REFRESH:
				RefreshHUDIndicators();
		   		cashShop.UpdateCurrency();
		    	break;
			case GameGUIEvents.GAME_UNPAUSE:
				// The morph tutorial points at Shop, and the team, level-up and evolve tutorials
				// point at Team. The leader check is separate, so it can point at Team again after
				// one of those.
				if ( m_saveGame.GachaTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" ) 
				{
					ShowPointerToHUD( BottomButtons.SHOP );
				}
				else if( ( m_saveGame.TeamTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" ) ||
				         ( m_saveGame.LevelUpTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" ) ||
				         ( m_saveGame.EvolveTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" ) )
				{
					ShowPointerToHUD( BottomButtons.TEAM );
				}

				if( m_saveGame.LeaderTutorialAvailable && SceneManager.Instance.SceneName == "SceneWorldMap" ) 
				{
					ShowPointerToHUD( BottomButtons.TEAM );
				}

				// Finishing the tutorial clears the pointers, saves the completed state and
				// unlocks both button rows.
				if( m_saveGame.TutorialCompleting )
				{
					// Destroy all pointers.
					new MessageDestroyPointers();
					
					// Complete The Tutorial
					m_saveGame.TutorialCompleting = false;
					m_saveGame.TutorialComplete = true;
					m_saveGame.Save( true );
					
					EnableBottomButtons();
					EnableTopButtons();
				}
			break;
		}
	}

	/// <summary>
	/// Shows the tutorial pointer on the specified button and enables only that button.
	/// </summary>
	public void ShowPointerToHUD( BottomButtons button )
	{
		// Only the back button and four bottom buttons have pointers; SETTINGS and any other value
		// leave obj null and nothing changes.
		GameObject obj = null;
		switch( button )
		{
			case BottomButtons.BACK:
				obj = cashShop.BackButton;
			break;
			case BottomButtons.TEAM:
				obj = guiButtonTeam;
			break;
			case BottomButtons.EQUIPMENT:
				obj = guiButtonEquip;
			break;
			case BottomButtons.SHOP:
				obj = guiButtonShop;
			break;
			case BottomButtons.MEMORIES:
				obj = guiButtonMemories;
			break;
		}
		
		if( obj == null )
			return; // Only some have back buttons.
		
		// The pointer is placed as top-left only for the back button.
		bool isHUDTopLeft = button == BottomButtons.BACK;
		obj.GetComponent<GUILiteButton>().SetTutorialPointer( isHUDTopLeft );
		
		// Everything is locked first and then only the pointed button is enabled, so the player
		// can press nothing else.
		DisableBottomButtons();
		DisableTopButtons();
		EnableBottomButton( button );
	}
				
	/// <summary>
	/// Enables all the bottom buttons.
	/// </summary>
	public virtual void EnableBottomButtons()
	{
		guiButtonEquip.GetComponent<GUILiteButton>().Enable( true );
		guiButtonShop.GetComponent<GUILiteButton>().Enable( true );
		guiButtonTeam.GetComponent<GUILiteButton>().Enable( true );
		guiButtonMemories.GetComponent<GUILiteButton>().Enable( true );
		
		// Outside the lobby the back button is enabled as well. RefreshHUDIndicators runs last
		// because DisableBottomButtons zeroes the badges.
		if( SceneManager.Instance.SceneName != "SceneLobby" )
		{
			cashShop.BackButton.GetComponent<GUILiteButton>().Enable( false );
		}

		RefreshHUDIndicators();
	}
	
	/// <summary>
	/// Disables all bottom button controls.
	/// </summary>
	public void DisableBottomButtons()
	{
		guiButtonEquip.GetComponent<GUILiteButton>().Disable( true );
		guiButtonShop.GetComponent<GUILiteButton>().Disable( true );
		guiButtonTeam.GetComponent<GUILiteButton>().Disable( true );
		guiButtonMemories.GetComponent<GUILiteButton>().Disable( true );

		// The back button is disabled with the other bottom buttons, and the badges are set to
		// zero so no counts show on locked buttons.
		cashShop.BackButton.GetComponent<GUILiteButton>().Disable( false );
		
		guiButtonEquip.GetComponent<GUILiteImage>().NewAmount = 0;
		guiButtonShop.GetComponent<GUILiteImage>().NewAmount = 0;
		guiButtonTeam.GetComponent<GUILiteImage>().NewAmount = 0;
		guiButtonMemories.GetComponent<GUILiteImage>().NewAmount = 0;
	}
	
	/// <summary>
	/// Enables the specified bottom button.
	/// </summary>
	/// <param name="button">Button.</param>
	protected void EnableBottomButton( BottomButtons button )
	{
		switch( button )
		{
		case BottomButtons.BACK:
			cashShop.BackButton.GetComponent<GUILiteButton>().Enable( true );
			break;
		case BottomButtons.TEAM:
			guiButtonTeam.GetComponent<GUILiteButton>().Enable( true );
			break;
		case BottomButtons.EQUIPMENT:
			guiButtonEquip.GetComponent<GUILiteButton>().Enable( true );
			break;
		case BottomButtons.SHOP:
			guiButtonShop.GetComponent<GUILiteButton>().Enable( true );
			break;
		case BottomButtons.MEMORIES:
			guiButtonMemories.GetComponent<GUILiteButton>().Enable( true );
			break;
		case BottomButtons.SETTINGS:
			guiButtonSettings.GetComponent<GUILiteButton>().Enable( true );
			break;
		}
	}
	
	/// <summary>
	/// Disables the specified bottom button.
	/// </summary>
	/// <param name="button">Button.</param>
	protected void DisableBottomButton( BottomButtons button )
	{
		switch( button )
		{
		case BottomButtons.BACK:
			cashShop.BackButton.GetComponent<GUILiteButton>().Disable( true );
			break;
		case BottomButtons.TEAM:
			guiButtonTeam.GetComponent<GUILiteButton>().Disable( true );
			break;
		case BottomButtons.EQUIPMENT:
			guiButtonEquip.GetComponent<GUILiteButton>().Disable( true );
			break;
		case BottomButtons.SHOP:
			guiButtonShop.GetComponent<GUILiteButton>().Disable( true );
			break;
		case BottomButtons.MEMORIES:
			guiButtonMemories.GetComponent<GUILiteButton>().Disable( true );
			break;
		case BottomButtons.SETTINGS:
			guiButtonSettings.GetComponent<GUILiteButton>().Disable( true );
			break;
		}
	}
	
	/// <summary>
	/// Enables the top buttons.
	/// </summary>
	protected void EnableTopButtons()
	{
		cashShop.EnableButtons();
	}
	
	/// <summary>
	/// Disables the top buttons.
	/// </summary>
	protected void DisableTopButtons()
	{
		cashShop.DisableButtons();
	}
				
	/// <summary>
	/// Refreshes the hud indicators.
	/// </summary>
	public void RefreshHUDIndicators()
	{
		// Badges are skipped in the game scene, and each badge below is skipped in its own scene,
		// where it is left unchanged.
		if( SceneManager.Instance.SceneName == "SceneInGame" ) 
		{
			return;
		}

		// Equipment - Check if upgrade is available.
		if( SceneManager.Instance.SceneName != "SceneEquipment" )
		{
			bool hastProblem = false;

			if( !m_saveGame.EquipmentTutorialCleared )
			{
				guiButtonEquip.GetComponent<GUILiteImage>().NewAmount = -1;
			}
			else
			{
				// The Equip badge shows -1 when any of the first 12 equipment pieces below level 4
				// can be upgraded right now, meaning every required amount is covered.
				for( int j = 0; j < 12; ++j )
				{
					List<EquipmentInstance> equipList = EquipmentManager.Instance.Equipments;
					if ( equipList[j].Level == 4 )
						continue;

					EquipmentType nextEquip = EquipmentManager.Instance.GetEquipmentLevel( equipList[j].TypeID, equipList[j].Level );

					int numResourcesNeeded = 1;
					foreach( int cost in nextEquip.Cost ) { if( cost > 0 ) { numResourcesNeeded++; } }
					
					bool isAllResourcesExceedCostThreshold = true;
					
					// Step 0 compares the piece's tokens with nextEquip.Tokens. Steps 1 to 6 check
					// Cost[i-1] and skip zero costs. For Tokens 5 and Cost {100,0,2,0,0,0}, the
					// piece needs 5 tokens, 100 gold and 2 Orbs[1].
					for( int i = 0; i < nextEquip.Cost.Length + 1; ++i )
					{
						if( i != 0 && nextEquip.Cost[i-1] == 0 )
						{
							continue;
						}
						else
						{
							ResourceType resource = ResourceType.NONE;
							switch( i )
							{
							case 1:
								resource = ResourceType.ELEMATARIA;
								break;
							case 2:
								resource = ResourceType.AIR_ORB;
								break;
							case 3:
								resource = ResourceType.FIRE_ORB;
								break;
							case 4:
								resource = ResourceType.EARTH_ORB;
								break;
							case 5:
								resource = ResourceType.WATER_ORB;
								break;
							case 6:
								resource = ResourceType.PURE_AETHER;
								break;
							}
							
							int cost = i == 0 ? nextEquip.Tokens : nextEquip.Cost[i-1];
							int resAmt = 0;
							if ( i == 0 )
							{
								resAmt = equipList[j].mToken;
							}
							else
							{
								switch( resource )
								{
								case ResourceType.AIR_ORB:
									// Orbs are indexed air 0, fire 1, earth 2, water 3, which is
									// not the order of the resource switch above; ELEMATARIA is
									// paid from gold and PURE_AETHER from premium.
									resAmt = m_saveGame.Orbs[0];
									break;
								case ResourceType.EARTH_ORB:
									resAmt = m_saveGame.Orbs[2];
									break;						
								case ResourceType.FIRE_ORB:
									resAmt = m_saveGame.Orbs[1];
									break;					
								case ResourceType.WATER_ORB:
									resAmt = m_saveGame.Orbs[3];
									break;
								case ResourceType.ELEMATARIA:
									resAmt = m_saveGame.Gold;
									break;
								case ResourceType.PURE_AETHER:
									resAmt = m_saveGame.Premium;
									break;
								}
							}
							
							if( resAmt < cost )
							{
								isAllResourcesExceedCostThreshold = false;
								break;
							}
						}
					}
					hastProblem = hastProblem || isAllResourcesExceedCostThreshold;
				}

				if( hastProblem )
				{
					guiButtonEquip.GetComponent<GUILiteImage>().NewAmount = -1;
				}
			}
		}
		
		// Shop.
		if( SceneManager.Instance.SceneName != "SceneShop" )
		{
			// The Shop badge shows the total of free morphs and collected morphs of every kind.
			guiButtonShop.GetComponent<GUILiteImage>().NewAmount = m_saveGame.NumFreeCommonMorph + 
				                                                    m_saveGame.NumFreeRareMorph + 
				                                                    m_saveGame.NumCollectedCommonMorph +
				                                                    m_saveGame.NumCollectedAirMorph +
				                                                    m_saveGame.NumCollectedFireMorph +
				                                                    m_saveGame.NumCollectedWaterMorph +
				                                                    m_saveGame.NumCollectedEarthMorph +
				                                                    m_saveGame.NumCollectedRareMorph;
		}
		
		// Inventory.
		if( SceneManager.Instance.SceneName != "SceneInventory" )
		{
			guiButtonTeam.GetComponent<GUILiteImage>().NewAmount = PlayerInventoryManager.Instance.NumNewDarklets;
		}
		
		// Memories.
		if( SceneManager.Instance.SceneName != "SceneMemories" )
		{
			bool hasMemories = false;

			// Element values 0 to 9 are scanned, skipping Tutorial. Dark checks its two memory
			// types 0 and 1, and every other element checks NONE. A badge of -1 appears when any
			// unlocked count is higher than its reveal state.
			for( int i = 0; i < 10; ++i )
			{
				WorldElements element = (WorldElements)i;

				if( element == WorldElements.Tutorial )
					continue;

				if( element == WorldElements.Dark )
				{
					for( int j = 0; j < 2; j++ )
					{	
						DarkMemoryType darkMode = (DarkMemoryType)j;
						if( m_saveGame.GetMemoryUnlocked( element, darkMode ) > m_saveGame.GetMemoryRevealState( element, darkMode ) )
						{
							hasMemories = true;
							break;
						}
					}
				}
				else
				{
					if( m_saveGame.GetMemoryUnlocked( element, DarkMemoryType.NONE ) > m_saveGame.GetMemoryRevealState( element, DarkMemoryType.NONE ) )
					{
						hasMemories = true;
						break;
					}
				}

				if( hasMemories )
					break;
			}

			if( hasMemories )
				guiButtonMemories.GetComponent<GUILiteImage>().NewAmount = -1;				
		}
	}
	
}
