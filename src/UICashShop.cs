/*
 * Drives the currency HUD and the popups built on top of it: a premium-currency shop, a
 * non-premium shop split into element tabs, an energy-purchase confirmation box, and VIP, rewards
 * and mail screens that share one InventoryBackground as their frame. Init must run first; it
 * keeps the SaveGame, builds that shared background, and calls SetUpCashShop, which builds both
 * shop containers hidden. Input arrives in two steps: HandleDown only plays click sounds and
 * reports whether a button belongs here, while HandleUp dispatches on the button's ID string,
 * changes the save game, rebuilds panels and toggles visibility. Fields such as isShopActive,
 * m_isPurchasingEnergy, m_wasFromVIPScreen and m_currVipTierViewed carry state between those
 * calls. UpdateEnergyUI subtracts Time.deltaTime on each call, so its countdown and shine timing
 * advance only when it is called every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.UI;

/// <summary>
/// A plain serializable class rather than a component, so Unity's serializer can fill the
/// SerializeField HUD references from the inspector of the object that holds it; every other
/// GameObject field is created at runtime by the methods below.
/// </summary>
[System.Serializable]
public class UICashShop
{
	/// <summary>
	/// Width in GUI units of the shop's content-area background in SetUpCashShop; the height of
	/// that area is worked out from the screen height instead.
	/// </summary>
	const float CONTENT_AREA_WIDTH = 720;

    /// <summary>
    /// Root of the HUD, shown or hidden by SetHudVisibility and destroyed by DestroyHud.
    /// </summary>
    [SerializeField]
    private GameObject hudBg;

    /// <summary>
    /// Besides being the HUD premium button, this object is passed straight into HandleUp by the
    /// VIP claim flow to open the premium shop, and Init gives it a NewAmount of -1 while a
    /// first-purchase offer is open.
    /// </summary>
    [SerializeField]
    private GameObject guiButtonPremium;

	/// <summary>
	/// UpdateCurrency writes the premium balance from the save game into this text.
	/// </summary>
	[SerializeField]
	private GameObject guiTextPremium;

    /// <summary>
    /// Init shifts this backdrop horizontally in proportion to the screen's aspect ratio.
    /// </summary>
    [SerializeField]
    private GameObject guiButtonPremiumBG;

    /// <summary>
    /// This shine and the icon shine below are restarted every 12 seconds by UpdateEnergyUI and
    /// stopped when the premium button is pressed.
    /// </summary>
    [SerializeField]
    private GameObject guiPanelPremiumShine;

    [SerializeField]
    private GameObject guiPanelPremiumIconShine;

    [SerializeField]
    private GameObject guiButtonGold;

	/// <summary>
	/// UpdateCurrency writes the gold balance here.
	/// </summary>
	[SerializeField]
	private GameObject guiTextGold;

    /// <summary>
    /// Init places this backdrop at 255 times the aspect multiplier.
    /// </summary>
    [SerializeField]
    private GameObject guiButtonGoldBG;

    [SerializeField]
	private GameObject guiButtonEnergy;

	/// <summary>
	/// UpdateEnergyUI writes the current energy here and turns it green once energy reaches the
	/// maximum.
	/// </summary>
	[SerializeField]
	private GameObject guiTextEnergy;

    /// <summary>
    /// Init places this backdrop at -265 times the aspect multiplier.
    /// </summary>
    [SerializeField]
    private GameObject guiButtonEnergyBG;

	/// <summary>
	/// In SceneLobby this button is kept disabled while nothing is open and enabled while a shop or
	/// popup is showing; during an energy purchase a Back press is forwarded to the cancel button
	/// instead.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonBack;

	/// <summary>
	/// Most uses check this reference for null first; UpdateCurrency sets its badge and CloseAll
	/// re-enables it.
	/// </summary>
	[SerializeField]
	private GameObject guiButtonRewards;

    /// <summary>
    /// Its badge shows the number of distinct message senders, set in Init and again after gifts
    /// are accepted.
    /// </summary>
    [SerializeField]
    private GameObject guiButtonMessages;

    /// <summary>
    /// Full-screen semi-transparent button that sits behind an open shop so the buttons underneath
    /// cannot be reached; it is created under the same name string as the back button.
    /// </summary>
    private GameObject guiShopBG;
	/// <summary>
	/// Holds the content-area background, header and header text shared by the premium and
	/// non-premium shops.
	/// </summary>
	private GameObject shopBGContainer;
	/// <summary>
	/// The premium open paths set this text to the premium title, and SetUpTab sets it to the
	/// formatted title of the chosen tab.
	/// </summary>
	private GameObject guiPanelHeaderText; //Differs depending on premium/non-premium

	/// <summary>
	/// The integer values index the rows of nonPremiumTabGobs, the member names are read back from
	/// button IDs with Enum.Parse, and ToString().ToLower() goes into icon texture paths, so
	/// renaming or reordering members changes all three.
	/// </summary>
	public enum CashShopTabs
	{
		/// <summary>
		/// The only tab built outside SceneShop and the only one that can show a free ad bundle.
		/// </summary>
		ELEMATERIA = 0,
		AIR,
		FIRE,
		EARTH,
		WATER,
		/// <summary>
		/// Count of real tabs; it sizes nonPremiumTabGobs and bounds the tab loops.
		/// </summary>
		TOTALTABS
	}
	/// <summary>
	/// Keeps the tab whose free bundle was pressed so that RedeemNonPremiumFromAd, which may run
	/// later as the ad callback, knows which resource to grant.
	/// </summary>
	private CashShopTabs m_adsNonPremiumRedemptionType;

	//Premium
	private GameObject guiContainerPremium;

	//NonPremium
	private GameObject guiContainerNonPremium;
	private GameObject guiContainerGold;
	private GameObject guiContainerAir;
	private GameObject guiContainerFire;
	private GameObject guiContainerWater;
	private GameObject guiContainerEarth;
	private GameObject guiContainerBundle;

    //Energy
    private GameObject guiBuyEnergyBlackout;
	/// <summary>
	/// Child of the blackout; destroying guiBuyEnergyBlackout removes this box and everything in
	/// it.
	/// </summary>
	private GameObject guiBuyEnergyConfirmationBox;
	/// <summary>
	/// Shows either the insufficient-energy message or, while m_isPurchasingEnergy is true, the
	/// regeneration countdown written by UpdateEnergyUI.
	/// </summary>
	private GameObject guiBuyEnergyCountdown;
	/// <summary>
	/// Kept so that a Back press during an energy purchase can be replayed through HandleUp as a
	/// cancel.
	/// </summary>
	private GameObject guiEnergyCancelButton;
    /// <summary>
    /// True while the energy box is open for a purchase; it gates the countdown in UpdateEnergyUI
    /// and reroutes Back to the cancel path.
    /// </summary>
    private bool m_isPurchasingEnergy;

	//Popup background
	private GameObject popupBG;

	//VIP
	[SerializeField]
	private GameObject guiButtonVIP;
	/// <summary>
	/// Restarted every 12 seconds by UpdateEnergyUI while the VIP button is enabled, and stopped
	/// when the VIP, premium or gold button is used.
	/// </summary>
	[SerializeField]
	private GameObject guiPanelVIP_Shine;
	/// <summary>
	/// While this is non-null, HandleDown and HandleUp try the VIP button IDs before the rewards,
	/// mail and shop cases.
	/// </summary>
	private GameObject vipContainer;
	private GameObject vipLogo;
	private GameObject vipLogoGlow;
	private GameObject vipLeftArrow;
	private GameObject vipRightArrow;
	/// <summary>
	/// This header, vipRewards and vipSpecialRewardsText are destroyed and rebuilt on every call to
	/// ResetVIPRewards.
	/// </summary>
	private GameObject vipRewardsHeaderText;
	private GameObject vipRewards;
	private GameObject vipSpecialRewardsText;
	private GameObject vipTierNameText;
	private GameObject vipAetherRequirementsText;
	/// <summary>
	/// Its label and enabled state are set by ResetVIPRewards to claimed, top-up or claim for the
	/// tier on view.
	/// </summary>
	private GameObject vipClaimButton;
    private GameObject vipClaimedButton;
	/// <summary>
	/// Ranges 0 to 3; ResetVIPRewards hides the left arrow at 0 and the right arrow at 3, so the
	/// arrow handlers in HandleUp never step outside the four tiers of VipSettings.
	/// </summary>
	private int m_currVipTierViewed;
	/// <summary>
	/// Set when a VIP claim without enough total premium sends the player to the premium shop;
	/// closing that shop with Back then reopens the VIP screen.
	/// </summary>
	private bool m_wasFromVIPScreen;

	//Rewards
	private AchievementTypes m_currentRewardsTab;
	private GameObject rewardsContainer;
	private GameObject rewardsDailyButton;
	private GameObject rewardsAchievementsButton;
	private GameObject rewardsSpecialButton;
	private GameObject rewardsScrollView;
	private GameObject rewardsClaimAllButton;
	/// <summary>
	/// Rebuilt by PopulateAchievements only when the daily tab is shown, and destroyed at the start
	/// of each repopulation.
	/// </summary>
	private GameObject rewardsDailyProgressContainer;

	//Messages
	private GameObject messagesContainer;
	/// <summary>
	/// Snapshot of the user's messages, re-read when the mail popup opens; accepting gifts removes
	/// entries from it and from UserDataManager together.
	/// </summary>
	private List<UserDataManager.Message> m_messageList;
	private GameObject messagesAcceptAll;
	private GameObject messagesGiftsButton;
	private GameObject messagesAnnoucementsButton;
    private GameObject messagesGiftsScrollView;
    private GameObject messagesAnnouncementScrollView;
    /// <summary>
    /// One list of localized lines per VIP tier, indexed by m_currVipTierViewed, so it needs an
    /// entry for each of the four tiers; ResetVIPRewards joins each list with newlines.
    /// </summary>
    private readonly List<List<string>> SpecialTierRewards = new List<List<string>>()
    {
        new List<string>(){SceneText.Localized.VIP_TierOneSpecialOne},
        new List<string>(){SceneText.Localized.VIP_TierTwoSpecialOne},
        new List<string>(){SceneText.Localized.VIP_TierThreeSpecialOne},
        new List<string>(){SceneText.Localized.VIP_TierFourSpecialOne},
    };

	/// <summary>
	/// Only column 1 is filled here, holding each tab's item container; rows for tabs skipped
	/// outside SceneShop stay null, which SetUpTab checks before hiding.
	/// </summary>
	private GameObject[,] nonPremiumTabGobs;
	
	private SaveGame m_saveGame;

	/// <summary>
	/// Seconds until the next shine; starting at 1 gives the first shine about a second after
	/// UpdateEnergyUI begins running, then every 12 seconds.
	/// </summary>
	private float animationTimer = 1;

    /// <summary>
    /// True while a shop is open; it routes HandleUp presses to the shop branch, and CloseAll does
    /// not clear it, so the callers reset it.
    /// </summary>
    private bool isShopActive;

    /// <summary>
    /// Looked up on each access, so it is only usable after Init has created popupBG.
    /// </summary>
    public InventoryBackground VIPBackground { get { return popupBG.GetComponent<InventoryBackground>(); } }
    public GameObject BackButton { get { return guiButtonBack; } }

	/// <summary>
	/// Order matters: popupBG must exist before any popup is built, and UpdateCurrency runs before
	/// SetUpCashShop, so guiContainerPremium is still null and its rebuild step is skipped on this
	/// first pass.
	/// </summary>
	public void Init(ref SaveGame save) {
		m_saveGame = save;

        m_messageList = UserDataManager.Instance.GetMessagesList();

		//Popup Background
		popupBG = new GameObject("Popup Background");
		// Depth 65 sits just below the depths 66 and 67 used by the containers later set as this
		// background's Content.
		popupBG.AddComponent<InventoryBackground>().Title = string.Empty;
		popupBG.GetComponent<InventoryBackground>().SetBackgroundDepth(65);
        popupBG.GetComponent<InventoryBackground>().SetVisibleBackground(false);
        popupBG.GetComponent<InventoryBackground>().SetVisible(false);

        // Outside the in-game scene the lobby disables its back button and registered users get a
        // mail badge; guests are skipped.
        if(SceneManager.Instance.SceneName != "SceneInGame") {
            if(SceneManager.Instance.SceneName == "SceneLobby") {
                guiButtonBack.GetComponent<GUILiteButton>().Disable(false);
            }

            if(!UserDataManager.Instance.IsGuest()) {
                // The badge counts distinct senders, not messages; see GetNumOfMessage.
                guiButtonMessages.GetComponent<GUILiteImage>().NewAmount = GetNumOfMessage();
            }
        }

        //Adjust the position of PremiumBG based of the resolution as the longer the resolution is, the closer it is to screen edge
        float resolutionMultiplier = SceneManager.Instance.XScale / SceneManager.Instance.YScale;
        guiButtonPremiumBG.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5 * resolutionMultiplier, 1f);

        // True when the IAP catalog has loaded and at least one paid bundle still has its
        // first-purchase offer open; the FREE bundle never counts.
        bool isFirstTime = false;
        if(IAPStore.Instance.GetItemsList() != null && IAPStore.Instance.GetItemsList().Count > 0) {
            for(int i = 0; i < (int)ItemSettings.PremiumBundles.Total; i++) {
                if(i == (int)ItemSettings.PremiumBundles.FREE)
                    continue;

                if(m_saveGame.IsFirstPremiumPurchase(i)) {
                    isFirstTime = true;
                    break;
                }
            }
        }
        if(isFirstTime) {
            // A NewAmount of -1 marks the premium button with a badge instead of a number.
            guiButtonPremium.GetComponent<GUILiteButton>().NewAmount = -1;
        }

        guiButtonGoldBG.GetComponent<RectTransform>().anchoredPosition = new Vector2(255 * resolutionMultiplier, 1f);
        guiButtonEnergyBG.GetComponent<RectTransform>().anchoredPosition = new Vector2(-265 * resolutionMultiplier, 1f);

        UpdateCurrency();

        // Builds both shop containers once, hidden, so later opens only toggle visibility.
        SetUpCashShop();
	}

	/// <summary>
	/// The chosen tab is passed false and the others true; the tab is stored before
	/// PopulateAchievements runs because that method reads m_currentRewardsTab, and the
	/// repopulation resets the scroll position.
	/// </summary>
	private void SelectRewardsTab(AchievementTypes tab) {
		switch(tab) {
			case AchievementTypes.DAILY: {
					rewardsDailyButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);
					rewardsAchievementsButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					rewardsSpecialButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					break;
				}
			case AchievementTypes.ACHIEVEMENTS: {
					rewardsDailyButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					rewardsAchievementsButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);
					rewardsSpecialButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					break;
				}
			case AchievementTypes.SPECIAL: {
					rewardsDailyButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					rewardsAchievementsButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					rewardsSpecialButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);
					break;
				}
		}

		m_currentRewardsTab = tab;

		PopulateAchievements(true);
	}

	/// <summary>
	/// Maps a category to its tab button; any other value gives null, so CreateRewardsPanel needs
	/// every type below TOTAL to be mapped here.
	/// </summary>
	private GameObject GetRewardsButton(AchievementTypes type) {
		switch(type) {
			case AchievementTypes.ACHIEVEMENTS: return rewardsAchievementsButton;
			case AchievementTypes.DAILY: return rewardsDailyButton;
			case AchievementTypes.SPECIAL: return rewardsSpecialButton;
			default: return null;
		}
	}

	/// <summary>
	/// Rebuilds the whole rewards list for m_currentRewardsTab: tab badges first, then the sorted
	/// rows, then the daily progress bar for the daily tab, and finally the claim-all button state.
	/// Passing false keeps the scroll position, which the claim handlers use after claiming.
	/// </summary>
	private void PopulateAchievements(bool hasPosReset = true) {
		// Removed up front because the daily progress bar is rebuilt below only when the daily tab
		// is shown.
		Object.Destroy(rewardsDailyProgressContainer);

		// Every category's tab gets a badge when any of its achievements is complete but
		// unclaimed, so the other tabs reflect new rewards too.
		for(int i = 0; i < (int)AchievementTypes.TOTAL; i++) {
			bool hasReward = false;
			AchievementTypes type = (AchievementTypes)i;

			for(int j = 0; j < AchievementsManager.Instance.GetNumOfAchievements(type); j++) {
				if(AchievementsManager.Instance.GetAchievementProgress(type, j) >= AchievementsManager.Instance.GetReqAmount(type, j) &&
					!AchievementsManager.Instance.IsAchievementRewardClaimed(type, j)) {
					hasReward = true;
					break;
				}
			}

			GameObject currentButton = null;
			switch(type) {
				case AchievementTypes.DAILY: currentButton = rewardsDailyButton; break;
				case AchievementTypes.SPECIAL: currentButton = rewardsSpecialButton; break;
				case AchievementTypes.ACHIEVEMENTS: currentButton = rewardsAchievementsButton; break;
			}

			if(hasReward) {
				currentButton.GetComponent<GUILiteImage>().NewAmount = -1;
			}
			else {
				currentButton.GetComponent<GUILiteImage>().NewAmount = 0;
			}
		}

		rewardsScrollView.GetComponent<GUILiteScrollRect>().ClearScrollView(hasPosReset);

		// Starts disabled and is enabled at the end only if a row or daily tier can be claimed.
		rewardsClaimAllButton.GetComponent<GUILiteDynamicButton>().Disable(false);
		bool hasClaimable = false;

		//Order the achievements so that claimable ones move to the very top
		List<int> claimableList = new List<int>();
		List<int> incompleteList = new List<int>();
		List<int> claimedList = new List<int>();

		for(int i = 0; i < AchievementsManager.Instance.GetNumOfAchievements(m_currentRewardsTab); i++) {
			if(AchievementsManager.Instance.IsAchievementRewardClaimed(m_currentRewardsTab, i)) {
				claimedList.Add(i);
			}
			else if(AchievementsManager.Instance.GetAchievementProgress(m_currentRewardsTab, i) < AchievementsManager.Instance.GetReqAmount(m_currentRewardsTab, i)) {
				incompleteList.Add(i);
			}
			else {
				claimableList.Add(i);
			}
		}

		List<int> finalRewardList = new List<int>();
		finalRewardList.AddRange(claimableList);
		finalRewardList.AddRange(incompleteList);
		finalRewardList.AddRange(claimedList);

		// Counts rows actually drawn, kept apart from i so the skipped daily entry leaves no gap:
		// rows sit at y = 10 + 115 * s, giving 10, 125, 240 and so on.
		int s = 0;
		for(int i = 0; i < finalRewardList.Count; i++) {
            int index = finalRewardList[i];

            //This is a hack for Daily rewards where we exclude Stamina Box from listing as it is meant to be Daily Progress Bar related and not Rewards
            if(((AchievementTypes)this.m_currentRewardsTab) == AchievementTypes.DAILY && index == 6) {
                continue;
            }

			GameObject entryBG = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + i, new Rect(0, 10 + 115 * s, 575, 105), "Sprites/tab_grey", 1 + i, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
			rewardsScrollView.GetComponent<GUILiteScrollRect>().AddChild(entryBG);

			// The label shows the achievement's own index plus one, not its row position.
			GameObject achievementCount = SceneManager.Instance.CreateOutlinedText("GUI-Text-RewardName", SceneText.Localized.Rewards_RewardNum + (index + 1), new Vector2(15, 10), SceneText.DefaultFont, 1, 24, GUIAnchorPoint.TOP_LEFT, false);
			entryBG.GetComponent<GUILite>().AddChild(achievementCount);

			// One star per star count, 25 units apart starting at x 190, shrunk to 0.6.
			for(int j = 0; j < AchievementsManager.Instance.GetStarCount(m_currentRewardsTab, index); j++) {
				GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-Star-" + j, new Vector2(190 + j * 25, 15), "Textures/GUI/Gacha/Shop/star_light", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
				entryBG.GetComponent<GUILite>().AddChild(star);
				star.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			}

			GameObject achievementName = SceneManager.Instance.CreateText("GUI-Text-RewardDesc", AchievementsManager.Instance.GetDesc(m_currentRewardsTab, index, SceneText.CurrLocale), new Rect(15, 42.5f, 250, 50), SceneText.DefaultFont, 1, 20, TextAnchor.UpperLeft, GUIAnchorPoint.TOP_LEFT, false);
			entryBG.GetComponent<GUILite>().AddChild(achievementName);

			// Each int[] holds a resource type at [0] and an amount at [1]; icons step left by 80
			// from x 100, so three rewards sit at 100, 20 and -60.
			List<int[]> rewards = AchievementsManager.Instance.GetReward(m_currentRewardsTab, index);
			for(int j = 0; j < rewards.Count; j++) {
                GameObject GUI_RewardsPanel = SceneManager.Instance.CreateItemPanel("GUI-Panel-RewardIcon-" + j, new Vector2(100 - 80 * j, 2.5f), (ResourceType)rewards[j][0], 1, GUIAnchorPoint.MIDDLE_MIDDLE, rewards[j][1]);
				entryBG.GetComponent<GUILite>().AddChild(GUI_RewardsPanel);

				// A tick is added on each reward icon once the reward has been claimed.
				if(AchievementsManager.Instance.IsAchievementRewardClaimed(m_currentRewardsTab, index)) {
					GameObject claimed = SceneManager.Instance.CreatePanel("GUI-Panel-Claimed", new Vector2(0, 0), "Textures/GUI/Gacha/Common/tick", 5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
					GUI_RewardsPanel.GetComponent<GUILite>().AddChild(claimed);
					claimed.transform.localScale = new Vector3(2f, 2f, 2f);
				}

				GUI_RewardsPanel.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
			}

			// Only unclaimed rows get progress text and a claim button; claimed rows show just
			// their icons and ticks.
			if(!AchievementsManager.Instance.IsAchievementRewardClaimed(m_currentRewardsTab, index)) {
				GameObject progressText = SceneManager.Instance.CreateText("GUI-Text-Progress", SceneText.Localized.Rewards_Progress + AchievementsManager.Instance.GetAchievementProgress(m_currentRewardsTab, index) + "/" + AchievementsManager.Instance.GetReqAmount(m_currentRewardsTab, index),
					new Rect(210, 30f, 130, 22.5f), SceneText.DefaultFont, 1, 20, TextAnchor.UpperCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
				entryBG.GetComponent<GUILite>().AddChild(progressText);
				progressText.GetComponent<Text>().resizeTextForBestFit = true;

				// The ID ends with the achievement index, which HandleUp reads back as split[3]:
				// "GUI-Button-ClaimReward-7" splits into GUI, Button, ClaimReward and 7.
				GameObject claimButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-ClaimReward-" + index, new Vector2(210, -10), SceneText.Localized.VIP_Claim, 200, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
                entryBG.GetComponent<GUILite>().AddChild(claimButton);
				claimButton.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

				// Incomplete rows keep a greyed-out button; a complete one marks the list as
				// having something to claim.
				if(AchievementsManager.Instance.GetAchievementProgress(m_currentRewardsTab, index) < AchievementsManager.Instance.GetReqAmount(m_currentRewardsTab, index)) {
					claimButton.GetComponent<GUILiteDynamicButton>().Disable(false);
				}
				else {
					hasClaimable = true;
				}
			}

            entryBG.transform.localScale = Vector3.one;
			s++;
		}

		// Recomputes the content size after all rows are added so scrolling covers the whole list.
		rewardsScrollView.GetComponent<GUILiteScrollRect>().ResetContainerSize();
		rewardsScrollView.GetComponent<GUILiteScrollRect>().AdjustScrollViewHeight(-25);

		// The daily tab also gets a progress bar for the index-6 daily entry, with one divider and
		// reward icon per tier.
		if(m_currentRewardsTab == AchievementTypes.DAILY) {
			rewardsDailyProgressContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-DailyProgress", new Vector2(300.0f, -307.5f), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_RIGHT, false);
			rewardsContainer.GetComponent<GUILite>().AddChild(rewardsDailyProgressContainer);

			GameObject dailyProgressText = SceneManager.Instance.CreateText("GUI-Text-DailyProgress", SceneText.Localized.Rewards_Progress, new Vector2(0.0f, 7.5f), SceneText.DefaultFont,
				1, 24, GUIAnchorPoint.TOP_LEFT);
			rewardsDailyProgressContainer.GetComponent<GUILite>().AddChild(dailyProgressText);

			GameObject bgBar = SceneManager.Instance.CreatePanel("GUI-Panel-ProgressBG", new Vector2(0.0f, 45f), "Textures/GUI/PowerBoss/boss_hp_bg", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
			rewardsDailyProgressContainer.GetComponent<GUILite>().AddChild(bgBar);

			// A Mask with its graphic hidden clips the bar placed inside it, so widening the mask
			// reveals more of the bar.
			GameObject mask = SceneManager.Instance.CreatePanel("GUI-Mask-ProgressBar", new Vector2(0, 0), "Textures/GUI/Common/common_ui_1x1_black", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
			mask.AddComponent<Mask>().showMaskGraphic = false;
			mask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 23);
			bgBar.GetComponent<GUILite>().AddChild(mask);

			// The goal is the requirement of the last tier, as a float so the division below gives
			// a fraction; with a last tier of 10 and progress 4 the fraction is 0.4 and the mask
			// is 191.6 units wide.
			float dailyGoal = AchievementsManager.Instance.GetReqAmount(AchievementTypes.DAILY, 6, AchievementsManager.Instance.GetNumTiers(AchievementTypes.DAILY, 6) - 1);
			float dailyPerc = AchievementsManager.Instance.GetAchievementProgress(AchievementTypes.DAILY, 6) / dailyGoal;

			mask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 479 * dailyPerc);

			GameObject bar = SceneManager.Instance.CreatePanel("GUI-Panel-ProgressBar", Vector2.zero, "Textures/HUD/boss_hp", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
			mask.GetComponent<GUILite>().AddChild(bar);

			// Each tier's divider is placed at its share of the goal: a tier needing 5 of a goal
			// of 10 sits at x 235.
			for(int i = 0; i < AchievementsManager.Instance.GetNumTiers(AchievementTypes.DAILY, 6); i++) {
				int currAmt = AchievementsManager.Instance.GetReqAmount(AchievementTypes.DAILY, 6, i);
				float perc = currAmt / dailyGoal;

				GameObject divider = SceneManager.Instance.CreatePanel("GUI-Panel-Divider-" + i, new Vector2(470f * perc, 0), "Textures/GUI/Common/tiny_divider", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
				bgBar.GetComponent<GUILite>().AddChild(divider);

				GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-StarIcon", new Vector2(0, 0), "Textures/GUI/Gacha/Shop/star_light", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
				divider.GetComponent<GUILite>().AddChild(star);

				GameObject count = SceneManager.Instance.CreateText("GUI-Text-StarCount", "x" + currAmt, new Vector2(0, 0), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.MIDDLE_RIGHT, false);
				// A left pivot makes the count text grow rightward from the star.
				count.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
				star.GetComponent<GUILite>().AddChild(count);

				// Half of the scaled width of star plus text is used to shift the pair so it is
				// centred under the divider.
				float totalWidth = (star.GetComponent<RectTransform>().sizeDelta.x + count.GetComponent<RectTransform>().sizeDelta.x) * 0.6f;
				star.GetComponent<RectTransform>().anchoredPosition = new Vector2(-totalWidth / 2, -70);
				star.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

				List<int[]> reward = AchievementsManager.Instance.GetReward(AchievementTypes.DAILY, 6, i);
				// Only the first reward of each tier is shown; the ID ends with the tier index,
				// which HandleUp reads as split[3].
				GameObject rewardIcon = SceneManager.Instance.CreateItemPanel("GUI-Button-DailyStarReward-" + i, new Vector2(0, -45), (ResourceType)reward[0][0], 1, GUIAnchorPoint.TOP_MIDDLE, reward[0][1], false, true);
				divider.GetComponent<GUILite>().AddChild(rewardIcon);
				rewardIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

				if(AchievementsManager.Instance.IsAchievementRewardClaimed(AchievementTypes.DAILY, 6, i)) {
					GameObject claimed = SceneManager.Instance.CreatePanel("GUI-Panel-Claimed", new Vector2(0, 0), "Textures/GUI/Gacha/Common/tick", 5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
					rewardIcon.GetComponent<GUILite>().AddChild(claimed);
					claimed.transform.localScale = new Vector3(2f, 2f, 2f);
				}

				// A tier icon is disabled once claimed or while progress is below its requirement;
				// otherwise it counts as claimable.
				if(AchievementsManager.Instance.IsAchievementRewardClaimed(AchievementTypes.DAILY, 6, i) ||
					AchievementsManager.Instance.GetAchievementProgress(AchievementTypes.DAILY, 6) < AchievementsManager.Instance.GetReqAmount(AchievementTypes.DAILY, 6, i)) {
					rewardIcon.GetComponent<GUILiteButton>().Disable(true);
				}
				else {
					hasClaimable = true;
				}
			}

			bgBar.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			rewardsDailyProgressContainer.transform.localScale = Vector3.one;
		}

		if(hasClaimable) {
			rewardsClaimAllButton.GetComponent<GUILiteDynamicButton>().Enable(false);
		}
	}

	/// <summary>
	/// Builds a new rewards container each time the rewards popup opens, sets the shared title, and
	/// lays out the three category tabs, the scroll view, a divider and the claim-all button.
	/// SelectRewardsTab is called last because it fills the scroll view and toggles buttons created
	/// above.
	/// </summary>
	private void CreateRewardsPanel() {
		rewardsContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Rewards", new Vector2(0.0f, SceneSettings.Gacha_Content_Offset), 67, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		popupBG.GetComponent<InventoryBackground>().Title = SceneText.Localized.General_Rewards;
        rewardsDailyButton = SceneManager.Instance.CreateButton("GUI-Button-RewardsDaily", new Vector2(-210, 375), "Textures/GUI/Gacha/Shop/tab_common", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        rewardsContainer.GetComponent<GUILite>().AddChild(rewardsDailyButton);
		GameObject rewardsDailyButtonText = SceneManager.Instance.CreateOutlinedText("GUI-Text-RewardsDailyButton", SceneText.Localized.Rewards_Daily.ToUpper(), Vector2.zero, SceneText.DefaultFont, 1, 25, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		rewardsDailyButton.GetComponent<GUILite>().AddChild(rewardsDailyButtonText);

		rewardsAchievementsButton = SceneManager.Instance.CreateButton("GUI-Button-RewardsAchievements", new Vector2(0, 375), "Textures/GUI/Gacha/Shop/tab_common", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		rewardsContainer.GetComponent<GUILite>().AddChild(rewardsAchievementsButton);
		GameObject rewardsAchievementsButtonText = SceneManager.Instance.CreateOutlinedText("GUI-Text-RewardsAchievementsButton", SceneText.Localized.Rewards_Achievements.ToUpper(), Vector2.zero, SceneText.DefaultFont, 1, 25, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		rewardsAchievementsButton.GetComponent<GUILite>().AddChild(rewardsAchievementsButtonText);

		rewardsSpecialButton = SceneManager.Instance.CreateButton("GUI-Button-RewardsSpecial", new Vector2(210, 375), "Textures/GUI/Gacha/Shop/tab_common", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		rewardsContainer.GetComponent<GUILite>().AddChild(rewardsSpecialButton);
		GameObject rewardsSpecialButtonText = SceneManager.Instance.CreateOutlinedText("GUI-Text-RewardsSpecialButton", SceneText.Localized.Rewards_Special.ToUpper(), Vector2.zero, SceneText.DefaultFont, 1, 25, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		rewardsSpecialButton.GetComponent<GUILite>().AddChild(rewardsSpecialButtonText);

		// Categories with no achievements get a disabled tab.
		for(int i = 0; i < (int)AchievementTypes.TOTAL; i++) {
			AchievementTypes type = (AchievementTypes)i;
			if(AchievementsManager.Instance.GetNumOfAchievements(type) == 0) {
				GetRewardsButton(type).GetComponent<GUILiteButton>().Disable(true);
			}
		}

		rewardsScrollView = SceneManager.Instance.CreateScrollRect("GUI-ScrollRect-Rewards", new Rect(0, -320, 575, 577.5f), 1, GUIScrollAxis.VERTICAL_ONLY, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		rewardsContainer.GetComponent<GUILite>().AddChild(rewardsScrollView);

		GameObject divider = SceneManager.Instance.CreatePanel("GUI-Panel-Divider", new Vector2(0, -285f), "Textures/GUI/Common/divider", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		rewardsContainer.GetComponent<GUILite>().AddChild(divider);

		rewardsClaimAllButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-RewardsClaimAll", new Vector2(-305, -350), SceneText.Localized.Rewards_ClaimAll, 200, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
		rewardsContainer.GetComponent<GUILite>().AddChild(rewardsClaimAllButton);

		// Opens on the daily tab, which also runs the first PopulateAchievements.
		SelectRewardsTab(AchievementTypes.DAILY);
	}

	/// <summary>
	/// Builds the VIP popup's fixed parts: logo and glow, two bouncing arrows, a bottom tab with
	/// tier name, total-premium progress text and claim button. Textures and texts start empty and
	/// are filled by ResetVIPRewards, which runs at the end for the tier currently in
	/// m_currVipTierViewed.
	/// </summary>
	private void CreateVIPPanel() {
		vipContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-VIP", new Vector2(0.0f, SceneSettings.Gacha_Content_Offset), 66, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		//VIP logo
		vipLogo = SceneManager.Instance.CreatePanel("GUI-Panel-VIPLogo", new Vector2(0, 290), string.Empty, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		vipContainer.GetComponent<GUILite>().AddChild(vipLogo);

		vipLogoGlow = SceneManager.Instance.CreatePanel("GUI-Panel-VIPLogoGlow", new Vector2(0, 290), string.Empty, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		vipContainer.GetComponent<GUILite>().AddChild(vipLogoGlow);
		// Fading out over one second in PingPong mode makes the glow pulse continuously over the
		// logo.
		vipLogoGlow.GetComponent<GUILite>().FadeOut(1f);
		vipLogoGlow.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;

		//Left Arrow
		vipLeftArrow = SceneManager.Instance.CreateButton("GUI-Button-VIPLeftArrow", new Vector2(-225, 250), "Textures/GUI/MenuHUD/arrow_gold", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		vipContainer.GetComponent<GUILite>().AddChild(vipLeftArrow);
		// Each arrow moves 10 units outward over 0.3 seconds and loops, giving a bounce.
		vipLeftArrow.GetComponent<GUILite>().AddAnimation(new Vector2(-235, 250), 0.3f);
		vipLeftArrow.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;
		// A negative x scale mirrors the shared arrow texture to point left.
		vipLeftArrow.transform.localScale = new Vector3(-1, 1, 1);

		//Right Arrow
		vipRightArrow = SceneManager.Instance.CreateButton("GUI-Button-VIPRightArrow", new Vector2(225, 250), "Textures/GUI/MenuHUD/arrow_gold", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		vipContainer.GetComponent<GUILite>().AddChild(vipRightArrow);
		vipRightArrow.GetComponent<GUILite>().AddAnimation(new Vector2(235, 250), 0.3f);
		vipRightArrow.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;

		//Tab
		GameObject tab = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-VIPTab", new Rect(0f, -325, 580f, 110f), "Sprites/tab_grey", 2,
			GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		vipContainer.GetComponent<GUILite>().AddChild(tab);

		//Top Text
		vipTierNameText = SceneManager.Instance.CreateOutlinedText("GUI-Text-VIPTierName", string.Empty, new Vector2(20, 10), SceneText.DefaultFont, 1, 34, 
			GUIAnchorPoint.TOP_LEFT, false);
		tab.GetComponent<GUILite>().AddChild(vipTierNameText);

		GameObject purehetherPanel = SceneManager.Instance.CreatePanel("GUI-Panel-PremiumIcon", new Vector2(15, 7.5f), "Textures/GUI/MenuHUD/pureaether", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_LEFT, false);
		tab.GetComponent<GUILite>().AddChild(purehetherPanel);
		purehetherPanel.transform.localScale = new Vector3(0.5f, 0.5f, 1);

		vipAetherRequirementsText = SceneManager.Instance.CreateText("GUI-Text-AetherRequired", string.Empty, new Vector2(-5, 0), SceneText.DefaultFont, 1, 24, GUIAnchorPoint.MIDDLE_RIGHT, false);
		purehetherPanel.GetComponent<GUILite>().AddChild(vipAetherRequirementsText);
		vipAetherRequirementsText.transform.localScale = Vector3.one;
		// A left pivot with the text anchored to the icon's middle right lets the text grow
		// rightward from the icon.
		vipAetherRequirementsText.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);

		//Button
		vipClaimButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-VIPClaim", new Vector2(10, 0), SceneText.Localized.VIP_Claimed, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
		tab.GetComponent<GUILite>().AddChild(vipClaimButton);

		// Fills the tier-specific content; the VIP handler in HandleUp calls it again after
		// setting the tier to 0.
		ResetVIPRewards();
	}

    /// <summary>
    /// Builds the energy box under a blackout at depth 80. With isInsufficientEnergy true the
    /// insufficient-energy message takes the countdown slot and m_isPurchasingEnergy is cleared so
    /// UpdateEnergyUI does not overwrite it; otherwise the slot starts empty until the countdown
    /// fills it.
    /// </summary>
    public void CreateBuyEnergyPanel(bool isInsufficientEnergy) {
		// Back is enabled while the box is open because HandleUp turns a Back press into a cancel
		// during an energy purchase.
		guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
		
		guiBuyEnergyBlackout = SceneManager.Instance.CreatePanel("GUI-Panel-ConfirmBox-BlackBg", Vector2.zero, "Textures/GUI/common/common_ui_1x1_semi_transparent", 80,
			GUIStretchType.FILL, GUIAnchorPoint.BOTTOM_LEFT, false);

		guiBuyEnergyConfirmationBox = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-PopUpBG", new Rect(0f, 0f, 565f, 605f), SceneText.Localized.BuyEnergy_Title,
			6, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		guiBuyEnergyBlackout.GetComponent<GUILite>().AddChild(guiBuyEnergyConfirmationBox);

		//Box Text
		string boxtext = isInsufficientEnergy ? SceneText.Localized.BuyEnergy_InsuffientEnergy : string.Empty;
		if(isInsufficientEnergy) {
			m_isPurchasingEnergy = false;
		}

		//Energy Gain
		GameObject energyIcon = SceneManager.Instance.CreateItemPanel("GUI-Panel-Icon", new Vector2(0, 185.0f), "Textures/GUI/MenuHUD/energy", 1, 
			GUIAnchorPoint.TOP_MIDDLE, "+" + 100, string.Empty);
		guiBuyEnergyConfirmationBox.GetComponent<GUILite>().AddChild(energyIcon);
		energyIcon.transform.localScale = Vector3.one;

		//Timer
		guiBuyEnergyCountdown = SceneManager.Instance.CreateText("GUI-Text-Countdown", boxtext, new Vector2(0, -25), SceneText.DefaultFont, 1, 26,
			GUIAnchorPoint.BOTTOM_MIDDLE, false);
		energyIcon.GetComponent<GUILite>().AddChild(guiBuyEnergyCountdown);
		guiBuyEnergyCountdown.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);

		//Chances tomorrow
		GameObject chancesText = SceneManager.Instance.CreateText("GUI-Text-NumChances", string.Format(SceneText.Localized.BuyEnergy_NumChancesRemaining, m_saveGame.NumChancesToPurchaseEnergy), 
			new Vector2(0, -45), SceneText.DefaultFont, 1, 26, GUIAnchorPoint.MIDDLE_MIDDLE, true);
		guiBuyEnergyCountdown.GetComponent<GUILite>().AddChild(chancesText);

		//Buy-Energy Text
		var buyEnergyDesc = string.Format(SceneText.Localized.BuyEnergy_PurchaseDesc, 100, 20);
		GameObject buyEnergyText = SceneManager.Instance.CreateIconedText("GUI-Text-Notif", buyEnergyDesc, new Vector2(0, -90), SceneText.DefaultFont, 1, 26, GUIAnchorPoint.MIDDLE_MIDDLE, false, true, false);
		guiBuyEnergyCountdown.GetComponent<GUILite>().AddChild(buyEnergyText);

		//Buttons
		guiEnergyCancelButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-BuyEnergyCancel", new Vector2(-10, 55), SceneText.Localized.General_Cancel, 190, 40, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
		guiEnergyCancelButton.GetComponent<RectTransform>().pivot = new Vector2(1, 0);
		GameObject buyEnergyButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-BuyEnergyConfirm", new Vector2(10, 55), SceneText.Localized.General_Confirm, 190, 40, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
		buyEnergyButton.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
		guiBuyEnergyConfirmationBox.GetComponent<GUILite>().AddChild(buyEnergyButton);
		guiBuyEnergyConfirmationBox.GetComponent<GUILite>().AddChild(guiEnergyCancelButton);
		guiEnergyCancelButton.transform.localScale = Vector3.one;
		buyEnergyButton.transform.localScale = Vector3.one;

		//ADS
		if(m_saveGame.AdsFreeEnergyRegenCount < 1) {
			// Shown when an ad is ready or the king bundle is redeemed; with the king bundle the
			// handler grants the reward at once without playing an ad.
			if(AdsManager.Instance.IsReady || m_saveGame.IsKingBundleRedeemed) {
                GameObject adsButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-AdsEnergyRegen", new Vector2(0, -115), string.Empty, 200, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
				guiBuyEnergyConfirmationBox.GetComponent<GUILite>().AddChild(adsButton);

                if(m_saveGame.IsKingBundleRedeemed) {
                    GameObject ad_text = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", "Claim Ad-free Reward".ToUpper(), new Rect(0, 0, 155.0f, 55.0f), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
                    adsButton.GetComponent<GUILite>().AddChild(ad_text);
                }
                else {
                    GameObject ad_playPanel = SceneManager.Instance.CreatePanel("GUI-Panel-AdsIcon", new Vector2(25, 0), "Textures/GUI/Common/icon_playvid", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
                    adsButton.GetComponent<GUILite>().AddChild(ad_playPanel);
                    ad_playPanel.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

                    GameObject ad_text = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", SceneText.Localized.General_WatchAVid.ToUpper(), new Rect(30, 0, 90.0f, 55.0f), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_RIGHT, false);
                    adsButton.GetComponent<GUILite>().AddChild(ad_text);
                }

				// The 24 in the label matches the 24 energy granted by RedeemEnergyFromAd.
				var adsText = string.Format(SceneText.Localized.BuyEnergy_FreeAdsAPText, 24).ToUpper();
				GameObject watchAdForEnergy = SceneManager.Instance.CreateIconedText("GUI-Text-AdsReward", adsText, new Vector2(0, -75), SceneText.DefaultFont, 1, 26, GUIAnchorPoint.BOTTOM_MIDDLE, true, false, false);
				adsButton.GetComponent<GUILite>().AddChild(watchAdForEnergy);
                adsButton.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Counts distinct senders, not messages: senders A, A and B give 2. This matches the
	/// one-row-per-sender layout of RefreshGiftsList.
	/// </summary>
	private int GetNumOfMessage() {
		List<UserDataManager.Message> messageList = m_messageList;
		List<string> senders = new List<string>();
		foreach(UserDataManager.Message msg in messageList) {
			if(!senders.Contains(msg.Sender))
				senders.Add(msg.Sender);
		}

		return senders.Count;
	}

	/// <summary>
	/// Builds a new mail container each time mail opens, with Gifts and Announcements tabs, their
	/// scroll views, and refresh and accept-all buttons placed under the gifts list. Registered
	/// users start on Gifts, filled by RefreshGiftsList; guests get a disabled Gifts tab and see
	/// announcements.
	/// </summary>
	private void CreateMessagesPanel() {
		popupBG.GetComponent<InventoryBackground>().Title = SceneText.Localized.MenuHUD_Mail;

		messagesContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Messages", new Vector2(0.0f, SceneSettings.Gacha_Content_Offset), 66, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		//Gifts
		messagesGiftsButton = SceneManager.Instance.CreateButton("GUI-Button-Gifts", new Vector2(-130, -420), "Textures/GUI/Gacha/Shop/tab_common", 6, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		messagesContainer.GetComponent<GUILite>().AddChild(messagesGiftsButton);
		GameObject giftsText = SceneManager.Instance.CreateOutlinedText("GUI-ButtonText-Gifts", SceneText.Localized.Message_Gifts.ToUpper(), new Rect(0, 0, 160, 40), SceneText.DefaultFont, 7, 32, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		giftsText.GetComponent<Text>().resizeTextForBestFit = true;
		messagesGiftsButton.GetComponent<GUILite>().AddChild(giftsText);
		messagesGiftsButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);

		//Announcements
		messagesAnnoucementsButton = SceneManager.Instance.CreateButton("GUI-Button-Announcements", new Vector2(130, -420), "Textures/GUI/Gacha/Shop/tab_common", 6, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		messagesContainer.GetComponent<GUILite>().AddChild(messagesAnnoucementsButton);
		GameObject announcementText = SceneManager.Instance.CreateOutlinedText("GUI-ButtonText-Announcements", SceneText.Localized.General_Announcements.ToUpper(), new Rect(0, 0, 160, 40), SceneText.DefaultFont, 7, 32, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		announcementText.GetComponent<Text>().resizeTextForBestFit = true;
		messagesAnnoucementsButton.GetComponent<GUILite>().AddChild(announcementText);

		//Gifts Scroll View
		messagesGiftsScrollView = SceneManager.Instance.CreateScrollRect("GUI-ScrollRect-Gifts", new Rect(0, -330, 575, 630), 1, GUIScrollAxis.VERTICAL_ONLY, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		messagesContainer.GetComponent<GUILite>().AddChild(messagesGiftsScrollView);

		//Gifts Refresh Button
		GameObject refreshGiftsButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-RefreshGifts", new Vector2(-150, 645), SceneText.Localized.Message_Refresh, 250, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		messagesGiftsScrollView.GetComponent<GUILite>().AddChild(refreshGiftsButton);

		//Accept All Button
		messagesAcceptAll = SceneManager.Instance.CreateDynamicButton("GUI-Button-MessagesAcceptAll", new Vector2(150, 645), SceneText.Localized.Message_AcceptAll, 250, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		messagesGiftsScrollView.GetComponent<GUILite>().AddChild(messagesAcceptAll);

		//Announcement
		messagesAnnouncementScrollView = SceneManager.Instance.CreateScrollRect("GUI-ScrollRect-Announcements", new Rect(0, -325, 575, 700), 1, GUIScrollAxis.VERTICAL_ONLY, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		messagesContainer.GetComponent<GUILite>().AddChild(messagesAnnouncementScrollView);

		// Create announcements
        List<AWSAppDataManager.Announcements> aList = AWSAppDataManager.Instance.GetAnnouncements();
        // Without a save loaded from the server the list is replaced by the single download-prompt
        // announcement.
        if(!m_saveGame.IsLoadFromServer) {
            aList = new List<AWSAppDataManager.Announcements>() { SceneSettings.DownloadPrompt_Announcement };
        }

        for(int i = 0; i < aList.Count; i++) {
			AWSAppDataManager.Announcements a = aList[i];
			// Rows are 140 units apart and 130 tall; the ID ends with the announcement's ID, which
			// HandleUp reads back as the last '-' segment.
			GameObject announcementButton = SceneManager.Instance.CreateCustomDynamicButton("GUI-Button-Announcement-" + a.ID, new Rect(0, i * 140, 580, 130), "Sprites/tab_grey", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);

			GameObject title = SceneManager.Instance.CreateOutlinedText("GUI-Text-AnnouncementTitle-" + a.ID, a.Title, new Rect(20, 10, 540, 55), SceneText.DefaultFont, 1, 38, TextAnchor.UpperLeft, GUIAnchorPoint.TOP_LEFT, false);
			announcementButton.GetComponent<GUILite>().AddChild(title);
			title.GetComponent<Text>().resizeTextForBestFit = true;

			GameObject content = SceneManager.Instance.CreateText("GUI-Text-AnnouncementContent-" + a.ID, a.Content, new Rect(20, 70, 540, 35), SceneText.DefaultFont, 1, 26, TextAnchor.UpperLeft, GUIAnchorPoint.TOP_LEFT, false);
			announcementButton.GetComponent<GUILite>().AddChild(content);

			messagesAnnouncementScrollView.GetComponent<GUILiteScrollRect>().AddChild(announcementButton);

			announcementButton.transform.localScale = Vector3.one;
		}

		if(!UserDataManager.Instance.IsGuest()) {
			messagesAnnouncementScrollView.SetActive(false);
			messagesAnnoucementsButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);

			RefreshGiftsList();
		}
		else {
			messagesGiftsButton.GetComponent<GUILiteButton>().Disable(true);
			messagesGiftsScrollView.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the gifts list from m_messageList, one row per distinct sender that resolves to a
	/// friend, skipping the player's own social ID. Rows start at y 50 and are 105 apart, so the
	/// third row sits at 260.
	/// </summary>
	private void RefreshGiftsList() {
		//Clear old content
		messagesGiftsScrollView.GetComponent<GUILiteScrollRect>().ClearScrollView(true);

		//Create new content
		List<UserDataManager.Message> messageList = m_messageList;
		List<string> senders = new List<string>();
		foreach(UserDataManager.Message msg in messageList) {
			if(!senders.Contains(msg.Sender))
				senders.Add(msg.Sender);
		}

		float scrollHeight = 50f;
		for(int i = 0; i < senders.Count; i++) {
			FriendsList.FriendUser friend = FriendsList.Instance.FindFriendBySocialUsername(senders[i]);
			if(friend == null) {
				continue;
			}

			if(friend.mSocialID.ToString().Equals(UserDataManager.Instance.GetUserSocialID())) {
				continue;
			}

			GameObject entry = SceneManager.Instance.CreatePanelContainer("GUI-Container-Leaderboard-" + i, new Vector2(0, scrollHeight), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false);
			messagesGiftsScrollView.GetComponent<GUILiteScrollRect>().AddChild(entry);

			GameObject currEntryBg = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + i, new Rect(-45, 0, 440, 67), "Sprites/tab_grey", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			entry.GetComponent<GUILite>().AddChild(currEntryBg);

			GameObject currentNameText = SceneManager.Instance.CreateOutlinedText("GUI-Text-LeaderboardName-" + i, friend.mName, new Vector2(90, 7), SceneText.DefaultFont, 1, 25, GUIAnchorPoint.TOP_LEFT, false);
			currEntryBg.GetComponent<GUILite>().AddChild(currentNameText);

			GameObject currentScoreText = SceneManager.Instance.CreateText("GUI-Text-LeaderboardScore-" + i, friend.mBossRushScore.ToString(), new Vector2(95, 36.5f), SceneText.DefaultFont, 1, 18, GUIAnchorPoint.TOP_LEFT, false);
			currEntryBg.GetComponent<GUILite>().AddChild(currentScoreText);

			// HandleUp strips the prefix from this ID and matches the remainder against
			// message.Sender ignoring case, so the gifts accepted are those whose sender string
			// equals this social ID.
			GameObject acceptButton = SceneManager.Instance.CreateButton("GUI-Button-AcceptGift-" + friend.mSocialID, new Vector2(-110, 0), "Textures/GUI/BossRush/button_receive", "Textures/GUI/BossRush/button_receive_disabled", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
			currEntryBg.GetComponent<GUILite>().AddChild(acceptButton);

			GameObject acceptLabel = SceneManager.Instance.CreateOutlinedText("GUI-Text-GiftAccept-" + friend.mSocialID, SceneText.Localized.Message_Accept.ToUpper(), new Vector2(0, -5), SceneText.DefaultFont, 1, 18, GUIAnchorPoint.BOTTOM_MIDDLE, false);
			acceptButton.GetComponent<GUILite>().AddChild(acceptLabel);
			acceptLabel.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.5f, 1.5f));

			//Profile
			DarkletInstance friendDarklet = new DarkletInstance(friend.mDarkletLeader);
			friendDarklet.Init();
			friendDarklet.Level = friend.mDarkletLeaderLevel;
			GameObject profile = friendDarklet.GetProfile(true, false);
			profile.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.MIDDLE_LEFT);
			profile.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			currEntryBg.GetComponent<GUILite>().AddChild(profile);
			profile.GetComponent<RectTransform>().anchoredPosition = new Vector2(35, 0);
			profile.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

			entry.transform.localScale = Vector3.one;

			scrollHeight += 105;
		}

		// The test uses the number of senders, so accept-all is disabled only when there are no
		// messages at all.
		if(senders.Count == 0) {
			messagesAcceptAll.GetComponent<GUILiteDynamicButton>().Disable(false);
		}

		messagesGiftsScrollView.GetComponent<GUILiteScrollRect>().AdjustScrollViewHeight(50);
	}

	/// <summary>
	/// Creates the blocking background and the shared content area, then both shop containers,
	/// sizes the background to fit them, and hides everything until a shop button opens one.
	/// </summary>
	void SetUpCashShop() {
		//Background that stops user from accessing buttons behind pop-up
		guiShopBG = SceneManager.Instance.CreateButton("GUI-Button-Back", Vector2.zero, "Textures/GUI/common/common_ui_1x1_semi_transparent", 41, GUIStretchType.FILL,
			GUIAnchorPoint.BOTTOM_LEFT, false);

		//Background that covers the bg for shop
		shopBGContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-ShopBG", Vector2.zero, 66, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		// Screen height in GUI units: a 1920-pixel screen with XScale 1.5 gives 1280, from which
		// the HUD clearance is subtracted.
		float resolutionHeight = Screen.height / SceneManager.Instance.XScale;
		float contentHeight = resolutionHeight - (SceneSettings.Gacha_Total_HUD_Clearence);
		GameObject bgContentArea = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Shop-Background-ContentArea", new Rect(0f, SceneSettings.Gacha_BG_Offset, CONTENT_AREA_WIDTH, contentHeight), "Sprites/gacha_content_bg", 2,
			GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		shopBGContainer.GetComponent<GUILite>().AddChild(bgContentArea);

		GameObject bgContentHeader = SceneManager.Instance.CreatePanel("GUI-Shop-Background-Header", new Vector2(0, -18.5f), "Textures/GUI/Gacha/Common/header", 3,
			GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false);
		bgContentArea.GetComponent<GUILite>().AddChild(bgContentHeader);

		guiPanelHeaderText = SceneManager.Instance.CreateOutlinedText("GUI-Shop-Background-HeaderText", string.Empty, new Vector2(0, 15), SceneText.DefaultFont, 
			4, 50, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		bgContentHeader.GetComponent<GUILite>().AddChild(guiPanelHeaderText);

		//Set up the 2 tabs
		SetUpPremiumTab();
		SetUpNonPremiumTab();

		//Scale content area bg to fit container
		float containerScale = guiContainerPremium.transform.localScale.x / SceneManager.Instance.XScale;
		bgContentArea.transform.localScale = new Vector3(containerScale, containerScale, containerScale);
		bgContentArea.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight / containerScale);

		guiShopBG.SetActive(false);
		shopBGContainer.SetActive(false);
        guiContainerNonPremium.SetActive(false);
        guiContainerPremium.SetActive(false);
    }

	/// <summary>
	/// Public so UpdateCurrency and RedeemPremiumFromAd can rebuild it; the old container is
	/// destroyed first so the rows, prices, first-purchase and best-value marks reflect the current
	/// save and catalog.
	/// </summary>
	public void SetUpPremiumTab() {
		if(guiContainerPremium != null) {
			Object.Destroy(guiContainerPremium);
		}

		//Content
		guiContainerPremium = SceneManager.Instance.CreatePanelContainer("GUI-Container-ShopPremium", new Vector2(0.0f, SceneSettings.Gacha_Content_Offset), 67, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

        //-Create Tabs
        int bestValueIndex = -1;
        float minPrice = float.MaxValue;
        bool iapIsInit = false;
        bool canShowFirstPurchase = true;
        // Best value is the lowest price per premium unit among paid bundles; with <= a tie goes
        // to the later bundle. A bundle priced 4.99 for 500 units has a unit price of 0.00998.
        if(IAPStore.Instance.GetItemsList() != null && IAPStore.Instance.GetItemsList().Count > 0) {
            iapIsInit = true;

            for(int i = 0; i < (int)ItemSettings.PremiumBundles.Total; i++) {
                if(i == (int)ItemSettings.PremiumBundles.FREE)
                    continue;

                if(m_saveGame.IsFirstPremiumPurchase(i)) {
                    // Any paid bundle with its first-purchase offer still open turns off the
                    // best-value badge, leaving the first-purchase badges on their own.
                    canShowFirstPurchase = false;
                }

                // Paid bundle i reads catalog entry i - 1.
                float priceUnit = ((float.Parse(IAPStore.Instance.GetItemsList()[i - 1].price_numerical))) / ItemSettings.PremiumPurchaseNumbers[i][0];
                if((priceUnit) <= minPrice) {
                    minPrice = priceUnit;
                    bestValueIndex = i;
                }
            }
        }

		float yPos = 320f;
		// True once the ad bundle has been redeemed at least once.
		bool isAdsRedeemed = m_saveGame.AdsFreePremiumRedeemCount > 0;
        
		for(int i = 0; i < (int)ItemSettings.PremiumBundles.Total; i++) {
			//Determine whether ads is at front or back
			if((i == (int)ItemSettings.PremiumBundles.FREE && isAdsRedeemed && (AdsManager.Instance.IsReady || m_saveGame.IsKingBundleRedeemed)) ||
				(i == 3 && (!isAdsRedeemed || (!AdsManager.Instance.IsReady && !m_saveGame.IsKingBundleRedeemed)))) {
				i++;
			}

			string tabSprite = "Sprites/tab_grey";
			string iconSprite = "Textures/GUI/Gacha/Inventory/common";
			GameObject tab = null;

            // Gold tabs use a fixed sprite through CreatePanel, while the others use a stretched
            // grey panel sized 288 by 103.
            if((i == bestValueIndex && canShowFirstPurchase) || (i != (int)ItemSettings.PremiumBundles.FREE && m_saveGame.IsFirstPremiumPurchase(i))) {
                tabSprite = "Textures/GUI/IAP/tab_purchase_gold";
                iconSprite = "Textures/GUI/Gacha/Inventory/gold";
				tab = SceneManager.Instance.CreatePanel("GUI-Panel-Tab-" + i, new Vector2(-37.5f, yPos), tabSprite, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			}
			else {
				tab = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + i, new Rect(-37.5f, yPos, 288, 103), tabSprite, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			}

			guiContainerPremium.GetComponent<GUILite>().AddChild(tab);

            if((i == bestValueIndex && canShowFirstPurchase) || (i != (int)ItemSettings.PremiumBundles.FREE && m_saveGame.IsFirstPremiumPurchase(i))) {
                GameObject bestValue = SceneManager.Instance.CreatePanel("GUI-Panel-BestValue", new Vector2(0, 80), "Textures/GUI/Gacha/Shop/tab_premium", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_RIGHT, false);
				tab.GetComponent<GUILite>().AddChild(bestValue);
                // The badge reads best value when this row won that test, and the first-purchase
                // offer text otherwise.
                string bestValueString = (i == bestValueIndex && canShowFirstPurchase) ? SceneText.Localized.CashShop_BestValue.ToUpper() : SceneText.Localized.CashShop_FirstPurchaseOffer;
                GameObject bestValueText = SceneManager.Instance.CreateOutlinedText("GUI-Text-BestValue", bestValueString.ToUpper(),new Rect(0, 0, 165, 40), SceneText.DefaultFont, 1, 32, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
				bestValue.GetComponent<GUILite>().AddChild(bestValueText);
				bestValueText.GetComponent<Text>().resizeTextForBestFit = true;
				bestValue.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			}

			// One name per bundle index, so the bundle count must not exceed these six entries.
			string[] nameTexts = {
				SceneText.Localized.CashShop_PremiumBundleFree,
				SceneText.Localized.CashShop_PremiumBundleOne,
				SceneText.Localized.CashShop_PremiumBundleTwo,
				SceneText.Localized.CashShop_PremiumBundleThree,
                SceneText.Localized.CashShop_PremiumBundleFour,
                SceneText.Localized.CashShop_PremiumBundleFive,
            };
			GameObject Name = SceneManager.Instance.CreateOutlinedText("GUI-Text-Name-" + i, nameTexts[i].ToUpper(), new Vector2(25, 22.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.TOP_LEFT, false);
			tab.GetComponent<GUILite>().AddChild(Name);

            // A first purchase appends a suffix and a promo line showing double the amount: a
            // 500-unit bundle shows 1000.
            string desc = ItemSettings.PremiumPurchaseNumbers[i][0] + SceneText.Localized.General_UnitCounter + SceneText.Localized.General_Premium;
			if(i != (int)ItemSettings.PremiumBundles.FREE && m_saveGame.IsFirstPremiumPurchase(i)) {
				desc += SceneText.Localized.CashShop_DoublePremiumSuffix;

				GameObject promoDesc = SceneManager.Instance.CreateOutlinedText("GUI-Text-PromoDesc-" + i, string.Format(SceneText.Localized.CashShop_DoublePremiumDesc, (ItemSettings.PremiumPurchaseNumbers[i][0] * 2f).ToString()), new Vector2(30, 67.5f),
					SceneText.DefaultFont, 1, 20, GUIAnchorPoint.TOP_LEFT, false);
				tab.GetComponent<GUILite>().AddChild(promoDesc);
			}

			GameObject Description = SceneManager.Instance.CreateOutlinedText("GUI-Text-Desc-" + i, desc, new Vector2(30, 47.5f), SceneText.DefaultFont, 1, 18, GUIAnchorPoint.TOP_LEFT, false);
			tab.GetComponent<GUILite>().AddChild(Description);

			GameObject icon = SceneManager.Instance.CreatePanel("GUI-Panel-IconBorder-" + i, new Vector2(-50, 0), iconSprite, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
			tab.GetComponent<GUILite>().AddChild(icon);
			icon.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);

			// Icon textures are numbered from 1, so bundle i uses texture i + 1.
			GameObject iconPentagram = SceneManager.Instance.CreatePanel("GUI-Panel-Icon-" + i, new Vector2(0, 0), "Textures/GUI/IAP/shop-aether" + (i + 1), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			icon.GetComponent<GUILite>().AddChild(iconPentagram);

			if(i == (int)ItemSettings.PremiumBundles.FREE) {
				GameObject freeText = SceneManager.Instance.CreateOutlinedText("GUI-Text-Free", SceneText.Localized.Shop_Free.ToUpper(), new Vector2(0, 5), SceneText.DefaultFont, 2, 32, GUIAnchorPoint.BOTTOM_MIDDLE, false);
				icon.GetComponent<GUILite>().AddChild(freeText);

				// Its ID is matched in HandleUp; with the king bundle redeemed the label offers
				// the reward without a video, otherwise it shows a play icon and watch-video text.
				GameObject redeem = SceneManager.Instance.CreateDynamicButton("GUI-Button-RedeemPremium", new Vector2(-200, 0), string.Empty, 186, 103, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
				tab.GetComponent<GUILite>().AddChild(redeem);
              
                if(m_saveGame.IsKingBundleRedeemed) {
                    GameObject ad_text = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", "Claim Ad-free Reward".ToUpper(), new Rect(0, 0, 155.0f, 55.0f), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
                    redeem.GetComponent<GUILite>().AddChild(ad_text);
                }
                else {
                    GameObject ad_playPanel = SceneManager.Instance.CreatePanel("GUI-Panel-AdsIcon", new Vector2(25, 0), "Textures/GUI/Common/icon_playvid", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
                    redeem.GetComponent<GUILite>().AddChild(ad_playPanel);
                    ad_playPanel.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

                    GameObject ad_text = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", SceneText.Localized.General_WatchAVid.ToUpper(), new Rect(30, 0, 90.0f, 55.0f), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_RIGHT, false);
                    redeem.GetComponent<GUILite>().AddChild(ad_text);
                }
			}
			else {
				if(iapIsInit) {
					string code = string.Empty;
					// Only USD and SGD get a symbol; other currency codes leave the price without
					// a prefix.
					switch(IAPStore.Instance.GetItemsList()[i - 1].currencycode) {
						case "USD": code = "US$"; break;
						case "SGD": code = "S$"; break;
					}

                    // The ID ends with the bundle index, which HandleUp parses to pick the catalog
                    // entry and amount.
                    GameObject priceText = SceneManager.Instance.CreateCostButton("GUI-Button-BuyPremium-" + i, new Vector2(-200, 0), SceneText.Localized.CashShop_Purchase,string.Empty, (code + IAPStore.Instance.GetItemsList()[i - 1].price_numerical), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
					tab.GetComponent<GUILite>().AddChild(priceText);
				}
				else {
					// Before the catalog loads, a disabled placeholder stands in place of the
					// price.
					GameObject priceText = SceneManager.Instance.CreateDynamicButton("GUI-Button-Disabled", new Vector2(-200, 0), SceneText.Localized.CashShop_Disabled, 188, 104, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
					tab.GetComponent<GUILite>().AddChild(priceText);
					priceText.GetComponent<GUILiteButton>().Disable(false);
				}
			}

			yPos -= 150;
		}

		//Scale down to fit items
		float resolutionHeight = Screen.height / SceneManager.Instance.XScale;
		float contentHeight = resolutionHeight - (SceneSettings.Gacha_Total_BG_Clearence);

		// Dividing by 820 / contentHeight scales by contentHeight / 820, fitting an 820-unit
		// layout into the space; a content height of 656 scales by 0.8 and one of 1025 by 1.25.
		guiContainerPremium.transform.localScale /= (820 / contentHeight);

		//Adjusting position
		float scale = guiContainerPremium.transform.localScale.x / SceneManager.Instance.XScale;
		// The HUD clearances are widened by the scaled 228 and 1424 extents of the content, and
		// half their difference centres the container between the HUD bars; a top of 200 and a
		// bottom of 100 give -50, which is multiplied by XScale.
		float hudBottom = SceneSettings.Gacha_Bottom_HUD_Clearence + (228 / 8.0f * scale);
		float hudTop = SceneSettings.Gacha_Top_HUD_Clearence + (1424 / 8.0f * scale);
		float adjustment = (hudTop - hudBottom) / -2;
		guiContainerPremium.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, adjustment * SceneManager.Instance.XScale);
	}

	/// <summary>
	/// Rebuilds all non-premium tabs from scratch and leaves every tab's item container hidden, so
	/// a caller has to run SetUpTab afterwards to show one.
	/// </summary>
	private void SetUpNonPremiumTab() {
		if(guiContainerNonPremium != null) {
			Object.Destroy(guiContainerNonPremium);
		}

		//Content
		guiContainerNonPremium = SceneManager.Instance.CreatePanelContainer("GUI-Container-ShopNonPremium", new Vector2(0.0f, SceneSettings.Gacha_Content_Offset), 67, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		nonPremiumTabGobs = new GameObject[(int)CashShopTabs.TOTALTABS, 2];

		for(int currTabID = 0; currTabID < (int)CashShopTabs.TOTALTABS; currTabID++) {
			CashShopTabs currTab = (CashShopTabs)currTabID;

			//Outside the shop scene only the Elemateria tab is added for iOS compliance
			if(SceneManager.Instance.SceneName != "SceneShop" && currTab != CashShopTabs.ELEMATERIA) {
				continue;
			}

			//-Create Tabs
			int bestValueIndex = 0;
			float minPrice = float.MaxValue;
			for(int i = 0; i < (int)ItemSettings.NonPremiumBundles.Total; i++) {
				int purchaseAmount = currTab == CashShopTabs.ELEMATERIA ? ItemSettings.GoldPurchaseNumbers[i][1] : ItemSettings.OrbPurchaseNumbers[i][1];
				if(purchaseAmount <= 0)
					continue;

				float priceUnit = currTab == CashShopTabs.ELEMATERIA ? (float)purchaseAmount / (float)ItemSettings.GoldPurchaseNumbers[i][0] : (float)purchaseAmount / (float)ItemSettings.OrbPurchaseNumbers[i][0];
				if(priceUnit <= minPrice) {
					minPrice = priceUnit;
					bestValueIndex = i;
				}
			}

			nonPremiumTabGobs[currTabID, 1] = SceneManager.Instance.CreatePanelContainer("GUI-Container-ShopItems-" + currTab.ToString(), new Vector2(0.0f, 0.0f), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
			guiContainerNonPremium.GetComponent<GUILite>().AddChild(nonPremiumTabGobs[currTabID, 1]);

			float yPos = 320f;
			for(int i = 0; i < (int)ItemSettings.NonPremiumBundles.Total; i++) {
				//If Element Free bundle is not avaliable because has been redeemed 5 times or ads is not ready, then check next tab as val of Element free is 0
				if(i == (int)ItemSettings.NonPremiumBundles.FREE && (((int)currTab) != (int)CashShopTabs.ELEMATERIA || (m_saveGame.AdsFreeElemateriaRedeemCount >= 5 || (!AdsManager.Instance.IsReady && !m_saveGame.IsKingBundleRedeemed)))) {
					continue;
				}

				string elementTitle = string.Empty;
				switch(currTab) {
					case CashShopTabs.AIR: elementTitle = SceneText.Localized.Element_Air + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
					case CashShopTabs.EARTH: elementTitle = SceneText.Localized.Element_Earth + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
					case CashShopTabs.FIRE: elementTitle = SceneText.Localized.Element_Fire + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
					case CashShopTabs.WATER: elementTitle = SceneText.Localized.Element_Water + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
					case CashShopTabs.ELEMATERIA: elementTitle = SceneText.Localized.General_Elemateria; break;
				}
				
				//Background - GUI-Panel-Tab-(0-6)
				string tabSprite = "Sprites/tab_grey";
				string iconSprite = "Textures/GUI/Gacha/Inventory/common";
				if(i == bestValueIndex) {
					tabSprite = "Textures/GUI/IAP/tab_purchase_gold";
					iconSprite = "Textures/GUI/Gacha/Inventory/gold";
				}

				GameObject tab = null;
				if(i == bestValueIndex) {
					tabSprite = "Textures/GUI/IAP/tab_purchase_gold";
					iconSprite = "Textures/GUI/Gacha/Inventory/gold";
					tab = SceneManager.Instance.CreatePanel("GUI-Panel-Tab-" + currTab +"-" + i, new Vector2(-37.5f, yPos), tabSprite, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
				}
				else {
					tab = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Tab-" + currTab + "-" + i, new Rect(-37.5f, yPos, 288, 103), tabSprite, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
				}
				
				nonPremiumTabGobs[currTabID, 1].GetComponent<GUILite>().AddChild(tab);

				if(i == bestValueIndex) {
					GameObject bestValue = SceneManager.Instance.CreatePanel("GUI-Panel-BestValue", new Vector2(0, 80), "Textures/GUI/Gacha/Shop/tab_premium", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_RIGHT, false);
					tab.GetComponent<GUILite>().AddChild(bestValue);
					GameObject bestValueText = SceneManager.Instance.CreateOutlinedText("GUI-Text-BestValue", SceneText.Localized.CashShop_BestValue.ToUpper(), new Vector2(0, 0), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.MIDDLE_MIDDLE, false);
					bestValue.GetComponent<GUILite>().AddChild(bestValueText);
					bestValue.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
				}

				//Background Icon - GUI-Panel-Icon-BG-(0-6)
				GameObject icon = SceneManager.Instance.CreatePanel("GUI-Panel-IconBorder-" + currTab + "-" + i, new Vector2(-50, 0), iconSprite, 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
				tab.GetComponent<GUILite>().AddChild(icon);
				icon.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);

				//Background Icon image - GUI-Panel-Icon-(0-6)
				GameObject iconPentagram = SceneManager.Instance.CreatePanel("GUI-Panel-Icon-" + currTab + "-" + i, new Vector2(0, 0), "Textures/GUI/IAP/shop-" + currTab.ToString().ToLower() + (i + 1), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
				icon.GetComponent<GUILite>().AddChild(iconPentagram);

				//Name - GUI-Text-Name-(0-6)
				string[] nameTexts = { 
					SceneText.Localized.CashShop_NonPremiumBundleFree, 
					SceneText.Localized.CashShop_NonPremiumBundleOne, 
					SceneText.Localized.CashShop_NonPremiumBundleTwo, 
					SceneText.Localized.CashShop_NonPremiumBundleThree,
				};
				if(i == bestValueIndex) {
					//Name - GUI-Text-Name-(0-3)
					GameObject Name = SceneManager.Instance.CreateOutlinedText("GUI-Text-Name-" + currTab + "-" + i, string.Format(nameTexts[i], elementTitle).ToUpper(), new Vector2(25, 22.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.TOP_LEFT, false);
					tab.GetComponent<GUILite>().AddChild(Name);

					//Description - GUI-Text-Desc-(0-3)
					string desc = currTab == CashShopTabs.ELEMATERIA ? ItemSettings.GoldPurchaseNumbers[i][0] + SceneText.Localized.Punctuation_Space + elementTitle : ItemSettings.OrbPurchaseNumbers[i][0] + SceneText.Localized.Punctuation_Space + elementTitle;
					GameObject Description = SceneManager.Instance.CreateText("GUI-Text-Desc-" + currTab + "-" + i, desc, new Rect(30, 50, 215, 50), SceneText.DefaultFont, 1, 18, TextAnchor.UpperLeft, GUIAnchorPoint.TOP_LEFT, false);
					tab.GetComponent<GUILite>().AddChild(Description);
				}
				else {
					//Name - GUI-Text-Name-(0-3)
					GameObject Name = SceneManager.Instance.CreateOutlinedText("GUI-Text-Name-" + currTab + "-" + i, string.Format(nameTexts[i], elementTitle).ToUpper(), new Vector2(25, 22.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.TOP_LEFT, false);
					tab.GetComponent<GUILite>().AddChild(Name);

					//Description - GUI-Text-Desc-(0-3)
					string desc = currTab == CashShopTabs.ELEMATERIA ? ItemSettings.GoldPurchaseNumbers[i][0] + SceneText.Localized.Punctuation_Space + elementTitle : ItemSettings.OrbPurchaseNumbers[i][0] + SceneText.Localized.Punctuation_Space + elementTitle;
					GameObject Description = SceneManager.Instance.CreateText("GUI-Text-Desc-" + currTab + "-" + i, desc, new Rect(30, 50, 215, 50), SceneText.DefaultFont, 1, 18, TextAnchor.UpperLeft, GUIAnchorPoint.TOP_LEFT, false);
					tab.GetComponent<GUILite>().AddChild(Description);
				}

				int purchaseAmount = currTab == CashShopTabs.ELEMATERIA ? ItemSettings.GoldPurchaseNumbers[i][1] : ItemSettings.OrbPurchaseNumbers[i][1];

				// A free bundle still under 5 redemptions gets a redeem button instead of a price
				// and then moves to the next row without adding a cost button.
				if(i == (int)ItemSettings.NonPremiumBundles.FREE && (currTab == CashShopTabs.ELEMATERIA && m_saveGame.AdsFreeElemateriaRedeemCount < 5)) {
					if(AdsManager.Instance.IsReady || m_saveGame.IsKingBundleRedeemed) {
						GameObject freeText = SceneManager.Instance.CreateOutlinedText("GUI-Text-Free", SceneText.Localized.Shop_Free.ToUpper(), new Vector2(0, 5), SceneText.DefaultFont, 2, 32, GUIAnchorPoint.BOTTOM_MIDDLE, false);
						icon.GetComponent<GUILite>().AddChild(freeText);

						// The ID ends with the tab name, which HandleUp turns back into a
						// CashShopTabs value with Enum.Parse.
						GameObject redeem = SceneManager.Instance.CreateDynamicButton("GUI-Button-RedeemNonPremium-" + currTab, new Vector2(-200, 0), string.Empty, 186, 103, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
						tab.GetComponent<GUILite>().AddChild(redeem);
               
                        if(m_saveGame.IsKingBundleRedeemed) {
                            GameObject ad_text = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", "Claim Ad-free Reward".ToUpper(), new Rect(0, 0, 155.0f, 55.0f), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false);
                            redeem.GetComponent<GUILite>().AddChild(ad_text);
                        }
                        else {
                            GameObject ad_playPanel = SceneManager.Instance.CreatePanel("GUI-Panel-AdsIcon", new Vector2(25, 0), "Textures/GUI/Common/icon_playvid", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false);
                            redeem.GetComponent<GUILite>().AddChild(ad_playPanel);
                            ad_playPanel.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

                            GameObject ad_text = SceneManager.Instance.CreateOutlinedText("GUI-Text-AdsText", SceneText.Localized.General_WatchAVid.ToUpper(), new Rect(30, 0, 90.0f, 55.0f), SceneText.DefaultFont, 1, 20, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_RIGHT, false);
                            redeem.GetComponent<GUILite>().AddChild(ad_text);
                        }
                        yPos -= 150;
                        continue;
					}
				}

				// Bundle 0 gets no cost button.
				if(i > 0) {
					// The ID carries tab and bundle index: "GUI-Button-PurchaseNonPremium-FIRE-2"
					// gives FIRE from the second-to-last segment and 2 from the last.
					GameObject priceText = SceneManager.Instance.CreateCostButton("GUI-Button-PurchaseNonPremium-" + currTab + "-" + i, new Vector2(-200, 0), SceneText.Localized.CashShop_Purchase,
						"Textures/GUI/MenuHUD/pureaether",purchaseAmount, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
					tab.GetComponent<GUILite>().AddChild(priceText);
				}				

				yPos -= 150;
			}

			// Hidden until SetUpTab picks a tab.
			nonPremiumTabGobs[currTabID, 1].SetActive(false);
		}

		//Scale down to fit items
		float resolutionHeight = Screen.height / SceneManager.Instance.XScale;
		float contentHeight = resolutionHeight - (SceneSettings.Gacha_Total_BG_Clearence);

		guiContainerNonPremium.transform.localScale /= (820 / contentHeight);

		//Adjusting position
		float scale = guiContainerNonPremium.transform.localScale.x / SceneManager.Instance.XScale;
		float hudBottom = SceneSettings.Gacha_Bottom_HUD_Clearence + (228 / 8.0f * scale);
		float hudTop = SceneSettings.Gacha_Top_HUD_Clearence + (1424 / 8.0f * scale);
		float adjustment = (hudTop - hudBottom) / -2;
		guiContainerNonPremium.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, adjustment * SceneManager.Instance.XScale);
	}

	/// <summary>
	/// Refreshes the HUD after any balance change: currency texts, the rewards and VIP badges once
	/// the tutorial is complete, and a rebuild of the premium tab when it is visible so its offers
	/// stay current.
	/// </summary>
	public void UpdateCurrency() {
		guiTextPremium.GetComponent<GUILiteText>().SetText(m_saveGame.Premium.ToString());
		guiTextGold.GetComponent<GUILiteText>().SetText(m_saveGame.Gold.ToString());

		//Checks for Rewards button
		if(m_saveGame.TutorialComplete && guiButtonRewards != null) {
			bool hasReward = false;
			for(int i = 0; i < (int)AchievementTypes.TOTAL; i++) {
				AchievementTypes type = (AchievementTypes)i;

				for(int j = 0; j < AchievementsManager.Instance.GetNumOfAchievements(type); j++) {
					if(AchievementsManager.Instance.GetAchievementProgress(type, j) >= AchievementsManager.Instance.GetReqAmount(type, j) &&
						!AchievementsManager.Instance.IsAchievementRewardClaimed(type, j)) {
						hasReward = true;
						break;
					}
				}

				if(hasReward)
					break;
			}

			// The rewards badge appears only while the button's Button component is enabled.
			if(hasReward && guiButtonRewards.GetComponent<Button>().enabled) {
				guiButtonRewards.GetComponent<GUILiteImage>().NewAmount = -1;
			}
			else {
				guiButtonRewards.GetComponent<GUILiteImage>().NewAmount = 0;
			}
		}

		//Checks for VIP button
		if(m_saveGame.TutorialComplete && guiButtonVIP != null) {
			bool hasReward = false;
			// The VIP badge appears when any of the four tiers is reached by total premium bought
			// but not yet claimed.
			if(m_saveGame.TotalPremiums >= VipSettings.PureAetherRequirements[0] && !m_saveGame.IsVipTierClaimed(0) ||
				m_saveGame.TotalPremiums >= VipSettings.PureAetherRequirements[1] && !m_saveGame.IsVipTierClaimed(1) ||
				m_saveGame.TotalPremiums >= VipSettings.PureAetherRequirements[2] && !m_saveGame.IsVipTierClaimed(2) ||
				m_saveGame.TotalPremiums >= VipSettings.PureAetherRequirements[3] && !m_saveGame.IsVipTierClaimed(3)) {
				hasReward = true;
			}

			if(hasReward) {
				guiButtonVIP.GetComponent<GUILiteImage>().NewAmount = -1;
			}
			else {
				guiButtonVIP.GetComponent<GUILiteImage>().NewAmount = 0;
			}
		}

		//If CashShop is created, update premium screen
		if(guiContainerPremium != null && guiContainerPremium.activeInHierarchy) {
			SetUpPremiumTab();
		}
	}

	/// <summary>
	/// Shows one tab's items and retitles the header. Only rows built by SetUpNonPremiumTab are
	/// non-null; outside SceneShop that is ELEMATERIA alone, which is the tab OpenNonPremiumShop
	/// opens.
	/// </summary>
	public void SetUpTab(CashShopTabs type) {
		for(int i = 0; i < (int)CashShopTabs.TOTALTABS; i++) {
			if(nonPremiumTabGobs[i, 1] != null) {
				nonPremiumTabGobs[i, 1].SetActive(false);
			}
		}

		nonPremiumTabGobs[(int)type, 1].SetActive(true);

		string currentTab = string.Empty;
		switch(type) {
			case CashShopTabs.AIR: currentTab += SceneText.Localized.Element_Air + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
			case CashShopTabs.FIRE: currentTab += SceneText.Localized.Element_Fire + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
			case CashShopTabs.WATER: currentTab += SceneText.Localized.Element_Water + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
			case CashShopTabs.EARTH: currentTab += SceneText.Localized.Element_Earth + SceneText.Localized.Punctuation_Space + SceneText.Localized.General_Orbs; break;
			case CashShopTabs.ELEMATERIA: currentTab += SceneText.Localized.General_Elemateria; break;
		}
		guiPanelHeaderText.GetComponent<GUILiteText>().SetText(string.Format(SceneText.Localized.CashShop_NonPremiumTitle, currentTab).ToUpper());
	}

    /// <summary>
    /// Marks the shop active so HandleUp's shop branch takes the next presses; it leaves the HUD
    /// buttons alone, so callers disable those themselves.
    /// </summary>
    public void OpenNonPremiumShop() {
        /* iOS compliance */
        isShopActive = true;
        guiShopBG.SetActive(true);
        shopBGContainer.SetActive(true);
        guiContainerNonPremium.SetActive(true);
        guiContainerPremium.SetActive(false);

        SetUpTab(CashShopTabs.ELEMATERIA);
    }

    /// <summary>
    /// Redraws the VIP popup for m_currVipTierViewed: arrows, title, logo textures, requirement
    /// header, progress text, reward grid, special rewards and claim button state.
    /// </summary>
    void ResetVIPRewards() {
		//Left Arrow
		if(m_currVipTierViewed == 0) {
			vipLeftArrow.SetActive(false);
		}
		else {
			vipLeftArrow.SetActive(true);
		}

		//Right arrow
		if(m_currVipTierViewed == 3) {
			vipRightArrow.SetActive(false);
		}
		else {
			vipRightArrow.SetActive(true);
		}

		//Change content
		string tierName = string.Empty;
		switch(m_currVipTierViewed) {
			case 0: tierName = SceneText.Localized.VIP_TierNameOne; break;
			case 1: tierName = SceneText.Localized.VIP_TierNameTwo; break;
			case 2: tierName = SceneText.Localized.VIP_TierNameThree; break;
			case 3: tierName = SceneText.Localized.VIP_TierNameFour; break;
		}

		popupBG.GetComponent<InventoryBackground>().Title = tierName;

		//VIP icon
		vipLogo.GetComponent<GUILitePanel>().LoadTexture("Textures/GUI/MenuHUD/vip_icont" + m_currVipTierViewed, false);
		vipLogoGlow.GetComponent<GUILitePanel>().LoadTexture("Textures/GUI/MenuHUD/vip_icont" + m_currVipTierViewed, false);
		vipTierNameText.GetComponent<GUILiteText>().SetText(tierName);

		//aether 
		if(vipRewardsHeaderText != null) {
			Object.Destroy(vipRewardsHeaderText);
		}
		vipRewardsHeaderText = SceneManager.Instance.CreateIconedText("GUI-Text-RewardsHeader", string.Format(SceneText.Localized.VIP_Requirement, VipSettings.PureAetherRequirements[m_currVipTierViewed]), new Vector2(0, 107.5f), SceneText.DefaultFont, 2, 32,
			GUIAnchorPoint.MIDDLE_MIDDLE, false, false, false);
		vipContainer.GetComponent<GUILite>().AddChild(vipRewardsHeaderText);
		vipRewardsHeaderText.transform.localScale = Vector3.one;

		//Amount of aether player has out of amt required
		vipAetherRequirementsText.GetComponent<GUILiteText>().SetText(string.Format(SceneText.Localized.VIP_PurchaseCount, m_saveGame.TotalPremiums, VipSettings.PureAetherRequirements[m_currVipTierViewed]));

		//Rewards
		if(vipRewards != null) {
			Object.Destroy(vipRewards);
		}
		vipRewards = SceneManager.Instance.CreatePanelContainer("GUI-Container-VipRewards", new Vector2(0, 15), 3, GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE, false);
		vipContainer.GetComponent<GUILite>().AddChild(vipRewards);

		List<int[]> rewards = VipSettings.RewardAmounts[m_currVipTierViewed];
		int i = 0;		//Which column
		int j = 0;		//Which row
		// Rewards fill at most two rows; the first row holds half the count rounded up, so 5
		// rewards give 3 then 2. With 7 the first row is forced to 3 and the second takes the
		// remaining 4, since only the first row is capped.
		int amountPerRow = (int)((rewards.Count / 2.0f) + 0.5f);
		if(rewards.Count == 7) {
            amountPerRow = 3;
		}

		for(int k = 0; k < rewards.Count; k++) {
			int amountOnThisRow = rewards.Count - amountPerRow * j;
			if(amountOnThisRow > amountPerRow && j < 1) {
				amountOnThisRow = amountPerRow;
			}

			// Rows are centred: with n on a row, x starts at -150 * (n - 1) / 2 and steps by 150,
			// so three icons sit at -150, 0 and 150. Each row goes 150 lower and one depth higher.
			GameObject reward = SceneManager.Instance.CreateItemPanel("GUI-Panel-RewardBorder-" + k, new Vector2(-150 * ((amountOnThisRow - 1) / 2.0f) + i * 150, 0 - j * 150), (ResourceType)rewards[k][0], 2 + j, GUIAnchorPoint.MIDDLE_MIDDLE, rewards[k][1], true);
			vipRewards.GetComponent<GUILite>().AddChild(reward);

			i++;
			if(i >= amountOnThisRow) {
				i = 0;
				j++;
			}
		}

		vipRewards.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);

		//Special rewards
		List<string> specialReward = SpecialTierRewards[m_currVipTierViewed];
		string r = string.Empty;
		for(int pos = 0; pos < specialReward.Count; pos++) {
			if(pos != 0) {
				r += "\n";
			}

			r += specialReward[pos];
		}

		if(vipSpecialRewardsText != null) {
			Object.Destroy(vipSpecialRewardsText);
		}
		vipSpecialRewardsText = SceneManager.Instance.CreateIconedText("GUI-Text-SpecialRewards", r, new Vector2(0, -215), SceneText.DefaultFont,
			2, 26, GUIAnchorPoint.MIDDLE_MIDDLE, false, false, false);
		vipContainer.GetComponent<GUILite>().AddChild(vipSpecialRewardsText);
		vipSpecialRewardsText.transform.localScale = Vector3.one;

		//Claim button
		if(m_saveGame.IsVipTierClaimed(m_currVipTierViewed)) {
			//Claimed
			vipClaimButton.GetComponent<GUILiteDynamicButton>().Disable(false);
			vipClaimButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.VIP_Claimed;
		}
		else if(m_saveGame.TotalPremiums < VipSettings.PureAetherRequirements[m_currVipTierViewed] && !m_saveGame.IsVipTierUnlocked(m_currVipTierViewed)) {
			//Not Enough total aether
			vipClaimButton.GetComponent<GUILiteDynamicButton>().Enable(false);
			vipClaimButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.VIP_TopUp;
		}
		else {
			//Can claim
			vipClaimButton.GetComponent<GUILiteDynamicButton>().Enable(false);
			vipClaimButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.VIP_Claim;
		}
	}

	/// <summary>
	/// Returns the screen to its idle state: removes any energy box, hides both shops and their
	/// background, re-enables the HUD buttons, and in the lobby re-enables social buttons while
	/// disabling back. isShopActive is left as it is for the caller to reset.
	/// </summary>
	private void CloseAll() {
        Object.Destroy(guiBuyEnergyBlackout);
        m_isPurchasingEnergy = false;
        guiShopBG.SetActive(false);
		shopBGContainer.SetActive(false);
		guiContainerPremium.SetActive(false);
		guiContainerNonPremium.SetActive(false);

		if(guiButtonVIP != null) {
			guiButtonVIP.GetComponent<GUILiteButton>().Enable(false);
		}

		if(guiButtonRewards != null) {
			guiButtonRewards.GetComponent<GUILiteButton>().Enable(true);
		}

        if(guiButtonMessages != null) {
            guiButtonMessages.GetComponent<GUILiteButton>().Enable(true);
        }

		if(SceneManager.Instance.SceneName == "SceneLobby") {
			SceneLobby scene = (SceneLobby)SceneManager.Instance.CurrentScene;
			scene.SetEnabledSocialButtons(true);
			guiButtonBack.GetComponent<GUILiteButton>().Disable(false);
		}
	}

    /// <summary>
    /// Plays the press sound for buttons this class handles and returns true for them, false
    /// otherwise. Open popups are checked first, then shop ID prefixes, then the HUD buttons;
    /// pressing the VIP or premium button also stops its shine.
    /// </summary>
    public bool HandleDown(GameObject obj) {
        if(vipContainer != null) {
            switch((string)obj.GetComponent<GUILiteButton>().ID) {
                case "GUI-Button-VIPLeftArrow":
				case "GUI-Button-VIPRightArrow": {
						// Arrows use sound 120; other buttons use 101.
						AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
						return true;
					}
                case "GUI-Button-VIP":
				case "GUI-Button-Back":
				case "GUI-Button-VIPClaim": {
						AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
						return true;
					}
            }
        }

        if(rewardsContainer != null) {
            switch((string)obj.GetComponent<GUILiteButton>().ID) {
                case "GUI-Button-Back":
                case "GUI-Button-RewardsDaily":
                case "GUI-Button-RewardsAchievements":
                case "GUI-Button-RewardsSpecial":
                case "GUI-Button-RewardsClaimAll":
                case "GUI-Button-Rewards": {
                    AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                    return true;
                }
            }

            if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-ClaimReward-") ||
              obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-DailyStarReward-")) {
                AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                return true;
            }
        }
        
        if(messagesContainer != null) {
			if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-AcceptGift-") || obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Announcement-")) {
				AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
			}

			switch((string)obj.GetComponent<GUILiteButton>().ID) {
                case "GUI-Button-Back":
                case "GUI-Button-Mail":
				case "GUI-Button-MessagesAcceptAll":
				case "GUI-Button-RefreshGifts":
				case "GUI-Button-Gifts":
				case "GUI-Button-Announcements": {
                    AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                    return true;
                }
            }
        }

		if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-NonPremium-") ||
            obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-BuyPremium-") ||
            obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-CheatPremium-") ||
            obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-PurchaseNonPremium-") ||
            obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Back") ||
			obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-RedeemNonPremium-")) {
            AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }

		switch((string)obj.GetComponent<GUILiteButton>().ID) {
            case "GUI-Button-VIP": {
					// Unity's object-to-bool conversion treats both unassigned and destroyed
					// objects as false.
					if(guiPanelVIP_Shine && guiPanelVIP_Shine.activeSelf) {
						guiPanelVIP_Shine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
						guiPanelVIP_Shine.SetActive(false);
					}

					AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
					return true;
				}

            case "GUI-Button-Premium": {
					if(guiPanelPremiumShine && guiPanelPremiumShine.activeSelf) {
						guiPanelPremiumShine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
						guiPanelPremiumShine.SetActive(false);

                        guiPanelPremiumIconShine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
                        guiPanelPremiumIconShine.SetActive(false);
					}

					AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
					return true;
				}

			case "GUI-Button-Back":
			case "GUI-Button-Mail":
			case "GUI-Button-Rewards":
			case "GUI-Button-Gold":
			case "GUI-Button-Energy":
			case "GUI-Button-BuyEnergyCancel":
			case "GUI-Button-BuyEnergyConfirm":
			case "GUI-Button-AdsEnergyRegen":
			case "GUI-Button-RedeemPremium": {
				AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
			}
			default: return false;
		}
	}

	/// <summary>
	/// Acts on a released button by its ID and returns whether it was handled. Blocks run in order:
	/// VIP popup, rewards popup, mail popup, open shop, then HUD buttons, each one trying only
	/// while its container exists or the shop is active.
	/// </summary>
	public bool HandleUp(GameObject obj) {
		if(vipContainer != null) {
			switch((string)obj.GetComponent<GUILiteButton>().ID) {
				case "GUI-Button-VIPLeftArrow": {
						// ResetVIPRewards hides the arrow at each end, so these steps stay within
						// 0 to 3.
						m_currVipTierViewed--;
						ResetVIPRewards();
						return true;
					}
				case "GUI-Button-VIPRightArrow": {
						m_currVipTierViewed++;
						ResetVIPRewards();
						return true;
					}
				case "GUI-Button-VIPClaim": {
						if(m_saveGame.TotalPremiums < VipSettings.PureAetherRequirements[m_currVipTierViewed] && !m_saveGame.IsVipTierUnlocked(m_currVipTierViewed)) {
							//Go To Get Premium
							popupBG.GetComponent<InventoryBackground>().SetVisible(false);
							// The premium branch clears m_wasFromVIPScreen, so the flag is set
							// after this call to make Back from the shop return to the VIP screen.
							HandleUp(guiButtonPremium);

							m_wasFromVIPScreen = true;
						}
						else {
							//Claim
							m_saveGame.ClaimVipReward(m_currVipTierViewed, false);
							List<int[]> rewards = VipSettings.RewardAmounts[m_currVipTierViewed];
							ItemSettings.ProcessReward(rewards);

							UpdateCurrency();

							new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
							ResetVIPRewards();

							new ConfirmationBox(string.Empty, false, "Reward", rewards);
						}

						return true;
					}
				case "GUI-Button-VIP":
				case "GUI-Button-Back": {
						if(SceneManager.Instance.SceneName == "SceneLobby") {
							guiButtonBack.GetComponent<GUILiteButton>().Disable(false);
						}

						popupBG.GetComponent<InventoryBackground>().SetVisible(false);
						return true;
					}
			}
		}
		
		if(rewardsContainer != null) {
			switch((string)obj.GetComponent<GUILiteButton>().ID) {
				case "GUI-Button-Rewards":
				case "GUI-Button-Back": {
						if(SceneManager.Instance.SceneName == "SceneLobby") {
							guiButtonBack.GetComponent<GUILiteButton>().Disable(false);
						}

						popupBG.GetComponent<InventoryBackground>().SetVisible(false);
						return true;
					}
				case "GUI-Button-RewardsDaily": {
						SelectRewardsTab(AchievementTypes.DAILY);
						return true;
					}
				case "GUI-Button-RewardsAchievements": {
						SelectRewardsTab(AchievementTypes.ACHIEVEMENTS);
						return true;
					}
				case "GUI-Button-RewardsSpecial": {
						SelectRewardsTab(AchievementTypes.SPECIAL);
						return true;
					}
				case "GUI-Button-RewardsClaimAll": {
						// Claims every daily or category entry except daily index 6, then, on the
						// daily tab, every tier of entry 6 whose requirement is met; null results
						// are skipped and the rest are gathered into one reward box.
						List<int[]> totalRewards = new List<int[]>();
						for(int i = 0; i < AchievementsManager.Instance.GetNumOfAchievements(m_currentRewardsTab); i++) {
                            //This is a hack for Daily rewards where we exclude Stamina Box from listing as it is meant to be Daily Progress Bar related and not Rewards
                            if(((AchievementTypes)this.m_currentRewardsTab) == AchievementTypes.DAILY && i == 6) {
                                continue;
                            }

							List<int[]> reward = AchievementsManager.Instance.ClaimAchievement(m_currentRewardsTab, i);

							if(reward != null) {
								totalRewards.AddRange(reward);
							}
						}

						if(m_currentRewardsTab == AchievementTypes.DAILY) {
							for(int i = 0; i < AchievementsManager.Instance.GetNumTiers(AchievementTypes.DAILY, 6); i++) {
								if(AchievementsManager.Instance.GetAchievementProgress(AchievementTypes.DAILY, 6) >= AchievementsManager.Instance.GetReqAmount(AchievementTypes.DAILY, 6, i)) {
									List<int[]> reward = AchievementsManager.Instance.ClaimAchievement(AchievementTypes.DAILY, 6, i);

									if(reward != null) {
										totalRewards.AddRange(reward);
									}
								}
							}
						}

						UpdateCurrency();

						new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
						new ConfirmationBox(string.Empty, false, "Reward", totalRewards);

						// false keeps the scroll position after claiming.
						PopulateAchievements(false);
						return true;
					}
			}

			if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-ClaimReward-")) {
				string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');
				int index = int.Parse(split[3]);
				List<int[]> claimedReward = AchievementsManager.Instance.ClaimAchievement(m_currentRewardsTab, index);

				UpdateCurrency();

				new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
				PopulateAchievements(false);
				new ConfirmationBox(string.Empty, false, "Reward", claimedReward);
				return true;
			}

			if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-DailyStarReward-")) {
				string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');
				int index = int.Parse(split[3]);
				List<int[]> claimedReward = AchievementsManager.Instance.ClaimAchievement(AchievementTypes.DAILY, 6, index);

				PopulateAchievements(false);
				new ConfirmationBox(string.Empty, false, "Reward", claimedReward);
			}
		}

		if(messagesContainer != null) {
			switch((string)obj.GetComponent<GUILiteButton>().ID) {
				case "GUI-Button-Mail":
				case "GUI-Button-Back": {
						if(SceneManager.Instance.SceneName == "SceneLobby") {
							guiButtonBack.GetComponent<GUILiteButton>().Disable(false);
						}

						popupBG.GetComponent<InventoryBackground>().SetVisible(false);
						return true;
					}
				case "GUI-Button-RefreshGifts": {
						//Trigger download of user data
						if(!UserDataManager.Instance.IsGuest()) {
							// Registered users re-download their data and guests refetch only
							// messages; the list on screen is not rebuilt here.
							UserDataManager.Instance.FetchUserData();
						}
						else {
							UserDataManager.Instance.GetMessages();
						}
						return true;
					}
				case "GUI-Button-MessagesAcceptAll": {
						// Every cached message is processed, then removed from the manager by
						// sender and from the cache, so the list, the energy and currency texts
						// and the badge can all be refreshed.
						ServerSettings.ProcessMessages(m_messageList);
						foreach(UserDataManager.Message message in m_messageList) {
							UserDataManager.Instance.RemoveMessage(message.Sender);
						}

						m_messageList.Clear();

						RefreshGiftsList();
						UpdateEnergyUI();
						UpdateCurrency();

						guiButtonMessages.GetComponent<GUILiteImage>().NewAmount = GetNumOfMessage();
						return true;
					}
                case "GUI-Button-Gifts": {
					messagesGiftsButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);
					messagesAnnoucementsButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					messagesGiftsScrollView.SetActive(true);
					messagesAnnouncementScrollView.SetActive(false);
					return true;
					}
				case "GUI-Button-Announcements": {
					messagesGiftsButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
					messagesAnnoucementsButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);
					messagesGiftsScrollView.SetActive(false);
					messagesAnnouncementScrollView.SetActive(true);
					return true;
					}
			}

			if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-AcceptGift-")) {
				// What remains after the prefix is the social ID from RefreshGiftsList; matching
				// messages are processed together and removed one by one.
				string friend = obj.GetComponent<GUILiteButton>().ID.Replace("GUI-Button-AcceptGift-", string.Empty);

				List<UserDataManager.Message> messageStorage = new List<UserDataManager.Message>();
				foreach(UserDataManager.Message message in m_messageList) {
					if(message.Sender.Equals(friend, System.StringComparison.OrdinalIgnoreCase))
						messageStorage.Add(message);
				}
				ServerSettings.ProcessMessages(messageStorage);

				foreach(UserDataManager.Message message in messageStorage) {
					UserDataManager.Instance.RemoveMessage(message.Sender);
					m_messageList.Remove(message);
				}

				RefreshGiftsList();
				UpdateEnergyUI();
				UpdateCurrency();

				guiButtonMessages.GetComponent<GUILiteImage>().NewAmount = GetNumOfMessage();
				return true;
			}

			if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Announcement-")) {
				string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');
				// The last '-' segment is the announcement ID placed in the button ID by
				// CreateMessagesPanel.
				string currAnnoucementID = split[split.Length - 1];

				AWSAppDataManager.Announcements announcement = AWSAppDataManager.Instance.GetAnnouncementByID(currAnnoucementID);

				SceneManager.Instance.CreateAnnouncementPages(new List<AWSAppDataManager.Announcements>() { announcement });
			}			
		}

		if(isShopActive) {
			switch((string)obj.GetComponent<GUILiteButton>().ID) {		//Purchases will be handled in IAP Store OnComplete, others will be handled here
				case "GUI-Button-Back": {
                        // During an energy purchase, Back acts as cancel.
                        if(m_isPurchasingEnergy) {
                            return HandleUp(guiEnergyCancelButton);
                        }

                        CloseAll();
						isShopActive = false;

						// Reopens the VIP popup when the shop was reached from a VIP claim.
						if(m_wasFromVIPScreen) {
							m_wasFromVIPScreen = false;
							HandleUp(guiButtonVIP);
						}

						return true;
					}
				case "GUI-Button-Premium": {
                        // Pressing the button of the shop already on screen closes it.
                        if(guiContainerPremium.activeInHierarchy) {
                            CloseAll();
                            isShopActive = false;
                            return true;
                        }

                        m_wasFromVIPScreen = false;

                        CloseAll();

						guiShopBG.SetActive(true);
						shopBGContainer.SetActive(true);
						guiContainerPremium.SetActive(true);
						guiPanelHeaderText.GetComponent<GUILiteText>().SetText(SceneText.Localized.CashShop_PremiumTitle.ToUpper());

						if(guiButtonVIP != null) {
							guiButtonVIP.GetComponent<GUILiteButton>().Disable(false);
						}

						if(guiButtonRewards != null) {
							guiButtonRewards.GetComponent<GUILiteButton>().Disable(true);
						}

						if(guiButtonMessages != null) {
							guiButtonMessages.GetComponent<GUILiteButton>().Disable(true);
						}

						if(SceneManager.Instance.SceneName == "SceneLobby") {
							SceneLobby scene = (SceneLobby)SceneManager.Instance.CurrentScene;
							scene.SetEnabledSocialButtons(false);
							guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
						}

						return true;
					}

				case "GUI-Button-Gold": {
                        if(guiContainerNonPremium.activeInHierarchy) {
                            CloseAll();
                            isShopActive = false;
                            return true;
                        }

                        m_wasFromVIPScreen = false;

                        CloseAll();
						OpenNonPremiumShop();

						if(guiButtonVIP != null) {
							guiButtonVIP.GetComponent<GUILiteButton>().Disable(false);
						}

						if(guiButtonRewards != null) {
							guiButtonRewards.GetComponent<GUILiteButton>().Disable(true);
						}

						if(guiButtonMessages != null) {
							guiButtonMessages.GetComponent<GUILiteButton>().Disable(true);
						}

						if(SceneManager.Instance.SceneName == "SceneLobby") {
							SceneLobby scene = (SceneLobby)SceneManager.Instance.CurrentScene;
							scene.SetEnabledSocialButtons(false);
							guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
						}

						return true;
					}
                // Leaves shop mode before opening the energy box, so the next Back reaches the
                // energy cancel path in the last switch.
                case "GUI-Button-Energy": {
                        isShopActive = false;
                        CloseAll();
                        m_isPurchasingEnergy = true;
                        CreateBuyEnergyPanel(false);
                        m_wasFromVIPScreen = false;

                        return true;
                    }
                default: {
						if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-NonPremium-")) {
							string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');

							// The last segment of the tab button's ID is parsed as the
							// CashShopTabs member name.
							CashShopTabs type = (CashShopTabs)System.Enum.Parse(typeof(CashShopTabs), split[split.Length - 1]);
							SetUpTab(type);


							return true;
						}

						if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-RedeemPremium")) {
                            if(m_saveGame.IsKingBundleRedeemed) {
                                // With the king bundle redeemed the reward is granted at once;
                                // otherwise RedeemPremiumFromAd runs as the ad callback.
                                RedeemPremiumFromAd(true);
                            }
                            else {
                                AdsManager.Instance.ShowAd(RedeemPremiumFromAd);
                            }
						} 

						if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-BuyPremium-")) {
							string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');
							int index = int.Parse(split[split.Length - 1]);

							IAPStore.PurchaseItem itemPurchased = IAPStore.Instance.GetItemsList()[index - 1];

							string code = string.Empty;
							switch(itemPurchased.currencycode) {
								case "USD": code = "US$"; break;
								case "SGD": code = "S$"; break;
							}

                            // The confirmation shows double the amount while the first-purchase
                            // offer is open; a 500-unit bundle shows 1000. The purchase itself
                            // goes through the "BuyPremium-" tag handed to ConfirmationBox.
                            int amt = Mathf.RoundToInt(ItemSettings.PremiumPurchaseNumbers[index][0]);

                            if(m_saveGame.IsFirstPremiumPurchase(index)) {
                                amt *= 2;
                            }

							new ConfirmationBox(string.Format(SceneText.Localized.CashShop_PremiumConfirmMessage, amt, code + itemPurchased.price_numerical), SceneText.Localized.CashShop_PremiumConfirmTitle, true, "BuyPremium-" + index, string.Empty, false);
							return true;
						}

						//IAP cheat for testing
						if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-CheatPremium-")) {
							string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');
							int index = int.Parse(split[split.Length - 1]);
							m_saveGame.AddPremium(Mathf.RoundToInt(ItemSettings.PremiumPurchaseNumbers[index][0]), true, true);
							UpdateCurrency();
							return true;
						}

						if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-RedeemNonPremium-")) {
							string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');
							// Stored first because the reward is granted in
							// RedeemNonPremiumFromAd, which reads this field.
							m_adsNonPremiumRedemptionType = (CashShopTabs)System.Enum.Parse(typeof(CashShopTabs), split[split.Length - 1]);

                            if(m_saveGame.IsKingBundleRedeemed) {
                                RedeemNonPremiumFromAd(true);
                            }
                            else {
                                AdsManager.Instance.ShowAd(RedeemNonPremiumFromAd);
                            }
						}

						if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-PurchaseNonPremium-")) {
							string[] split = obj.GetComponent<GUILiteButton>().ID.Split('-');

							CashShopTabs tab = (CashShopTabs)System.Enum.Parse(typeof(CashShopTabs), split[split.Length - 2]);
							int index = int.Parse(split[split.Length - 1]);

							int purchaseAmount = tab == CashShopTabs.ELEMATERIA ? ItemSettings.GoldPurchaseNumbers[index][1] : ItemSettings.OrbPurchaseNumbers[index][1];
							int numResources = tab == CashShopTabs.ELEMATERIA ? ItemSettings.GoldPurchaseNumbers[index][0] : ItemSettings.OrbPurchaseNumbers[index][0];

							// Resources are added only when SpendPremium succeeds; otherwise a
							// dialog reports too little premium.
							if(m_saveGame.SpendPremium(purchaseAmount, false)) {
								switch(tab) {
									case CashShopTabs.ELEMATERIA: m_saveGame.AddGold(numResources, true); break;
									case CashShopTabs.AIR: m_saveGame.AddOrbs(ItemSettings.ElementOrbs.AIR, numResources, true); break;
									case CashShopTabs.EARTH: m_saveGame.AddOrbs(ItemSettings.ElementOrbs.EARTH, numResources, true); break;
									case CashShopTabs.FIRE: m_saveGame.AddOrbs(ItemSettings.ElementOrbs.FIRE, numResources, true); break;
									case CashShopTabs.WATER: m_saveGame.AddOrbs(ItemSettings.ElementOrbs.WATER, numResources, true); break;
								}

								UpdateCurrency();

								//Analytics
								Dictionary<string, object> purchaseParams = new Dictionary<string, object>();
								purchaseParams.Add("Type", "Type: " + tab.ToString());
								purchaseParams.Add("Quantity", numResources);
								AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.currency_purchase, purchaseParams);
							}
							else {
								new ConfirmationBox(SceneText.Localized.CashShop_InsufficientPremium, false, "GetGold", string.Empty, false);
							}

							return true;
						}

						return false;
					}
			}
		}

		// HUD buttons when no popup or shop has taken the press.
		switch((string)obj.GetComponent<GUILiteButton>().ID) {
			case "GUI-Button-Back": {		//No longer an interactible back button in SceneHub
					if(m_isPurchasingEnergy) {
						return HandleUp(guiEnergyCancelButton);
					}
					
					return false;
				}
			case "GUI-Button-Mail": {
					if(SceneManager.Instance.SceneName == "SceneLobby") {
						guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
					}

					// Re-reads the messages so the panel reflects anything fetched since the last
					// open.
					m_messageList = UserDataManager.Instance.GetMessagesList();

					CreateMessagesPanel();
					popupBG.GetComponent<InventoryBackground>().Content = messagesContainer;
					popupBG.GetComponent<InventoryBackground>().SetVisible(true);
					return true;
				}
			case "GUI-Button-Rewards": {
					if(SceneManager.Instance.SceneName == "SceneLobby") {
						guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
					}

					CreateRewardsPanel();
					popupBG.GetComponent<InventoryBackground>().Content = rewardsContainer;
					popupBG.GetComponent<InventoryBackground>().SetVisible(true);

					return true;
				}
			case "GUI-Button-VIP": {
					if(SceneManager.Instance.SceneName == "SceneLobby") {
						guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
					}

					// CreateVIPPanel draws whatever tier was last viewed, so the tier is reset to
					// 0 and redrawn before the popup is shown.
					CreateVIPPanel();
					m_currVipTierViewed = 0;
					ResetVIPRewards();
					popupBG.GetComponent<InventoryBackground>().Content = vipContainer;
					popupBG.GetComponent<InventoryBackground>().SetVisible(true);

					return true;
				}

			// Opens the premium shop from idle: hides any popup, sets the header, disables the
			// other HUD buttons and stops the VIP shine.
			case "GUI-Button-Premium": {
					isShopActive = true;
					guiShopBG.SetActive(true);
					shopBGContainer.SetActive(true);
					guiContainerPremium.SetActive(true);
					m_wasFromVIPScreen = false;

					popupBG.GetComponent<InventoryBackground>().SetVisible(false);

					guiPanelHeaderText.GetComponent<GUILiteText>().SetText(SceneText.Localized.CashShop_PremiumTitle.ToUpper());

					if(guiButtonVIP != null) {
						guiButtonVIP.GetComponent<GUILiteButton>().Disable(false);
					}

					if(guiButtonRewards != null) {
						guiButtonRewards.GetComponent<GUILiteButton>().Disable(true);
					}

					if(guiButtonMessages != null) {
						guiButtonMessages.GetComponent<GUILiteButton>().Disable(true);
					}

					if(guiPanelVIP_Shine && guiPanelVIP_Shine.activeSelf) {
						guiPanelVIP_Shine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
						guiPanelVIP_Shine.SetActive(false);
					}

					if(SceneManager.Instance.SceneName == "SceneLobby") {
						SceneLobby scene = (SceneLobby)SceneManager.Instance.CurrentScene;
						scene.SetEnabledSocialButtons(false);
						guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
					}

					return true;
				}

			// Opens the non-premium shop on its first tab and otherwise mirrors the premium case.
			case "GUI-Button-Gold": {
					OpenNonPremiumShop();

					m_wasFromVIPScreen = false;

					popupBG.GetComponent<InventoryBackground>().SetVisible(false);

					if(guiButtonVIP != null) {
						guiButtonVIP.GetComponent<GUILiteButton>().Disable(false);
					}

					if(guiButtonRewards != null) {
						guiButtonRewards.GetComponent<GUILiteButton>().Disable(true);
					}

					if(guiButtonMessages != null) {
						guiButtonMessages.GetComponent<GUILiteButton>().Disable(true);
					}

					if(guiPanelVIP_Shine && guiPanelVIP_Shine.activeSelf) {
						guiPanelVIP_Shine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
						guiPanelVIP_Shine.SetActive(false);
					}

					if(SceneManager.Instance.SceneName == "SceneLobby") {
						SceneLobby scene = (SceneLobby)SceneManager.Instance.CurrentScene;
						scene.SetEnabledSocialButtons(false);
						guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
					}

					return true;
				}
            case "GUI-Button-Energy": {
                    m_isPurchasingEnergy = true;
                    m_wasFromVIPScreen = false;
                    popupBG.GetComponent<InventoryBackground>().SetVisible(false);
                    CreateBuyEnergyPanel(false);                    

                    return true;
                }
            case "GUI-Button-BuyEnergyCancel": {
                    //Cancel
                    Object.Destroy(guiBuyEnergyBlackout);
                    m_isPurchasingEnergy = false;

                    if(SceneManager.Instance.SceneName == "SceneLobby") {
                        guiButtonBack.GetComponent<GUILiteButton>().Disable(false);
                    }

                    return true;
                }
            case "GUI-Button-BuyEnergyConfirm": {
					//Buy Energy

					Object.Destroy(guiBuyEnergyBlackout);

					// Buying is allowed only while daily chances remain; otherwise the wait is
					// rounded up to whole hours, so 3.2 hours shows as 4.
					if(m_saveGame.NumChancesToPurchaseEnergy > 0) {
						ProcessEnergyPurchase(true);
					}
					else {
						int timeToWait = Mathf.CeilToInt((float)m_saveGame.GetTimeSpanToDailyReset().TotalHours);

						string errorMessage = string.Format(SceneText.Localized.BuyEnergy_PurchaseWaitWarning, timeToWait);
						new ConfirmationBox(errorMessage, false, "Insufficient Premium For Energy", string.Empty, false);
					}

					m_isPurchasingEnergy = false;

					return true;
				}
            case "GUI-Button-AdsEnergyRegen": {
                    if(m_saveGame.IsKingBundleRedeemed) {
                        RedeemEnergyFromAd(true);
                    }
                    else {
                        AdsManager.Instance.ShowAd(RedeemEnergyFromAd);
                    }

                    Object.Destroy(guiBuyEnergyBlackout);
					m_isPurchasingEnergy = false;
					return true;
				}
		}

		return false;
	}

	public void SetHudVisibility(bool isVisible) {
		hudBg.SetActive(isVisible);
	}

	public void DestroyHud() {
		Object.Destroy(hudBg);
	}

	/// <summary>
	/// In the lobby the social buttons are enabled in place of back, since the lobby keeps back
	/// disabled while idle.
	/// </summary>
	public void EnableButtons() {
		guiButtonVIP.GetComponent<GUILiteButton>().Enable(false);
		guiButtonPremium.GetComponent<GUILiteButton>().Enable(false);
		guiButtonGold.GetComponent<GUILiteButton>().Enable(false);
		guiButtonEnergy.GetComponent<GUILiteButton>().Enable(false);

		if(SceneManager.Instance.SceneName != "SceneLobby") {
			guiButtonBack.GetComponent<GUILiteButton>().Enable(false);
		}
		else {
			SceneLobby scene = (SceneLobby)SceneManager.Instance.CurrentScene;
			scene.SetEnabledSocialButtons(true);
		}

		guiButtonRewards.GetComponent<GUILiteButton>().Enable(true);
		guiButtonMessages.GetComponent<GUILiteButton>().Enable(true);
	}

	/// <summary>
	/// Also clears the rewards and mail badges. When no back button is assigned the current scene
	/// is cast to SceneLobby, so that case expects the lobby.
	/// </summary>
	public void DisableButtons() {		
		guiButtonVIP.GetComponent<GUILiteButton>().Disable(false);
		guiButtonPremium.GetComponent<GUILiteButton>().Disable(false);
		guiButtonGold.GetComponent<GUILiteButton>().Disable(false);
		guiButtonEnergy.GetComponent<GUILiteButton>().Disable(false);

		if(guiButtonBack != null) {
			guiButtonBack.GetComponent<GUILiteButton>().Disable(false);
		}
		else {
			SceneLobby scene = (SceneLobby)SceneManager.Instance.CurrentScene;
			scene.SetEnabledSocialButtons(false);
		}

		guiButtonRewards.GetComponent<GUILiteButton>().Disable(true);
		guiButtonMessages.GetComponent<GUILiteButton>().Disable(true);

        guiButtonRewards.GetComponent<GUILiteImage>().NewAmount = 0;
        guiButtonMessages.GetComponent<GUILiteImage>().NewAmount = 0;
    }

    /// <summary>
    /// While the energy box is open, writes the countdown to the next energy point; it then updates
    /// the energy text and runs the shine timer on every call.
    /// </summary>
    public void UpdateEnergyUI()
	{
		if(m_isPurchasingEnergy) {
			//Get time left
			string timer = string.Empty;
			if(m_saveGame.EnergyLeft < m_saveGame.MaxEnergy) {
				// If the regen time has already passed, energy is refilled and the remaining time
				// worked out again.
				System.TimeSpan timeLeft = m_saveGame.NextRegenTime - AWSAppDataManager.Instance.ServerTime();

				//Refresh Energy if timer is up
				if(timeLeft < System.TimeSpan.Zero) {
					m_saveGame.RefillEnergy();
					timeLeft = m_saveGame.NextRegenTime - AWSAppDataManager.Instance.ServerTime();
				}

				// Only the minutes and seconds parts are shown, with seconds padded: 4 minutes 7
				// seconds reads 4:07 and zero minutes reads 0: followed by the seconds.
				if(timeLeft.Minutes == 0) {
					timer = "0" + SceneText.Localized.Punctuation_Colon;
				}
				else {
					timer = timeLeft.Minutes + SceneText.Localized.Punctuation_Colon;
				}

				if(timeLeft.Seconds == 0) {
					timer += "00";
				}
				else if(timeLeft.Seconds < 10) {
					timer = timer + "0" + timeLeft.Seconds;
				}
				else {
					timer += timeLeft.Seconds;
				}

				// One energy point is added when the display reaches exactly 0:00.
				if(timeLeft.Minutes == 0 && timeLeft.Seconds == 0) {
					m_saveGame.AddEnergy(1);
				}
			}
			else {
				// At full energy the countdown reads 00:00.
				timer = "00" + SceneText.Localized.Punctuation_Colon + "00";
			}

			guiBuyEnergyCountdown.GetComponent<GUILiteText>().SetText(string.Format(SceneText.Localized.BuyEnergy_Countdown, timer, m_saveGame.MaxEnergy));
		}

		//Text
		if(guiTextEnergy != null) {
			guiTextEnergy.GetComponent<GUILiteText>().SetText(m_saveGame.EnergyLeft.ToString());
			if(m_saveGame.EnergyLeft >= m_saveGame.MaxEnergy) {
				guiTextEnergy.GetComponent<GUILiteText>().SetColor(Color.green);
			}
			else {
				guiTextEnergy.GetComponent<GUILiteText>().SetColor(Color.white);
			}
		}

		//Animations
		if(animationTimer <= 0) {
			// Each shine replays from frame 0 when its button is enabled and hides itself on its
			// last frame; the timer then restarts at 12 seconds.
			animationTimer = 12;
			if(guiPanelVIP_Shine != null && guiButtonVIP.GetComponent<GUILite>().Enabled) {
				guiPanelVIP_Shine.SetActive(true);
				guiPanelVIP_Shine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
				guiPanelVIP_Shine.GetComponent<GUILiteAnimatedPanel>().Play();
				guiPanelVIP_Shine.GetComponent<GUILiteAnimatedPanel>().OnLastFrame(() => { guiPanelVIP_Shine.SetActive(false); });
			}

			if(guiPanelPremiumShine != null && guiButtonPremium.GetComponent<GUILite>().Enabled) {
				guiPanelPremiumShine.SetActive(true);
				guiPanelPremiumShine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
				guiPanelPremiumShine.GetComponent<GUILiteAnimatedPanel>().Play();
				guiPanelPremiumShine.GetComponent<GUILiteAnimatedPanel>().OnLastFrame(() => { guiPanelPremiumShine.SetActive(false); });

                guiPanelPremiumIconShine.SetActive(true);
                guiPanelPremiumIconShine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
                guiPanelPremiumIconShine.GetComponent<GUILiteAnimatedPanel>().Play();
                guiPanelPremiumIconShine.GetComponent<GUILiteAnimatedPanel>().OnLastFrame(() => { guiPanelPremiumIconShine.SetActive(false); });
            }
		}
		else {
			animationTimer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Spends 20 premium for 100 energy; when the spend fails the purchase flag is cleared and a
	/// dialog explains why.
	/// </summary>
	public void ProcessEnergyPurchase(bool isCashShopPurchase = false) {
		if(m_saveGame.SpendPremium(20, false)) {
			m_saveGame.GiftEnergy(100, isCashShopPurchase, true);
			UpdateEnergyUI();
			UpdateCurrency();		//Update premium if CashShop is created
		}
		else {
			m_isPurchasingEnergy = false;
			new ConfirmationBox("Insufficiant Pure Aether to purchase Action Points", false, "Insufficient Premium For Energy", string.Empty, false);
		}
	}

	/// <summary>
	/// Ad callback: nothing happens unless the ad was watched. The counter is raised first so later
	/// energy boxes no longer offer the ad.
	/// </summary>
	public void RedeemEnergyFromAd(bool isAdWatched) {
		if(isAdWatched) {
			m_saveGame.AdsFreeEnergyRegenCount++;
			m_saveGame.GiftEnergy(24, false, true);
			UpdateEnergyUI();
		}
	}

	/// <summary>
	/// Ad callback that grants the FREE bundle amount and rebuilds the premium tab so the row order
	/// follows the new redemption count.
	/// </summary>
	public void RedeemPremiumFromAd(bool isAdWatched) {
		if(isAdWatched) {
			m_saveGame.AdsFreePremiumRedeemCount++;
            m_saveGame.AddPremium(Mathf.RoundToInt(ItemSettings.PremiumPurchaseNumbers[(int)ItemSettings.PremiumBundles.FREE][0]), false, true);
            SetUpPremiumTab();
			UpdateCurrency();		//Update premium if CashShop is created
		}
	}

	/// <summary>
	/// Ad callback for the tab stored in m_adsNonPremiumRedemptionType; the amount comes from the
	/// FREE row of the gold or orb table.
	/// </summary>
	public void RedeemNonPremiumFromAd(bool isAdWatched) {
		if(isAdWatched) {
			CashShopTabs tab = m_adsNonPremiumRedemptionType;

			int numResources = tab == CashShopTabs.ELEMATERIA ? ItemSettings.GoldPurchaseNumbers[(int)ItemSettings.NonPremiumBundles.FREE][0] : ItemSettings.OrbPurchaseNumbers[(int)ItemSettings.NonPremiumBundles.FREE][0];

			// The count is raised before the rebuild so the free bundle disappears once it reaches
			// 5.
			m_saveGame.AdsFreeElemateriaRedeemCount++;
			// The rebuild leaves every tab hidden, so each case below shows its tab again with
			// SetUpTab.
			SetUpNonPremiumTab();

			switch(tab) {
				case CashShopTabs.ELEMATERIA: {
						m_saveGame.AddGold(numResources, true);
						SetUpTab(CashShopTabs.ELEMATERIA);
						break;
					}
				case CashShopTabs.AIR: {
						m_saveGame.AddOrbs(ItemSettings.ElementOrbs.AIR, numResources, true);
						SetUpTab(CashShopTabs.AIR);
						break;
					}
				case CashShopTabs.EARTH: {
						m_saveGame.AddOrbs(ItemSettings.ElementOrbs.EARTH, numResources, true);
						SetUpTab(CashShopTabs.EARTH);
						break;
					}
				case CashShopTabs.FIRE: {
						m_saveGame.AddOrbs(ItemSettings.ElementOrbs.FIRE, numResources, true);
						SetUpTab(CashShopTabs.FIRE);
						break;
					}
				case CashShopTabs.WATER: {
						m_saveGame.AddOrbs(ItemSettings.ElementOrbs.WATER, numResources, true);
						SetUpTab(CashShopTabs.WATER);
						break;
					}
			}

			UpdateCurrency();
		}
	}
}
