/*
 * Runs the world-map menu: it builds a ring of level buttons from a tab-separated table, lets the
 * player spin the map by dragging, and walks a chosen level through a rewards popup, then an intel
 * chart, then play or auto-play. Start waits until asset bundles have loaded, and Update keeps
 * calling it until m_IsInit is set. Pressing a world button stores the level, world and stage type
 * in LevelManager, m_saveGame and ManagerSettings, sets m_reqPower and builds the rewards panel.
 * The Tips, RewardsPlay, IntelConfirm, Auto and Back buttons then read that shared state.
 * Auto-play creates an InGameRoulette that Update ticks until a ROULETTE_ENDED message clears it.
 * Drag start and stop messages switch Update between following the finger and easing the map to a
 * fixed snap angle.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class SceneWorldMap : SceneMenuHUD {
    private const float m_maxPowerDisplay = 225f;

    /// <summary>
    /// Progress of the snap easing after a drag ends. Starting at 1 means no easing runs until
    /// OnDraggingStopped resets it to 0. Update adds Time.deltaTime each frame while it is below 1,
    /// so one snap takes about a second.
    /// </summary>
    private float angleLerpTimer = 1f;

    [Header("SceneWorldMap Pointers")]
    [SerializeField]
    private GUILiteButton guiButtonChallenges;
    private GameObject buttonContainer;

    private GameObject guiPanelTutorialPointer;
    [SerializeField]
    private GUILitePanel guiPanelBackground;

    /// <summary>
    /// Set and cleared by the drag messages; while true, Update rotates the map to follow
    /// dragTouchID[0].
    /// </summary>
    private bool isDraggingMap = false;
    /// <summary>
    /// Touch IDs from drag-start messages, removed again on drag stop. Only the first entry is
    /// followed. The list is recreated in OnEnable, so IDs left from an earlier enable are dropped.
    /// </summary>
    private List<int> dragTouchID;

    /// <summary>
    /// Holds two different things. During a drag it is the previous touch angle in radians around
    /// the rotation pivot, with -361 meaning no sample has been taken yet. After release it is the
    /// background's z rotation in degrees, which is where the snap easing starts.
    /// </summary>
    private float prevAngle;

    /// <summary>
    /// Local position of the previously placed world button; PopulateWorld draws each path segment
    /// from the current button back to this point.
    /// </summary>
    private Vector3 prevPos;

    /// <summary>
    /// World buttons indexed by their table row. Row 0 of the table is skipped and the array has
    /// one more slot than rows, so slot 0 and the last slot stay null. Slot 1 is the first level,
    /// which the tutorial code enables and disables.
    /// </summary>
    private GameObject[] worldButtons;

    [SerializeField]
    private GameObject guiPanelBlackOverlay;
    [SerializeField]
    private GameObject guiPanelPopupBlackout;

    private GameObject webContainer;
    /// <summary>
    /// Chart built by DisplayPowerScreen inside intelContainer; it is destroyed and rebuilt each
    /// time the intel view opens.
    /// </summary>
    private GameObject powerScreenContainer;

    /// <summary>
    /// Created once in Start by CreateElementalPolygon and hidden until the Tips or RewardsPlay
    /// button shows it; Back uses its active state to decide where to return.
    /// </summary>
    private GameObject intelContainer;
    private GameObject[] elemIcons;

    private GameObject superEffectiveBorder;
    private GameObject warningText;
    private GameObject proceedWarningText;
    /// <summary>
    /// Proceed button in the intel view; DisplayPowerScreen hides it when the view is opened as a
    /// tip and shows it otherwise.
    /// </summary>
    private GameObject proceedButton;
    private GameObject warningContainer;

    /// <summary>
    /// Rewards popup for the selected level, rebuilt on every selection. It is null until the first
    /// selection, which is why Back checks it for null.
    /// </summary>
    private GameObject rewardsContainer;

    /// <summary>
    /// Power value of the selected level from ManagerSettings.CalculatePowerDampening. It sets the
    /// numbers on the enemy-defence axis and the offset of every player power bar.
    /// </summary>
    private int m_reqPower;

    /// <summary>
    /// Non-null only while an auto-play roulette runs. Button handlers pass input to it first and
    /// Update ticks it; the ROULETTE_ENDED message sets it back to null.
    /// </summary>
    private InGameRoulette m_roulette;

    public override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Registers the four message handlers that OnDisable removes again, so the scene receives
    /// scene, GUI and drag messages only while enabled.
    /// </summary>
    public override void OnEnable() {
        base.OnEnable();
        dragTouchID = new List<int>();

        Messenger.Listen(typeof(MessageSceneEvent), OnSceneEvent);
        Messenger.Listen(typeof(MessageGameGUI), OnGameGUIMessage);
        Messenger.Listen(typeof(MessageGameDragStart), OnDraggingStarted);
        Messenger.Listen(typeof(MessageGameDragStop), OnDraggingStopped);
    }

    public override void OnDisable() {
        base.OnDisable();
        Messenger.Remove(typeof(MessageSceneEvent), OnSceneEvent);
        Messenger.Remove(typeof(MessageGameGUI), OnGameGUIMessage);
        Messenger.Remove(typeof(MessageGameDragStart), OnDraggingStarted);
        Messenger.Remove(typeof(MessageGameDragStop), OnDraggingStopped);
    }

    /// <summary>
    /// Exits early when asset bundles are not loaded yet; Update calls Start again every frame
    /// until initialisation finishes.
    /// </summary>
    public override void Start() {
        if(!DDAssetBundleManager.Instance.HasLoaded) {
            return;
        }

        // m_saveGame must be assigned before anything below reads it, including PopulateWorld and
        // the button handlers.
        m_saveGame = SaveGameManager.Instance.SaveGame;

        DarkletTeamManager.Instance.RefreshTeamStats();
        AudioManager.Instance.PlayLoop(2, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);

        base.Start();

        // The ratings prompt appears only when no download prompt is pending, so the two dialogs
        // never open together here.
        if(!m_saveGame.RequiresDownloadPrompt && m_saveGame.RequiresRatingsPrompt) {
            new ConfirmationBox(SceneText.Localized.RatingsPrompt_BodyText, "Ratings Prompt", new List<string>() { SceneText.Localized.RatingsPrompt_Never, SceneText.Localized.RatingsPrompt_NotNow, SceneText.Localized.RatingsPrompt_RateUs });
        }

        // Resets the current world and stage type so the map does not keep the selection from the
        // last played stage.
        m_saveGame.CurrWorld = WorldElements.World_Map;
        ManagerSettings.World_CurrentStageType = StageTypes.None;

        // Builds the level buttons; this needs guiPanelBackground and m_saveGame, and it fills
        // worldButtons for the tutorial code.
        PopulateWorld();

        // InventoryBackground is added only here; every later GetComponent<InventoryBackground>()
        // call relies on it. It stays hidden until a level is selected.
        gameObject.AddComponent<InventoryBackground>().SetVisibleBackground(false);
        GetComponent<InventoryBackground>().SetBackgroundDepth(6);
        // CreateElementalPolygon assigns intelContainer, so it must run before intelContainer is
        // hidden two lines below, or that call would hit a null reference.
        CreateElementalPolygon();
        GetComponent<InventoryBackground>().SetVisible(false);
        guiPanelPopupBlackout.SetActive(false);
        intelContainer.SetActive(false);

        // Challenges stays disabled until the tutorial is complete; EnableBottomButtons turns it
        // on again.
        if(!m_saveGame.TutorialComplete) {
            guiButtonChallenges.Disable(true);
        }

        InitHUD(true, true);

        if(m_saveGame.RequiresLoseTips) {
            CreateLoseTipsPanel();
        }

        // Marks the scene as initialised; this stops Update from calling Start again and lets the
        // drag and snap logic run.
        m_IsInit = true;
    }

    /// <summary>
    /// On READY, enables the first level button and turns off its tutorial pointer when the
    /// stage-one tutorial is available. On EXIT, sends a message that fades the background music
    /// out over one second.
    /// </summary>
    public override void OnSceneEvent(Message m) {
        base.OnSceneEvent(m);

        MessageSceneEvent e = (MessageSceneEvent)m;

        switch(e.Event) {
            case SceneEvent.READY:
                if(m_saveGame.StageOneTutorialAvailable) {
                    worldButtons[1].GetComponent<GUILiteButton>().Enable(true);
                    worldButtons[1].GetComponent<GUILiteButton>().SetTutorialPointer(false);
                }

                break;
            case SceneEvent.EXIT:
                new MessageMusicFade(false, 1f, 0f, SoundLayers.BGM);
                break;
        }
    }

    /// <summary>
    /// Reacts to game GUI messages; only ROULETTE_ENDED does any work.
    /// </summary>
    private void OnGameGUIMessage(Message m) {
        MessageGameGUI gui = (MessageGameGUI)m;

        switch(gui.GameEvent) {
            case GameGUIEvents.GAME_UNPAUSE:
                break;
            // The roulette has finished: removes the dark overlay, refreshes energy, currency and
            // HUD indicators after the rewards, and drops the roulette so input and Update stop
            // going to it.
            case GameGUIEvents.ROULETTE_ENDED: {
                guiPanelBlackOverlay.SetActive(false);
                cashShop.UpdateEnergyUI();
                cashShop.UpdateCurrency();
                RefreshHUDIndicators();

                m_roulette = null;
                break;
            }
        }
    }

    /// <summary>
    /// Button-press handler. It tries the base HUD first, then the running roulette. For this
    /// scene's own buttons it only plays the click sound and reports the press as handled; the
    /// actions happen on release in GUIButtonUpHandler.
    /// </summary>
    public override bool GUIButtonDownHandler(GameObject obj) {
        if(base.GUIButtonDownHandler(obj)) {
            return true;
        }

        if(m_roulette != null) {
            if(m_roulette.HandleButtonDown(obj)) {
                return true;
            }
        }

        // Any ID containing these substrings, including every GUI-WorldButton-* level button, is
        // handled here before the exact-match switch.
        if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Back") || obj.GetComponent<GUILiteButton>().ID.Contains("GUI-WorldButton")) {
            AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }

        switch(obj.GetComponent<GUILiteButton>().ID) {
            case "GUI-Button-Back":
            case "GUI-Button-Challenges":
            case "GUI-Button-Tips":
            case "GUI-Button-RewardsPlay":
            case "GUI-Button-IntelConfirm":
            case "GUI-Button-Auto":
                AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                return true;
        }

        return false;
    }

    /// <summary>
    /// Button-release handler with the same priority order as the press handler: base HUD, then
    /// roulette, then this scene's buttons.
    /// </summary>
    public override bool GUIButtonUpHandler(GameObject obj) {
        if(base.GUIButtonUpHandler(obj)) {
            return true;
        }

        if(m_roulette != null) {
            if(m_roulette.HandleButtonUp(obj)) {
                return true;
            }
        }

        // World button IDs have the form GUI-WorldButton-<world>-<level>-<size>, built in
        // PopulateWorld. For example, GUI-WorldButton-Fire-12-Small splits into chunks[2] = Fire,
        // chunks[3] = 12 and chunks[4] = Small. World and size names must therefore contain no
        // '-', and they must parse as WorldElements and StageTypes, or Enum.Parse throws.
        if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-WorldButton")) {
            string[] chunks = obj.GetComponent<GUILiteButton>().ID.Split('-');

            WorldElements levelWorld = (WorldElements)Enum.Parse(typeof(WorldElements), chunks[2]);
            int level = Int32.Parse(chunks[3]);

            LevelManager.Instance.CurrentLevel = level;

            m_saveGame.CurrWorld = levelWorld;

            ManagerSettings.World_CurrentStageType = (StageTypes)Enum.Parse(typeof(StageTypes), chunks[4]);

            // The rewards popup opens only when the save was loaded from the server or the world
            // is Wind; otherwise the download-rewards prompt is shown. After this branch the
            // switch below has no case for a world button, so the method returns false.
            if(m_saveGame.IsLoadFromServer || levelWorld == WorldElements.Wind) {
                m_reqPower = ManagerSettings.CalculatePowerDampening(level);
                CreateStageRewards();
            } else {
                SceneManager.Instance.CreateDownloadRewardsPrompt();
            }
        }

        // Default energy cost. Per stage type the costs are Small 3, Medium 6, Elemental 9, and 12
        // for Boss or any other type. The same table appears in CreateStageRewards, which shows
        // the costs on the buttons.
        int energyCost = 12;

        switch(obj.GetComponent<GUILiteButton>().ID) {
            case "GUI-Button-Auto":
                switch(ManagerSettings.World_CurrentStageType) {
                    case StageTypes.Small:
                        energyCost = 3;
                        break;
                    case StageTypes.Medium:
                        energyCost = 6;
                        break;
                    case StageTypes.Elemental:
                        energyCost = 9;
                        break;
                    case StageTypes.Boss:
                    default:
                        energyCost = 12;
                        break;
                }

                // Energy is spent at once. If SpendEnergy refuses, the buy-energy panel opens
                // instead and nothing else changes.
                if(m_saveGame.SpendEnergy(energyCost) && energyCost > 0) {
                    AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.DAILY, 0, 1, false);

                    // Hides the rewards and intel panels and the popup background, then covers the
                    // map with the overlay while the roulette runs.
                    rewardsContainer.SetActive(false);
                    intelContainer.SetActive(false);

                    GetComponent<InventoryBackground>().SetVisible(false);
                    guiPanelPopupBlackout.SetActive(false);

                    GetComponent<InventoryBackground>().Title = SceneText.Localized.WorldMap_StageRewards;
                    guiPanelBlackOverlay.SetActive(true);
                    // The roulette gets the same reward list that the rewards popup displayed,
                    // plus a flag for Boss stages.
                    m_roulette = new InGameRoulette(ItemSettings.GetStoryStageReward(LevelManager.Instance.CurrentLevel, ManagerSettings.World_CurrentStageType, m_saveGame.CurrWorld), ManagerSettings.World_CurrentStageType == StageTypes.Boss);

                    // Two analytics events record the auto-played level: a general event and a
                    // level_autoplay custom event.
                    Dictionary<string, string> autoplayDictionary = new Dictionary<string, string>();
                    autoplayDictionary.Add("af_content_type", "Auto level: " + LevelManager.Instance.CurrentLevel.ToString());
                    AnalyticsManager.Instance.EventDictionary(AnalyticsSettings.Event.general, autoplayDictionary);

                    Dictionary<string, object> levelparam = new Dictionary<string, object>();
                    levelparam.Add("Level", "Level: " + LevelManager.Instance.CurrentLevel);
                    AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.level_autoplay, levelparam);
                } else {
                    cashShop.CreateBuyEnergyPanel(true);
                }

                return true;
            // Tips and RewardsPlay both switch from rewards to intel. Tips passes true, which
            // hides the Proceed button, so the chart is view-only.
            case "GUI-Button-Tips":
                rewardsContainer.SetActive(false);
                intelContainer.SetActive(true);
                DisplayPowerScreen(true);
                GetComponent<InventoryBackground>().Title = SceneText.Localized.WorldMap_StageIntel;
                return true;
            case "GUI-Button-RewardsPlay":
                rewardsContainer.SetActive(false);
                intelContainer.SetActive(true);
                DisplayPowerScreen(false);
                GetComponent<InventoryBackground>().Title = SceneText.Localized.WorldMap_StageIntel;
                return true;
            // Proceed cost is 1 when IsKingBundleRedeemed is set; otherwise it is the
            // per-stage-type table, matching the play cost shown in the rewards popup. This branch
            // only checks EnergyLeft before loading the in-game scene and spends nothing itself.
            case "GUI-Button-IntelConfirm":
                if(m_saveGame.IsKingBundleRedeemed) {
                    energyCost = 1;
                } else {
                    switch(ManagerSettings.World_CurrentStageType) {
                        case StageTypes.Small:
                            energyCost = 3;
                            break;
                        case StageTypes.Medium:
                            energyCost = 6;
                            break;
                        case StageTypes.Elemental:
                            energyCost = 9;
                            break;
                        case StageTypes.Boss:
                        default:
                            energyCost = 12;
                            break;
                    }
                }

                if(energyCost > 0 && m_saveGame.EnergyLeft >= energyCost) {
                    // The level, world and stage type were stored when the world button was
                    // released; here only the edit and start modes are set before the scene
                    // change.
                    LevelManager.Instance.Mode = EditMode.NONE;
                    LevelManager.Instance.StartMode = StartModeType.DRAW;

                    SceneManager.Instance.GoToScene("SceneInGame", true, true);
                } else {
                    cashShop.CreateBuyEnergyPanel(true);
                }

                return true;
            case "GUI-Button-Challenges":
                AWSAppDataManager.Instance.UpdateDailyChallenges();
                SceneManager.Instance.GoToScene("SceneChallenges", true, false);
                return true;
            // Back steps one level at a time. With the rewards popup open it closes the popup and
            // resets CurrWorld to the map. With the intel view open it returns to the rewards
            // popup. Otherwise it leaves for the lobby.
            case "GUI-Button-Back":
                if(rewardsContainer != null && rewardsContainer.activeSelf) {
                    GetComponent<InventoryBackground>().SetVisible(false);
                    rewardsContainer.SetActive(false);
                    guiPanelPopupBlackout.SetActive(false);
                    m_saveGame.CurrWorld = WorldElements.World_Map;
                } else if(intelContainer != null && intelContainer.activeSelf) {
                    rewardsContainer.SetActive(true);
                    intelContainer.SetActive(false);
                    GetComponent<InventoryBackground>().Title = SceneText.Localized.WorldMap_StageRewards;
                } else {
                    SceneManager.Instance.GoToScene("SceneLobby", true, false);
                }

                return true;
        }

        return false;
    }

    /// <summary>
    /// Begins a map drag. The sentinel -361 lies outside any angle Atan2 returns, so the next
    /// Update only records the touch angle and does not rotate the map. A second drag start adds
    /// another ID, but Update still follows only the first.
    /// </summary>
    public void OnDraggingStarted(Message m) {
        isDraggingMap = true;

        MessageGameDragStart drag = (MessageGameDragStart)m;
        dragTouchID.Add(drag.ID);

        prevAngle = -361f;
    }

    /// <summary>
    /// Ends the drag even if other touch IDs remain in the list. It starts the snap easing from the
    /// background's current z rotation, which localEulerAngles reports in degrees from 0 to 360.
    /// </summary>
    public void OnDraggingStopped(Message m) {
        isDraggingMap = false;

        MessageGameDragStop drag = (MessageGameDragStop)m;
        dragTouchID.Remove(drag.ID);

        angleLerpTimer = 0f;
        prevAngle = guiPanelBackground.RectTransform.localEulerAngles.z;
    }

    /// <summary>
    /// Rebuilds the rewards popup for the selection the caller stored: element icon with stage name
    /// and description, a box with three crown conditions, the possible rewards, and the Auto and
    /// Play cost buttons. It then scales and centres the popup to fit between the HUD bars.
    /// </summary>
    private void CreateStageRewards() {
        if(rewardsContainer != null) {
            Destroy(rewardsContainer);
        }

        GetComponent<InventoryBackground>().Title = SceneText.Localized.WorldMap_StageRewards;
        GetComponent<InventoryBackground>().SetVisible(true);
        guiPanelPopupBlackout.SetActive(true);

        //Create stage info
        int level = LevelManager.Instance.CurrentLevel;

        rewardsContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-StageRewards", new Vector2(0f, SceneSettings.Gacha_Content_Offset), 20, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

        GameObject elemIcon = SceneManager.Instance.CreatePanel("GUI-Panel-ElemIcon", new Vector2(-240f, 280f), "Textures/GUI/Memories/Icons/memory_" + m_saveGame.CurrWorld.ToString().ToLower(), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        rewardsContainer.GetComponent<GUILite>().AddChild(elemIcon);

        // The element name and the localized stage text are joined first; string.Format then
        // inserts the level number as argument 0, and the whole title is upper-cased.
        GameObject guiLabelStageName = SceneManager.Instance.CreateText("GUI-Text-StageName", string.Format(SceneText.GetLocalizedElemName(m_saveGame.CurrWorld) + " - " + SceneText.Localized.WorldMap_Stage, level.ToString()).ToUpper(), new Vector2(130f, -5f), SceneText.DefaultFont, 1, 40, GUIAnchorPoint.TOP_LEFT, false, false);
        elemIcon.GetComponent<GUILite>().AddChild(guiLabelStageName);

        GameObject guiLabelStageDesc = SceneManager.Instance.CreateText("GUI-Text-StageDesc", TextManager.Instance.GetLevelDesc(level), new Rect(130f, 50f, 465f, 80f), SceneText.DefaultFont, 1, 26, TextAnchor.UpperLeft, GUIAnchorPoint.TOP_LEFT, false, false);
        elemIcon.GetComponent<GUILite>().AddChild(guiLabelStageDesc);

        GameObject crownContainer = SceneManager.Instance.CreatePanel("GUI-Panel-StarObjBG", new Vector2(0f, -200f), "Textures/GUI/WorldMap/box_starcondition", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false, false);
        rewardsContainer.GetComponent<GUILite>().AddChild(crownContainer);

        GameObject guiLabelStarObjHeader = SceneManager.Instance.CreateText("GUI-Text-StarObjHeader", SceneText.Localized.WorldMap_CrownConditions.ToUpper(), new Rect(0, 102f, 515, 57.5f), SceneText.DefaultFont, 1, 42, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        crownContainer.GetComponent<GUILite>().AddChild(guiLabelStarObjHeader);
        guiLabelStarObjHeader.GetComponent<Text>().resizeTextForBestFit = true;

        // The loop below reads indices 0 to 2, so this array must hold at least three entries. A
        // true entry shows a filled crown and a false entry an empty one.
        bool[] crownCondition = m_saveGame.GetAchievementCrowns(level);

        for(int i = 0; i < 3; i++) {
            string condition = crownCondition[i] ? "crown" : "crown_empty";

            // Rows are stacked 57.5 units apart, at y = 100, 157.5 and 215, and the icons are
            // drawn at half scale.
            GameObject guiPanelStarIcon = SceneManager.Instance.CreatePanel("GUI-Panel-StarIcon-" + i, new Vector2(-220f, 100f + (57.5f * i)), "Textures/GUI/InGame/Results/" + condition, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false, false);
            crownContainer.GetComponent<GUILite>().AddChild(guiPanelStarIcon);
            guiPanelStarIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

            string conditionStr = string.Empty;

            switch(i) {
                case 0:
                    conditionStr = SceneText.Localized.WorldMap_CrownCondOne;
                    break;
                case 1:
                    conditionStr = SceneText.Localized.WorldMap_CrownCondTwo;
                    break;
                case 2:
                    conditionStr = SceneText.Localized.WorldMap_CrownCondThree;
                    break;
            }

            GameObject guiLabelStarCondition = SceneManager.Instance.CreateText("GUI-Text-StarCondition-" + i, conditionStr, new Rect(200, 0, 780, 80), SceneText.DefaultFont, 1, 64, TextAnchor.MiddleLeft, GUIAnchorPoint.MIDDLE_LEFT, false, false);
            guiPanelStarIcon.GetComponent<GUILite>().AddChild(guiLabelStarCondition);
            guiLabelStarCondition.GetComponent<Text>().resizeTextForBestFit = true;
            guiLabelStarCondition.GetComponent<Text>().resizeTextMaxSize = 64;
        }

        GameObject chanceHeader = SceneManager.Instance.CreateText("GUI-Text-Rewards", SceneText.Localized.WorldMap_ChanceToGet, new Vector2(0f, -145f), SceneText.DefaultFont, 1, 42, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        rewardsContainer.GetComponent<GUILite>().AddChild(chanceHeader);

        // Each reward entry holds a ResourceType code at index 0 and a second value at index 1,
        // which is passed on to CreateItemPanel.
        List<int[]> rewards = ItemSettings.GetStoryStageReward(level, ManagerSettings.World_CurrentStageType, m_saveGame.CurrWorld);

        for(int i = 0; i < rewards.Count; i++) {
            ResourceType rewardType = (ResourceType)rewards[i][0];

            // Centres n rewards 150 units apart: x = -150·(n/2 − 0.5) + 150·i. For n = 3 this
            // gives -150, 0 and 150; for n = 4 it gives -225, -75, 75 and 225.
            GameObject rewardBG = SceneManager.Instance.CreateItemPanel("GUI-Panel-RewardBorder-" + i, new Vector2(-150f * ((float)rewards.Count / 2f - 0.5f) + (150f * i), -245f), rewardType, 2, GUIAnchorPoint.MIDDLE_MIDDLE, rewards[i][1], true, false, false, GUIShopState.None);
            rewardsContainer.GetComponent<GUILite>().AddChild(rewardBG);
        }

        // Displayed costs follow the same stage-type table as the button handlers. Only the Play
        // cost drops to 1 with the king bundle, matching IntelConfirm; Auto keeps the full cost.
        int autoEnergyCost = 12;
        int playEnergyCost = 12;

        switch(ManagerSettings.World_CurrentStageType) {
            case StageTypes.Small:
                autoEnergyCost = 3;
                playEnergyCost = 3;
                break;
            case StageTypes.Medium:
                autoEnergyCost = 6;
                playEnergyCost = 6;
                break;
            case StageTypes.Elemental:
                autoEnergyCost = 9;
                playEnergyCost = 9;
                break;
            case StageTypes.Boss:
                autoEnergyCost = 12;
                playEnergyCost = 12;
                break;
        }

        if(m_saveGame.IsKingBundleRedeemed) {
            playEnergyCost = 1;
        }

        GameObject guiButtonAuto = SceneManager.Instance.CreateCostButton("GUI-Button-Auto", new Vector2(-135f, -400f), SceneText.Localized.WorldMap_Auto, "Textures/GUI/MenuHUD/energy", autoEnergyCost, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        rewardsContainer.GetComponent<GUILite>().AddChild(guiButtonAuto);
        GameObject guiButtonPlay = SceneManager.Instance.CreateCostButton("GUI-Button-RewardsPlay", new Vector2(135f, -400f), SceneText.Localized.General_Play, "Textures/GUI/MenuHUD/energy", playEnergyCost, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        rewardsContainer.GetComponent<GUILite>().AddChild(guiButtonPlay);
        guiButtonPlay.GetComponent<GUILiteCostButton>().EnableButtonAnimation();

        // Auto-play is disabled unless all three crowns of this level have been earned.
        bool allCrowns = true;
        foreach(bool crowns in crownCondition) {
            if(!crowns) {
                allCrowns = false;
                break;
            }
        }

        if(!allCrowns) {
            guiButtonAuto.GetComponent<GUILiteCostButton>().Disable(false);
        }

        // During the tutorial, existing pointers are removed, the first level button is disabled,
        // and the pointer moves to Play.
        if(!m_saveGame.TutorialComplete) {
            new MessageDestroyPointers();
            worldButtons[1].GetComponent<GUILiteButton>().Disable(true);
            guiButtonPlay.GetComponent<GUILiteButton>().SetTutorialPointer(true);
        }

        // The popup layout is 820 units tall. Available height is the screen height in reference
        // units minus the HUD clearances, and the scale is divided by 820/available. For example,
        // 1230 available units gives 820/1230 ≈ 0.667, so the popup is drawn 1.5 times larger.
        float screenHeight = Screen.height / SceneManager.Instance.XScale;
        float heightRatio = screenHeight - SceneSettings.Gacha_Total_BG_Clearence;

        rewardsContainer.transform.localScale /= 820f / heightRatio;

        // Half the difference between the top and bottom clearances, negated, centres the popup in
        // the gap between the bars. With a top of 200 and a bottom of 100 it moves down 50 units,
        // and the value is then converted back by XScale.
        float centerPosY = (SceneSettings.Gacha_Top_HUD_Clearence - SceneSettings.Gacha_Bottom_HUD_Clearence) / -2f;

        rewardsContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, centerPosY * SceneManager.Instance.XScale);
    }

    /// <summary>
    /// Builds the intel container once, at Start: the Proceed button and a Legend button whose
    /// tooltip shows five colour swatches with labels. These are the same textures
    /// DisplayPowerScreen uses for its bar tiers, from white (normal) to bar_5. The container gets
    /// the same fit-to-screen scaling as the rewards popup.
    /// </summary>
    private void CreateElementalPolygon() {
        intelContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Polygon", new Vector2(0f, SceneSettings.Gacha_Content_Offset), 20, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        proceedButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-IntelConfirm", new Vector2(190f, -410f), SceneText.Localized.WorldMap_Proceed, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        intelContainer.GetComponent<GUILite>().AddChild(proceedButton);

        GameObject tooltipButton = SceneManager.Instance.CreateButton("GUI-Button-Legend", new Vector2(-190f, -410f), "Textures/GUI/Gacha/Shop/tab_common", 10, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        intelContainer.GetComponent<GUILite>().AddChild(tooltipButton);

        GameObject tooltipLabel = SceneManager.Instance.CreateOutlinedText("GUI-Text-Legend", SceneText.Localized.Legend_Title.ToUpper(), new Vector2(0f, 0f), SceneText.DefaultFont, 1, 28, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        tooltipButton.GetComponent<GUILite>().AddChild(tooltipLabel);

        GameObject tooltipContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-LegendTooltip", new Vector2(0f, 0f), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

        // Swatches are 80×20 and stacked 28 units apart at y = -70, -42, -14, 14 and 42, each with
        // its label 102.5 units to the right.
        GameObject tooltipBGPower = SceneManager.Instance.CreatePanel("GUI-Panel-BasicPower", new Vector2(-187.5f, -70f), "Textures/GUI/Common/common_ui_1x1_white", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
        tooltipContainer.GetComponent<GUILite>().AddChild(tooltipBGPower);
        tooltipBGPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f);
        tooltipBGPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
        GameObject tooltipLabelPower = SceneManager.Instance.CreateText("GUI-Text-BasicPower", SceneText.Localized.Legend_NormalDamageTooltip, new Vector2(102.5f, 1.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT, false, false);
        tooltipBGPower.GetComponent<GUILite>().AddChild(tooltipLabelPower);

        GameObject tooltipBGGoodPower = SceneManager.Instance.CreatePanel("GUI-Panel-GoodPower", new Vector2(-187.5f, -42f), "Textures/GUI/WorldMap/bar_2", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
        tooltipContainer.GetComponent<GUILite>().AddChild(tooltipBGGoodPower);
        tooltipBGGoodPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f);
        tooltipBGGoodPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
        GameObject tooltipLabelGoodPower = SceneManager.Instance.CreateText("GUI-Text-GoodPower", SceneText.Localized.Legend_GoodDamageTooltip, new Vector2(102.5f, 1.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT, false, false);
        tooltipBGGoodPower.GetComponent<GUILite>().AddChild(tooltipLabelGoodPower);

        GameObject tooltipBGGreatPower = SceneManager.Instance.CreatePanel("GUI-Panel-GreatPower", new Vector2(-187.5f, -14f), "Textures/GUI/WorldMap/bar_3", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
        tooltipContainer.GetComponent<GUILite>().AddChild(tooltipBGGreatPower);
        tooltipBGGreatPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f);
        tooltipBGGreatPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
        GameObject tooltipLabelGreatPower = SceneManager.Instance.CreateText("GUI-Text-GreatPower", SceneText.Localized.Legend_GreatDamageTooltip, new Vector2(102.5f, 1.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT, false, false);
        tooltipBGGreatPower.GetComponent<GUILite>().AddChild(tooltipLabelGreatPower);

        GameObject tooltipBGExtraGoodPower = SceneManager.Instance.CreatePanel("GUI-Panel-ExcellentPower", new Vector2(-187.5f, 14f), "Textures/GUI/WorldMap/bar_4", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
        tooltipContainer.GetComponent<GUILite>().AddChild(tooltipBGExtraGoodPower);
        tooltipBGExtraGoodPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f);
        tooltipBGExtraGoodPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
        GameObject tooltipLabelExtraGoodPower = SceneManager.Instance.CreateText("GUI-Text-ExcellentPower", SceneText.Localized.Legend_ExcellentDamageTooltip, new Vector2(102.5f, 1.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT, false, false);
        tooltipBGExtraGoodPower.GetComponent<GUILite>().AddChild(tooltipLabelExtraGoodPower);

        GameObject tooltipBGExtraExtraGoodPower = SceneManager.Instance.CreatePanel("GUI-Panel-ExtremePower", new Vector2(-187.5f, 42f), "Textures/GUI/WorldMap/bar_5", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false, false);
        tooltipContainer.GetComponent<GUILite>().AddChild(tooltipBGExtraExtraGoodPower);
        tooltipBGExtraExtraGoodPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80f);
        tooltipBGExtraExtraGoodPower.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 20f);
        GameObject tooltipLabelExtraExtraGoodPower = SceneManager.Instance.CreateText("GUI-Text-ExtremePower", SceneText.Localized.Legend_ExtremeDamageTooltip, new Vector2(102.5f, 1.5f), SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT, false, false);
        tooltipBGExtraExtraGoodPower.GetComponent<GUILite>().AddChild(tooltipLabelExtraExtraGoodPower);

        // Attaches the finished swatch container as the Legend button's tooltip.
        tooltipButton.GetComponent<GUILiteButton>().InitTooltip(false, new Vector2(100f, -195f), true, tooltipContainer, true);

        float screenHeight = Screen.height / SceneManager.Instance.XScale;
        float heightRatio = screenHeight - SceneSettings.Gacha_Total_BG_Clearence;

        intelContainer.transform.localScale /= 820f / heightRatio;

        float centerPosY = (SceneSettings.Gacha_Top_HUD_Clearence - SceneSettings.Gacha_Bottom_HUD_Clearence) / -2f;

        intelContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, centerPosY * SceneManager.Instance.XScale);
    }

    /// <summary>
    /// Rebuilds the intel chart. Along the top runs a row of enemy defence values; down the side,
    /// one horizontal bar per element shows the team's power against m_reqPower. Below are a damage
    /// status line and a reminder text. isTip hides Proceed so the chart can be viewed without
    /// starting the stage.
    /// </summary>
    private void DisplayPowerScreen(bool isTip) {
        if(powerScreenContainer != null) {
            Destroy(powerScreenContainer);
        }

        if(isTip) {
            proceedButton.SetActive(false);
        } else {
            proceedButton.SetActive(true);
        }

        powerScreenContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Slices", new Vector2(0f, 10f), 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        intelContainer.GetComponent<GUILite>().AddChild(powerScreenContainer);

        GameObject enemyDefenseBox = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-EnemyDefence", new Rect(-315, -285, 0, 0), "Textures/GUI/WorldMap/bar_text", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_RIGHT);
        powerScreenContainer.GetComponent<GUILite>().AddChild(enemyDefenseBox);
        GameObject enemyDefenseLabel = SceneManager.Instance.CreateText("GUI-Text-EnemyDefence", SceneText.Localized.Legend_EnemyDefence.ToUpper(), new Vector2(0, 0), SceneText.DefaultFont, 1, 28, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        enemyDefenseBox.GetComponent<GUILite>().AddChild(enemyDefenseLabel);

        GameObject playerPowerBox = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-YourPower", new Rect(-315, 235, 0, 0), "Textures/GUI/WorldMap/bar_text", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
        powerScreenContainer.GetComponent<GUILite>().AddChild(playerPowerBox);
        GameObject playerPowerLabel = SceneManager.Instance.CreateText("GUI-Text-YourPower", SceneText.Localized.Legend_YourPower.ToUpper(), new Vector2(0, 0), SceneText.DefaultFont, 1, 28, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        playerPowerBox.GetComponent<GUILite>().AddChild(playerPowerLabel);
        // The player-power header is turned 90° so it runs along the vertical axis.
        playerPowerBox.transform.localEulerAngles = new Vector3(0, 0, 90);

        // Forces a layout pass so the label sizes are current before the header boxes are sized
        // from them, with 30 extra units of width and 20 of height.
        Canvas.ForceUpdateCanvases();

        enemyDefenseBox.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, enemyDefenseLabel.GetComponent<RectTransform>().sizeDelta.x + 30);
        enemyDefenseBox.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, enemyDefenseLabel.GetComponent<RectTransform>().sizeDelta.y + 20);

        playerPowerBox.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, playerPowerLabel.GetComponent<RectTransform>().sizeDelta.x + 30);
        playerPowerBox.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, playerPowerLabel.GetComponent<RectTransform>().sizeDelta.y + 20);

        GameObject enemyDefenseContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-EnemyDefence", new Vector2(-55f, 205), 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
        powerScreenContainer.GetComponent<GUILite>().AddChild(enemyDefenseContainer);

        // Seven defence columns 55 units apart. Column k shows max(0, m_reqPower − 5 + 5k), so
        // with m_reqPower 40 they read 35, 40, 45 … 65. Each column is worth 5 power, the same
        // scale the bars use.
        int drawThisOne = 0;
        for(int i = 0; i < 7; i++) {
            GameObject enemyDefence = SceneManager.Instance.CreateText("GUI-Text-EnemyDefenceAmount", Mathf.Max(0, m_reqPower - 5 + (5 * drawThisOne)).ToString(), new Vector2(0f + (55f * drawThisOne), 0f), SceneText.DefaultFont, 2, 26, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            enemyDefenseContainer.GetComponent<GUILite>().AddChild(enemyDefence);

            // Column 1, which equals m_reqPower, is tinted, gets the enemy-power background, and
            // has a red line instead of a dotted one.
            if(i == 1) {
                enemyDefence.GetComponent<GUILiteText>().SetColor(new Color(1f, 1f, 0.6f));
                GameObject enemyDefenceBG = SceneManager.Instance.CreatePanel("GUI-Panel-EnemyDefenceAmount", new Vector2(0f + (55f * drawThisOne), 0f), "Textures/GUI/WorldMap/enemypower", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                enemyDefenseContainer.GetComponent<GUILite>().AddChild(enemyDefenceBG);
            }

            GameObject enemyDefenceMarker = SceneManager.Instance.CreatePanel("GUI-Panel-Marker", new Vector2(0, -10), "Textures/GUI/Common/common_ui_1x1_white", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE, false, false);
            enemyDefence.GetComponent<GUILite>().AddChild(enemyDefenceMarker);
            enemyDefenceMarker.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 4f);
            enemyDefenceMarker.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 8f);

            // Line style by column: 1 red, 0 and 2 dotted_1, 3 and 4 dotted_2, 5 and 6 dotted_3.
            // Each line hangs 415 units down from its marker as a tiled image.
            string imageString = string.Empty;
            if(i == 1) {
                imageString = "line_red";
            } else if(i <= 2) {
                imageString = "dotted_1";
            } else if(i <= 4) {
                imageString = "dotted_2";
            } else {
                imageString = "dotted_3";
            }
            GameObject enemyDefenceLinedotted = SceneManager.Instance.CreatePanel("GUI-Panel-DottedLine", new Vector2(0, -10), "Textures/GUI/WorldMap/" + imageString, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE, false, false);
            enemyDefence.GetComponent<GUILite>().AddChild(enemyDefenceLinedotted);
            enemyDefenceLinedotted.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
            enemyDefenceLinedotted.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 415f);
            enemyDefenceLinedotted.GetComponent<Image>().type = Image.Type.Tiled;
            drawThisOne++;
        }

        // Team damage per element, rounded up, in the fixed order Dark, Wind, Lightning, Fire,
        // Magma, Earth, Mud, Water, Ice. The icon switch and the status loop below rely on this
        // index order.
        int[] playerPower = new int[9] { Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water)), Mathf.CeilToInt(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice)) };

        GameObject playerPowerContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-PlayerPower", new Vector2(-250, -235f), 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_LEFT, false);
        powerScreenContainer.GetComponent<GUILite>().AddChild(playerPowerContainer);

        drawThisOne = 0;

        // Bars are drawn from index 8 down, so Ice sits on the bottom row and Dark on the top row,
        // 45 units apart.
        for(int i = 8; i >= 0; i--) {
            float powerBarValue;

            // Bar value is (power − m_reqPower + 10)/5. For example, power 50 with m_reqPower 40
            // gives 4. A negative result becomes 0.2 so a weak element still shows a short bar:
            // power 25 gives −1, which becomes 0.2. Zero power gives no bar.
            if(playerPower[i] > 0) {
                powerBarValue = (playerPower[i] - m_reqPower + 10) / 5f;

                if(powerBarValue < 0) {
                    powerBarValue = 0.2f;
                }
            } else {
                powerBarValue = 0f;
            }

            GameObject powerBarBG = SceneManager.Instance.CreatePanel("GUI-Panel-PlayerPowerBG-" + i, new Vector2(0f, 0f + (45f * drawThisOne)), "Textures/GUI/WorldMap/bar_number", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_LEFT, false, false);
            playerPowerContainer.GetComponent<GUILite>().AddChild(powerBarBG);
            GameObject powerBarLabel = SceneManager.Instance.CreateText("GUI-Text-PlayerPower", Mathf.CeilToInt(playerPower[i]).ToString(), new Vector2(0, 0), SceneText.DefaultFont, 1, 26, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            powerBarBG.GetComponent<GUILite>().AddChild(powerBarLabel);

            // A bar value of 4 or more turns the number green.
            if(powerBarValue >= 4) {
                powerBarLabel.GetComponent<GUILiteText>().SetColor(new Color(0.65f, 1f, 0.5f));
            }

            string iconString = string.Empty;

            // Icon per index in the same element order as playerPower; Wind uses the "air" icon.
            switch(i) {
                case 0:
                    iconString = "mini_dark";
                    break;
                case 1:
                    iconString = "mini_air";
                    break;
                case 2:
                    iconString = "mini_lightning";
                    break;
                case 3:
                    iconString = "mini_fire";
                    break;
                case 4:
                    iconString = "mini_magma";
                    break;
                case 5:
                    iconString = "mini_earth";
                    break;
                case 6:
                    iconString = "mini_mud";
                    break;
                case 7:
                    iconString = "mini_water";
                    break;
                case 8:
                    iconString = "mini_ice";
                    break;
            }

            GameObject powerBarIcon = SceneManager.Instance.CreatePanel("GUI-Panel-PlayerPowerIcon", new Vector2(70, 0), "Textures/GUI/Gacha/Profile/" + iconString, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            powerBarBG.GetComponent<GUILite>().AddChild(powerBarIcon);

            string barString = string.Empty;

            // Bar texture by value: up to 3 white, up to 4 bar_2, up to 5 bar_3, up to 6 bar_4,
            // above 6 bar_5. These match the legend swatches.
            if(powerBarValue <= 3) {
                barString = "Textures/GUI/Common/common_ui_1x1_white";
            } else if(powerBarValue <= 4) {
                barString = "Textures/GUI/WorldMap/bar_2";
            } else if(powerBarValue <= 5) {
                barString = "Textures/GUI/WorldMap/bar_3";
            } else if(powerBarValue <= 6) {
                barString = "Textures/GUI/WorldMap/bar_4";
            } else {
                barString = "Textures/GUI/WorldMap/bar_5";
            }

            GameObject powerBarBarImage = SceneManager.Instance.CreatePanel("GUI-Panel-PlayerPowerBar", new Vector2(140f, 0f), barString, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT, false, false);
            powerBarBG.GetComponent<GUILite>().AddChild(powerBarBarImage);

            // Each bar value unit is 55 units long, one defence column. Length is capped at 425,
            // the width of the x axis line, which any value above about 7.73 reaches.
            float powerBarLength = powerBarValue * 55f;
            if(powerBarLength > 425f) {
                powerBarLength = 425f;
            }

            powerBarBarImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, powerBarLength);
            powerBarBarImage.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 30f);

            drawThisOne++;
        }

        // Axis lines share the corner (-110, -235): the vertical one is 395 tall and the
        // horizontal one 425 wide.
        GameObject yAxisLine = SceneManager.Instance.CreatePanel("GUI-Panel-YAxisLine", new Vector2(-110f, -235f), "Textures/GUI/Common/common_ui_1x1_white", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_LEFT, false, false);
        powerScreenContainer.GetComponent<GUILite>().AddChild(yAxisLine);
        yAxisLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 4f);
        yAxisLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 395f);
        GameObject xAxisLine = SceneManager.Instance.CreatePanel("GUI-Panel-XAxisLine", new Vector2(-110f, -235f), "Textures/GUI/Common/common_ui_1x1_white", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_LEFT, false, false);
        powerScreenContainer.GetComponent<GUILite>().AddChild(xAxisLine);
        xAxisLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 425f);
        xAxisLine.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 4f);

        string statusString = SceneText.Localized.Legend_NormalDamage;

        // Status text scans the elements in playerPower order and stops at the first one whose
        // value is at least 4, using that element's tier. A later, stronger element does not
        // replace it. With no value reaching 4, normal damage is shown.
        for(int i = 0; i < 9; i++) {
            float powerBarValue;

            if(playerPower[i] > 0) {
                powerBarValue = (playerPower[i] - m_reqPower + 10) / 5f;

                if(powerBarValue < 0) {
                    powerBarValue = 0.2f;
                }
            } else {
                powerBarValue = 0f;
            }

            if(powerBarValue >= 7f) {
                statusString = SceneText.Localized.Legend_ExtremeDamage;
                break;
            }
            if(powerBarValue >= 6f) {
                statusString = SceneText.Localized.Legend_ExcellentDamage;
                break;
            }
            if(powerBarValue >= 5f) {
                statusString = SceneText.Localized.Legend_GreatDamage;
                break;
            }
            if(powerBarValue >= 4f) {
                statusString = SceneText.Localized.Legend_GoodDamage;
                break;
            }
        }

        GameObject powerStatusLabel = SceneManager.Instance.CreateText("GUI-Text-DamageStatus", statusString, new Vector2(0f, -280f), SceneText.DefaultFont, 1, 23, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        powerScreenContainer.GetComponent<GUILite>().AddChild(powerStatusLabel);

        GameObject powerDoubleDamageReminder = SceneManager.Instance.CreateText("GUI-Text-DoubleDamageReminder", SceneText.Localized.Legend_DoubleDamageReminder, new Vector2(0f, -315f), SceneText.DefaultFont, 1, 23, GUIAnchorPoint.MIDDLE_MIDDLE, new Color(1f, 1f, 0.6f));
        powerScreenContainer.GetComponent<GUILite>().AddChild(powerDoubleDamageReminder);

        powerScreenContainer.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Sums nothing: it checks the team damage for the first nine WorldElements values, cast from 0
    /// to 8 and converted to element enums. The flag is set as soon as one reaches m_reqPower, and
    /// the method returns its negation, so the result is true only when none does.
    /// </summary>
    private bool IsUnderPowered() {
        bool underPowered = false;
        for(int i = 0; i < 9; i++) {
            float powerBarValue = DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.ConvertToEnumElement((WorldElements)i));
            if(powerBarValue >= m_reqPower) {
                underPowered = true;
                break;
            }
        }
        return !underPowered;
    }

    /// <summary>
    /// Zero damage stays 0; any other value has 1 added and is then rounded up, so 7.2 gives 9 and
    /// 7 gives 8.
    /// </summary>
    private float CalculateElemPowerDisplay(ComponentSettings.EnumElements elem) {
        float rawValue = DarkletTeamManager.Instance.GetTotalDamage(elem);

        if(rawValue == 0) {
            return rawValue;
        }

        float powerScreenValue = rawValue + 1;
        return Mathf.Ceil(powerScreenValue);
    }

    /// <summary>
    /// Also re-enables Challenges, which Start disabled while the tutorial was incomplete.
    /// </summary>
    public override void EnableBottomButtons() {
        guiButtonChallenges.Enable(true);
        base.EnableBottomButtons();
    }

    /// <summary>
    /// Reads the world-map table from streaming assets. Row 0 is skipped as a header. Columns are:
    /// level ID, WorldElements name, "x,y" position, boss flag (exactly "TRUE"), and a size that
    /// must parse as a StageTypes name when the button is pressed. Every row after the first must
    /// have these five columns and valid numbers, including any empty last row left by a trailing
    /// newline, or the parsing throws.
    /// </summary>
    public void PopulateWorld() {
        string text = TextManager.LoadTextFromStreamingAsset("Dark Dot Database - WorldMap.tsv");

        string[][] stringTable = text.Split('\n').Select(o => o.Split('\t')).ToArray();

        worldButtons = new GameObject[stringTable.Length + 1];

        for(int i = 1; i < stringTable.Length; i++) {
            int levelID = int.Parse(stringTable[i][0]);

            WorldElements worldID = (WorldElements)Enum.Parse(typeof(WorldElements), stringTable[i][1]);

            string[] positionStrArray = stringTable[i][2].Split(',');

            bool isBoss = stringTable[i][3] == "TRUE";

            // Positions are parsed with the current culture's float format.
            float posX = float.Parse(positionStrArray[0]);
            float posY = float.Parse(positionStrArray[1]);

            string size = stringTable[i][4];

            string buttonTextStr = "Textures/GUI/WorldMap/button_worldmap";

            if(isBoss) {
                buttonTextStr = "Textures/GUI/WorldMap/button_boss";
            }

            // The next level to play (LastClearedLevel + 1) gets World_MaxLevelCount for this
            // CreateButton argument; every other level gets 3.
            int buttonLevelState = (levelID == m_saveGame.LastClearedLevel + 1 ? ManagerSettings.World_MaxLevelCount : 3);

            // This ID is split back into world, level and stage type by GUIButtonUpHandler.
            GameObject worldButton = SceneManager.Instance.CreateButton("GUI-WorldButton-" + worldID + "-" + levelID + "-" + size, Vector2.zero, buttonTextStr, buttonTextStr, buttonLevelState, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE);
            guiPanelBackground.AddChild(worldButton);
            worldButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, posY);

            string labelText = levelID.ToString();

            // Boss buttons show "!!" and are drawn slightly larger (0.975) than normal ones (0.8);
            // the current level's button is enlarged again further down.
            if(isBoss) {
                labelText = "!!";
                worldButton.transform.localScale = new Vector3(0.975f, 0.975f, 0.975f);
            } else {
                worldButton.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }

            GameObject worldLabel = SceneManager.Instance.CreateText("GUI-WorldText-" + worldID + "-" + levelID + "-" + size, labelText, new Vector2(0, 1.5f), SceneText.DefaultFont, 1, 16, GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
            worldButton.GetComponent<GUILite>().AddChild(worldLabel);
            worldLabel.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.5f, 1.5f));

            // Turns each button so its top faces away from the map centre: the angle from the
            // origin to the button, minus 90° because the sprite's up is +y. A button at (0,100)
            // gets 0°; one at (100,0) gets −90°.
            Vector3 direction = new Vector3(worldButton.transform.localPosition.x, worldButton.transform.localPosition.y, 0f);
            direction.Normalize();
            float angle = Mathf.Atan2(direction.y, direction.x);
            worldButton.transform.localEulerAngles = new Vector3(0, 0, (Mathf.Rad2Deg * angle) - 90f);

            if(i >= 1) {
                // Path segment from this button to the previous one: the left-centre pivot sits on
                // this button, the width is the distance, and the rotation is the angle of the
                // difference. For the first row prevPos still holds its earlier value, which is
                // Vector3.zero on the first call.
                GameObject guiLinePath = SceneManager.Instance.CreatePanel("GUI-Path-" + levelID, Vector3.zero, "Textures/GUI/WorldMap/gui_mappath", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiPanelBackground.AddChild(guiLinePath);
                Vector3 difference = (prevPos) - (worldButton.transform.localPosition);
                guiLinePath.GetComponent<Image>().rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, difference.magnitude);
                guiLinePath.GetComponent<Image>().rectTransform.pivot = new Vector2(0f, 0.5f);
                guiLinePath.GetComponent<Image>().rectTransform.localPosition = worldButton.transform.localPosition;
                float diffAngle = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
                guiLinePath.GetComponent<Image>().rectTransform.localRotation = Quaternion.Euler(0, 0, diffAngle);
                guiLinePath.GetComponent<Image>().type = Image.Type.Tiled;

                bool[] isCrownsEarned = m_saveGame.GetAchievementCrowns(levelID);

                bool allCrowns = true;
                for(int j = 0; j < isCrownsEarned.Length; j++) {
                    if(!isCrownsEarned[j]) {
                        allCrowns = false;
                        break;
                    }
                }

                // Levels with every crown earned get a gold ring, reset to unit scale and no
                // rotation so it lines up with the button.
                if(allCrowns) {
                    GameObject worldRingBG = SceneManager.Instance.CreatePanel("GUI-Ring-" + levelID, Vector3.zero, "Textures/GUI/WorldMap/worldmap_gold", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                    worldButton.GetComponent<GUILite>().AddChild(worldRingBG);
                    worldRingBG.transform.localScale = Vector3.one;
                    worldRingBG.transform.localEulerAngles = Vector3.zero;
                }

                // Lock rules, checked in order. While the tutorial is neither complete nor
                // completing, every button is disabled and its path dimmed. Otherwise, levels
                // beyond the next playable one are locked. The next playable level gets the
                // marker; already cleared levels stay enabled.
                if(!m_saveGame.TutorialComplete && !m_saveGame.TutorialCompleting) {
                    worldButton.GetComponent<GUILiteButton>().Disable(true);
                    guiLinePath.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.4f);
                } else if(levelID > m_saveGame.LastClearedLevel + 1) {
                    worldButton.GetComponent<GUILiteButton>().Disable(true);
                    guiLinePath.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.4f);
                } else if(levelID == m_saveGame.LastClearedLevel + 1) {
                    // The current-level indicator bobs from y 50 to 60 and back, 0.25 s each way,
                    // looping. It is kept unrotated so it stays upright on the tilted button.
                    GameObject indicatorPanel = SceneManager.Instance.CreatePanel("GUI-Panel-CurrentIndicator", new Vector3(0, 50, 0), "Textures/GUI/WorldMap/worldmap_indicator", 4, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                    worldButton.GetComponent<GUILite>().AddChild(indicatorPanel);
                    indicatorPanel.GetComponent<GUILitePanel>().AnimationMode = WrapMode.Loop;
                    indicatorPanel.GetComponent<GUILitePanel>().AddAnimation(new Vector2(0, 60), 0.25f, Easing.TYPE.COSERP);
                    indicatorPanel.GetComponent<GUILitePanel>().AddAnimation(new Vector2(0, 60), new Vector2(0, 50), 0.25f, Easing.TYPE.SINERP);
                    indicatorPanel.transform.localEulerAngles = Vector3.zero;

                    if(isBoss) {
                        labelText = "!!";
                        worldButton.transform.localScale = new Vector3(1.075f, 1.075f, 1.075f);
                    } else {
                        worldButton.transform.localScale = new Vector3(1f, 1f, 1f);
                    }

                    // Rotates the whole map by 360 minus this button's own rotation, which brings
                    // the current level to the top. A button at (100,0) with −90° makes the map
                    // turn 450°, the same as 90°, moving the button to (0,100).
                    guiPanelBackground.GetComponent<RectTransform>().localEulerAngles = new Vector3(0f, 0f, 360 - ((Mathf.Rad2Deg * angle) - 90f));
                }
            }

            Color buttonColor = new Color();

            // Tint per world; a world not listed keeps new Color(), which is transparent black.
            switch(worldID) {
                case WorldElements.Dark:
                    buttonColor = new Color(0.835f, 0.25f, 1f);
                    break;
                case WorldElements.Earth:
                    buttonColor = new Color(0.572f, 0.89f, 0.33f);
                    break;
                case WorldElements.Fire:
                    buttonColor = new Color(0.976f, 0.83f, 0.38f);
                    break;
                case WorldElements.Ice:
                    buttonColor = new Color(0.53f, 0.913f, 0.98f);
                    break;
                case WorldElements.Lightning:
                    buttonColor = new Color(1f, 0.956f, 0.478f);
                    break;
                case WorldElements.Magma:
                    buttonColor = new Color(0.9f, 0.462f, 0.274f);
                    break;
                case WorldElements.Mud:
                    buttonColor = new Color(0.972f, 0.96f, 0.18f);
                    break;
                case WorldElements.Water:
                    buttonColor = new Color(0.576f, 0.964f, 0.94f);
                    break;
                case WorldElements.Wind:
                    buttonColor = new Color(0.88f, 0.9f, 0.16f);
                    break;
            }

            worldButton.GetComponent<GUILiteButton>().SetButtonColor(buttonColor);

            // Remembers this button for the next row's path segment and stores it under its row
            // index.
            prevPos = worldButton.transform.localPosition;
            worldButtons[i] = worldButton;
        }
    }

    /// <summary>
    /// Drives the scene each frame: pumps queued messages with the frame time, retries Start until
    /// loading finishes, ticks the roulette, then either rotates the map with the drag or eases it
    /// to a snap angle.
    /// </summary>
    public override void Update() {
        base.Update();
        Messenger.Update(Time.deltaTime);

        if(!m_IsInit && DDAssetBundleManager.Instance.HasLoaded) {
            Start();
        }

        if(m_roulette != null) {
            m_roulette.DoUpdate(Time.deltaTime);
        }

        if(m_IsInit) {
            if(isDraggingMap) {
                // The drag touch angle is measured around the fixed point (0, -612). The map turns
                // by the change in angle since the last frame, converted to degrees and multiplied
                // by 3.2, so it spins faster than the finger moves.
                Vector3 currDirection = InputManager.Instance.GetDragTouch(dragTouchID[0])[0];
                Vector3 direction = currDirection - new Vector3(0f, -612, 0f);

                direction.Normalize();
                float angle = Mathf.Atan2(direction.y, direction.x);
                // The first frame after a drag starts only records the angle, so the map does not
                // jump.
                if(prevAngle == -361f) {
                    prevAngle = angle;
                } else {
                    float diffAngle = angle - prevAngle;
                    guiPanelBackground.RectTransform.Rotate(Vector3.forward, (Mathf.Rad2Deg * diffAngle) * 3.2f);
                    prevAngle = angle;
                }
            } else {
                // After release the map eases from prevAngle to one of nine snap angles, chosen by
                // the range it falls in. For example, 80° lies below 108, so the map eases to 93;
                // 30° eases forward to 48 and 60° eases back to 48. Easing stops once the timer
                // reaches 1, so the last rotation applied is the one for the final timer value
                // below 1.
                if(angleLerpTimer < 1f) {
                    float upperlimit = 0;
                    if(prevAngle < 26f) {
                        upperlimit = 0;
                    } else if(prevAngle < 66f) {
                        upperlimit = 48;
                    } else if(prevAngle < 108f) {
                        upperlimit = 93;
                    } else if(prevAngle < 157f) {
                        upperlimit = 141;
                    } else if(prevAngle < 202f) {
                        upperlimit = 183;
                    } else if(prevAngle < 243f) {
                        upperlimit = 224;
                    } else if(prevAngle < 284f) {
                        upperlimit = 269;
                    } else if(prevAngle < 330f) {
                        upperlimit = 315;
                    } else {
                        upperlimit = 360;
                    }

                    guiPanelBackground.RectTransform.localEulerAngles = new Vector3(0f, 0f, Easing.Sinerp(prevAngle, upperlimit, angleLerpTimer));
                    angleLerpTimer += Time.deltaTime;
                }
            }
        }
    }
}
