/*
 * Runs the morph shop screen, where the player spends gold, element orbs or premium currency to
 * draw darklets from a common, an elemental or a rare pool. The tab and element buttons set
 * m_shopState and m_currElem, and these pick the prices, icons and pool. A purchase runs in three
 * steps. GenerateGachaList checks the balance and fills three shared PlayerSettings lists.
 * StallWhileNewGachaLoad waits for any missing asset bundles. ProcessPurchase then charges, adds
 * the darklets to the inventory and saves. The reveal is a chain of tween callbacks:
 * PreRevealAnimation raises a flag, Update hands off to ShopPurchaseAnimation, and a received
 * object message builds the profile card for m_newDarklet on the shared m_blackout overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Setup only happens once asset bundles have loaded. The inherited m_IsInit stays false until
/// Start finishes, and Update keeps retrying Start until then, so no field below can be assumed set
/// before that.
/// </summary>
public class SceneShop : SceneMenuHUD
{
	/// <summary>
	/// Horizontal spacing between the stars drawn under the tab splash. With n stars the first sits
	/// at -STAR_WIDTH*(n-1)/2 and each next one is 55 further right, so the row is centred: three
	/// stars land at -55, 0 and 55.
	/// </summary>
	private const float STAR_WIDTH = 55f;
	
	/// <summary>
	/// Pool of the most recent random draw. It is set inside GenerateGachaList's draw loops and
	/// read later by the bulk reveal's StartPurchaseAnimation and by RedeemAdditionalGacha, which
	/// draws an ad reward from the same pool. The scripted tutorial darklet leaves it unchanged.
	/// </summary>
	private GachaGroups m_currGachaGroup;
	
	/// <summary>
	/// True for a ten-pack, which also gets one bonus best-rank draw; false for a single.
	/// GenerateGachaList, ProcessPurchase and Update's reveal branch all read it, so it must not
	/// change between the button press and the reveal.
	/// </summary>
	private bool  m_isBulkPurchase;
	
	private bool  m_isPremiumPurchase;
	
	#region SceneShop Pointers
	[Header("SceneShop Pointers")]
	[SerializeField]
	private GameObject guiContainer;
	
	[SerializeField]
	private GUILiteButton m_guiButtonCommon;
	
	[SerializeField]
	private GUILiteButton m_guiButtonUncommon;
	
	[SerializeField]
	private GUILiteButton m_guiButtonRare;
	
	[SerializeField]
	private GUILitePanel m_darkletSplash;
	
	[SerializeField]
	private GameObject m_starContainer;
	
	[SerializeField]
	private GUILiteText m_starCaption;
	
	[SerializeField]
	private GameObject m_freeMorphBG;
	
	[SerializeField]
	private GUILiteText m_freeMorphText;
	
	[SerializeField]
	private GUILiteDynamicButton m_infoButton;
	
	[SerializeField]
	private GameObject m_elemButtonContainer;
	
	[SerializeField]
	private GUILiteButton m_fireButton;
	
	[SerializeField]
	private GUILiteButton m_earthButton;
	
	[SerializeField]
	private GUILiteButton m_waterButton;
	
	[SerializeField]
	private GUILiteButton m_windButton;
	
	[SerializeField]
	private GUILiteCostButton m_singleButton;
	
	[SerializeField]
	private GUILiteCostButton m_bulkButton;
	
	[SerializeField]
	private GUILiteText m_freeBulkMorphText;
	
	[SerializeField]
	private GameObject m_availOrbsTab;
	
	[SerializeField]
	private GUILitePanel m_availOrbsIcon;
	
	[SerializeField]
	private GUILiteText m_availOrbsText;
	#endregion
	
	/// <summary>
	/// Info window parts. Start builds them once and leaves them hidden, DisplayInfo shows them and
	/// refills the scroll view, and the CloseInfo button hides them again.
	/// </summary>
	private GameObject m_infoContainer;
	
	private GameObject m_infoBlackout;
	
	private GameObject m_inforScrollview;
	
	/// <summary>
	/// Full-screen overlay that every reveal stage parents its pieces to. BlackOut creates it only
	/// when the field is null, and CreateDarkletCard replaces it. The CloseProfile, Ads and bulk
	/// white-in paths destroy it and null the field, so the next BlackOut builds a fresh one.
	/// </summary>
	private GameObject m_blackout;
	
	/// <summary>
	/// Darklet shown on the reveal card. RevealNewDarklet sets it, and CreateDarkletCard and the
	/// Share button read it. Share does nothing while it is null.
	/// </summary>
	private DarkletInstance m_newDarklet;
	
	/// <summary>
	/// Raised by the last callback of PreRevealAnimation and consumed by the next Update. Update
	/// clears it before starting the reveal, so the reveal starts exactly once per pre-reveal.
	/// </summary>
	private bool m_isShowingPreRevealAnimation;
	
	private Vector3 m_revealRaySize;
	
	/// <summary>
	/// Dismiss control of the profile card, rebuilt by every CreateDarkletCard. Both Back handlers
	/// check its activeSelf, so Back only acts once the card has finished appearing.
	/// </summary>
	private GameObject m_closeProfileButton;
	
	/// <summary>
	/// True from a successful GenerateGachaList until CloseProfile finds no reveal left to resume.
	/// While it is set, Back is redirected to the card's close button and does not leave the scene.
	/// </summary>
	private bool m_isInPurchaseMode;

	/// <summary>
	/// Set by RedeemGachaFromAd so that the next ProcessPurchase skips the whole cost block: it
	/// charges 0 and uses no free-morph counter. ProcessPurchase clears it at the end.
	/// </summary>
	private bool m_isFreeAdMorph;

	/// <summary>
	/// Starts on Common, which matches the first ResetSingleCost and RefreshIndicatorNumbers in
	/// Start.
	/// </summary>
	private GUIShopState m_shopState = GUIShopState.Common;

	/// <summary>
	/// Element used on the Uncommon tab. It selects the orb balance shown and charged, the
	/// elemental pool and the ray tint.
	/// </summary>
	private ItemSettings.ElementOrbs m_currElem = ItemSettings.ElementOrbs.FIRE;
	
	/// <summary>
	/// Listens for scene events and object messages while enabled. OnDisable removes the same two
	/// pairs, so the handlers never outlive the component.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		
		Messenger.Listen(typeof(MessageSceneEvent), OnSceneEvent);
		Messenger.Listen(typeof(MessageObjectMessageReceived), OnGameMessage);
	} // End of OnEnable()
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		Messenger.Remove(typeof(MessageSceneEvent), OnSceneEvent);
		Messenger.Remove(typeof(MessageObjectMessageReceived), OnGameMessage);
	} // End of OnDisable()
	
	public override void Start()
	{
		// Without loaded bundles the whole setup is skipped. Update calls Start again on the first
		// frame HasLoaded is true.
		if(!DDAssetBundleManager.Instance.HasLoaded) return;
		
		// Cached first, because every step below, including RefreshIndicatorNumbers and
		// ResetSingleCost, reads the save through this field.
		m_saveGame = SaveGameManager.Instance.SaveGame;
		
		AudioManager.Instance.PlayLoop(1, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);
		
		base.Start();

		// Runs before RefreshIndicatorNumbers and ResetSingleCost further down, which both read
		// the free rare counters on the save.
		m_saveGame.CheckFreeRareMorph();
		
		// Initialize PlayerInventory before use
		PlayerInventoryManager.Instance.Init();
		
		m_isShowingPreRevealAnimation = false;
		
		// InventoryBackground must be added before its CurrScale is read to size the info window.
		// The reveal code only ever fetches ShopPurchaseAnimation with GetComponent, so it has to
		// be added here.
		gameObject.AddComponent<InventoryBackground>().Title = SceneText.Localized.MenuHUD_Morph;

		gameObject.AddComponent<ShopPurchaseAnimation>();
		
		// Before the main tutorial is complete the free-morph line is hidden. Update's free rare
		// countdown also only runs once the tutorial is complete.
		if(!m_saveGame.TutorialComplete)
		{
			m_freeMorphText.gameObject.SetActive(false);
		} // End of if()
		
		#region Setting up the Info window
		// Blackout for the Info window
		m_infoBlackout = SceneManager.Instance.CreateButton("GUI-Button-CloseInfo", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_semi_transparent", 60, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		m_infoContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Info", new Vector2(0, SceneSettings.Gacha_Content_Offset), 61, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		GameObject background = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-Info", new Rect(0, 76f, 720f, 1025f), SceneText.Localized.Shop_Info, 8, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
		m_infoContainer.GetComponent<GUILite>().AddChild(background);
		background.transform.localScale = new Vector3(1, 1, 1);

		// The scroll view is anchored at its top so that DisplayInfo's cards, placed at growing y
		// offsets from 10, stack downward from the top edge.
		m_inforScrollview = SceneManager.Instance.CreateScrollRect("GUI-ScrollView-InfoDarklets", new Rect(0f, 30f, 610f, 790f), 9, GUIScrollAxis.VERTICAL_ONLY, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		m_inforScrollview.GetComponent<GUILiteScrollRect>().SetScrollViewAnchor(GUIAnchorPoint.TOP_MIDDLE);
		m_infoContainer.GetComponent<GUILite>().AddChild(m_inforScrollview);
		// END

		float scaleFactor = GetComponent<InventoryBackground>().CurrScale;

		// The window is scaled with the inventory frame and then centred between the top and
		// bottom HUD. offset = -((topClearance + 178*scale) - (bottomClearance + 28.5*scale)) / 2.
		// With equal clearances and scale 1 this is -(178 - 28.5)/2 = -74.75, which is then
		// multiplied by XScale.
		m_infoContainer.transform.localScale *= scaleFactor;

		float offset = ((SceneSettings.Gacha_Top_HUD_Clearence + 178f * scaleFactor) - (SceneSettings.Gacha_Bottom_HUD_Clearence + 28.5f * scaleFactor)) / -2f;
		m_infoContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, offset * SceneManager.Instance.XScale);

		// Both stay hidden until the Info button calls DisplayInfo.
		m_infoBlackout.SetActive(false);
		m_infoContainer.SetActive(false);
		#endregion

		InitHUD(true, true);
		
		// Badge counts and the single-button price come from the save's free counters for the
		// default Common tab.
		RefreshIndicatorNumbers();

		ResetSingleCost();

		// Gacha tutorial: only the Rare tab stays usable, and the player is guaranteed enough
		// premium for exactly one rare single morph.
		if(m_saveGame.GachaTutorialAvailable)
		{
			PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Morph;

			DialogueManager.Instance.Init();

			DialogueManager.Instance.LoadDialogue();
			m_hasWorldDialogue = true;

			// Disable all the buttons except Rare
			m_guiButtonCommon.Disable(true);
			m_guiButtonUncommon.Disable(true);

			// Tops premium up to exactly 80, the rare single price. A balance of 30 receives 50; a
			// balance of 80 or more is left alone. The cash shop display is refreshed to match.
			if(SaveGameManager.Instance.SaveGame.Premium < 80)
			{
				m_saveGame.AddPremium(80 - m_saveGame.Premium, false, true);
				cashShop.UpdateCurrency();
			} // End of if()

			m_hasWorldDialogue = true;

			// Disable all the buttons except Rare
			m_guiButtonCommon.Disable(true);
			m_guiButtonUncommon.Disable(true);
			// Bulk and Single are disabled here. Single is what the scripted step goes through, in
			// the Morph state, once it is enabled again.
			m_bulkButton.Disable(true);
			m_singleButton.Disable(true);
			m_singleButton.SetTutorialPointer(false);
		
			// Simulates a release on the Rare tab, so the state, splash, stars and 80-premium
			// prices are set up just as if the player had chosen it.
			GUIButtonUpHandler(m_guiButtonRare.gameObject);

			m_infoButton.Disable(true);
		} // End of if()
		
		// Hands the shop's GUI container to the inventory frame as its content.
		GetComponent<InventoryBackground>().Content = guiContainer;

		// Send shop open custom analytics event
		AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.general, new Dictionary<string, object>() { { "Screen", "shop" } });

		// Marks setup as done, so Update stops retrying Start and begins its per-frame checks.
		m_IsInit = true;
	} // End of Start()
	
	public override void Update()
	{
		base.Update();
		
		// Advances the messenger by this frame's time, before any shop logic runs.
		Messenger.Update(Time.deltaTime);
		
		// Retries Start each frame until the bundles load. Until setup has completed, the rest of
		// Update is skipped.
		if(!m_IsInit && DDAssetBundleManager.Instance.HasLoaded) Start();
		else if(!m_IsInit) return;
		
		// Check if free rare is ready
		if(m_saveGame.TutorialComplete && SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_EXITING)
		{
			// Countdown to the next free rare morph, due 24 hours after FreeRareMorphStartTime by
			// server time. It is shown only while the Rare tab is open and no free rare morph is
			// held.
			if(m_shopState == GUIShopState.Rare && m_saveGame.NumFreeRareMorph == 0)
			{
				// Count down the free morph
				DateTime targetTime = m_saveGame.FreeRareMorphStartTime.AddHours(24);
				TimeSpan remainTime = targetTime - AWSAppDataManager.Instance.ServerTime();
				// Hours, Minutes and Seconds are TimeSpan components, each padded to two digits.
				// With 5 h 7 min 3 s left the text reads 05:07:03, with the localized colon
				// between the fields.
				int hour = remainTime.Hours;
				remainTime = targetTime - AWSAppDataManager.Instance.ServerTime();
				int minute = remainTime.Minutes;
				remainTime = targetTime - AWSAppDataManager.Instance.ServerTime();
				int second = remainTime.Seconds;

				string hourText = hour.ToString();
				if(hour < 10)
					hourText = "0" + hourText;
				string minuteText = minute.ToString();
				if(minute < 10)
					minuteText = "0" + minuteText;
				string secondText = second.ToString();
				if(second < 10)
					secondText = "0" + secondText;

				string remainTimeText = hourText + SceneText.Localized.Punctuation_Colon + minuteText + SceneText.Localized.Punctuation_Colon + secondText;

				if(m_freeMorphText != null)
				{
					m_freeMorphText.SetText(string.Format(SceneText.Localized.Shop_FreeRareCountdown, remainTimeText));
				} // End of if()
			}
			else if(m_saveGame.NumFreeRareMorph == 0 && AWSAppDataManager.Instance.ServerTime() > m_saveGame.FreeRareMorphStartTime.AddHours(24))
			{
				// Reached only on frames where the countdown branch above was not taken, that is
				// while another tab is open. Once 24 hours have passed it grants one free rare
				// morph, saves at once and refreshes the single-button price.
				m_saveGame.NumFreeRareMorph = 1;
				m_saveGame.Save();

				ResetSingleCost();
			} // End of else if()

			if(m_shopState == GUIShopState.Common)
			{
				// While a free common morph is held, the single price and the free-count text are
				// refreshed every frame, so they follow counter changes made elsewhere.
				if(m_saveGame.NumFreeCommonMorph > 0 || m_saveGame.NumCollectedCommonMorph > 0)
				{
					ResetSingleCost();
				} // End of if()
			} // End of if()
		} // End of if()
		
		// Check if the pre-reveal animation is showing
		if(m_isShowingPreRevealAnimation)
		{
			// Set to false so it doesn't trigger a million times
			m_isShowingPreRevealAnimation = false;
			
			// Show the pop-up of the new darklet
			if(!m_isBulkPurchase)
			{
				// A single purchase goes straight to ShopPurchaseAnimation for its one darklet.
				GetComponent<ShopPurchaseAnimation>().RevealSingularDarklet();
			} // End of if()
			else
			{
				// White in
				GameObject whiteIn = SceneManager.Instance.CreatePanel("GUI-Panel-WhiteIn", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_white", 50, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
				// Bulk: a white panel fades in over the screen. Once the fade ends, the black
				// overlay is destroyed and the multi-darklet animation starts from behind the
				// white. The white then fades out and destroys itself.
				whiteIn.GetComponent<GUILitePanel>().FadeIn(1.5f, 1f, false);
				whiteIn.GetComponent<GUILitePanel>().OnFadeEnd(() =>
				{
					// Reveal all pretty things
					Destroy(m_blackout);
					// Nulling the field lets BlackOut create a new overlay for the cards that
					// follow.
					m_blackout = null;
					// Uses the pool recorded by GenerateGachaList for this purchase.
					GetComponent<ShopPurchaseAnimation>().StartPurchaseAnimation(m_currGachaGroup);

					whiteIn.GetComponent<GUILitePanel>().FadeOut(1.5f, -1f, false);
					whiteIn.GetComponent<GUILitePanel>().OnFadeEnd(() =>
					{
						Destroy(whiteIn);
					});
				});
			} // End of else
		} // End of if()
	} // End of Update()
	
	/// <summary>
	/// The down handler only plays the click sound. Every action happens on release, in
	/// GUIButtonUpHandler.
	/// </summary>
	public override bool GUIButtonDownHandler(GameObject obj)
	{
		switch(obj.GetComponent<GUILiteButton>().ID)
		{
			case "GUI-Button-Back":
			{
				// Back clicks only when its release will do something: outside a purchase, or
				// while the card's close button is showing. It is consumed either way, so the base
				// handler never sees Back's down event.
				if(!m_isInPurchaseMode || (m_closeProfileButton != null && m_closeProfileButton.activeSelf))
				{
					AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				} // End of if()
				
				return true;
			} // End of case
			
			// Shop buttons are consumed here with a click sound, so their down events never reach
			// the base handler.
			case "GUI-Button-Common":
			case "GUI-Button-Uncommon":
			case "GUI-Button-Rare":
			case "GUI-Button-Info":
			case "GUI-Button-Fire":
			case "GUI-Button-Water":
			case "GUI-Button-Earth":
			case "GUI-Button-Wind":
			case "GUI-Button-Single":
			case "GUI-Button-Bulk":
			case "GUI-Button-BuyOrbs":
			case "GUI-Button-Share":
			case "GUI-Button-Ads":
			case "GUI-Button-CloseProfile":
			{
				AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				
				return true;
			} // End of case
		} // End of switch()
		
		// Any other ID falls through to the base handler.
		if(base.GUIButtonDownHandler(obj))
		{
			return true;
		} // End of if()
		
		return false;
	} // End of GUIButtonDownHandler()
	
	public override bool GUIButtonUpHandler(GameObject obj)
	{
		// For Back, the currency display is refreshed before the base handler sees the release.
		if(obj.GetComponent<GUILiteButton>().ID == "GUI-Button-Back")
		{
			UpdateCurrency();
		} // End of if()

		// Every release is offered to the base handler first. The shop switch runs only when the
		// base returns false, so an ID the base handles never reaches the cases below.
		if(base.GUIButtonUpHandler(obj))
		{
			return true;
		} // End of if()
		
		// Star row settings shared by the three tab cases.
		float iconCount = 0;

		float xOffset = 0;
		
		switch(obj.GetComponent<GUILiteButton>().ID)
		{
			// Common tab: two stars with an "and below" caption, a gold price of 200 or 2000 for
			// bulk, and no element picker or orb balance.
			case "GUI-Button-Common":
			{
				// The chosen tab gets SetButtonAsActive(false) and the other two get true. The
				// element buttons further down follow the same pattern.
				m_guiButtonCommon.SetButtonAsActive(false);
				m_guiButtonUncommon.SetButtonAsActive(true);
				m_guiButtonRare.SetButtonAsActive(true);

				m_darkletSplash.LoadTexture("Textures/GUI/Gacha/Shop/gacha_common", false);

				// Removes the previous tab's stars but keeps the caption, which lives in the same
				// container. Unity's Destroy takes effect after the frame, so childCount and the
				// indices stay stable during this loop.
				for(int i = 0; i < m_starContainer.transform.childCount; i++)
				{
					if(m_starContainer.transform.GetChild(i).gameObject != m_starCaption.gameObject)
					{
						Destroy(m_starContainer.transform.GetChild(i).gameObject);
					} // End of if()
				} // End of for()

				// New Star Container -----------------------------

				iconCount = 2;

				// Two stars: xOffset = -55 * (2 - 1) / 2 = -27.5, so the stars land at -27.5 and
				// 27.5.
				xOffset = (-STAR_WIDTH * (iconCount - 1)) / 2;
				for(int i = 0; i < iconCount; i++)
				{
					GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-Star-" + (i + 1), new Vector2(xOffset, 0),
					                                                   "Textures/GUI/Gacha/Shop/star_big",
					                                                   i + 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
					m_starContainer.GetComponent<GUILite>().AddChild(star);
					// Scale is reset after parenting, so the star keeps its own size inside the
					// container.
					star.transform.localScale = Vector3.one;

					xOffset += STAR_WIDTH;
				} // End of for()

				m_starCaption.SetText(SceneText.Localized.Shop_AndBelow);
				
				m_starContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-130, -175);
				
				// END

				m_singleButton.LoadIconTex("Textures/GUI/MenuHUD/elemateria");
				m_bulkButton.LoadIconTex("Textures/GUI/MenuHUD/elemateria");

				// These are the prices shown on the buttons. ResetSingleCost below may replace the
				// single price with -1 while a free common morph is held.
				m_singleButton.SetCost(200);

				m_bulkButton.SetCost(2000);

				// The state must be set before ResetSingleCost, which reads it.
				m_shopState = GUIShopState.Common;

				m_freeMorphBG.SetActive(true);
				m_elemButtonContainer.SetActive(false);
				m_availOrbsTab.SetActive(false);

				ResetSingleCost();

				return true;
			} // End of case

			// Uncommon tab: three stars captioned "2-3 stars", the element picker and orb balance
			// tab shown, and Fire selected. Prices are 80 or 800 orbs of the selected element.
			case "GUI-Button-Uncommon":
			{
				m_guiButtonCommon.SetButtonAsActive(true);
				m_guiButtonUncommon.SetButtonAsActive(false);
				m_guiButtonRare.SetButtonAsActive(true);
				
				m_darkletSplash.LoadTexture("Textures/GUI/Gacha/Shop/gacha_elemental", false);
				
				for(int i = 0; i < m_starContainer.transform.childCount; i++)
				{
					if(m_starContainer.transform.GetChild(i).gameObject != m_starCaption.gameObject)
					{
						Destroy(m_starContainer.transform.GetChild(i).gameObject);
					} // End of if()
				} // End of for()
				
				// New Star Container -----------------------------
				
				iconCount = 3;
				
				// Three stars: xOffset starts at -55, giving -55, 0 and 55.
				xOffset = (-STAR_WIDTH * (iconCount - 1)) / 2;
				for(int i = 0; i < iconCount; i++)
				{
					GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-Star-" + (i + 1), new Vector2(xOffset, 0),
					                                                   "Textures/GUI/Gacha/Shop/star_big",
					                                                   i + 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
					m_starContainer.GetComponent<GUILite>().AddChild(star);
					star.transform.localScale = Vector3.one;
					
					xOffset += STAR_WIDTH;
				} // End of for()
				
				m_starCaption.SetText("2-3" + SceneText.Localized.Punctuation_Space + SceneText.Localized.Shop_Stars);
				
				m_starContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-130, -135);
				
				// END
				
				m_fireButton.SetButtonAsActive(false);
				m_waterButton.SetButtonAsActive(true);
				m_earthButton.SetButtonAsActive(true);
				m_windButton.SetButtonAsActive(true);

				m_singleButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_fire");
				m_bulkButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_fire");

				m_availOrbsIcon.LoadTexture("Textures/GUI/IAP/iap_orbs_fire", false);

				// Orbs is indexed by the element's enum value. UpdateCurrency and
				// GenerateGachaList's balance check use the same index.
				m_availOrbsText.SetText(m_saveGame.Orbs[(int)ItemSettings.ElementOrbs.FIRE].ToString());

				m_singleButton.SetCost(80);

				m_bulkButton.SetCost(800);

				m_shopState = GUIShopState.Uncommon;

				// Every switch to this tab resets the element to Fire, which matches the Fire
				// button drawn as the chosen one above.
				m_currElem = ItemSettings.ElementOrbs.FIRE;

				m_freeMorphBG.SetActive(false);
				m_elemButtonContainer.SetActive(true);
				m_availOrbsTab.SetActive(true);

				ResetSingleCost();

				return true;
			} // End of case

			// Rare tab: four stars captioned "3-4 stars" and a premium price of 80 or 800. Free
			// rare morphs show through ResetSingleCost.
			case "GUI-Button-Rare":
			{
				m_guiButtonCommon.SetButtonAsActive(true);
				m_guiButtonUncommon.SetButtonAsActive(true);
				m_guiButtonRare.SetButtonAsActive(false);
				
				m_darkletSplash.LoadTexture("Textures/GUI/Gacha/Shop/gacha_premium", false);
				
				for(int i = 0; i < m_starContainer.transform.childCount; i++)
				{
					if(m_starContainer.transform.GetChild(i).gameObject != m_starCaption.gameObject)
					{
						Destroy(m_starContainer.transform.GetChild(i).gameObject);
					} // End of if()
				} // End of for()
				
				// New Star Container -----------------------------
				
				iconCount = 4;
				
				// Four stars: xOffset starts at -82.5, giving -82.5, -27.5, 27.5 and 82.5.
				xOffset = (-STAR_WIDTH * (iconCount - 1)) / 2;
				for(int i = 0; i < iconCount; i++)
				{
					GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-Star-" + (i + 1), new Vector2(xOffset, 0),
					                                                   "Textures/GUI/Gacha/Shop/star_big",
					                                                   i + 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
					m_starContainer.GetComponent<GUILite>().AddChild(star);
					star.transform.localScale = Vector3.one;
					
					xOffset += STAR_WIDTH;
				} // End of for()
				
				m_starCaption.SetText("3-4" + SceneText.Localized.Punctuation_Space + SceneText.Localized.Shop_Stars);

				m_starContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-130, -175);
				
				// END
				
				m_singleButton.LoadIconTex("Textures/GUI/MenuHUD/pureaether");
				m_bulkButton.LoadIconTex("Textures/GUI/MenuHUD/pureaether");

				m_singleButton.SetCost(80);

				m_bulkButton.SetCost(800);

				m_shopState = GUIShopState.Rare;

				m_freeMorphBG.SetActive(true);
				m_elemButtonContainer.SetActive(false);
				m_availOrbsTab.SetActive(false);

				ResetSingleCost();

				return true;
			} // End of case

			// Element buttons only matter on the Uncommon tab, since their container is hidden
			// otherwise. Each one swaps the icons, shows that element's orb balance, sets
			// m_currElem and recomputes the single price from that element's collected-morph
			// counter.
			case "GUI-Button-Fire":
			{
				m_fireButton.SetButtonAsActive(false);
				m_waterButton.SetButtonAsActive(true);
				m_earthButton.SetButtonAsActive(true);
				m_windButton.SetButtonAsActive(true);

				m_singleButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_fire");
				m_bulkButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_fire");

				m_availOrbsIcon.LoadTexture("Textures/GUI/IAP/iap_orbs_fire", false);

				m_availOrbsText.SetText(m_saveGame.Orbs[(int)ItemSettings.ElementOrbs.FIRE].ToString());

				m_currElem = ItemSettings.ElementOrbs.FIRE;

				ResetSingleCost();

				return true;
			} // End of case

			case "GUI-Button-Water":
			{
				m_waterButton.SetButtonAsActive(false);
				m_fireButton.SetButtonAsActive(true);
				m_earthButton.SetButtonAsActive(true);
				m_windButton.SetButtonAsActive(true);

				m_singleButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_water");
				m_bulkButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_water");

				m_availOrbsIcon.LoadTexture("Textures/GUI/IAP/iap_orbs_water", false);
				
				m_availOrbsText.SetText(m_saveGame.Orbs[(int)ItemSettings.ElementOrbs.WATER].ToString());

				m_currElem = ItemSettings.ElementOrbs.WATER;

				ResetSingleCost();

				return true;
			} // End of case

			case "GUI-Button-Earth":
			{
				m_earthButton.SetButtonAsActive(false);
				m_fireButton.SetButtonAsActive(true);
				m_waterButton.SetButtonAsActive(true);
				m_windButton.SetButtonAsActive(true);

				m_singleButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_earth");
				m_bulkButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_earth");

				m_availOrbsIcon.LoadTexture("Textures/GUI/IAP/iap_orbs_earth", false);
				
				m_availOrbsText.SetText(m_saveGame.Orbs[(int)ItemSettings.ElementOrbs.EARTH].ToString());

				m_currElem = ItemSettings.ElementOrbs.EARTH;

				ResetSingleCost();

				return true;
			} // End of case

			case "GUI-Button-Wind":
			{
				m_windButton.SetButtonAsActive(false);
				m_fireButton.SetButtonAsActive(true);
				m_earthButton.SetButtonAsActive(true);
				m_waterButton.SetButtonAsActive(true);

				// The Wind button maps to ElementOrbs.AIR and the air textures.
				m_singleButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_air");
				m_bulkButton.LoadIconTex("Textures/GUI/IAP/iap_orbs_air");

				m_availOrbsIcon.LoadTexture("Textures/GUI/IAP/iap_orbs_air", false);
				
				m_availOrbsText.SetText(m_saveGame.Orbs[(int)ItemSettings.ElementOrbs.AIR].ToString());

				m_currElem = ItemSettings.ElementOrbs.AIR;

				ResetSingleCost();

				return true;
			} // End of case

			case "GUI-Button-Single":
			{
				//special to not use a bulk purchase but only 1
				m_isBulkPurchase = false;
				
				//if its gacha tutorial we need to destroy the pointers
				if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
				{
					//destroys arrows and sparkle pattern
					new MessageDestroyPointers();
					
					//next tutorial step
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Morph)
					{
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Morph_pick;
					} // End of if()
				} // End of if()
				
				// Draws and, once bundles are ready, charges through StallWhileNewGachaLoad and
				// ProcessPurchase.
				GenerateGachaList();

				return true;
			} // End of case

			case "GUI-Button-Bulk":
			{
				// A ten-pack: GenerateGachaList draws ten darklets plus one best-rank bonus.
				m_isBulkPurchase = true;

				GenerateGachaList();

				return true;
			} // End of case

			case "GUI-Button-BuyOrbs":
			{
				// Opens the non-premium cash shop on the tab for the current element. The button
				// sits in the orb tab, which only the Uncommon tab shows.
				cashShop.OpenNonPremiumShop();
				switch(m_currElem)
				{
					case ItemSettings.ElementOrbs.AIR:
						cashShop.SetUpTab(UICashShop.CashShopTabs.AIR);
						break;
					case ItemSettings.ElementOrbs.EARTH:
						cashShop.SetUpTab(UICashShop.CashShopTabs.EARTH);
						break;
					case ItemSettings.ElementOrbs.FIRE:
						cashShop.SetUpTab(UICashShop.CashShopTabs.FIRE);
						break;
					case ItemSettings.ElementOrbs.WATER:
						cashShop.SetUpTab(UICashShop.CashShopTabs.WATER);
						break;
				} // End of switch()

				return true;
			} // End of case

			case "GUI-Button-CloseProfile":
			{
				// Removes the current card and its overlay. When ShopPurchaseAnimation.Resume
				// returns false, purchase mode ends and Back leaves the scene normally again.
				Destroy(m_blackout);
				m_blackout = null;

				if(!GetComponent<ShopPurchaseAnimation>().Resume())
				{
					m_isInPurchaseMode = false;
				}

				// After the scripted tutorial draw, closing the card fires the MORPHEND dialogue
				// trigger and points the player at the Team button.
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Morph_ToTeam)
				{
					//make new message with MORPHEND event
					new MessageDialogueTrigger("MORPHEND");
					
					//pointer to team button
					GetComponent<SceneShop>().ShowPointerToHUD(BottomButtons.TEAM);
				} // End of if()

				return true;
			} // End of case

			case "GUI-Button-Share":
			{
				// Share needs a revealed darklet. It posts a title, the darklet's name and a
				// picture URL built from that darklet through the Facebook share call.
				if(m_newDarklet == null)
				{
					return true;
				}
				string shareLink = "https://fb.me/APP_LINK_ID";
				string shareTitle = "I just got a rare darklet!";
				string shareSubtitle = "It was a " + m_newDarklet.Name + "!";
				
				//create the new link for the "internal share system"
				string shareOnlineURL = Settings.GetSRankDarkletSharePicURL(m_newDarklet);
				
				UserDataManager.Instance.FacebookShare(shareLink, shareTitle, shareSubtitle, shareOnlineURL);

				return true;
			} // End of case

			case "GUI-Button-CloseInfo":
			{
				// Hides the info window and its blackout; the scroll cards stay until the next
				// DisplayInfo clears them.
				m_infoContainer.SetActive(false);
				m_infoBlackout.SetActive(false);
				
				return true;
			} // End of case

			case "GUI-Button-Back":
			{
				// During a purchase Back never leaves the scene. If the close button is showing,
				// it replays a full down and up on it, so the click sound and the CloseProfile
				// logic run as for a real tap; otherwise Back does nothing.
				if(m_isInPurchaseMode)
				{
					if(m_closeProfileButton != null && m_closeProfileButton.activeSelf)
					{
						GUIButtonDownHandler(m_closeProfileButton);
						GUIButtonUpHandler(m_closeProfileButton);
					} // End of if()

					return true;
				} // End of if()

				// Outside a purchase, Back returns to the scene that matches
				// ManagerSettings.World_CurrentElement, with the lobby as the fallback.
				if(ManagerSettings.World_CurrentElement == WorldElements.World_Map)
				{
					SceneManager.Instance.GoToScene("SceneWorldMap");
				}
				else if(ManagerSettings.World_CurrentElement == WorldElements.Challenges)
				{
					SceneManager.Instance.GoToScene("SceneChallenges");
				}
				else
				{
					SceneManager.Instance.GoToScene("SceneLobby");
				}
			
				return true;
			} // End of case
			
			case "GUI-Button-Info":
			{
				DisplayInfo();
				
				return true;
			} // End of case

			case "GUI-Button-Ads":
			{
				// With the ad-free bundle the reward is granted at once. Otherwise
				// RedeemGachaFromAd runs as the ad's callback and is told whether the ad was
				// watched. In both cases the card overlay is destroyed immediately.
				if(m_saveGame.IsKingBundleRedeemed)
				{
					RedeemGachaFromAd(true);
				} // End of if()
				else
				{
					AdsManager.Instance.ShowAd(RedeemGachaFromAd);
				} // End of else

				Destroy(m_blackout);
				m_blackout = null;

				return true;
			} // End of case
		} // End of switch()
		
		return false;
	} // End of GUIButtonUpHandler()

	public void UpdateCurrency()
	{
		// Refreshes the orb balance for m_currElem even while the orb tab is hidden, then the HUD
		// and cash shop totals. ProcessPurchase calls this right after spending.
		m_availOrbsText.SetText(m_saveGame.Orbs[(int)m_currElem].ToString());

		RefreshHUDIndicators();
		cashShop.UpdateCurrency();
	} // End of UpdateCurrency()

	/// <summary>
	/// Orders darklets by FirstElement, descending: when x has the smaller element value it returns
	/// 1, so x sorts after y.
	/// </summary>
	private int ElementographicalCompare(DarkletInstance x, DarkletInstance y)
	{
		if (x.FirstElement < y.FirstElement)
		{
			return 1;
		}
		if (x.FirstElement > y.FirstElement)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Fills the info scroll view with one card for each darklet the current tab can produce. The
	/// view is cleared and rebuilt on every open.
	/// </summary>
	private void DisplayInfo()
	{
		// Open up window
		m_infoBlackout.SetActive(true);
		m_infoContainer.SetActive(true);
		m_inforScrollview.GetComponent<GUILiteScrollRect>().ClearScrollView(true);

		// Setup darklet list
		GachaGroups type = GachaGroups.NONE;
		// Common and Rare map directly to their pools, and Uncommon maps m_currElem to that
		// element's pool. type keeps NONE only if the element falls outside the four cases.
		switch(m_shopState)
		{
			case GUIShopState.Common:
				type = GachaGroups.COMMON;
				break;
			case GUIShopState.Uncommon:
				switch(m_currElem)
				{
					case ItemSettings.ElementOrbs.FIRE:
						type = GachaGroups.FIRE;
					break;
					case ItemSettings.ElementOrbs.AIR:
						type = GachaGroups.AIR;
					break;
					case ItemSettings.ElementOrbs.EARTH:
						type = GachaGroups.EARTH;
					break;
					case ItemSettings.ElementOrbs.WATER:
						type = GachaGroups.WATER;
					break;
				} // End of switch()
				break;
			case GUIShopState.Rare:
				type = GachaGroups.RARE;
				break;
		} // End of switch()

		List<DarkletInstance> darkletsinGacha = GachaManager.Instance.GetDarkletsInGachaType(type);
		// Cards are listed in rank order, using the inventory's comparator.
		darkletsinGacha.Sort(PlayerInventoryManager.SortDarkletsByRank);

		// Create cards
		for(int i = 0; i < darkletsinGacha.Count; i++)
		{
			// Cards are 160 high and placed 170 apart, starting from y 10. Card 0 sits at 10 and
			// card 2 at 10 + 340 = 350.
			DarkletInstance darklet = darkletsinGacha[i];
			// Init is called before Rank, Name and the elements are read below.
			darklet.Init();

			// Create panel
			GameObject card = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + i, new Rect(0, 10 + 170 * i, 600, 160), "Sprites/tab_grey", 
			                                                           1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
			m_inforScrollview.GetComponent<GUILiteScrollRect>().AddChild(card);

			// Darklet Image
			string texPath = string.Empty;
			// The thumbnail comes from the darklet's bundle path only when that bundle is loaded;
			// otherwise a placeholder is used. The same loaded check is also passed to
			// CreatePanel.
			if(DDAssetBundleManager.Instance.IsDarkletLoaded(darklet.DarkletTypeID))
			{
				texPath = "Gacha/" + darklet.DarkletTypeID + "/thumbnail";
			} // End of if()
			else
			{
				texPath = "Textures/GUI/Gacha/Shop/thumbnail_empty";
			} // End of else
			GameObject img = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletPortrait", new Vector2(-220, 1.5f), texPath, 1, 
			                                                   GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, DDAssetBundleManager.Instance.IsDarkletLoaded(darklet.DarkletTypeID), false);
			card.GetComponent<GUILite>().AddChild(img);
			
			string frameTexPath = null;

			// Rank picks the frame texture. frameTexPath stays null for a rank outside the four
			// cases.
			switch(darklet.Rank)
			{
				case Darklet_Data.Ranks.C:
					frameTexPath = "Textures/GUI/Gacha/Inventory/common";
					break;
				case Darklet_Data.Ranks.B:
					frameTexPath = "Textures/GUI/Gacha/Inventory/bronze";
					break;
				case Darklet_Data.Ranks.A:
					frameTexPath = "Textures/GUI/Gacha/Inventory/silver";
					break;
				case Darklet_Data.Ranks.S:
					frameTexPath = "Textures/GUI/Gacha/Inventory/gold";
					break;
			} // End of switch()
			GameObject border = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletBorder", Vector2.zero, frameTexPath, 2, 
			                                                      GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
			img.GetComponent<GUILite>().AddChild(border);
			
			// Darklet Name
			GameObject nameText = SceneManager.Instance.CreateOutlinedText("GUI-Text-Name", darklet.Name, new Vector2(165, 25), SceneText.DefaultFont, 1, 36, GUIAnchorPoint.TOP_LEFT, false);
			card.GetComponent<GUILite>().AddChild(nameText);
			
			// Darklet Attributes
			string elem = string.Empty;
			string elemName = string.Empty;
			// Maps the first element to an icon suffix and a localized name. Heal reuses the
			// shield icon but keeps its own name.
			switch(darklet.FirstElement)
			{
				case Darklet_Data.Elements.Air:
					elem = "air";
					elemName = SceneText.Localized.Element_Air;
					break;
				case Darklet_Data.Elements.All:
					elem = "all";
					elemName = SceneText.Localized.Element_All;
					break;
				case Darklet_Data.Elements.Dark:
					elem = "dark"; 
					elemName = SceneText.Localized.Element_Dark;
					break;
				case Darklet_Data.Elements.Earth:
					elem = "earth";
					elemName = SceneText.Localized.Element_Earth;
					break;
				case Darklet_Data.Elements.Fire:
					elem = "fire";
					elemName = SceneText.Localized.Element_Fire;
					break;
				case Darklet_Data.Elements.Ice:
					elem = "ice";
					elemName = SceneText.Localized.Element_Ice;
					break;
				case Darklet_Data.Elements.Lightning:
					elem = "lightning";
					elemName = SceneText.Localized.Element_Lightning;
					break;
				case Darklet_Data.Elements.Magma:
					elem = "magma";
					elemName = SceneText.Localized.Element_Magma;
					break;
				case Darklet_Data.Elements.Mud:
					elem = "mud";
					elemName = SceneText.Localized.Element_Mud;
					break;
				case Darklet_Data.Elements.Water:
					elem = "water";
					elemName = SceneText.Localized.Element_Water;
					break;
				case Darklet_Data.Elements.Heal:
					elem = "shield";
					elemName = SceneText.Localized.Attribute_Heal;
					break;
				case Darklet_Data.Elements.Shield:
					elem = "shield";
					elemName = SceneText.Localized.Attribute_Shield;
					break;
				case Darklet_Data.Elements.Breaker:
					elem = "breaker";
					elemName = SceneText.Localized.Attribute_Breaker;
					break;
			} // End of switch() 
			
			// Calculate width
			float width = 155;
			
			// Dual element
			if(darklet.SecondElement != Darklet_Data.Elements.None)
			{
				// With a second element, the first element's icon is placed at x 155. elem is then
				// reused for the second icon, which lands at 195 after width += 40, and the label
				// becomes "First/Second".
				string elem2 = string.Empty;
				string elemName2 = string.Empty;
				switch(darklet.SecondElement)
				{
					case Darklet_Data.Elements.Air:
						elem2 = "air";
						elemName2 = SceneText.Localized.Element_Air;
						break;
					case Darklet_Data.Elements.All:
						elem2 = "all";
						elemName2 = SceneText.Localized.Element_All;
						break;
					case Darklet_Data.Elements.Dark:
						elem2 = "dark"; 
						elemName2 = SceneText.Localized.Element_Dark;
						break;
					case Darklet_Data.Elements.Earth:
						elem2 = "earth";
						elemName2 = SceneText.Localized.Element_Earth;
						break;
					case Darklet_Data.Elements.Fire:
						elem2 = "fire";
						elemName2 = SceneText.Localized.Element_Fire;
						break;
					case Darklet_Data.Elements.Ice:
						elem2 = "ice";
						elemName2 = SceneText.Localized.Element_Ice;
						break;
					case Darklet_Data.Elements.Lightning:
						elem2 = "lightning";
						elemName2 = SceneText.Localized.Element_Lightning;
						break;
					case Darklet_Data.Elements.Magma:
						elem2 = "magma";
						elemName2 = SceneText.Localized.Element_Magma;
						break;
					case Darklet_Data.Elements.Mud:
						elem2 = "mud";
						elemName2 = SceneText.Localized.Element_Mud;
						break;
					case Darklet_Data.Elements.Water:
						elem2 = "water";
						elemName2 = SceneText.Localized.Element_Water;
						break;
					case Darklet_Data.Elements.Heal:
						elem2 = "shield";
						elemName2 = SceneText.Localized.Attribute_Heal;
						break;
					case Darklet_Data.Elements.Shield:
						elem2 = "shield";
						elemName2 = SceneText.Localized.Attribute_Shield;
						break;
					case Darklet_Data.Elements.Breaker:
						elem2 = "breaker";
						elemName2 = SceneText.Localized.Attribute_Breaker;
						break;
				} // End of switch()
				
				GameObject elemIcon2 = SceneManager.Instance.CreatePanel("GUI-Panel-ElemIcon", new Vector2(width, 82.5f), 
				                                                         "Textures/GUI/Gacha/Profile/mini_" + elem, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
				card.GetComponent<GUILite>().AddChild(elemIcon2);
				elem = elem2;
				
				elemName += "/" + elemName2;
				width += 40;
			} // End of if()
			
			// This icon carries the second element for dual-element darklets and the only element
			// otherwise, so it sits at x 155 or 195.
			GameObject elemIcon = SceneManager.Instance.CreatePanel("GUI-Panel-Elem", new Vector2(width, 82.5f), 
			                                                        "Textures/GUI/Gacha/Profile/mini_"+elem, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
			card.GetComponent<GUILite>().AddChild(elemIcon);
			
			// Anchored to the icon's right edge with a left pivot, so the element name runs
			// rightward from the icon.
			GameObject elemText = SceneManager.Instance.CreateText("GUI-Text-Elem", elemName, new Vector2(-5, 0), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.MIDDLE_RIGHT, false, false);
			elemIcon.GetComponent<GUILite>().AddChild(elemText);
			elemText.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
			
			// Darklet Rank
			Vector2 starPos = new Vector2(130f, 90f);
			
			// The first (int)Rank + 1 of four stars are lit. Positions step 19.5 left from x 130,
			// anchored top-right: 130, 110.5, 91 and 71.5. A Rank value of 1 lights the stars at
			// 130 and 110.5.
			int starCount = (int)darklet.Rank + 1;
			for(int j = 0; j < 4 ; j++)
			{	
				string starTexPath = (j < starCount) ? "Textures/GUI/Gacha/Shop/star_light" : "Textures/GUI/Gacha/Shop/star_dark";
				
				GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-Star-" + j, starPos, starTexPath, 
				                                                    8-j, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_RIGHT, false, false);
				card.GetComponent<GUILite>().AddChild(star);
				starPos.x -= 19.5f;
			} // End of for()
			
			card.transform.localScale = Vector2.one;
		}
	}

	/// <summary>
	/// Recomputes the single button's price and the free-morph texts from m_shopState, m_currElem
	/// and the save's free counters. Every tab or element change, the hourly free rare refill in
	/// Update and the end of ProcessPurchase call it.
	/// </summary>
	private void ResetSingleCost()
	{
		// costFactor is only the number shown in the bulk text: 2, 3 or 4 for Common, Uncommon and
		// Rare, the same as the star count on each tab.
		int costFactor = 0;

		switch(m_shopState)
		{
			case GUIShopState.Common:
			{
				costFactor = 2;

				m_freeBulkMorphText.SetText(string.Format(SceneText.Localized.Shop_FreeBulkDarklet, costFactor.ToString()));

				// Free common morphs from either counter make the single free (cost -1), and the
				// text shows their sum. For example, 1 free plus 2 collected shows 3.
				if(m_saveGame.NumCollectedCommonMorph > 0 || m_saveGame.NumFreeCommonMorph > 0)
				{
					m_singleButton.SetCost(-1);

					m_freeMorphText.SetText(string.Format(SceneText.Localized.Shop_FreeCommonAvail, (m_saveGame.NumFreeCommonMorph
	                                                      + m_saveGame.NumCollectedCommonMorph).ToString()));
				} // End of if()
				else
				{
					m_singleButton.SetCost(200);

					m_freeMorphText.SetText(string.Format(SceneText.Localized.Shop_FreeMorphUsed));
				} // End of else

				break;
			} // End of case

			case GUIShopState.Uncommon:
			{
				costFactor = 3;

				m_freeBulkMorphText.SetText(string.Format(SceneText.Localized.Shop_FreeBulkDarklet, costFactor.ToString()));
				
				// An elemental single is free only from that element's collected counter; this tab
				// has no timed free morph.
				switch(m_currElem)
				{
					case ItemSettings.ElementOrbs.AIR:
						if(m_saveGame.NumCollectedAirMorph > 0)
						{
							m_singleButton.SetCost(-1);
						} // End of if()
						else
						{
							m_singleButton.SetCost(80);
						} // End of else

						break;

					case ItemSettings.ElementOrbs.FIRE:
						if(m_saveGame.NumCollectedFireMorph > 0)
						{
							m_singleButton.SetCost(-1);
						} // End of if()
						else
						{
							m_singleButton.SetCost(80);
						} // End of else
						
						break;

					case ItemSettings.ElementOrbs.EARTH:
						if(m_saveGame.NumCollectedEarthMorph > 0)
						{
							m_singleButton.SetCost(-1);
						} // End of if()
						else
						{
							m_singleButton.SetCost(80);
						} // End of else
						
						break;

					case ItemSettings.ElementOrbs.WATER:
						if(m_saveGame.NumCollectedWaterMorph > 0)
						{
							m_singleButton.SetCost(-1);
						} // End of if()
						else
						{
							m_singleButton.SetCost(80);
						} // End of else
						
						break;
				} // End of switch()

				break;
			} // End of case

			case GUIShopState.Rare:
			{
				costFactor = 4;

				m_freeBulkMorphText.SetText(string.Format(SceneText.Localized.Shop_FreeBulkDarklet, costFactor.ToString()));

				// Before the main tutorial the rare single always costs 80. This matches
				// GenerateGachaList and ProcessPurchase, which ignore the free rare counters until
				// then.
				if(m_saveGame.TutorialComplete)
				{
					if(m_saveGame.NumCollectedRareMorph > 0 || m_saveGame.NumFreeRareMorph > 0)
					{
						m_singleButton.SetCost(-1);

						m_freeMorphText.SetText(string.Format(SceneText.Localized.Shop_FreeRareAvail, (m_saveGame.NumFreeRareMorph
						                                       + m_saveGame.NumCollectedRareMorph).ToString()));
					} // End of if()
					else
					{
						m_singleButton.SetCost(80);
					} // End of else
				} // End of if()
				else
				{
					m_singleButton.SetCost(80);
				} // End of else

				break;
			} // End of case
		} // End of switch()
	} // End of ResetSingleCost()

	/// <summary>
	/// With false nothing is granted. With true, the counter for the current tab is raised, the
	/// save is written before the draw, and one free darklet follows. CreateDarkletCard offers the
	/// ad only while that counter is below 1, so each tab grants one ad reward.
	/// </summary>
	public void RedeemGachaFromAd(bool isAdWatched)
	{
		if(isAdWatched)
		{
			switch(m_shopState)
			{
				case GUIShopState.Common:
				{
					m_saveGame.AdsFreeCommonGachaCount++;

					break;
				} // End of case
					
				case GUIShopState.Uncommon:
				{
					m_saveGame.AdsFreeUncommonGachaCount++;
					
					break;
				} // End of case
					
				case GUIShopState.Rare:
				{
					m_saveGame.AdsFreeRareGachaCount++;
					
					break;
				} // End of case
			} // End of switch()

			m_saveGame.Save();
		
			// Makes the upcoming ProcessPurchase charge nothing and leave the free counters alone.
			m_isFreeAdMorph = true;

			RedeemAdditionalGacha();
		} // End of if()
	} // End of RedeemGachaFromAd()

	/// <summary>
	/// Draws one extra darklet from m_currGachaGroup, the pool of the last paid draw, and sends it
	/// through the normal load-and-process path. With m_isFreeAdMorph set, that path charges
	/// nothing.
	/// </summary>
	public void RedeemAdditionalGacha()
	{
		// Make sure it's single purchase
		m_isBulkPurchase = false;

		// The three PlayerSettings lists stay index-aligned: entry i of each describes the same
		// darklet (the darklet itself, whether it has been revealed, and whether its type is new
		// to the inventory). Fresh lists drop the previous purchase.
		PlayerSettings.mPurchasedNewDarklets = new List<DarkletInstance>();
		PlayerSettings.mPurchasedDarkletsReveal = new List<bool>();
		PlayerSettings.mPurchasedDarkletsFirst = new List<bool>();

		DarkletInstance newDarklet = GachaManager.Instance.GachaNewDarklet(m_currGachaGroup);
		PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
		PlayerSettings.mPurchasedDarkletsReveal.Add(false);
		// Checked before ProcessPurchase adds the darklet to the inventory, so the flag still
		// tells whether this type was new.
		PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
		newDarklet.New = true;
		
		StartCoroutine(StallWhileNewGachaLoad());
	} // End of RedeemAdditionalGacha()

	/// <summary>
	/// Checks the balance and draws darklets without charging. Currency is spent, free counters
	/// consumed and inventory updated only later, in ProcessPurchase.
	/// </summary>
	private void GenerateGachaList()
	{
		
		//set up variables
		int orbCost = 0;
		// Ten draws for bulk, one for single. Bulk then appends a best-rank bonus, so a bulk list
		// holds 11 darklets.
		int packCount = m_isBulkPurchase ? 10 : 1;
		
		PlayerSettings.mPurchasedNewDarklets = new List<DarkletInstance>();
		PlayerSettings.mPurchasedDarkletsReveal = new List<bool>();
		PlayerSettings.mPurchasedDarkletsFirst = new List<bool>();
		
		switch(m_shopState)
		{
			case GUIShopState.Common:
			{
				// Common costs 200 gold per draw, or 2000 for bulk. A single is free when either
				// common counter is positive, but nothing is decremented here; ProcessPurchase
				// repeats the same checks and consumes the counter.
				orbCost = 200; 

				if(m_isBulkPurchase)
				{
					orbCost *= 10; //ten unique darklets
				} // End of if()

				if(m_saveGame.NumCollectedCommonMorph > 0 && !m_isBulkPurchase)
				{
					orbCost = 0;
				} // End of if()
				else if(m_saveGame.NumFreeCommonMorph > 0 && !m_isBulkPurchase)
				{
					orbCost = 0;
				} // End of else

				// A cost of 0 passes with any balance, including 0.
				if(m_saveGame.Gold >= orbCost)
				{
					for(int i = 0; i < packCount; i++)
					{
						//gacha the darklet
						m_currGachaGroup = GachaGroups.COMMON;

						DarkletInstance newDarklet = GachaManager.Instance.GachaNewDarklet(GachaGroups.COMMON);
						PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
						PlayerSettings.mPurchasedDarkletsReveal.Add(false);
						PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
						newDarklet.New = true;
					} // End of for()

					if(m_isBulkPurchase)
					{
						// The bonus eleventh darklet comes from GachaBestRankDarklet; the 2000
						// price covers only the ten regular draws.
						DarkletInstance newDarklet = GachaManager.Instance.GachaBestRankDarklet(GachaGroups.COMMON);
						PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
						PlayerSettings.mPurchasedDarkletsReveal.Add(false);
						PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
						newDarklet.New = true;
					} // End of if()
				} // End of if()
				else
				{
					new ConfirmationBox(string.Format(SceneText.Localized.Shop_InsufficienCurrency, 
					                                  SceneText.Localized.General_Elemateria), false, 
					                                  "Insufficient Currency", string.Empty, false);
				} // End of else

				break;
			} // End of case

			case GUIShopState.Uncommon:
			{
				// Elemental draws cost 80 orbs of the selected element, or 800 for bulk, and use
				// that element's pool. Only that element's collected counter makes a single free.
				orbCost = 80; 
				
				if(m_isBulkPurchase)
				{
					orbCost *= 10; //ten unique darklets
				} // End of if()

				GachaGroups group = GachaGroups.NONE;
				string orbType = string.Empty;
				switch(m_currElem)
				{
					case ItemSettings.ElementOrbs.FIRE:
						group = GachaGroups.FIRE;
						orbType = SceneText.Localized.Element_Fire;
						if(m_saveGame.NumCollectedFireMorph > 0 && !m_isBulkPurchase)
						{
							orbCost = 0;
						} // End of if()
					break;
					case ItemSettings.ElementOrbs.AIR:
						group = GachaGroups.AIR;
						orbType = SceneText.Localized.Element_Air;
						if(m_saveGame.NumCollectedAirMorph > 0 && !m_isBulkPurchase)
						{
							orbCost = 0;
						} // End of if()
					break;
					case ItemSettings.ElementOrbs.EARTH:
						group = GachaGroups.EARTH;
						orbType = SceneText.Localized.Element_Earth;
						if(m_saveGame.NumCollectedEarthMorph > 0 && !m_isBulkPurchase)
						{
							orbCost = 0;
						} // End of if()
					break;
					case ItemSettings.ElementOrbs.WATER:
						group = GachaGroups.WATER;
						orbType = SceneText.Localized.Element_Water;
						if(m_saveGame.NumCollectedWaterMorph > 0 && !m_isBulkPurchase)
						{
							orbCost = 0;
						} // End of if()
					break;
				} // End of switch()
				
				// Builds the currency name for the insufficient-funds message from the localized
				// element, a space and the localized "Orbs".
				orbType += SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs;
				
				// Checks only the orb count of the selected element.
				if(m_saveGame.Orbs[(int)m_currElem] >= orbCost)
				{
					for(int i = 0; i < packCount; i++)
					{
						//gacha the darklet
						m_currGachaGroup = group;
						
						DarkletInstance newDarklet = GachaManager.Instance.GachaNewDarklet(group);
						PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
						PlayerSettings.mPurchasedDarkletsReveal.Add(false);
						PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
						newDarklet.New = true;
					} // End of for()
					
					if(m_isBulkPurchase)
					{
						DarkletInstance newDarklet = GachaManager.Instance.GachaBestRankDarklet(group);
						PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
						PlayerSettings.mPurchasedDarkletsReveal.Add(false);
						PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
						newDarklet.New = true;
					} // End of if()
				} // End of if()
				else
				{
					new ConfirmationBox(string.Format(SceneText.Localized.Shop_InsufficienCurrency, 
					                                  orbType), false, "Insufficient Currency", string.Empty, false);
				} // End of else
				
				break;
			} // End of case

			case GUIShopState.Rare:
			{
				// Rare draws cost 80 premium, or 800 for bulk. Free rare singles apply only after
				// the main tutorial.
				orbCost = 80; 
				
				if(m_isBulkPurchase)
				{
					orbCost *= 10; //ten unique darklets
				} // End of if()

				if(m_saveGame.TutorialComplete)
				{
					if(m_saveGame.NumCollectedRareMorph > 0 && !m_isBulkPurchase)
					{
						orbCost = 0;
					} // End of if()
					else if(m_saveGame.NumFreeRareMorph > 0 && !m_isBulkPurchase)
					{
						orbCost = 0;
					} // End of else
				} // End of if()

				if(m_saveGame.Premium >= orbCost)
				{
					// In the Morph_pick tutorial state a fixed darklet type is given instead of a
					// random draw. packCount and m_currGachaGroup are not used in this case.
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Morph_pick)
					{
						//the tutorial always gives the darklet with typeID 18
						DarkletInstance newDarklet = new DarkletInstance(18);
						
						//we gacha a specific darklet, no bigs here
						PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
						PlayerSettings.mPurchasedDarkletsReveal.Add(false);
						PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
						newDarklet.New = true;
					} // End of if()
					else
					{
						for(int i = 0; i < packCount; i++)
						{
							//gacha the darklet
							m_currGachaGroup = GachaGroups.RARE;
							
							DarkletInstance newDarklet = GachaManager.Instance.GachaNewDarklet(GachaGroups.RARE);
							PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
							PlayerSettings.mPurchasedDarkletsReveal.Add(false);
							PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
							newDarklet.New = true;
						} // End of for()
						
						if(m_isBulkPurchase)
						{
							DarkletInstance newDarklet = GachaManager.Instance.GachaBestRankDarklet(GachaGroups.RARE);
							PlayerSettings.mPurchasedNewDarklets.Add(newDarklet);
							PlayerSettings.mPurchasedDarkletsReveal.Add(false);
							PlayerSettings.mPurchasedDarkletsFirst.Add(!PlayerInventoryManager.Instance.ContainsDarkletType(newDarklet)); // if it's not in the Darklet Dex, it's now
							newDarklet.New = true;
						} // End of if()
					} // End of else
				} // End of if()
				else
				{
					new ConfirmationBox(string.Format(SceneText.Localized.Shop_InsufficienCurrency, 
					                                  SceneText.Localized.General_Premium), false, "Insufficient Currency", string.Empty, false);
				} // End of else
				
				break;
			} // EndOf case
		} // End of switch()
		
		// This also runs when the currency check failed. The lists are then empty, so the shop
		// stays out of purchase mode, and the coroutine exits at once: nothing is spent, added or
		// revealed.
		m_isInPurchaseMode = PlayerSettings.mPurchasedNewDarklets.Count > 0;
		StartCoroutine(StallWhileNewGachaLoad());
	} // End of GenerateGachaList()
	
	//deduct the money and add them to inventory only when we click the single button of a purchase
	private void ProcessPurchase()
	{
		//set up variables
		int orbCost = 0;
		// Here packCount only feeds the analytics quantity.
		int packCount = m_isBulkPurchase ? 10 : 1;

		Dictionary<string, string> eventValues = null;

		switch(m_shopState)
		{
			case GUIShopState.Common:
			{
				// An ad reward skips this whole block, so orbCost stays 0 and no free counter is
				// consumed.
				if(!m_isFreeAdMorph)
				{
					orbCost = 200;
				
					if(m_isBulkPurchase)
					{
						orbCost *= 10; //ten unique darklets
					} // End of if()
					
					//free darklets are used
					if(m_saveGame.NumCollectedCommonMorph > 0 && !m_isBulkPurchase)
					{
						// Collected free morphs are used before the timed ones, and exactly one
						// counter drops by one. With collected 1 and free 1, collected becomes 0
						// and free stays 1.
						orbCost = 0;

						m_saveGame.NumCollectedCommonMorph--;
					} // End of if()
					else if(m_saveGame.NumFreeCommonMorph > 0 && !m_isBulkPurchase)
					{
						orbCost = 0;
						
						m_saveGame.NumFreeCommonMorph--;
					} // End of else if()
				} // End of if()
				
				// Analytics and achievements count only paid purchases; free and ad morphs are
				// skipped.
				if(orbCost > 0)
				{
					eventValues = new Dictionary<string, string>();
					eventValues.Add("af_param_1", "Type: " + m_shopState.ToString());
					eventValues.Add("af_param_2", "Elem: N.A.");
					eventValues.Add("af_quantity", packCount.ToString());
					AnalyticsManager.Instance.RichEvent("af_gacha", eventValues);

					if(m_isBulkPurchase)
					{
						AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_BasicDarkletBulk);
					} // End of if()
					else
					{
						AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_BasicDarklet);
					} // End of else
				} // End of if()
				
				// Every drawn darklet, including the bulk bonus, goes into the inventory here,
				// after GenerateGachaList has recorded whether each type was new.
				foreach(DarkletInstance darklet in PlayerSettings.mPurchasedNewDarklets)
				{
					PlayerInventoryManager.Instance.AddDarklet(darklet);
					m_saveGame.IncrementDarkletStarCount(darklet, false);
				} // End of foreach()
				
				// Spends 0 for a free or ad single.
				m_saveGame.SpendGold(orbCost, false);
				UpdateCurrency();
				
				//here is where we do the pre-reveal animation instead and stall the reveal
				PreRevealAnimation(m_shopState);
				
				break;
			} // End of case

			case GUIShopState.Uncommon:
			{
				// Same cost rules as GenerateGachaList, but here the matching element's collected
				// counter is actually decremented.
				if(!m_isFreeAdMorph)
				{
					orbCost = 80;
				
					if(m_isBulkPurchase)
					{
						orbCost *= 10; //ten unique darklets
					} // End of if()
				
					switch(m_currElem)
					{
						case ItemSettings.ElementOrbs.FIRE:
							if(m_saveGame.NumCollectedFireMorph > 0 && !m_isBulkPurchase)
							{
								orbCost = 0;

								m_saveGame.NumCollectedFireMorph--;
							} // End of if()
							break;
						case ItemSettings.ElementOrbs.AIR:
							if(m_saveGame.NumCollectedAirMorph > 0 && !m_isBulkPurchase)
							{
								orbCost = 0;
								
								m_saveGame.NumCollectedAirMorph--;
							} // End of if()
							break;
						case ItemSettings.ElementOrbs.EARTH:
							if(m_saveGame.NumCollectedEarthMorph > 0 && !m_isBulkPurchase)
							{
								orbCost = 0;
								
								m_saveGame.NumCollectedEarthMorph--;
							} // End of if()
							break;
						case ItemSettings.ElementOrbs.WATER:
							if(m_saveGame.NumCollectedWaterMorph > 0 && !m_isBulkPurchase)
							{
								orbCost = 0;
								
								m_saveGame.NumCollectedWaterMorph--;
							} // End of if()
							break;
					} // End of switch()
				} // End of if()
				
				if(orbCost > 0)
				{
					eventValues = new Dictionary<string, string>();
					eventValues.Add("af_param_1", "Type: " + m_shopState.ToString());
					eventValues.Add("af_param_2", "Elem: " + m_currElem.ToString());
					eventValues.Add("af_quantity", packCount.ToString());
					AnalyticsManager.Instance.RichEvent("af_gacha", eventValues);

					if(m_isBulkPurchase)
					{
						AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_PowerDarkletBulk);
					} // End of if()
					else
					{
						AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_PowerDarklet);
					} // End of else
				} // End of if()

				foreach(DarkletInstance darklet in PlayerSettings.mPurchasedNewDarklets)
				{
					PlayerInventoryManager.Instance.AddDarklet(darklet);
					m_saveGame.IncrementDarkletStarCount(darklet, false);
				} // End of foreach()
				
				// Orbs are spent from the selected element only.
				m_saveGame.SpendOrbs(m_currElem, orbCost, false);
				UpdateCurrency();
				
				//here is where we do the pre-reveal animation instead and stall the reveal
				PreRevealAnimation(m_shopState);
				
				break;
			} // End of case

			case GUIShopState.Rare:
			{
				if(!m_isFreeAdMorph)
				{
					orbCost = 80;
				
					if(m_isBulkPurchase)
					{
						orbCost *= 10; //ten unique darklets
					} // End of if()

					if(m_saveGame.TutorialComplete)
					{
						if(m_saveGame.NumCollectedRareMorph > 0 && !m_isBulkPurchase)
						{
							orbCost = 0;
						
							m_saveGame.NumCollectedRareMorph--;
						} // End of if()
						else if(m_saveGame.NumFreeRareMorph > 0 && !m_isBulkPurchase)
						{
							orbCost = 0;
							
							m_saveGame.NumFreeRareMorph--;
						} // End of else if()
					} // End of if()
				} // End of if()

				//gacha special tutorial premium morph
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Morph_pick)
				{
					// The scripted draw ends the gacha tutorial. It enables the team tutorial and
					// moves to Morph_ToTeam, which CloseProfile and OnSceneEvent act on, and it
					// reports tutorial progress instead of a gacha event or achievement.
					m_saveGame.GachaTutorialAvailable = false;
					m_saveGame.TeamTutorialAvailable = true;
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Morph_ToTeam;

					// Progress tutorial analytics
					AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_progress, "Level: gacha");
					AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.tutorial_progress, new Dictionary<string, object>() { { "level", "gacha" } });
				} // End of if()
				else if(orbCost > 0)
				{
					eventValues = new Dictionary<string, string>();
					eventValues.Add("af_param_1", "Type: " + m_shopState.ToString());
					eventValues.Add("af_param_2", "Elem: N.A.");
					eventValues.Add("af_quantity", packCount.ToString());
					AnalyticsManager.Instance.RichEvent("af_gacha", eventValues);

					if(m_isBulkPurchase)
					{
						AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_MysteriousDarkletBulk);
					} // End of if()
					else
					{
						AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_MysteriousDarklet);
					} // End of else
				} // End of if()
				
				foreach(DarkletInstance darklet in PlayerSettings.mPurchasedNewDarklets)
				{
					PlayerInventoryManager.Instance.AddDarklet(darklet);
					m_saveGame.IncrementDarkletStarCount(darklet, false);
				} // End of foreach()
				
				// Premium is still spent in the tutorial. Before TutorialComplete no free rare
				// applies, so the scripted single costs the 80 that Start topped up.
				m_saveGame.SpendPremium(orbCost, false);
				UpdateCurrency();
				
				//here is where we do the pre-reveal animation instead and stall the reveal
				PreRevealAnimation(m_shopState);
				
				break;
			} // End of case
		} // End of switch()

		// Cleared after every branch, so an ad reward affects only this one purchase.
		m_isFreeAdMorph = false;

		// The inventory and the save are both written once the darklets and currency have changed.
		PlayerInventoryManager.Instance.SaveInventory();
		m_saveGame.Save(true);
		
		ResetSingleCost();
		
		// Badges drop as free counters are consumed.
		RefreshIndicatorNumbers();
	} // End of ProcessPurchase();

	public override void OnSceneEvent(Message m)
	{
		base.OnSceneEvent(m);

		MessageSceneEvent message = m as MessageSceneEvent;

		// Leaving the scene after the scripted draw moves the tutorial on to Team.
		if(message.Event == SceneEvent.EXIT)
		{
			if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Morph_ToTeam)
			{
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Team;
			} // End of if()
		} // End of if()
	}
	
	/// <summary>
	/// Builds the crystal reveal for one darklet on the shared overlay and stores the darklet in
	/// m_newDarklet, which the profile card and Share button read.
	/// </summary>
	public void RevealNewDarklet(DarkletInstance darklet)
	{
		AudioManager.Instance.PlayOnce(113, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		
		m_newDarklet = darklet;
		
		// Blackout
		BlackOut();
		
		// Create container
		GameObject container = SceneManager.Instance.CreatePanelContainer("GUI-Container-Darklets", 
		                                                                Vector2.zero, 
		                                                                4, 
		                                                                GUIStretchType.SQUARE_RATIO, 
		                                                                GUIAnchorPoint.MIDDLE_MIDDLE, 
		                                                                false);
		m_blackout.GetComponent<GUILite>().AddChild(container);
		
		// determine the background for the darkletcard
		string typeString = string.Empty;
		// The tab picks one of three prefabs by name suffix, for example
		// "Prefabs/Morph_DarkletOneRare" on the Rare tab.
		switch(m_shopState)
		{
			case GUIShopState.Common:
				typeString = "Common";
			break;
			case GUIShopState.Uncommon:
				typeString = "Uncommon";
			break;
			case GUIShopState.Rare:
				typeString = "Rare";
			break;
		} // End of switch()
		
		// main image: crystal with self
		GameObject darklet_one = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Morph_DarkletOne" + typeString));
		darklet_one.SetActive(true);
		darklet_one.GetComponent<GUILite>().Init("GUI-Panel-DarkletOne", Vector2.zero, 5, GUIStretchType.SQUARE_RATIO, 
								                 GUIAnchorPoint.MIDDLE_MIDDLE, false);
		container.GetComponent<GUILite>().AddChild(darklet_one);
		
		// rays
		GameObject ray1 = SceneManager.Instance.CreatePanel("GUI-Panel-MorphRays1", 
		                                                    new Vector2(0, 0), 
		                                                    "Textures/GUI/InGame/Results/rays_white_small", 
		                                                    4, 
		                                                    GUIStretchType.SQUARE_RATIO, 
		                                                    GUIAnchorPoint.MIDDLE_MIDDLE, 
		                                                    false, false);
		// Three ray panels overlap in a chain. Each is tinted, scaled by 3.5 and rotated, to 55,
		// 90 and then 25 degrees. The next ray is created when the previous one finishes fading
		// in, and each one fades out and destroys itself.
		SetRayColor(ray1);
		ray1.transform.localScale = ray1.transform.localScale * 3.5f;
		ray1.transform.localEulerAngles = new Vector3(0, 0, 55);
		// Parented to the overlay, so destroying m_blackout also removes any ray still animating.
		m_blackout.GetComponent<GUILite>().AddChild(ray1);
		ray1.GetComponent<GUILitePanel>().FadeIn(1.5f, .7f, false);
		ray1.GetComponent<GUILitePanel>().OnFadeEnd(() => 
		{
			ray1.GetComponent<GUILitePanel>().FadeOut(2f, .7f, false);
			ray1.GetComponent<GUILitePanel>().OnFadeEnd(() => 
			{
				Destroy(ray1);
			});
			GameObject ray2 = SceneManager.Instance.CreatePanel("GUI-Panel-MorphRays2", 
			                                                    new Vector2(0, 0), 
			                                                    "Textures/GUI/InGame/Results/rays_white_small", 
			                                                    4, 
			                                                    GUIStretchType.SQUARE_RATIO, 
			                                                    GUIAnchorPoint.MIDDLE_MIDDLE, 
			                                                    false, false);
			SetRayColor(ray2);
			ray2.transform.localScale = ray2.transform.localScale * 3.5f;
			ray2.transform.localEulerAngles = new Vector3(0, 0, 90);
			m_blackout.GetComponent<GUILite>().AddChild(ray2);
			ray2.GetComponent<GUILitePanel>().FadeIn(1.5f, .7f, false);
			ray2.GetComponent<GUILitePanel>().OnFadeEnd(() => 
			 {
				ray2.GetComponent<GUILitePanel>().FadeOut(2f, .7f, false);
				ray2.GetComponent<GUILitePanel>().OnFadeEnd(() => 
				{
					Destroy(ray2);
				});
				GameObject ray3 = SceneManager.Instance.CreatePanel("GUI-Panel-MorphRays3", 
				                                                    new Vector2(0, 0), 
				                                                    "Textures/GUI/InGame/Results/rays_white_small", 
				                                                    4, 
				                                                    GUIStretchType.SQUARE_RATIO, 
				                                                    GUIAnchorPoint.MIDDLE_MIDDLE, 
				                                                    false, false);
				SetRayColor(ray3);
				ray3.transform.localScale = ray3.transform.localScale * 3.5f;
				ray3.transform.localEulerAngles = new Vector3(0, 0, 25);
				m_blackout.GetComponent<GUILite>().AddChild(ray3);
				ray3.GetComponent<GUILitePanel>().FadeIn(1.5f, .7f, false);
				ray3.GetComponent<GUILitePanel>().OnFadeEnd(() => 
				{
					ray3.GetComponent<GUILitePanel>().FadeOut(2f, .7f, false);
					ray3.GetComponent<GUILitePanel>().OnFadeEnd(() => 
					{
						Destroy(ray3);
					});
				});
			});
		});
	}

	/// <summary>
	/// Common keeps the ray image's existing colour. Uncommon tints by the selected element, and
	/// Rare uses one fixed pale yellow.
	/// </summary>
	public void SetRayColor(GameObject ray)
	{
		Color tint = ray.GetComponent<GUILiteImage>().GUIImage.color;
		if(m_shopState == GUIShopState.Uncommon)
		{
			switch(m_currElem)
			{
				case ItemSettings.ElementOrbs.AIR:
					tint = new Color(.42f, .97f, .74f);
					break;
				case ItemSettings.ElementOrbs.EARTH:
					tint = new Color(.812f, .37f, .04f);
					break;
				case ItemSettings.ElementOrbs.FIRE:
					tint = new Color(1, .75f, .35f);
					break;
				case ItemSettings.ElementOrbs.WATER:
					tint = new Color(.55f, .96f, 1);
					break;
			}
		}
		else if(m_shopState == GUIShopState.Rare)
		{
			tint = new Color(.99f, .98f, .55f);
		}
		ray.GetComponent<GUILiteImage>().GUIImage.color = tint;
	}
	
	// ensures that all textures have been loaded, if not, loading screen comes up
	IEnumerator StallWhileNewGachaLoad()
	{
		// get textures if we don't already have all of the newly gachaed darklets
		if(PlayerSettings.mPurchasedNewDarklets == null || PlayerSettings.mPurchasedNewDarklets.Count == 0) yield break;

		bool requiresLoading = false;
		// A single missing bundle is enough to trigger a load for the whole list.
		foreach(DarkletInstance darklet in PlayerSettings.mPurchasedNewDarklets)
		{
			if(!DDAssetBundleManager.Instance.IsDarkletLoaded(darklet.DarkletTypeID))
			{
				requiresLoading = true;
				break;
			} // End of if()
		} // End of foreach()


		// There is no unloaded darklet, proceed with purchases
		if(!requiresLoading)
		{
			// When every bundle is already present there is no wait and no load screen. Unity runs
			// a coroutine synchronously up to its first yield, so ProcessPurchase runs inside the
			// StartCoroutine call.
			ProcessPurchase();
			yield break;
		} // End of if()

		// Bundles are requested for the whole list, and the network load screen stays up until the
		// manager reports HasLoaded. ProcessPurchase then runs on the frame the wait ends.
		DDAssetBundleManager.Instance.LoadDarkletBundles(PlayerSettings.mPurchasedNewDarklets);
		SceneManager.Instance.CreateNetworkLoadScreen();

		yield return new WaitUntil(() => DDAssetBundleManager.Instance.HasLoaded);

		SceneManager.Instance.RemoveNetworkLoadScreen();
		
		ProcessPurchase();
	}
	
	/// <summary>
	/// Plays the pre-reveal. A dark dot squashes and punches while the tab's currency icon bobs,
	/// shakes and glows. The last callback of the icon's chain raises m_isShowingPreRevealAnimation
	/// for Update to act on.
	/// </summary>
	private void PreRevealAnimation(GUIShopState type)
	{
		AudioManager.Instance.PlayOnce(119, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		
		// Blackout
		BlackOut();
		
		// Create container
		GameObject container = SceneManager.Instance.CreatePanelContainer("GUI-Container-MorphAnimation", 
		                                                                Vector2.zero, 
		                                                                2, 
		                                                                GUIStretchType.SQUARE_RATIO, 
		                                                                GUIAnchorPoint.MIDDLE_MIDDLE, 
		                                                                false);
		// The animation pieces live under the overlay, so destroying m_blackout removes them all.
		m_blackout.GetComponent<GUILite>().AddChild(container);

		//an empty container just for the dark dot
		GameObject darkDotContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-DarkDot", 
		                                                                         new Vector2(-96, -71), 
		                                                                         1, 
		                                                                         GUIStretchType.SQUARE_RATIO, 
		                                                                         GUIAnchorPoint.MIDDLE_MIDDLE, 
		                                                                         false);
		container.GetComponent<GUILite>().AddChild(darkDotContainer);

		//main image: the dark dot
		GameObject darkDotBody = SceneManager.Instance.CreatePanel("GUI-Panel-DDBody", new Vector2(0, 0), 
		                                                         "Textures/GUI/Gacha/Shop/gacha_animation_dot_neutral", 
		                                                         2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE, 
		                                                         false, false);
		darkDotContainer.GetComponent<GUILite>().AddChild(darkDotBody);

		//the dot's punching hand
		GameObject darkDotArm = SceneManager.Instance.CreatePanel("GUI-Panel-DDHand", new Vector2(116f, 76.8f), 
		                                                          "Textures/GUI/Gacha/Shop/gacha_animation_arm", 
		                                                          1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE, 
		                                                          false, false);
		darkDotContainer.GetComponent<GUILite>().AddChild(darkDotArm);
		// The arm stays hidden until the first squash finishes.
		darkDotArm.SetActive(false);

		//to make a dot grow in rotation when the elemateria appears...rotation then punch
		darkDotContainer.GetComponent<GUILite>().AddRotation(0f, 0f, 0.5f, Easing.TYPE.LERP);
		// The rotation from 0 to 0 leaves the dot unchanged and works only as a timed delay before
		// the squash.
		darkDotContainer.GetComponent<GUILite>().OnRotateEnd(() =>
		{
			//intermittent stretch
			Vector2 iniScale = darkDotContainer.transform.localScale;
			// The squash widens the dot by 1.1 and flattens it to 0.8: a scale of (1, 1) goes to
			// (1.1, 0.8).
			darkDotContainer.GetComponent<GUILite>().AddScaling(iniScale, 
			                                                    new Vector2(iniScale.x * 1.1f, iniScale.y * 0.8f), 
			                                                    0.1f, Easing.TYPE.LERP);
			darkDotContainer.GetComponent<GUILite>().OnScaleEnd(() =>
			{
				//new body and set scale back to normal
				darkDotBody.GetComponent<GUILiteImage>().LoadTexture("Textures/GUI/Gacha/Shop/gacha_animation_dot", false);
				// Scale snaps back, the body swaps to the active texture and the arm appears, and
				// then the dot stretches to 1.2 times its height.
				darkDotContainer.transform.localScale = iniScale;
				darkDotArm.SetActive(true);

				//second stretch
				darkDotContainer.GetComponent<GUILite>().AddScaling(iniScale,
				                                                    new Vector2(iniScale.x, iniScale.y * 1.2f), 
				                                                    0.1f, Easing.TYPE.LERP);
				//punch then recoil
				darkDotContainer.GetComponent<GUILite>().OnScaleEnd(null);
				// Animating to its own current position moves nothing and only serves as another
				// timed pause, after which the stretch eases from 1.2 times its height back to
				// iniScale.
				darkDotContainer.GetComponent<GUILite>().AddAnimation(darkDotContainer.transform.localPosition, 0.1f, 
				                                                      Easing.TYPE.LERP);
				darkDotContainer.GetComponent<GUILite>().OnAnimationEnd(() =>
				{
					darkDotContainer.GetComponent<GUILite>().AddScaling(new Vector2(iniScale.x,iniScale.y * 1.2f), iniScale, 
				                                                        0.1f, Easing.TYPE.LERP);
				});
			});
		});

		// elemateria texture
		string elemType = "Textures/GUI/MenuHUD/elemateria_large";
		string glow = "Textures/GUI/Gacha/Shop/elemateria_glow";
		// Rare uses the pure-aether icon and glow, Uncommon uses the selected element's orb with
		// the orb glow, and Common keeps the elemateria defaults.
		if(type == GUIShopState.Rare)
		{
			glow = "Textures/GUI/Gacha/Shop/pureaether_glow";
			elemType = "Textures/GUI/MenuHUD/pureaether_large";
		}
		else if(type == GUIShopState.Uncommon)
		{
			glow = "Textures/GameObjects/Items/orb_glow";
			switch(m_currElem)
			{
				case ItemSettings.ElementOrbs.AIR:
					elemType = "Textures/GameObjects/Items/orb_air_large";
					break;
				case ItemSettings.ElementOrbs.EARTH:
					elemType = "Textures/GameObjects/Items/orb_earth_large";
					break;
				case ItemSettings.ElementOrbs.FIRE:
					elemType = "Textures/GameObjects/Items/orb_fire_large";
					break;
				case ItemSettings.ElementOrbs.WATER:
					elemType = "Textures/GameObjects/Items/orb_water_large";
					break;
			}
		}
		GameObject elemateria = SceneManager.Instance.CreatePanel("GUI-Button-MorphElemateria", 
		                                                      new Vector2(90, -15), 
		                                                      elemType,
		                                                      3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		container.GetComponent<GUILite>().AddChild(elemateria);
		// Every later step of the icon waits on this fade-in.
		elemateria.GetComponent<GUILiteImage>().FadeIn(2f);
		
		GameObject elemateria_glow = SceneManager.Instance.CreatePanel("GUI-Panel-MorphElemateriaGlow", 
		                                                      new Vector2(90, 30), 
		                                                               glow,
		                                                      4, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		container.GetComponent<GUILite>().AddChild(elemateria_glow);
		elemateria_glow.transform.localScale = elemateria_glow.transform.localScale * 2f;
		elemateria_glow.GetComponent<GUILiteImage>().GUIImage.color = new Color(1, 1, 1, .35f);
		// The glow is kept hidden until the icon's hops end.
		elemateria_glow.SetActive(false);
		
		// sequence
		elemateria.GetComponent<GUILiteImage>().OnFadeEnd(() => 
		{
			// Four hops: up to (90,30), down to (90,10), back up to (90,30), then a quick jolt to
			// (100,40).
			elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(90, 30), .25f, Easing.TYPE.SINERP);
			elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
			{
				elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(90, 10), .25f, Easing.TYPE.SINERP);
				elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
				{
					elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(90, 30), .25f, Easing.TYPE.SINERP);
					elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
					{
						elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(100, 40), .04f, Easing.TYPE.SINERP);
						elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
						{
							// appear glow
							elemateria_glow.SetActive(true);
							// The glow then jitters through seven quick moves and ends at (90,30).
							elemateria_glow.GetComponent<GUILite>().AddAnimation(new Vector2(105, 44), .04f, Easing.TYPE.SINERP);
							elemateria_glow.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
							{
								elemateria_glow.GetComponent<GUILite>().AddAnimation(new Vector2(70, 35), .04f, Easing.TYPE.SINERP);
								elemateria_glow.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
								{
									elemateria_glow.GetComponent<GUILite>().AddAnimation(new Vector2(90, 15), .04f, Easing.TYPE.SINERP);
									elemateria_glow.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
									{
										elemateria_glow.GetComponent<GUILite>().AddAnimation(new Vector2(85, 35), .04f, Easing.TYPE.SINERP);
										elemateria_glow.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
										{
											elemateria_glow.GetComponent<GUILite>().AddAnimation(new Vector2(70, 35), .04f, Easing.TYPE.SINERP);
											elemateria_glow.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
											{
												elemateria_glow.GetComponent<GUILite>().AddAnimation(new Vector2(100, 25), .04f, Easing.TYPE.SINERP);
												elemateria_glow.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
												{
													elemateria_glow.GetComponent<GUILite>().AddAnimation(new Vector2(90, 30), .04f, Easing.TYPE.SINERP);
													// An empty end callback closes the glow's chain.
													elemateria_glow.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
													{
														
													});
													// A second glow on the overlay fades in. When its
													// fade ends, both glows start fading out.
													GameObject elemateria_glow2 = SceneManager.Instance.CreatePanel("GUI-Button-MorphElemateriaGlow2", 
													                                                      new Vector2(90, 30), 
													                                                                glow,
													                                                      4, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
													m_blackout.GetComponent<GUILite>().AddChild(elemateria_glow2);
													elemateria_glow2.transform.localScale = elemateria_glow2.transform.localScale * 2f;
													elemateria_glow2.transform.localPosition = new Vector2(90, 30);
													elemateria_glow2.GetComponent<GUILitePanel>().FadeIn(4, .35f, false);
													elemateria_glow2.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
													elemateria_glow2.GetComponent<GUILiteImage>().OnFadeEnd(() =>
													{
														// The second glow's callback is replaced with an
														// empty one before the fade-outs start.
														elemateria_glow2.GetComponent<GUILiteImage>().OnFadeEnd(() => 
														{

														});
														elemateria_glow.GetComponent<GUILitePanel>().FadeOut(4, -1, false);
														elemateria_glow2.GetComponent<GUILitePanel>().FadeOut(4, -1, false);
													});
												});
											});
										});
									});
								});
							});

							// elemateria animation
							elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(75, 30), .04f, Easing.TYPE.SINERP);
							// In parallel with the glow, the icon shakes from (75,30) to (95,20)
							// to (90,30), and does this twice.
							elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
							{
								elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(95, 20), .04f, Easing.TYPE.SINERP);
								elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
								{
									elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(90, 30), .04f, Easing.TYPE.SINERP);
									elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
									{
										elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(75, 30), .04f, Easing.TYPE.SINERP);
										elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
										{
											elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(95, 20), .04f, Easing.TYPE.SINERP);
											elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
											{
												elemateria.GetComponent<GUILite>().AddAnimation(new Vector2(90, 30), .04f, Easing.TYPE.SINERP);
												elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
												{
													// An empty end callback closes the icon's chain.
													elemateria.GetComponent<GUILiteImage>().OnAnimationEnd(() =>
													{
														
													});
													
													// sparkles
													GameObject sparkleGlow = SceneManager.Instance.CreatePanel("GUI-Panel-MorphSparklesGlow", 
													                                                      new Vector2(85, 21), 
													                                                              "Textures/GUI/Gacha/Shop/glow",
													                                                      1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
													// A purple glow on the overlay and sparkles on the
													// icon appear as the shake ends.
													m_blackout.GetComponent<GUILite>().AddChild(sparkleGlow);   
													sparkleGlow.transform.localScale *= 2;
													sparkleGlow.GetComponent<GUILiteImage>().GUIImage.color = new Color(.4f, .21f, .5f, 1f);
													
													GameObject sparkles = SceneManager.Instance.CreatePanel("GUI-Panel-MorphSparkles", 
													                                                      Vector2.zero, 
													                                                      "Textures/GUI/InGame/Results/sparkles_many",
													                                                      4, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
													elemateria.GetComponent<GUILite>().AddChild(sparkles);   
													sparkles.GetComponent<GUILite>().AddScaling(2f, 0f, .5f, Easing.TYPE.SINERP);
													sparkles.GetComponent<GUILitePanel>().FadeIn(3f, 1f, false);
													sparkles.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
													
													// rays
													GameObject prerevealRays = SceneManager.Instance.CreatePanel("GUI-Panel-PreRevealRays", 
													                                                             new Vector2(0, 0), 
													                                                             "Textures/GUI/InGame/Results/rays_purple_small_sprite",
													                                                             1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
													prerevealRays.transform.localScale = prerevealRays.transform.localScale * 3.5f;
													m_blackout.GetComponent<GUILite>().AddChild(prerevealRays);   
													prerevealRays.GetComponent<GUILitePanel>().FadeIn(2, .5f, false);
													// When the purple rays finish fading in, they start
													// fading out and the flag is raised, so Update
													// begins the reveal on its next frame while the rays
													// are still fading.
													prerevealRays.GetComponent<GUILitePanel>().OnFadeEnd(() =>
													 {
														prerevealRays.GetComponent<GUILitePanel>().OnFadeEnd(() => 
														{
															
														});
														prerevealRays.GetComponent<GUILitePanel>().FadeOut(2, .5f, false);

														// Open the new darklet card
														m_isShowingPreRevealAnimation = true;
													});
												});
											});
										});
									});
								});
							});
						});
					});
				});
			});
		});
	}
	
	public void BlackOut()
	{
		// Creates the black overlay only when none exists. Repeated stages share one overlay, and
		// destroying it and nulling the field is the only way to get a new one.
		if(m_blackout == null)
		{	
			m_blackout = SceneManager.Instance.CreatePanel("GUI-Panel-Blackout", Vector2.zero, 
			                                               "Textures/GUI/Common/common_ui_1x1_black", 
			                                               60, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		}
	}
	
	private void OnGameMessage(Message m)
	{
		// Every MessageObjectMessageReceived builds a profile card for m_newDarklet; the message's
		// contents are not read.
		CreateDarkletCard();
	}
	
	/// <summary>
	/// Badge numbers on the tab and element buttons. Uncommon shows the sum of all four element
	/// counters, Common and Rare add their free and collected counters, and every badge is 0 before
	/// the main tutorial.
	/// </summary>
	private void RefreshIndicatorNumbers()
	{
		if(m_saveGame.TutorialComplete)
		{
			m_guiButtonCommon.NewAmount = m_saveGame.NumFreeCommonMorph + m_saveGame.NumCollectedCommonMorph;
			m_guiButtonUncommon.NewAmount = m_saveGame.NumCollectedAirMorph + m_saveGame.NumCollectedFireMorph + 
											m_saveGame.NumCollectedEarthMorph + m_saveGame.NumCollectedWaterMorph;
			m_guiButtonRare.NewAmount = m_saveGame.NumFreeRareMorph + m_saveGame.NumCollectedRareMorph;
			
			m_windButton.NewAmount = m_saveGame.NumCollectedAirMorph;
			m_fireButton.NewAmount = m_saveGame.NumCollectedFireMorph;
			m_earthButton.NewAmount = m_saveGame.NumCollectedEarthMorph;
			m_waterButton.NewAmount = m_saveGame.NumCollectedWaterMorph;
		} // End of if()
		else
		{
			m_guiButtonCommon.NewAmount = 0;
			m_guiButtonUncommon.NewAmount = 0;
			m_guiButtonRare.NewAmount = 0;
		
			m_windButton.NewAmount = 0;
			m_fireButton.NewAmount = 0;
			m_earthButton.NewAmount = 0;
			m_waterButton.NewAmount = 0;
		} // End of else
	}
	
	// Creates a profile card
	private void CreateDarkletCard()
	{
		// Init is called before the rank, elements, level, skills and attributes are read below.
		m_newDarklet.Init();
		
		// realHeight is the screen height in the scene's scaled units, and tempX leaves 200 of it
		// spare. The card is later scaled by tempX/1200: a realHeight of 1400 gives tempX 1200 and
		// scale 1, while a realHeight of 800 gives tempX 600 and half size.
		float realHeight = (Screen.height / SceneManager.Instance.XScale);
		float tempX = realHeight - 200;
		
		string texColor = string.Empty;
		string hpBarColor = string.Empty;
		
		// Rank picks the popup and stats backgrounds and the leader-skill tab texture.
		switch(m_newDarklet.Rank)
		{
			case Darklet_Data.Ranks.C:
				texColor = "common";
				hpBarColor = "tab_common";
			break;
			case Darklet_Data.Ranks.B:
				texColor = "bronze";
				hpBarColor = "tab_bronze";
			break;
			case Darklet_Data.Ranks.A:
				texColor = "silver";
				hpBarColor = "tab_elemental";
			break;
			case Darklet_Data.Ranks.S:
				texColor = "gold";
				hpBarColor = "tab_premium";
			break;
		}

		// The black pre-reveal overlay is replaced with a semi-transparent one that becomes the
		// card's root; every piece below hangs from it.
		Destroy(m_blackout);
		m_blackout = SceneManager.Instance.CreatePanel("GUI-Panel-CardBlackout", Vector2.zero, "Textures/GUI/common/common_ui_1x1_semi_transparent", 61,
		                                               GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		
		//main container
		GameObject container = SceneManager.Instance.CreatePanel("GUI-Panel-ProfileBackground", new Vector2(0, 0),
																 "Textures/GUI/Gacha/Profile/popup_" + texColor, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		m_blackout.GetComponent<GUILite>().AddChild(container);
		
		//glow to top of the card
		GameObject profileGlow = SceneManager.Instance.CreatePanel("GUI-Panel-ProfileBackgroundGlow", new Vector2(0, 0),
																   "Textures/GUI/Gacha/Profile/popup_glow", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		m_blackout.GetComponent<GUILite>().AddChild(profileGlow);
		
		// The top glow scales and then fades out and destroys itself.
		profileGlow.GetComponent<GUILite>().AddScaling(1.5f, 1, .2f, Easing.TYPE.SINERP);
		profileGlow.GetComponent<GUILite>().OnScaleEnd(() => 
		{
			profileGlow.GetComponent<GUILiteImage>().FadeOut(3f);
			profileGlow.GetComponent<GUILiteImage>().OnFadeEnd(() =>
			{
				Destroy(profileGlow);
			});
		});
		
		container.GetComponent<GUILiteImage>().FadeIn(2f);
		
		//darklet image
		string darkletTex = "Gacha/" + m_newDarklet.DarkletTypeID + "/portrait";
		// Cuts the path at its first '.', so the texture path never carries anything after a dot.
		if(darkletTex.IndexOf('.') != -1)
		{
			darkletTex = darkletTex.Substring(0, darkletTex.IndexOf('.'));
		} // End of if()

		GameObject darkletPort = SceneManager.Instance.CreatePanel("GUI-Panel-ProfilePic", new Vector2(0, 135), darkletTex,
																   1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
		container.GetComponent<GUILite>().AddChild(darkletPort);
		// The portrait is enlarged by 1.275, and its children (name, element icons, level, stars,
		// final-form text) scale with it.
		darkletPort.transform.localScale = new Vector3(1.275f, 1.275f, 1.275f);
		
		//darklet name
		GameObject darkletName = SceneManager.Instance.CreateOutlinedText("GUI-Text-DarkletName", m_newDarklet.Name.ToUpper(),
		                                                                  new Rect(-220.1f, 231f, 275f, 30f), SceneText.DefaultFont, 1, 32, TextAnchor.MiddleLeft, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		darkletPort.GetComponent<GUILite>().AddChild(darkletName);
		darkletName.GetComponent<Text>().resizeTextForBestFit = true;
		darkletName.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
		
		//darklet leader skill
		GameObject passive_0 = SceneManager.Instance.CreateButton("GUI-Button-LeaderSkill", new Vector2(185, 385), 
		                                                          "Textures/GUI/Gacha/Shop/" + hpBarColor, 5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, 
		                                                          m_newDarklet.GetLeaderSkillString(),
		                                                          new Vector2(- 95, -190), 26, true, false);
		container.GetComponent<GUILite>().AddChild(passive_0);
		
		//darklet leader skill
		GameObject passive_0_text = SceneManager.Instance.CreateOutlinedText("GUI-Text-LeaderSkill", SceneText.Localized.Gacha_LeaderSkill.ToUpper(), 
		                                                                     new Rect(0, 0, 155, 40), SceneText.DefaultFont, 1, 24, TextAnchor.MiddleCenter, 
		                                                                     GUIAnchorPoint.MIDDLE_MIDDLE, false);
		passive_0.GetComponent<GUILite>().AddChild(passive_0_text);
		passive_0_text.GetComponent<Text>().resizeTextForBestFit = true;
		
		// A LeaderSkill of 0 hides the leader-skill button.
		if(m_newDarklet.LeaderSkill == 0)
		{
			passive_0.SetActive(false);
		}

		// definition of darklet card aspects
		string elem = string.Empty;
		// Maps the first element to its icon suffix; Heal and Shield share the shield icon.
		switch(m_newDarklet.FirstElement)
		{
			case Darklet_Data.Elements.Air:
				elem = "air";
			break;
			case Darklet_Data.Elements.All:
				elem = "all";
			break;
			case Darklet_Data.Elements.Dark:
				elem = "dark";
			break;
			case Darklet_Data.Elements.Earth:
				elem = "earth";
			break;
			case Darklet_Data.Elements.Fire:
				elem = "fire";
			break;
			case Darklet_Data.Elements.Ice:
				elem = "ice";
			break;
			case Darklet_Data.Elements.Lightning:
				elem = "lightning";
			break;
			case Darklet_Data.Elements.Magma:
				elem = "magma";
			break;
			case Darklet_Data.Elements.Mud:
				elem = "mud";
			break;
			case Darklet_Data.Elements.Water:
				elem = "water";
			break;
			case Darklet_Data.Elements.Heal:
				elem = "shield";
			break;
			case Darklet_Data.Elements.Shield:
				elem = "shield";
			break;
			case Darklet_Data.Elements.Breaker:
				elem = "breaker";
			break;
		} // End of switch()
		
		// Calculate width
		float width1 = -203f;
		float width2 = -181f;
		
		// Dual element
		if(m_newDarklet.SecondElement != Darklet_Data.Elements.None)
		{
			// With a second element, the first element's icon goes at x -203. The second icon then
			// sits at -163 and the level text moves from -181 to -141.
			string elem2 = string.Empty;
			switch(m_newDarklet.SecondElement)
			{
				case Darklet_Data.Elements.Air:
					elem2 = "air";
				break;
				case Darklet_Data.Elements.All:
					elem2 = "all";
				break;
				case Darklet_Data.Elements.Dark:
					elem2 = "dark";
				break;
				case Darklet_Data.Elements.Earth:
					elem2 = "earth";
				break;
				case Darklet_Data.Elements.Fire:
					elem2 = "fire";
				break;
				case Darklet_Data.Elements.Ice:
					elem2 = "ice";
				break;
				case Darklet_Data.Elements.Lightning:
					elem2 = "lightning";
				break;
				case Darklet_Data.Elements.Magma:
					elem2 = "magma";
				break;
				case Darklet_Data.Elements.Mud:
					elem2 = "mud";
				break;
				case Darklet_Data.Elements.Water:
					elem2 = "water";
				break;
				case Darklet_Data.Elements.Heal:
					elem2 = "shield";
				break;
				case Darklet_Data.Elements.Shield:
					elem2 = "shield";
				break;
				case Darklet_Data.Elements.Breaker:
					elem2 = "breaker";
				break;
			} // End of switch()
			
			GameObject elemIcon2 = SceneManager.Instance.CreatePanel("GUI-Panel-ElemIcon", new Vector2(width1, 181), 
			                                                         "Textures/GUI/Gacha/Profile/mini_"+elem, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
			darkletPort.GetComponent<GUILite>().AddChild(elemIcon2);
			elem = elem2;
			
			width1 += 40;
			width2 += 40;
		} // End of if()

		GameObject elemIcon = SceneManager.Instance.CreatePanel("GUI-Panel-ElemIcon", new Vector2(width1, 181), 
		                                                        "Textures/GUI/Gacha/Profile/mini_"+elem, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		darkletPort.GetComponent<GUILite>().AddChild(elemIcon);
		
		GameObject darkletLevel = SceneManager.Instance.CreateOutlinedText("GUI-Text-DarkletLevel", "LVL " + m_newDarklet.Level, 
		                                                                   new Vector2(width2, 201), SceneText.DefaultFont, 1, 36, 
																		   GUIAnchorPoint.MIDDLE_MIDDLE, false);
		darkletPort.GetComponent<GUILite>().AddChild(darkletLevel);
		darkletLevel.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
		
		//darklet rank / morphs
		Vector2 starPos = new Vector2(135, -110);
		
		// The first (int)Rank + 1 of four stars are lit, stepping right from x 135: 135, 158.4,
		// 181.8 and 205.2.
		int starCount = (int)m_newDarklet.Rank + 1;
		for(int i = 0; i < 4 ; i++)
		{	
			string starTexPath = (i<starCount) ? "Textures/GUI/Gacha/Shop/star_light" : "Textures/GUI/Gacha/Shop/star_dark";
			
			GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-Star-" + i, starPos, starTexPath, 
																8-i, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
			darkletPort.GetComponent<GUILite>().AddChild(star);
			starPos.x += 23.400002f;
		} // End of for()
		
		//is final form?
		DarkletType dtype = ResourcesManager.Instance.GetDarkletType(m_newDarklet.DarkletTypeID);
		// An EvTgtID of 0 adds the final-form label.
		if(dtype.EvTgtID == 0)
		{
			GameObject finalForm = SceneManager.Instance.CreateOutlinedText("GUI-Text-FinalForm", SceneText.Localized.Gacha_FinalForm.ToUpper(), 
			                                                              new Vector2(171.5f, -140), SceneText.DefaultFont, 8, 21, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			darkletPort.GetComponent<GUILite>().AddChild(finalForm);
		} // End of if()
		
		//darklet stats
		DarkletEffectsStack stack = m_newDarklet.Attributes;
	
		GameObject statsBG = SceneManager.Instance.CreatePanel("GUI-Panel-StatsBG", new Vector2(0, -225), "Textures/GUI/Gacha/Common/4info_" + texColor, 
		                                                       1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		container.GetComponent<GUILite>().AddChild(statsBG);
		
		// Four attribute slots in a two-by-two grid. col resets after two, so the slots sit at
		// (21.5,14), (292.5,14), (21.5,70) and (292.5,70). Slots beyond stack.Count get the empty
		// icon and a dash line.
		int col = 0, row = 0;
		for(int i = 0; i < 4; i++)
		{
			if(i < stack.Count)
			{
				DarkletAttribute attr = stack.Get(i);
				
				string colTex = string.Empty; 
			
				// An element-less attribute takes its icon from its effect. An effect other than
				// heal, shield or breaker leaves colTex empty.
				switch(attr.GetElement())
				{
					case Darklet_Data.Elements.Air:
						colTex = "air";
					break;
					case Darklet_Data.Elements.All:
						colTex = "all";
					break;
					case Darklet_Data.Elements.Dark:
						colTex = "dark";
					break;
					case Darklet_Data.Elements.Earth:
						colTex = "earth";
					break;
					case Darklet_Data.Elements.Fire:
						colTex = "fire";
					break;
					case Darklet_Data.Elements.Ice:
						colTex = "ice";
					break;
					case Darklet_Data.Elements.Lightning:
						colTex = "lightning";
					break;
					case Darklet_Data.Elements.Magma:
						colTex = "magma";
					break;
					case Darklet_Data.Elements.Mud:
						colTex = "mud";
					break;
					case Darklet_Data.Elements.Water:
						colTex = "water";
					break;
					case Darklet_Data.Elements.None:
						switch(attr.GetEffect())
						{
							case Darklet_Data.Effects.heal:
								colTex = "heal";
							break;
							case Darklet_Data.Effects.shield:
								colTex = "shield";
							break;
							case Darklet_Data.Effects.breaker:
								colTex = "breaker";
							break;
						}
					break;
				} // End of switch()

				GameObject attrPanel = SceneManager.Instance.CreatePanel("GUI-Panel-AttrIcon-" + i, new Vector2(21.5f + (271*col), 14 + (56 * row)),
																	 "Textures/GUI/Gacha/Profile/mini_" + colTex,
																	 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
				statsBG.GetComponent<GUILite>().AddChild(attrPanel);
				col++;
				
				// The value for the darklet's level is printed with two decimals.
				// elementPercentage and breaker effects add a percent sign, so 12.5 becomes
				// "+12.50%".
				string attrText = "+" + attr.CalculateAttrValue(m_newDarklet.Level).ToString("0.00");

				if(attr.GetEffect() == Darklet_Data.Effects.elementPercentage ||
				   attr.GetEffect() == Darklet_Data.Effects.breaker)
				{
					attrText += "%";
				} // End of if()

				GameObject attrValue = SceneManager.Instance.CreateText("GUI-Text-Attr-" + i, attrText, 
				                                                        new Vector2(-10, 0), SceneText.DefaultFont, 
				                                                        1, 26, GUIAnchorPoint.MIDDLE_RIGHT, false, false);
				attrValue.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
				
				attrPanel.GetComponent<GUILite>().AddChild(attrValue);
			}
			else
			{
				GameObject attrPanel = SceneManager.Instance.CreatePanel("GUI-Panel-AttrIcon-" + i, new Vector2(21.5f + (271 * col), 14 + (56 * row)),
				                                                         "Textures/GUI/Gacha/Profile/mini_none",
				                                                         1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
				statsBG.GetComponent<GUILite>().AddChild(attrPanel);
				col++;
				
				GameObject attrValue = SceneManager.Instance.CreateText("GUI-Text-Attr-" + i, " ------", 
				                                                        new Vector2(-10, 4), SceneText.DefaultFont, 
				                                                        1, 26, GUIAnchorPoint.MIDDLE_RIGHT, false, false);
				attrValue.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
				
				attrPanel.GetComponent<GUILite>().AddChild(attrValue);
			} // End of Else
			
			if(col >= 2)
			{
				row++;
				col = 0;
			}
		} // End of for()
		
		GameObject description = SceneManager.Instance.CreateText("GUI-Text-FlavourText", 
		                                                          ResourcesManager.Instance.GetString(m_newDarklet.Descriptions), 
		                                                          new Rect(0 ,-55, 510, 85), SceneText.DefaultFont, 1, 21, 
		                                                          TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		statsBG.GetComponent<GUILite>().AddChild(description);

		GameObject adsButton = null;

		// Temp close button
		if(GetComponent<ShopPurchaseAnimation>().RevealedDarkletCount != PlayerSettings.mPurchasedNewDarklets.Count)
		{
			m_closeProfileButton = SceneManager.Instance.CreateButton("GUI-Button-CloseProfile", Vector2.zero,
				                                                       "Textures/GUI/common/common_ui_1x1_transparent", 
				                                                       2, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			m_blackout.GetComponent<GUILite>().AddChild(m_closeProfileButton);
			m_closeProfileButton.SetActive(false);
		} // End of if()
		else
		{
			m_closeProfileButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-CloseProfile", new Vector2(0, -90 - 30), SceneText.Localized.General_OK, 2, GUIStretchType.FILL, GUIAnchorPoint.BOTTOM_MIDDLE);
			container.GetComponent<GUILite>().AddChild(m_closeProfileButton);

			m_closeProfileButton.SetActive(false);
			
			m_closeProfileButton.transform.localScale = Vector3.one;

			// Check for ads available to have one per shop
			int currSpecificCount = 0;
			// Reads the ad-reward count for the current tab.
			switch(m_shopState)
			{
				case GUIShopState.Common:
				{
					currSpecificCount = m_saveGame.AdsFreeCommonGachaCount;

					break;
				} // End of case
					
				case GUIShopState.Uncommon:
				{
					currSpecificCount = m_saveGame.AdsFreeUncommonGachaCount;
					
					break;
				} // End of case
					
				case GUIShopState.Rare:
				{
					currSpecificCount = m_saveGame.AdsFreeRareGachaCount;
					
					break;
				} // End of case
			} // End of switch()

			// No ads in rare and later for tutorial
			if(m_saveGame.TutorialComplete && m_shopState != GUIShopState.Rare && 
			   currSpecificCount < 1)
			{
				// An ad reward is offered only after the main tutorial, never on Rare, only while
				// that tab's ad count is below 1, and only if an ad is ready or the ad-free bundle
				// is redeemed. In the bundle case the button shows a claim label instead of the
				// video icon.
				if(AdsManager.Instance.IsReady || m_saveGame.IsKingBundleRedeemed)
				{
					adsButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Ads", new Vector2(-245, -115), 
					                                                      string.Empty, 200, 3, GUIStretchType.SQUARE_RATIO, 
					                                                      GUIAnchorPoint.BOTTOM_MIDDLE);
					container.GetComponent<GUILite>().AddChild(adsButton);

					if(m_saveGame.IsKingBundleRedeemed)
					{
						GameObject adsText = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", "Claim Ad-free Reward".ToUpper(),
						                                                              new Rect(0, 0, 155, 55), SceneText.DefaultFont, 
						                                                              1, 20, TextAnchor.MiddleCenter, 
						                                                              GUIAnchorPoint.MIDDLE_MIDDLE, false);

						adsButton.GetComponent<GUILite>().AddChild(adsText);
					} // End of if()
					else
					{
						GameObject videoIcon = SceneManager.Instance.CreatePanel("GUI-Panel-AdsIcon", new Vector2(25, 0), 
						                                                         "Textures/GUI/Common/icon_playvid", 1, 
						                                                         GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false, false);
						adsButton.GetComponent<GUILite>().AddChild(videoIcon);

						videoIcon.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

						GameObject adsText = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", SceneText.Localized.General_WatchAVid.ToUpper(),
						                                                              new Rect(30, 0, 90, 55), SceneText.DefaultFont, 1, 
						                                                              20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_RIGHT, false);
					
						adsButton.GetComponent<GUILite>().AddChild(adsText);
					} // End of else

					// A caption under the ad button names the reward as one free morph.
					GameObject chestCount = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsReward", 
					                                                                 SceneText.Localized.Shop_ForOneFreeMorph.ToUpper(),
					                                                                 new Vector2(0, -30), SceneText.DefaultFont, 1, 
					                                                                 22, GUIAnchorPoint.BOTTOM_MIDDLE, false);

					adsButton.GetComponent<GUILite>().AddChild(chestCount);

					// Hidden until the card finishes sliding into place.
					adsButton.SetActive(false);
					
					adsButton.transform.localScale = Vector3.one;
				} // End of if()
			} // End of if()
		} // End of else

		GameObject shareButton = null;		
		// The share button is offered only to non-guest players and only for S-rank darklets.
		if(!UserDataManager.Instance.IsGuest())
		{
			//Facebook share button
			if(m_newDarklet.Rank == Darklet_Data.Ranks.S)
			{
				GameObject container2 = container;
				// On a card that is not the last, the share button goes in its own container on
				// the overlay and shows at once. On the last card it sits on the card and waits
				// for the slide.
				if(GetComponent<ShopPurchaseAnimation>().RevealedDarkletCount != PlayerSettings.mPurchasedNewDarklets.Count)
				{
					container2 = SceneManager.Instance.CreatePanelContainer("GUI-Contanier-ShareButton", Vector2.zero, 3, 
					                                                        GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
					m_blackout.GetComponent<GUILite>().AddChild(container2);
				} // End of if()

				shareButton = SceneManager.Instance.CreateButton("GUI-Button-Share", new Vector2(250, -575), "Textures/GUI/Gacha/Shop/tab_premium", 
						                                             3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
				container2.GetComponent<GUILite>().AddChild(shareButton);
				GameObject shareText = SceneManager.Instance.CreateText("GUI-Text-Share", SceneText.Localized.General_Share.ToUpper(),
				                                                        Vector2.zero, SceneText.DefaultFont, 2, 32, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
				shareButton.GetComponent<GUILite>().AddChild(shareText);

				if(GetComponent<ShopPurchaseAnimation>().RevealedDarkletCount == PlayerSettings.mPurchasedNewDarklets.Count)
				{
					shareButton.SetActive(false);
				} // End of if()
				
				shareButton.transform.localScale = Vector3.one;

				if(container2 != container)
				{
					// The separate container gets the same screen-fit scale as the card.
					container2.transform.localScale /= 1200f / tempX;
				} // End of if()
			} // End of if()
		} // End of if()

		// Multiplies the card and glow scale by tempX/1200; see realHeight above.
		container.transform.localScale /= 1200f / tempX;
		profileGlow.transform.localScale /= 1200f / tempX;
		
		GameObject cardGlow = SceneManager.Instance.CreatePanel("GUI-Panel-Glow", new Vector2(0, 0), "Textures/GUI/Gacha/Shop/glow", 6,
		                                                    GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		m_blackout.GetComponent<GUILite>().AddChild(cardGlow);
		// A glow bursts out behind the card and then fades.
		cardGlow.GetComponent<GUILite>().AddScaling(.005f, 35, .5f, Easing.TYPE.SINERP);
		cardGlow.GetComponent<GUILitePanel>().OnScaleEnd(() => 
		{
			cardGlow.GetComponent<GUILitePanel>().FadeOut(2, 1f, false);
		});
		
		GameObject cardsparkles = SceneManager.Instance.CreatePanel("GUI-Panel-cardsparkles", Vector2.zero, "Textures/GUI/InGame/Results/sparkles_many",
		                                                    4, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		container.GetComponent<GUILite>().AddChild(cardsparkles);
		cardsparkles.GetComponent<GUILite>().AddScaling(.005f, 2, 1f, Easing.TYPE.SINERP);	
		
		cardsparkles.GetComponent<GUILitePanel>().FadeOut(1);
		
		// When the sparkles finish fading, the burst pieces are removed. On the last card the dot
		// points panel is created and the card slides to (0,25), after which share, ads and close
		// appear. On any other card only the invisible close button is enabled.
		cardsparkles.GetComponent<GUILite>().OnFadeEnd(() =>
		{
			Destroy(cardGlow);
			Destroy(cardsparkles);

			if(GetComponent<ShopPurchaseAnimation>().RevealedDarkletCount == PlayerSettings.mPurchasedNewDarklets.Count)
			{
				CreateDotPointsPanel();

				container.GetComponent<GUILite>().AddAnimation(new Vector2(0, 25), .5f, Easing.TYPE.LERP);
				container.GetComponent<GUILite>().OnAnimationEnd(()=> 
				{
					if(shareButton != null)
					{
						shareButton.SetActive(true);
					} // End of if()

					if(adsButton != null)
					{
						adsButton.SetActive(true);
					} // End of if()

					m_closeProfileButton.SetActive(true);
				});
			} // End of if()
			else
			{
				m_closeProfileButton.SetActive(true);
			} // End of else
		});
	}

}
