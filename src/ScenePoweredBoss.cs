/*
 * Shows the powered boss screen. Start reads the save's chosen boss element and lock flag, then
 * builds one of two views inside a single main container: an eight-boss select grid, or a details
 * view for one boss with its HP bar, try count and three reward tiers. Picking an available boss
 * in the grid builds the details view and hides the grid, and Back destroys the details view and
 * shows the grid again. On an unlocked run, Start asks for confirmation, and OnConfirmBox saves
 * the element, the lock flag and full progress before loading the in-game scene in powered boss
 * mode; a locked run goes straight in. The builders and handlers all share the save object,
 * m_currWorldElem and the containers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ScenePoweredBoss : SceneMenuHUD 
{
    /// <summary>
    /// Parent of whichever view is built. Start creates it before calling either builder, and both
    /// builders add their container to it, so they depend on Start having run first.
    /// </summary>
    private GameObject mainContainer = null;
    /// <summary>
    /// Stays null until CreateBossSelectPanel runs. The button-up handler hides it after a pick and
    /// shows it again on Back, so those paths rely on the grid having been built.
    /// </summary>
    private GameObject pickElemContainer = null;
    /// <summary>
    /// A fresh container is made on each boss pick, and Back destroys the current one before the
    /// grid is shown again.
    /// </summary>
    private GameObject bossDetailsContainer = null;

    #region Member Variables

    /// <summary>
    /// World_Map acts as the "no boss chosen" value. Start shows the grid while it holds, and Back
    /// leaves the scene when it still holds.
    /// </summary>
    private WorldElements m_currWorldElem = WorldElements.World_Map;

    /// <summary>
    /// Fraction of boss HP left, with 1.0 meaning full. It is set in Start and only used to size
    /// the HP bar mask in CreateBossDetails.
    /// </summary>
    private float m_currBossHPPercent = 0.0f;

	#endregion

    #region Init

    public override void Awake()
	{
		base.Awake();
	}

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Setup runs in a fixed order: cache the save, start looping music, run base Start, pick and
    /// build a view from the save state, give it to the background as content, log the screen view,
    /// and init the HUD.
    /// </summary>
    public override void Start()
    {
		//Save the variable Reference
        m_saveGame = SaveGameManager.Instance.SaveGame;

		//Play Music
		AudioManager.Instance.PlayLoop( 1, SoundLibrary.GetSoundLayerString(SoundLayers.BGM) );

        base.Start();

        // Restores the element that OnConfirmBox saved, so a locked run reopens on the same boss.
        m_currWorldElem = m_saveGame.CurrPowerBossElem;

        // A locked run resumes from its saved progress, and any other run shows the boss at full
        // HP. For example, progress 0.4 draws the bar about 192 units wide (0.4 × 479).
        if (m_saveGame.PowerBossLocked)
        {
            m_currBossHPPercent = m_saveGame.PowerBossProgress;
        }
        else
        {
            m_currBossHPPercent = 1.0f;
        }

        // The InventoryBackground added here is fetched again near the end of Start to receive
        // mainContainer as its content, so it must be added before that lookup.
        gameObject.AddComponent<InventoryBackground>().Title = SceneText.Localized.MainMenu_PoweredBoss;
        mainContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-PowerBoss", new Vector2(0, SceneSettings.Gacha_Content_Offset), 6, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

        // The details view only opens directly when a run is locked and holds a real element. An
        // unlocked save, or a locked one still on World_Map, gets the grid.
        if (m_saveGame.PowerBossLocked && m_currWorldElem != WorldElements.World_Map)
        {
            CreateBossDetails();
        }
        else
        {
            CreateBossSelectPanel();
        }

        GetComponent<InventoryBackground>().Content = mainContainer;

        AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.screen_view, new Dictionary<string, System.Object>()
                                                    {
                                                        {"Screen", "poweredboss"}
                                                    });

		//Init the HUD
        InitHUD(true, true);

		// Marked as initialised only after both the view and the HUD exist.
		m_IsInit = true;
    }

    #endregion

    #region UI Management

    //Create All Boss Icons
    private void CreateBossSelectPanel()
    {
        // The grid's own container, kept in a field so the button-up handler can hide it after a
        // pick and show it again on Back.
        pickElemContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-PickElem", Vector3.zero, (int)GameLayer.GUI, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        mainContainer.GetComponent<GUILite>().AddChild(pickElemContainer);

        //Create Description 
        //Gen Current Local Time
        DateTime time = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 16, 0, 0, DateTimeKind.Utc);
        // Takes today's date at 16:00 UTC and converts it to the local time of day, so the reset
        // hour is shown in the player's zone. For example, a UTC−5 zone gives 11:00.
        TimeSpan ts = TimeZone.CurrentTimeZone.ToLocalTime(time).TimeOfDay;

        // Converts to a 12-hour clock: 11 stays 11 and 16 becomes 4. Both 0 and 12 give 0 here,
        // and the check below turns them into 12.
        int hours = ts.Hours % 12;
        if (hours == 0)
        {
            hours = 12;
        }
        // AM/PM is chosen from the 24-hour value, so 0 reads as 12AM and 12 reads as 12PM.
        string hourString = ts.Hours < 12 ? "AM" : "PM";

        // A locked run shows when the mode resets, with the hour and suffix joined without a space
        // (e.g. "4PM"), instead of the general description.
        string bossDesc = m_saveGame.PowerBossLocked ? string.Format(SceneText.Localized.PowerBoss_ResetsDaily, hours+hourString) : SceneText.Localized.PowerBoss_Desc; 

        GameObject descContainer = SceneManager.Instance.CreateText("GUI-Text-Title", bossDesc, new Rect(0, 380, 525, 80), SceneText.DefaultFont, (int)GameLayer.GUI, 30, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
        pickElemContainer.GetComponent<GUILite>().AddChild(descContainer);

        GameObject divider = SceneManager.Instance.CreatePanel("GUI-Panel-TopBorder", new Vector3(0.0f, 325, 0.0f), "Textures/GUI/Common/divider", (int)GameLayer.GUI);
        pickElemContainer.GetComponent<GUILite>().AddChild(divider);

        // i is the column (0–3) and j the row. x = -225 + 150i gives -225, -75, 75, 225, and y =
        // 140 - 200j gives 140 for the first row and -60 for the second.
        int i = 0;
        int j = 0;
        // Casts the integers 1 through 8 straight to WorldElements, so the grid relies on those
        // enum values being the eight boss elements. A value that matches no case keeps levelReq
        // at 0 and is always available.
        for (int ix = 1; ix < 9; ix++)
        {
            WorldElements elem = (WorldElements)ix;
            int levelReq = 0;
            switch (elem)
            {
                case WorldElements.Earth:
                    levelReq = 24;
                    break;
                case WorldElements.Fire:
                    levelReq = 16;
                    break;
                case WorldElements.Ice:
                    levelReq = 36;
                    break;
                case WorldElements.Lightning:
                    levelReq = 12;
                    break;
                case WorldElements.Magma:
                    levelReq = 20;
                    break;
                case WorldElements.Mud:
                    levelReq = 28;
                    break;
                case WorldElements.Water:
                    levelReq = 32;
                    break;
                case WorldElements.Wind:
                    levelReq = 4;
                    break;
            }
            GameObject elemButton;
            // A boss is available once LastClearedLevel reaches its requirement. Fire needs 16, so
            // a save cleared to level 15 shows Fire locked and a save at 16 shows it available.
            if (m_saveGame.LastClearedLevel >= levelReq)
            {
                // Only available bosses get the "GUI-Button-BossSelect-" ID that the button-up
                // handler parses. The sort order GUI + 1 + ix gives each button its own layer
                // above the container.
                elemButton = SceneManager.Instance.CreateButton("GUI-Button-BossSelect-" + elem.ToString(), new Vector3(-225 + (150 * i), 140 - (200 * j), 0.0f),
                    "Textures/HUD/hud_power_" + elem.ToString().ToLower(), ((int)GameLayer.GUI) + 1 + ix, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
                pickElemContainer.GetComponent<GUILite>().AddChild(elemButton);
            }
            else
            {
                // Locked bosses use a "BossSelectLocked-" ID, which the up handler's "BossSelect-"
                // prefix test does not match. They also carry an unlock caption built from the
                // boss name and the required level.
                elemButton = SceneManager.Instance.CreateButton("GUI-Button-BossSelectLocked-" + elem.ToString(), new Vector3(-225 + (150 * i), 140 - (200 * j), 0.0f),
                                                                "Textures/HUD/hud_power_" + elem.ToString().ToLower(), ((int)GameLayer.GUI) + 1 + ix, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, 
                                                                string.Format(SceneText.Localized.PowerBoss_UnlockReq, SceneText.GetBossName(elem), levelReq.ToString()),
                                                                new Vector2(0f, -145f), 26, true, true);
                pickElemContainer.GetComponent<GUILite>().AddChild(elemButton);

                elemButton.GetComponent<GUILiteButton>().SetButtonAsActive(true, false);
            }

            GameObject nameContainer = SceneManager.Instance.CreateText("GUI-Text-BossSelect-" + elem.ToString(), SceneText.GetLocalizedElemName(elem).ToUpper(), new Vector2(0, -75f), SceneText.DefaultFont, (int)GameLayer.GUI, 38, GUIAnchorPoint.MIDDLE_MIDDLE);
            elemButton.GetComponent<GUILite>().AddChild(nameContainer);
            // Indexes PowerBossLevel by the element's integer value, so the array must cover
            // indices 1 through 8.
            GameObject levelContainer = SceneManager.Instance.CreateText("GUI-Text-BossLevel-" + elem.ToString(), string.Format(SceneText.Localized.PowerBoss_Lvl, (m_saveGame.PowerBossLevel[(int)elem]).ToString()), new Vector2(0, -110f), SceneText.DefaultFont, (int)GameLayer.GUI, 24, GUIAnchorPoint.MIDDLE_MIDDLE);
            elemButton.GetComponent<GUILite>().AddChild(levelContainer);

            //Increment Pos
            i++;
            // After four buttons the column resets and the next row starts, which gives two rows
            // of four.
            if (i >= 4)
            {
                i = 0;
                j++;
            }

            // While a run is locked, each button, including available ones, is deactivated and
            // disabled, so the grid is for viewing only.
            if (m_saveGame.PowerBossLocked)
            {
                elemButton.GetComponent<GUILiteButton>().SetButtonAsActive(false, false);
                elemButton.GetComponent<GUILiteButton>().Disable(false);
            }
        }

        GameObject bottomDivider = SceneManager.Instance.CreatePanel("GUI-Panel-BottomBorder", new Vector3(0.0f, -290, 0.0f), "Textures/GUI/Common/divider", (int)GameLayer.GUI);
        pickElemContainer.GetComponent<GUILite>().AddChild(bottomDivider);

        // Locked runs also get a warning box below the bottom divider.
        if (m_saveGame.PowerBossLocked)
        {
            GameObject alertBG = SceneManager.Instance.CreatePanel("GUI-Panel-BlueBox", new Vector3(0.0f, -350, 0.0f), "Textures/GUI/PowerBoss/box_transblue", (int)GameLayer.GUI);
            pickElemContainer.GetComponent<GUILite>().AddChild(alertBG);

            GameObject container = SceneManager.Instance.CreateText("GUI-Text-Warning", SceneText.Localized.PowerBoss_NoMoreBoss, Vector2.zero,
                SceneText.DefaultFont, (int)GameLayer.GUI, 28, GUIAnchorPoint.MIDDLE_MIDDLE);
            alertBG.GetComponent<GUILite>().AddChild(container);
        }
    }

    //Create Boss Details View
    private void CreateBossDetails()
    {
        // Called from Start for a locked run, or from the button-up handler after a pick. It
        // relies on m_currWorldElem already holding the chosen element, because the icon, name,
        // level, sprite and rewards all read it.
        bossDetailsContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-BossDetails", Vector3.zero, (int)GameLayer.GUI, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        mainContainer.GetComponent<GUILite>().AddChild(bossDetailsContainer);

        //Create Description
        GameObject descContainer = SceneManager.Instance.CreateText("GUI-Text-Title", SceneText.Localized.PowerBoss_BossHint, new Rect(0, 380, 525, 80), SceneText.DefaultFont, (int)GameLayer.GUI, 30, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(descContainer);

        GameObject topDivider = SceneManager.Instance.CreatePanel("GUI-Panel-TopBorder", new Vector3(0.0f, 325, 0.0f), "Textures/GUI/Common/divider", (int)GameLayer.GUI);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(topDivider);

        //Create Container
        GameObject elemIcon = SceneManager.Instance.CreatePanel("GUI-Panel-ElemIcon", new Vector3(-255, 260, 0.0f),
            "Textures/GUI/Memories/Icons/memory_" + m_currWorldElem.ToString().ToLower(), ((int)GameLayer.GUI) + 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(elemIcon);

        GameObject elemNameContainer = SceneManager.Instance.CreatePanel("GUI-Panel-TitleFade", new Vector3(20, 260, 0), "Textures/GUI/PowerBoss/title_transblack", (int)GameLayer.GUI);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(elemNameContainer);
        // The boss name and level sit inside the title bar, and the try count from the save sits
        // at its right side.
        GameObject elemName = SceneManager.Instance.CreateText("GUI-Text-BossName", SceneText.GetBossName(m_currWorldElem).ToUpper(), new Vector2(77.5f, 1), SceneText.DefaultFont, (int)GameLayer.GUI, 32, GUIAnchorPoint.TOP_LEFT);
        elemNameContainer.GetComponent<GUILite>().AddChild(elemName);
        GameObject elemLevel = SceneManager.Instance.CreateText("GUI-Text-BossLevel", string.Format(SceneText.Localized.PowerBoss_Lvl, (m_saveGame.PowerBossLevel[(int)m_currWorldElem])), new Vector2(77.5f, 35), SceneText.DefaultFont, (int)GameLayer.GUI, 26, GUIAnchorPoint.TOP_LEFT);
        elemNameContainer.GetComponent<GUILite>().AddChild(elemLevel);
        GameObject elemRespawn = SceneManager.Instance.CreateText("GUI-Text-Try", string.Format(SceneText.Localized.PowerBoss_Try,(m_saveGame.PowerBossTries).ToString()), new Vector2(425, 40), SceneText.DefaultFont, (int)GameLayer.GUI, 20, GUIAnchorPoint.TOP_LEFT);
        elemNameContainer.GetComponent<GUILite>().AddChild(elemRespawn);

        //Create HP Bar
        GameObject hpText = SceneManager.Instance.CreateText("GUI-Text-HP", SceneText.Localized.PowerBoss_HP, new Vector2(-260f, 185f), SceneText.DefaultFont, (int)GameLayer.GUI, 28, GUIAnchorPoint.MIDDLE_LEFT);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(hpText);

        // The HP background and the mask both hang off the HP label, anchored at its right edge
        // with their pivot on the left, so both start just right of the label and extend to the
        // right.
        GameObject hpBG = SceneManager.Instance.CreatePanel("GUI-Panel-HpBg", new Vector3(-10f, 0), "Textures/GUI/PowerBoss/boss_hp_bg", (int)GameLayer.GUI, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
        hpBG.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
        hpText.GetComponent<GUILite>().AddChild(hpBG);

        // The mask's width is 479 × m_currBossHPPercent and clips the full-size bar image. Full HP
        // shows all 479 units, and 0.25 shows about 120. showMaskGraphic is false, so the mask's
        // own black texture is hidden.
        GameObject mask = SceneManager.Instance.CreatePanel("GUI-Mask-HPBar", new Vector3(-10f, 0), "Textures/GUI/Common/common_ui_1x1_black", (int)GameLayer.GUI + 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
        mask.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
        mask.AddComponent<Mask>().showMaskGraphic = false;
        mask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 23);
        mask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 479 * m_currBossHPPercent);
        hpText.GetComponent<GUILite>().AddChild(mask);
        // The bar is anchored middle-left inside the mask, so a narrower mask cuts it from the
        // right.
        GameObject hpBar = SceneManager.Instance.CreatePanel("GUI-Panel-HPBar", Vector3.zero, "Textures/HUD/boss_hp", (int)GameLayer.GUI, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT);
        mask.GetComponent<GUILite>().AddChild(hpBar);

        GameObject icon = SceneManager.Instance.CreatePanel("GUI-Panel-BossSprite", new Vector3(0.0f, 0, 0.0f), "Textures/GUI/PowerBoss/boss_" + m_currWorldElem.ToString().ToLower(),
            (int)GameLayer.GUI, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(icon);
        
        //Create TIER 1 REWARD
        string tryText = (m_saveGame.PowerBossTries <= 1) ? SceneText.Localized.PowerBoss_OneTry : SceneText.Localized.PowerBoss_FailedToObtain.ToUpper();
        // Tier one stays obtainable only while PowerBossTries is at most 1. From the second try
        // on, it shows the failed label in red on a black underlay. For example, 3 tries fails
        // tier one but keeps tier two, whose limit is 5.
        Color textColor = (m_saveGame.PowerBossTries <= 1) ? Color.white : Color.red;
        string underlayBG = string.Empty;
        if (m_saveGame.PowerBossTries <= 1)
        {
            underlayBG = "Textures/GUI/PowerBoss/powerboss_bg_blue";
        }
        else
        {
            underlayBG = "Textures/GUI/PowerBoss/powerboss_bg_black";
        }
        GameObject tierOneBG = SceneManager.Instance.CreatePanel("GUI-Panel-TierOneUnderlay", new Vector3(-210.0f, -245, 0.0f), underlayBG, (int)GameLayer.GUI);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierOneBG);
        tierOneBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200);
        GameObject tierOneTitle = SceneManager.Instance.CreateText("GUI-Text-OneTry", tryText.ToUpper(), new Vector2(-210.0f, -180), SceneText.DefaultFont,(int)GameLayer.GUI + 1, 24, GUIAnchorPoint.MIDDLE_MIDDLE, textColor);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierOneTitle);
        GameObject tierOneRewardContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-OneTry", new Vector3(-210.0f, -245, 0.0f), (int)GameLayer.GUI + 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierOneRewardContainer);
        // Copies this element's first reward tier. Each entry is [resource type, base amount].
        List<int[]> rewardList = new List<int[]>(PowerBossSettings.BossRewards[(int)m_currWorldElem][0]);
        for (int i = 0; i < rewardList.Count; i++)
        {
            // Centres n rewards 140 apart with x = -140·(n−1)/2 + 140i, so 3 rewards sit at -140,
            // 0 and 140. The amount scales with boss level, so a base of 50 at level 3 shows 150.
            GameObject reward = SceneManager.Instance.CreateItemPanel("GUI-Panel-TierOneReward-" + i, new Vector3(-140f * ((rewardList.Count - 1) / 2.0f) + (140f * i), 0, 0f), (ResourceType)rewardList[i][0], (int)GameLayer.GUI, GUIAnchorPoint.MIDDLE_MIDDLE, rewardList[i][1] * m_saveGame.PowerBossLevel[(int)m_currWorldElem], true, false, false, GUIShopState.None);
            tierOneRewardContainer.GetComponent<GUILite>().AddChild(reward);
        }
        // The row is shrunk to 70% after placement, so the 140-unit spacing appears as 98.
        tierOneRewardContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

        GameObject dividerOne = SceneManager.Instance.CreatePanel("GUI-Panel-DividerOne", new Vector3(-105f, -245, 0.0f), "Textures/GUI/PowerBoss/tiny_divider", (int)GameLayer.GUI + 1);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(dividerOne);

        //Create TIER 2 REWARD
        string tryText2 = (m_saveGame.PowerBossTries <= 5) ? SceneText.Localized.PowerBoss_TwoTries : SceneText.Localized.PowerBoss_FailedToObtain.ToUpper();
        // Tier two uses the same rule as tier one, with a limit of 5 tries instead of 1.
        Color textColor2 = (m_saveGame.PowerBossTries <= 5) ? Color.white : Color.red;
        string underlayBG2 = string.Empty;
        if (m_saveGame.PowerBossTries <= 5)
        {
            underlayBG2 = "Textures/GUI/PowerBoss/powerboss_bg_blue";
        }
        else
        {
            underlayBG2 = "Textures/GUI/PowerBoss/powerboss_bg_black";
        }
        GameObject tierTwoBG = SceneManager.Instance.CreatePanel("GUI-Panel-TierTwoUnderlay", new Vector3(0.0f, -245, 0.0f), underlayBG2, (int)GameLayer.GUI);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierTwoBG);
        tierTwoBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200);
        GameObject tierTwoTitle = SceneManager.Instance.CreateText("GUI-Text-TwoTry", tryText2.ToUpper(), new Vector2(-0f, -180), SceneText.DefaultFont, (int)GameLayer.GUI + 1, 24, GUIAnchorPoint.MIDDLE_MIDDLE, textColor2);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierTwoTitle);
        GameObject tierTwoRewardContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-twoTry", new Vector3(0.0f, -245, 0.0f), (int)GameLayer.GUI + 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierTwoRewardContainer);
        // Index 1 picks the second reward tier for the same element.
        rewardList = new List<int[]>(PowerBossSettings.BossRewards[(int)m_currWorldElem][1]);
        for (int i = 0; i < rewardList.Count; i++)
        {
            GameObject reward = SceneManager.Instance.CreateItemPanel("GUI-Panel-TierTwoReward-" + i, new Vector3(-140f * ((rewardList.Count - 1) / 2.0f) + (140f * i), 0, 0f), (ResourceType)rewardList[i][0], (int)GameLayer.GUI, GUIAnchorPoint.MIDDLE_MIDDLE, rewardList[i][1] * m_saveGame.PowerBossLevel[(int)m_currWorldElem], true, false, false, GUIShopState.None);
            tierTwoRewardContainer.GetComponent<GUILite>().AddChild(reward);
        }
        tierTwoRewardContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

        GameObject dividerTwo = SceneManager.Instance.CreatePanel("GUI-Panel-DividerTwo", new Vector3(105f, -245, 0.0f), "Textures/GUI/PowerBoss/tiny_divider", (int)GameLayer.GUI + 1);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(dividerTwo);

        //Create TIER 3 REWARD

        underlayBG2 = "Textures/GUI/PowerBoss/powerboss_bg_blue";
        
        // The third tier has no try check: its underlay is always blue and its title gets no
        // colour argument.
        GameObject tierSixBG = SceneManager.Instance.CreatePanel("GUI-Panel-TierSixUnderlay", new Vector3(210.0f, -245, 0.0f), underlayBG2, (int)GameLayer.GUI);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierSixBG);
        tierSixBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 200);
        GameObject tierThreeTitle = SceneManager.Instance.CreateText("GUI-Text-SixTry", SceneText.Localized.PowerBoss_FiveTries.ToUpper(), new Vector2(210f, -180), SceneText.DefaultFont, (int)GameLayer.GUI + 1, 24, GUIAnchorPoint.MIDDLE_MIDDLE);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierThreeTitle);
        GameObject tierThreeRewardContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-SixTry", new Vector3(210f, -245, 0.0f), (int)GameLayer.GUI + 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        bossDetailsContainer.GetComponent<GUILite>().AddChild(tierThreeRewardContainer);
        // Index 2 picks the third reward tier, using the same layout and level scaling as the
        // other two.
        rewardList = new List<int[]>(PowerBossSettings.BossRewards[(int)m_currWorldElem][2]);
        for (int i = 0; i < rewardList.Count; i++)
        {
            GameObject reward = SceneManager.Instance.CreateItemPanel("GUI-Panel-TierThreeReward-" + i, new Vector3(-140f * ((rewardList.Count - 1) / 2.0f) + (140f * i), 0, 0f), (ResourceType)rewardList[i][0], (int)GameLayer.GUI, GUIAnchorPoint.MIDDLE_MIDDLE, rewardList[i][1] * m_saveGame.PowerBossLevel[(int)m_currWorldElem], true, false, false, GUIShopState.None);
            tierThreeRewardContainer.GetComponent<GUILite>().AddChild(reward);
        }
        tierThreeRewardContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

        //Start Button
        GameObject startContainer = SceneManager.Instance.CreateDynamicButton("GUI-Button-Start", new Vector3(0, -350f), SceneText.Localized.PowerBoss_Fight, (int)GameLayer.GUI, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        // Both button handlers switch on the ID "GUI-Button-Start", so the ID must stay exactly
        // this.
        bossDetailsContainer.GetComponent<GUILite>().AddChild(startContainer);
        startContainer.GetComponent<GUILiteDynamicButton>().EnableButtonAnimation();

        bossDetailsContainer.transform.localScale = Vector3.one;
    }
    #endregion

	#region GUI Event Handlers

	/// <summary>
	/// Press handling only plays sounds. The base handler gets first claim, and any ID starting
	/// with "GUI-Button-BossSelect", which also matches the locked "BossSelectLocked-" buttons,
	/// plays the click sound. Back and Start click too, and any other ID returns false so the
	/// caller keeps looking.
	/// </summary>
	public override bool GUIButtonDownHandler(GameObject obj)
	{
        if(base.GUIButtonDownHandler(obj))
        {
            return true;
        }
		else if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-BossSelect"))
        {
            AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));

            return true;
        }
		//Buttons
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
			case "GUI-Button-Back":
            case "GUI-Button-Start":
            {
                AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));

                return true;
            }
			default:
			{
				return false;
			}
		}
	}

	/// <summary>
	/// Release handling does the actual work. The base handler gets first claim, then an available
	/// boss pick, then Start and Back.
	/// </summary>
	public override bool GUIButtonUpHandler(GameObject obj)
	{
        if (base.GUIButtonUpHandler(obj))
        {
            return true;
        }
        else if (obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-BossSelect-"))
        {
            // For example, "GUI-Button-BossSelect-Fire" splits into GUI, Button, BossSelect and
            // Fire, and index 3 is parsed back to the enum. Element names therefore must not
            // contain '-'. Enum.Parse throws ArgumentException on a name it does not know.
            String worldString = obj.GetComponent<GUILiteButton>().ID.Split('-')[3];
            var v = (WorldElements)Enum.Parse(typeof(WorldElements), worldString);

            m_currWorldElem = v;
            // The details view is built before the grid is hidden, and both stay children of
            // mainContainer.
            CreateBossDetails();
            pickElemContainer.SetActive(false);

            return true;
        }
		//Buttons
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
            case "GUI-Button-Start":
            {
                // A new run first asks for confirmation, and the save is only written in
                // OnConfirmBox with the ID "BossSelectConfirm".
                if (!m_saveGame.PowerBossLocked)
                {
                    new ConfirmationBox(SceneText.Localized.PowerBoss_Warning, true, "BossSelectConfirm", string.Empty, false);
                    return true;
                }

                // A locked run launches directly, using the same level 1, element and mode
                // settings that OnConfirmBox uses.
                LevelManager.Instance.CurrentLevel = 1;
                m_saveGame.CurrWorld = m_currWorldElem;
                LevelManager.Instance.Mode = EditMode.NONE;
                LevelManager.Instance.StartMode = StartModeType.POWERBOSS;
                SceneManager.Instance.GoToScene("SceneInGame", true, true);
                return true;
            }
            case "GUI-Button-Back":
            {
                // In the details view of a locked run, Back leaves for the challenges scene. On an
                // unlocked run it destroys the details, resets the element to World_Map and shows
                // the grid again, so a new pick builds a fresh view.
                if (m_currWorldElem != WorldElements.World_Map)
                {
                    if (m_saveGame.PowerBossLocked)
                    {
                        ManagerSettings.World_CurrentElement = WorldElements.Challenges;
                        SceneManager.Instance.GoToScene("SceneChallenges", true, false);
                    }
                    else
                    {
                        m_currWorldElem = WorldElements.World_Map;
                        Destroy(bossDetailsContainer);
                        pickElemContainer.SetActive(true);
                    }
                }
                else
                {
                    // With no boss chosen, Back sets the world element to Challenges and loads
                    // that scene.
                    ManagerSettings.World_CurrentElement = WorldElements.Challenges;
                    SceneManager.Instance.GoToScene("SceneChallenges", true, false);
                }
                return true;
            }
			default:
			{
				return false;
			}
		}
	}

    /// <summary>
    /// Only the "BossSelectConfirm" ID is acted on. The cast expects every message arriving here to
    /// be a MessageConfirmBoxConfirm; any other type throws InvalidCastException.
    /// </summary>
    public override void OnConfirmBox( Message m )
    {
        base.OnConfirmBox(m);

        MessageConfirmBoxConfirm message = (MessageConfirmBoxConfirm) m;
        switch (message.ID)
        {
            case "BossSelectConfirm":
            {
                // The element, lock flag and full progress are saved before the scene change.
                // Reopening the screen then goes straight to this boss's details at full HP, and
                // the grid becomes view-only.
                m_saveGame.CurrPowerBossElem = m_currWorldElem;
                m_saveGame.PowerBossLocked = true;
                m_saveGame.PowerBossProgress = 1.0f;
                m_saveGame.Save(true);

                // Same launch settings as a locked Start press: level 1, the chosen element as the
                // current world, no edit mode and powered boss start mode.
                LevelManager.Instance.CurrentLevel = 1;
                m_saveGame.CurrWorld = m_currWorldElem;
                LevelManager.Instance.Mode = EditMode.NONE;
                LevelManager.Instance.StartMode = StartModeType.POWERBOSS;
                SceneManager.Instance.GoToScene("SceneInGame", true, true);
            }
            break;
        }
    }
    #endregion

    #region Messages

    public override void Update()
    {
        base.Update();

        // The Messenger is pumped every frame after the base update, using this frame's delta
        // time.
        Messenger.Update(Time.deltaTime);
    }
    #endregion
}
