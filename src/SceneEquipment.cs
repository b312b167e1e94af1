/*
 * Drives the equipment menu scene, which has two tabs: an abilities tab where three equip slots
 * are filled from a twelve-entry inventory and items are unlocked or upgraded, and a DOT tab that
 * reports star-based power thresholds. Start builds all display state once: it maps saved slot
 * numbers into m_equipped, paints the slot, collection and selection buttons, computes upgrade
 * badges, and merges four DOTSettings threshold lists into a next-unlock line plus unlocked and
 * locked lists. GUIButtonDownHandler only plays click sounds; GUIButtonUpHandler switches panels
 * and records the slot being edited in m_replacementIndex and the chosen item in m_selectedEquip.
 * An upgrade is checked when its button is pressed but only paid for in OnConfirmBox after the
 * "Upgrade" confirmation box. Tutorial progress lives in PlayerSettings.GachaTutorialState and is
 * advanced across Start, the up handler, OnGameMessage and OnSceneEvent, with a dialogue trigger
 * at each step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Each lifecycle override calls its SceneMenuHUD base, so shared HUD behaviour keeps running
/// alongside the equipment logic.
/// </summary>
public class SceneEquipment : SceneMenuHUD
{
    [Header("SceneEquipment Pointers")]
    [SerializeField] private GameObject guiAbilitiesButton;
    [SerializeField] private GameObject guiDotButton;
    [SerializeField] private GameObject guiAbilitiesContainer;
    [SerializeField] private GameObject guiDotContainer;
    /// <summary>
    /// A single ring object that is reparented under whichever collection or selection button was
    /// last picked, rather than one ring per button.
    /// </summary>
    [SerializeField] private GameObject m_selectionRing;
    [SerializeField] private GameObject guiGeneralContainer;

    /// <summary>
    /// Maps equip slot (0–2) to an index into m_Inventory, with -1 meaning the slot is empty;
    /// ResetEquipment draws the slot buttons from it and the SelectEquip handler rewrites it.
    /// </summary>
    private int[] m_equipped;
    /// <summary>
    /// The slot (0–2) whose replacement panel is open, set when an equip slot button is released
    /// and read when the selection is confirmed.
    /// </summary>
    private int m_replacementIndex;
    /// <summary>
    /// Inventory index chosen in either the collection or the replacement view; both views share
    /// it, so the Upgrade and SelectEquip handlers act on whichever view wrote it last, and it
    /// stays 0 until something is picked.
    /// </summary>
    private int m_selectedEquip;

    #region Overview
    [Header("Overview Pointers")]
    [SerializeField] private GUILiteButton[] m_equipButtons;
    [SerializeField] private GUILiteText[] m_equipNames;
    [SerializeField] private GUILiteText[] m_equipDesc;

    /// <summary>
    /// Both arrays are indexed in step with m_Inventory; Start and RefreshUpgradeAvailability walk
    /// their first twelve entries, so each needs at least twelve buttons.
    /// </summary>
    [SerializeField] private GUILiteButton[] m_equipCollection;
    [SerializeField] private GUILiteButton[] m_equipSelection;

    /// <summary>
    /// The three sub-panels of the abilities tab; handlers show the overview with one of the other
    /// two hidden, or one of the other two with the overview hidden.
    /// </summary>
    [SerializeField] private GameObject m_overview;
    [SerializeField] private GameObject m_collection;
    [SerializeField] private GameObject m_replacement;


    [Header("Collection Pointers")]
    [SerializeField] private GameObject m_equipColButton;
    [SerializeField] private GameObject m_colSelectEquipIcon;
    [SerializeField] private GameObject m_colSelectEquipName;
    [SerializeField] private GameObject m_colSelectEquipDesc;
    /// <summary>
    /// Container whose children are destroyed and rebuilt on each RefreshUpgradeStats call to show
    /// the selected item's costs.
    /// </summary>
    [SerializeField] private GameObject m_colSelectEquipDescBox;
    [SerializeField] private GameObject m_colUpgradeButton;

    [Header("Selection Pointers")]
    [SerializeField] private GameObject m_repCurrEquipIcon;
    [SerializeField] private GameObject m_repCurrEquipName;
    [SerializeField] private GameObject m_repCurrEquipDesc;
    /// <summary>
    /// Confirms a replacement; ReplacementSelect disables it when no item is picked so the
    /// SelectEquip handler never runs with an empty choice.
    /// </summary>
    [SerializeField] private GameObject m_selectButton;
    #endregion
    #region DOT related pointers
    [Header("DOT Pointers")]
    [SerializeField] private GameObject guiDotOverviewContainer;
    [SerializeField] private GameObject guiDotPowerListContainer;
    /// <summary>
    /// Four labels indexed by Darklet_Data.Ranks cast from 0–3, each showing that rank's star
    /// value.
    /// </summary>
    [SerializeField] private GUILiteText[] guiDotPointsText;
    [SerializeField] private GUILiteText guiDotTotaPoints;
    /// <summary>
    /// Four labels filled in Start in this order: base shield, shield break increment, base break
    /// charge, break limit increment.
    /// </summary>
    [SerializeField] private GUILiteText[] guiDotPowerAmountsText;
    [SerializeField] private GUILiteText guiDotNextPowerText;
    [SerializeField] private GUILiteText guiDotUnlockedPowersText;
    [SerializeField] private GUILiteText guiDotLockedPowersText;
    #endregion
    #region Private variables
    /// <summary>
    /// Holds the same list object as EquipmentManager.Instance.Equipments, so setting mEquipSlot or
    /// upgrading through it changes the manager's data directly.
    /// </summary>
    private List<EquipmentInstance> m_Inventory;
    #endregion
    #region Initialization

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        // Paired with the Remove in OnDisable so the handler is registered only while the scene
        // object is enabled and is never left registered after it goes away.
        Messenger.Listen(typeof(MessageGameGUI), OnGameMessage);
        base.OnEnable();
    }

    public override void OnDisable()
    {
        Messenger.Remove(typeof(MessageGameGUI), OnGameMessage);
        base.OnDisable();
    }

    public override void Start()
    {
        // Every later step in Start and in the handlers reads currencies, star count and tutorial
        // flags from this save object.
        m_saveGame = SaveGameManager.Instance.SaveGame;

        // Reset Tutorial equips
        if (!m_saveGame.EquipmentTutorialCleared)
        {
            // Clearing every slot before m_equipped is built below means a player who has not
            // finished the equipment tutorial starts with all three slots empty; this has to come
            // first.
            foreach (EquipmentInstance e in EquipmentManager.Instance.Equipments)
            {
                e.mEquipSlot = -1;
            }
        }

        // Starts the menu background loop on the BGM sound layer.
        AudioManager.Instance.PlayLoop((int)SoundNames.BGM_MENU, SoundLibrary.GetSoundLayerString(SoundLayers.BGM));

        base.Start();

        // Builds the slot map by scanning every item: an item whose mEquipSlot is 0–2 writes its
        // index into that slot, and if two items claim the same slot the later index wins. A slot
        // number outside 0–2 other than -1 would throw here.
        m_Inventory = EquipmentManager.Instance.Equipments;
        m_equipped = new int[] { -1, -1, -1 };
        for (int i = 0; i < m_Inventory.Count; i++)
        {
            if (m_Inventory[i].mEquipSlot != -1)
            {
                m_equipped[m_Inventory[i].mEquipSlot] = i;
            }
        }

        // Slot buttons can only be drawn after m_equipped is filled.
        ResetEquipment();

        // Collection and selection icons use the first sprite name of the first twelve inventory
        // entries, so the inventory needs at least twelve items.
        for (int i = 0; i < 12; i++)
        {
            m_equipCollection[i].LoadSprite(m_Inventory[i].SpriteNames[0]);
        }

        // Sets the per-item and summary upgrade badges from current currencies before the scene is
        // shown.
        RefreshUpgradeAvailability();

        // Locked items (Level 0) get a disabled selection button; items already in a slot get a
        // disabled button with a tick, which stops one item from going into two slots.
        for (int i = 0; i < 12; i++)
        {
            m_equipSelection[i].LoadSprite(m_Inventory[i].SpriteNames[0]);
            if (m_Inventory[i].Level == 0)
            {
                SetActiveReplacementButton(i, false);
            }
            else if (m_Inventory[i].mEquipSlot != -1)
            {
                SetActiveReplacementButton(i, false, true);
            }
        }

        for (int i = 0; i < 4; i++)
        {
            // Each rank label shows "= " followed by the localized points text, for example "= 3
            // pts" if a rank were worth 3 and the template were "{0} pts".
            guiDotPointsText[i].SetText("= " + string.Format(SceneText.Localized.DOT_NumPts, DOTSettings.GetDarkletStarValue((Darklet_Data.Ranks)i)));
        }

        guiDotTotaPoints.SetText(string.Format(SceneText.Localized.DOT_NumPts, m_saveGame.DarkletStarCount));

        // All four base values are derived from the saved star count, so they are recomputed only
        // when the scene starts.
        int[] dotBaseVals = { DOTSettings.GetBaseShield(m_saveGame.DarkletStarCount), DOTSettings.GetShieldBreakIncrement(m_saveGame.DarkletStarCount), DOTSettings.GetBaseBreakCharge(m_saveGame.DarkletStarCount), DOTSettings.GetBreakLimitIncrement(m_saveGame.DarkletStarCount) };
        for (int i = 0; i < 4; i++)
        {
            guiDotPowerAmountsText[i].SetText(dotBaseVals[i].ToString());
        }

        // Setting DOT Power List stuff
        // Assuming 4 types of power list unlocks aka "ShieldBase shield", "Shield break shield", "Break base" and "Limit base"
        // * Base shield base bonus, vs Shield Break shield value, vs Break base, vs limit base
        int tempSmallest = -1;
        // Finds the next DOT power the player has not reached. Each of the four stat lists holds
        // entries of {threshold, bonus}; the loop repeatedly takes the smallest head threshold
        // across the lists, drops it if the star count already reaches it, and stops at the first
        // one above the star count.
        int tempCurrCompare = Int32.MaxValue;
        string nextPowerUnlock = "--------------------------";
        // The loops pop entries off these lists, so they work on new lists built from the
        // DOTSettings lists and leave the originals untouched.
        List<int[]> tempBaseShieldBase = new List<int[]>(DOTSettings.ShieldBaseStats);
        List<int[]> tempBaseShieldBreak = new List<int[]>(DOTSettings.ShieldBreakStats);
        List<int[]> tempBaseBreakBase = new List<int[]>(DOTSettings.BreakBaseStats);
        List<int[]> tempBaseBreakLimit = new List<int[]>(DOTSettings.BreakLimitStats);

        // Current head threshold of each list, or -1 once that list is used up; each list must
        // hold at least one entry or this indexing throws.
        int[] tempCurrComparing = { tempBaseShieldBase[0][0], tempBaseShieldBreak[0][0], tempBaseBreakBase[0][0], tempBaseBreakLimit[0][0] };

        //Finding the next featured Power
        do
        {
            // Both trackers are reset on every pass so a list exhausted on the previous pass
            // cannot win again.
            tempSmallest = -1;
            tempCurrCompare = Int32.MaxValue;

            //Finding the lowest threshold amongst the PowerListTypes
            for (int i = 0; i < 4; ++i)
            {
                // Strict less-than means that on equal thresholds the lower list index (shield
                // base first) wins.
                if (tempCurrComparing[i] != -1 && tempCurrComparing[i] < tempCurrCompare)
                {
                    tempSmallest = i;
                    tempCurrCompare = tempCurrComparing[i];
                }
            }
            // Example with 10 stars and heads 5, 12, 8, 20: pass one picks 5 and pops it, pass two
            // picks 8 and pops it, pass three picks 12, which is above 10, so this line's text
            // uses 12 and the shield-break bonus and the loop ends.
            if (tempCurrCompare > m_saveGame.DarkletStarCount)
            {
                switch (tempSmallest)
                {
                    case 0:
                        nextPowerUnlock = string.Format(SceneText.Localized.DOT_PowerListTemplate, tempCurrCompare, string.Format(SceneText.Localized.DOT_PowerListBonusShield, tempBaseShieldBase[0][1]));
                        break;

                    case 1:
                        nextPowerUnlock = string.Format(SceneText.Localized.DOT_PowerListTemplate, tempCurrCompare, string.Format(SceneText.Localized.DOT_PowerListBreakShield, tempBaseShieldBreak[0][1]));
                        break;

                    case 2:
                        nextPowerUnlock = string.Format(SceneText.Localized.DOT_PowerListTemplate, tempCurrCompare, string.Format(SceneText.Localized.DOT_PowerListDarknessBreak, tempBaseBreakBase[0][1]));
                        break;

                    case 3:
                        nextPowerUnlock = string.Format(SceneText.Localized.DOT_PowerListTemplate, tempCurrCompare, string.Format(SceneText.Localized.DOT_PowerListDarknessBreakLimit, tempBaseBreakLimit[0][1]));
                        break;
                }
            }
            else
            {
                // Reached or equal thresholds are consumed: the head is removed and the next
                // entry's threshold, or -1 if the list is now empty, becomes that list's new head.
                switch (tempSmallest)
                {
                    case 0:
                        tempBaseShieldBase.RemoveAt(0);
                        if (tempBaseShieldBase.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseShieldBase[0][0];
                        }
                        break;
                    case 1:
                        tempBaseShieldBreak.RemoveAt(0);
                        if (tempBaseShieldBreak.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseShieldBreak[0][0];
                        }
                        break;
                    case 2:
                        tempBaseBreakBase.RemoveAt(0);
                        if (tempBaseBreakBase.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseBreakBase[0][0];
                        }
                        break;
                    case 3:
                        tempBaseBreakLimit.RemoveAt(0);
                        if (tempBaseBreakLimit.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseBreakLimit[0][0];
                        }
                        break;
                }
            }
        }
        while (tempSmallest != -1 && m_saveGame.DarkletStarCount >= tempCurrCompare);

        // If every threshold is already reached, all lists empty out, tempSmallest ends at -1, no
        // case matches and the dashed placeholder is shown.
        guiDotNextPowerText.SetText(nextPowerUnlock);

        //Refreshing list

        StringBuilder currentText = new StringBuilder();
        // Second pass over fresh copies of all four lists: every entry is emitted in ascending
        // threshold order, reached ones into currentText and unreached ones into currentText2.
        StringBuilder currentText2 = new StringBuilder();
        tempBaseShieldBase = new List<int[]>(DOTSettings.ShieldBaseStats);
        tempBaseShieldBreak = new List<int[]>(DOTSettings.ShieldBreakStats);
        tempBaseBreakBase = new List<int[]>(DOTSettings.BreakBaseStats);
        tempBaseBreakLimit = new List<int[]>(DOTSettings.BreakLimitStats);
        // The first pass consumed its copies, so the lists and their heads must be rebuilt before
        // this pass.
        tempCurrComparing = new int[] { tempBaseShieldBase[0][0], tempBaseShieldBreak[0][0], tempBaseBreakBase[0][0], tempBaseBreakLimit[0][0] };
        tempSmallest = -1;

        do
        {
            tempSmallest = -1;
            int tempSmallCompare = Int32.MaxValue;
            for (int i = 0; i < 4; ++i)
            {
                if (tempCurrComparing[i] != -1 && tempCurrComparing[i] < tempSmallCompare)
                {
                    tempSmallest = i;
                    tempSmallCompare = tempCurrComparing[i];
                }
            }

            // Runs until all four lists are empty; each pass formats the head's bonus before
            // removing it, since the removal shifts the next entry into index 0.
            if (tempSmallest != -1)
            {
                string powerUnlock = string.Empty;
                switch (tempSmallest)
                {
                    case 0:
                        powerUnlock = string.Format(SceneText.Localized.DOT_PowerListBonusShield, (tempBaseShieldBase[0][1]));
                        tempBaseShieldBase.RemoveAt(0);
                        if (tempBaseShieldBase.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseShieldBase[0][0];
                        }
                        break;

                    case 1:
                        powerUnlock = string.Format(SceneText.Localized.DOT_PowerListBreakShield, (tempBaseShieldBreak[0][1]));
                        tempBaseShieldBreak.RemoveAt(0);
                        if (tempBaseShieldBreak.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseShieldBreak[0][0];
                        }
                        break;

                    case 2:
                        powerUnlock = string.Format(SceneText.Localized.DOT_PowerListDarknessBreak, (tempBaseBreakBase[0][1]));
                        tempBaseBreakBase.RemoveAt(0);
                        if (tempBaseBreakBase.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseBreakBase[0][0];
                        }
                        break;

                    case 3:
                        powerUnlock = string.Format(SceneText.Localized.DOT_PowerListDarknessBreakLimit, (tempBaseBreakLimit[0][1]));
                        tempBaseBreakLimit.RemoveAt(0);
                        if (tempBaseBreakLimit.Count == 0)
                        {
                            tempCurrComparing[tempSmallest] = -1;
                        }
                        else
                        {
                            tempCurrComparing[tempSmallest] = tempBaseBreakLimit[0][0];
                        }
                        break;
                }
                string temp = string.Format(SceneText.Localized.DOT_PowerListTemplate, tempSmallCompare, powerUnlock);
                // A threshold equal to the star count counts as unlocked, matching the >= used in
                // the first pass.
                StringBuilder tempBuilder = (m_saveGame.DarkletStarCount >= tempSmallCompare) ? currentText : currentText2;
                // The newline is added only between entries, so neither list starts or ends with a
                // blank line.
                if (tempBuilder.Length > 0)
                {
                    tempBuilder.Append("\n");
                }
                tempBuilder.Append(temp);
            }
        }
        while (tempSmallest != -1);

        guiDotUnlockedPowersText.SetText(currentText.ToString());
        guiDotLockedPowersText.GetComponent<GUILiteText>().SetText(currentText2.ToString());

        // When the two lists together are taller than 515 units, only the unlocked list is moved
        // into a scroll area 615 by 515 placed where that list currently sits; the rect's y is the
        // negated anchored y.
        if (guiDotUnlockedPowersText.RectTransform.sizeDelta.y + guiDotLockedPowersText.RectTransform.sizeDelta.y > 515)
        {
            Vector2 guiDotUnlockedPowersTextPosition = guiDotUnlockedPowersText.RectTransform.anchoredPosition;
            GameObject temp = SceneManager.Instance.CreateScrollRect(
                "GUI-ScrollRect-AnnouncementContent",
                                new Rect(guiDotUnlockedPowersTextPosition.x, -guiDotUnlockedPowersTextPosition.y, 615f, 515f), 4,
                                GUIScrollAxis.VERTICAL_ONLY, GUIStretchType.SQUARE_RATIO,
                                GUIAnchorPoint.TOP_MIDDLE);

            guiDotPowerListContainer.GetComponent<GUILite>().AddChild(temp);
            // After reparenting, the text's anchored position is zeroed so it starts at the scroll
            // content origin, and the container is then resized to fit the moved text.
            temp.GetComponent<GUILiteScrollRect>().AddChild(guiDotUnlockedPowersText.gameObject);

            guiDotUnlockedPowersText.RectTransform.anchoredPosition = new Vector2(0, 0);

            temp.GetComponent<GUILiteScrollRect>().ResetContainerSize();
        }

        // HUD setup runs after all content is built, just before tutorial locks are applied to its
        // buttons.
        InitHUD(true, true);

        //TUTORIALS!
        if (!m_saveGame.EquipmentTutorialCleared || !m_saveGame.DotTutorialCleared)
        {
            // During either tutorial most input is locked: HUD buttons, tab buttons, the
            // collection entry, the three slot buttons and every selection button except index 2,
            // which the equipment tutorial selects for the player.
            DisableBottomButtons();
            DisableTopButtons();

            DialogueManager.Instance.Init();
            DialogueManager.Instance.LoadDialogue();
            m_hasWorldDialogue = true;

            m_equipColButton.GetComponent<GUILiteDynamicButton>().Disable();
            guiAbilitiesButton.GetComponent<GUILiteButton>().Disable(true);
            guiDotButton.GetComponent<GUILiteButton>().Disable(true);
            for (int i = 0; i < 3; i++)
            {
                m_equipButtons[i].GetComponent<GUILiteButton>().Disable(true);
            }
            for (int i = 0; i < 12; i++)
            {
                if (i == 2)
                {
                    continue;
                }
                m_equipSelection[i].Disable(true);
            }

            // The equipment tutorial comes first; the DOT state is set directly only if the
            // equipment one was already cleared.
            if (!m_saveGame.EquipmentTutorialCleared)
            {
                PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Equipment;
            }
            else
            {
                PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.DOT;
            }
        }

        // The background component is added here at runtime, and the Back, Abilities, DOT and
        // EquipCol handlers rely on it through GetComponent, so it must exist before any button is
        // handled.
        gameObject.AddComponent<InventoryBackground>().Title = SceneText.Localized.Core_Title;
        GetComponent<InventoryBackground>().Content = guiGeneralContainer;

        AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.screen_view, new Dictionary<string, object>
            {
                    {"Screen", "equipment"}
            });

        // Marks setup complete only after every step above has run.
        m_IsInit = true;
    }

    #endregion

    #region Objmanip methods
    /// <summary>
    /// Collection stub to do a thing when clicking an item in the collection
    /// </summary>
    /// <param name="index">Index.</param>
    private void CollectionSelect(int index)
    {
        // Fills the collection detail panel for one inventory index, moves the selection ring onto
        // its button and stores the index in m_selectedEquip, then rebuilds the cost rows. The
        // icon comes from a fresh instance of the type returned for the item's current level.
        m_colSelectEquipName.GetComponent<GUILiteText>().SetText(m_Inventory[index].Name.ToUpper());
        m_colSelectEquipDesc.GetComponent<GUILiteText>().SetText(ResourcesManager.Instance.GetString(m_Inventory[index].Descriptions[0]));
        EquipmentType e = EquipmentManager.Instance.GetEquipmentLevel(m_Inventory[index].TypeID, m_Inventory[index].Level);
        EquipmentInstance ei = new EquipmentInstance(e.TypeID);
        ei.Init();
        m_colSelectEquipIcon.GetComponent<GUILitePanel>().LoadSprite(ei.SpriteNames[0]);
        m_selectedEquip = index;
        // AddChild reparents the shared ring; scale is reset to one so it is not shrunk or
        // stretched by its new parent.
        m_equipCollection[index].AddChild(m_selectionRing);
        m_selectionRing.SetActive(true);
        m_selectionRing.transform.localScale = Vector3.one;
        // Level 4 is treated as fully upgraded, so the button is disabled; Level 0 relabels it as
        // unlock; any other level keeps the upgrade label enabled.
        if (m_Inventory[index].Level == 4)
        {
            m_colUpgradeButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.Core_Upgrade;
            m_colUpgradeButton.GetComponent<GUILiteDynamicButton>().Disable();
        }
        else if (m_Inventory[index].Level == 0)
        {
            m_colUpgradeButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.Core_Unlock;
            m_colUpgradeButton.GetComponent<GUILiteDynamicButton>().Enable();
        }
        else
        {
            m_colUpgradeButton.GetComponent<GUILiteDynamicButton>().ButtonText = SceneText.Localized.Core_Upgrade;
            m_colUpgradeButton.GetComponent<GUILiteDynamicButton>().Enable();
        }

        RefreshUpgradeStats(index);
    }

    private void RefreshUpgradeStats(int index)
    {
        // Clears old cost rows before building new ones; Destroy is deferred by Unity to the end
        // of the frame, so old and new children coexist briefly.
        if (m_colSelectEquipDescBox.transform.childCount != 0)
        {
            foreach (Transform t in m_colSelectEquipDescBox.transform)
            {
                GameObject.Destroy(t.gameObject);
            }
        }

        // A fully upgraded item shows a single text line instead of cost rows and returns early.
        if (m_Inventory[index].Level == 4)
        {
            GameObject temp = SceneManager.Instance.CreateText("GUI-Text-FullyUpgraded", SceneText.Localized.Core_NoUpgradesLeft, new Rect(10f, 0, 330f, 60f),
                    SceneText.DefaultFont, 1, 32, TextAnchor.MiddleLeft, GUIAnchorPoint.MIDDLE_LEFT, false);
            m_colSelectEquipDescBox.GetComponent<GUILite>().AddChild(temp);
            temp.GetComponent<Text>().resizeTextForBestFit = true;
            return;
        }

        // The type for the item's current level supplies Tokens and a Cost array of at least six
        // amounts, read through the same index mapping as the upgrade check.
        EquipmentType e = EquipmentManager.Instance.GetEquipmentLevel(m_Inventory[index].TypeID, m_Inventory[index].Level);

        int requirementCount = 0;
        float RequirementRowMod = 0f;
        // tCount starts at 1 for the token row, which is always shown, and adds one per non-zero
        // cost; three rows or fewer are shifted half a row down so a single row sits centred.
        int tCount = 1;

        foreach (int cost in e.Cost) 
        {
            if (cost > 0)
                ++tCount;
        };

        if (tCount <= 3)
            RequirementRowMod = 0.5f;

            // Index 0 is the token row; index i above 0 reads Cost[i - 1] and is skipped when that
            // cost is zero, so only needed resources get rows.
            for (int i = 0; i < e.Cost.Length + 1; i++)
        {
            if (i != 0 && e.Cost[i - 1] == 0)
            {
                continue;
            }

            //count req
            // Cost [0] - Elemataria
            // Cost [1-5] - Air, Fire, Earth, Water, Premium
            // Tokens - Corr part

            ResourceType type = ResourceType.NONE;
            // Maps loop index to resource: 1 to 6 become elemataria, the four orbs and pure
            // aether; index 0 keeps NONE and uses the item's part texture instead.
            switch (i)
            {
                case 1: type = ResourceType.ELEMATARIA; break;
                case 2: type = ResourceType.AIR_ORB; break;
                case 3: type = ResourceType.FIRE_ORB; break;
                case 4: type = ResourceType.EARTH_ORB; break;
                case 5: type = ResourceType.WATER_ORB; break;
                case 6: type = ResourceType.PURE_AETHER; break;
                default: break;
            }

            string incSprite;
            if (i == 0)
            {
                incSprite = EquipmentSettings.GetEquipPartTexture(m_Inventory[index].TypeID);
            }
            else
            {
                incSprite = ItemSettings.GetResourceTexture(type);
            }
            float RequirementRowModValue = 145f;
            // Rows hold up to three icons 145 apart starting at x -135. With five rows the first
            // three sit at y 17.5 and the next two at y -17.5; with two rows the half-row shift
            // puts them at y 0.
            GameObject incPanel = SceneManager.Instance.CreatePanel("GUI-Panel-RequirementIcon-" + i, new Vector2(-135f + RequirementRowModValue * requirementCount, 17.5f - 35f* RequirementRowMod),
                                                                                        incSprite, 1,
                                                                                        GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
            m_colSelectEquipDescBox.GetComponent<GUILite>().AddChild(incPanel);

            //Getting player's exact amounts
            int tempCost = i == 0 ? e.Tokens : e.Cost[i - 1];
            // Token counts come from the item itself, the other amounts from the save; note Orbs
            // is ordered air, fire, earth, water while the Cost order is air, fire, earth, water
            // too, so orb index is cost index minus one.
            int tempAmount = 0;
            if (i == 0)
            {
                tempAmount = m_Inventory[index].mToken;
            }
            else
            {
                switch (type)
                {
                    case ResourceType.AIR_ORB: tempAmount = m_saveGame.Orbs[0]; break;
                    case ResourceType.EARTH_ORB: tempAmount = m_saveGame.Orbs[2]; break;
                    case ResourceType.FIRE_ORB: tempAmount = m_saveGame.Orbs[1]; break;
                    case ResourceType.WATER_ORB: tempAmount = m_saveGame.Orbs[3]; break;
                    case ResourceType.ELEMATARIA: tempAmount = m_saveGame.Gold; break;
                    case ResourceType.PURE_AETHER: tempAmount = m_saveGame.Premium; break;
                }
            }

            // Token rows get a narrower text box (145) than resource rows (215).
            float RequirementsWidth = i == 0 ? 145f : 215f;
            // A shortfall shows the owned amount in red and the required amount in white, for
            // example 3/5 with the 3 in red.
            string incString = (tempAmount < tempCost) ?
                string.Format("<color=#ff0000ff>{0}</color><color=#ffffffff>/{1}</color>", tempAmount.ToString(), tempCost.ToString()) :
            string.Format("{0}/{1}", tempAmount.ToString(), tempCost.ToString());
                            
            GameObject tempCostText = SceneManager.Instance.CreateText("GUI-Text-RequirementCount-" + i, incString, new Rect(-10f, 0, RequirementsWidth, 50f),
                    SceneText.DefaultFont, 1, 48, TextAnchor.MiddleLeft, GUIAnchorPoint.MIDDLE_RIGHT, false);

            // Left-middle pivot makes the count text grow rightward from its anchor on the icon's
            // right edge.
            tempCostText.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);

            tempCostText.GetComponent<Text>().resizeTextForBestFit = true;
            incPanel.GetComponent<GUILite>().AddChild(tempCostText);
            // The icon and its child text are scaled to 0.6 together, so the text offsets above
            // are in unscaled units.
            incPanel.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            requirementCount++;
            // After every third row the column resets and the row offset grows by one, moving the
            // next row down 35 units.
            if(requirementCount >= 3)
            {
                requirementCount = 0;
                RequirementRowMod++;
            }
        };
    }

    private void ReplacementReset()
    {
        // Shows the item currently in the slot being edited, or the empty-slot texts and icon when
        // that slot holds -1.
        int i = m_equipped[m_replacementIndex];
        if (i == -1)
        {
            m_repCurrEquipName.GetComponent<GUILiteText>().SetText(SceneText.Localized.Core_NoneEquipped);
            m_repCurrEquipDesc.GetComponent<GUILiteText>().SetText(SceneText.Localized.Core_NoStatus);
            m_repCurrEquipIcon.GetComponent<GUILitePanel>().LoadSprite("Textures/GUI/Equipment/emptycoreslot");
        }
        else
        {
            m_repCurrEquipName.GetComponent<GUILiteText>().SetText(m_Inventory[i].Name);
            m_repCurrEquipDesc.GetComponent<GUILiteText>().SetText(ResourcesManager.Instance.GetString(m_Inventory[i].Descriptions[0]));
            m_repCurrEquipIcon.GetComponent<GUILitePanel>().LoadSprite(m_Inventory[i].SpriteNames[0]);
        }
    }

    private void ReplacementSelect(int index)
    {
        // -1 means no eligible item: the panel shows the empty state, the select button is
        // disabled and the ring is hidden, while m_selectedEquip keeps its previous value.
        if (index == -1)
        {
            m_repCurrEquipName.GetComponent<GUILiteText>().SetText(SceneText.Localized.Core_NoneEquipped);
            m_repCurrEquipDesc.GetComponent<GUILiteText>().SetText(SceneText.Localized.Core_NoStatus);
            m_repCurrEquipIcon.GetComponent<GUILitePanel>().LoadSprite("Textures/GUI/Equipment/emptycoreslot");
            m_selectButton.GetComponent<GUILiteDynamicButton>().Disable();

            m_selectionRing.SetActive(false);
        }
        else
        {
            m_repCurrEquipName.GetComponent<GUILiteText>().SetText(m_Inventory[index].Name);
            m_repCurrEquipDesc.GetComponent<GUILiteText>().SetText(ResourcesManager.Instance.GetString(m_Inventory[index].Descriptions[0]));
            m_repCurrEquipIcon.GetComponent<GUILitePanel>().LoadSprite(m_Inventory[index].SpriteNames[0]);
            m_selectButton.GetComponent<GUILiteDynamicButton>().Enable();

            // The shared ring moves onto the chosen selection button, leaving whichever collection
            // button held it before.
            m_equipSelection[index].AddChild(m_selectionRing);
            m_selectionRing.transform.localScale = Vector3.one;
            m_selectionRing.SetActive(true);

            m_selectedEquip = index;
        }
    }

    private void RefreshUpgradeAvailability()
    {
        // For each of the first twelve items, checks the token count and every non-zero cost
        // against the save and sets the button badge; hasOne collects whether any item qualifies
        // for the collection entry badge.
        bool hasOne = false;
        for (int i = 0; i < 12; i++)
        {
            // Fully upgraded items never show a badge.
            if (m_Inventory[i].Level == 4)
            {
                m_equipCollection[i].NewAmount = 0;
                continue;
            }
            bool hit = true;
            EquipmentType e = EquipmentManager.Instance.GetEquipmentLevel(m_Inventory[i].TypeID, m_Inventory[i].Level);
            int requirementCount = 1;

            foreach (int cost in e.Cost)
            {
                if (cost > 0)
                    ++requirementCount;
            };

            // Uses the same index-to-resource mapping as RefreshUpgradeStats, so badges and the
            // cost rows agree on which amounts are compared.
            for (int j = 0; j < e.Cost.Length + 1; j++)
            {
                if (j != 0 && e.Cost[j - 1] == 0)
                {
                    continue;
                }

                //count req
                // Cost [0] - Elemataria
                // Cost [1-5] - Air, Fire, Earth, Water, Premium
                // Tokens - Corr part

                ResourceType type = ResourceType.NONE;
                switch (j)
                {
                    case 1: type = ResourceType.ELEMATARIA; break;
                    case 2: type = ResourceType.AIR_ORB; break;
                    case 3: type = ResourceType.FIRE_ORB; break;
                    case 4: type = ResourceType.EARTH_ORB; break;
                    case 5: type = ResourceType.WATER_ORB; break;
                    case 6: type = ResourceType.PURE_AETHER; break;
                    default: break;
                }

                //Getting player's exact amounts
                int tempCost = j == 0 ? e.Tokens : e.Cost[j - 1];
                int tempAmount = 0;
                if (j == 0)
                {
                    tempAmount = m_Inventory[i].mToken;
                }
                else
                {
                    switch (type)
                    {
                        case ResourceType.AIR_ORB: tempAmount = m_saveGame.Orbs[0]; break;
                        case ResourceType.EARTH_ORB: tempAmount = m_saveGame.Orbs[2]; break;
                        case ResourceType.FIRE_ORB: tempAmount = m_saveGame.Orbs[1]; break;
                        case ResourceType.WATER_ORB: tempAmount = m_saveGame.Orbs[3]; break;
                        case ResourceType.ELEMATARIA: tempAmount = m_saveGame.Gold; break;
                        case ResourceType.PURE_AETHER: tempAmount = m_saveGame.Premium; break;
                    }
                }

                // The first shortfall ends the checks for this item since one missing resource is
                // enough to block the upgrade.
                if (tempAmount < tempCost)
                {
                    hit = false;
                    break;
                }
            }

            if (hit)
            {
                // NewAmount -1 turns the badge on and 0 clears it; the same convention is used for
                // the collection entry below.
                m_equipCollection[i].NewAmount = -1;
            }
            else
            {
                m_equipCollection[i].NewAmount = 0;
            }

            hasOne = hasOne || hit;
        }

        if (hasOne)
        {
            m_equipColButton.GetComponent<GUILiteImage>().NewAmount = -1;
        }
        else
        {
            m_equipColButton.GetComponent<GUILiteImage>().NewAmount = 0;
        }
    }

    private void ResetEquipment()
    {
        // Redraws all three slot buttons from m_equipped, first destroying every child so overlay
        // icons from the last draw do not pile up.
        for (int i = 0; i < 3; i++)
        {
            foreach (Transform t in m_equipButtons[i].RectTransform)
            {
                GameObject.Destroy(t.gameObject);
            }

            if (m_equipped[i] == -1)
            {
                m_equipNames[i].GetComponent<GUILiteText>().SetText(SceneText.Localized.Core_NoneEquipped.ToUpper());
                m_equipDesc[i].GetComponent<GUILiteText>().SetText(SceneText.Localized.Core_NoStatus);
                m_equipButtons[i].GetComponent<GUILiteButton>().LoadSprite("Textures/GUI/Equipment/emptycoreslot");

                // An empty slot 2 shows a lock icon unless VIP tier 2 is claimed; other empty
                // slots show an add icon.
                string spriteName = (i == 2 && !m_saveGame.IsVipTierClaimed(2)) ? "Textures/GUI/Equipment/equip_lock" : "Textures/GUI/Gacha/Levelup/levelup_add";

                GameObject temp = SceneManager.Instance.CreatePanel(
                            "GUI-Panel-EmptySlotIcon", Vector2.zero, spriteName,
                            1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);

                m_equipButtons[i].GetComponent<GUILite>().AddChild(temp);
                temp.transform.localScale = Vector3.one;
            }
            else
            {
                // A filled slot shows the name, first description and first sprite of the mapped
                // inventory entry.
                m_equipNames[i].GetComponent<GUILiteText>().SetText(m_Inventory[m_equipped[i]].Name.ToUpper());
                m_equipDesc[i].GetComponent<GUILiteText>().SetText(ResourcesManager.Instance.GetString(m_Inventory[m_equipped[i]].Descriptions[0]));
                m_equipButtons[i].GetComponent<GUILiteButton>().LoadSprite(m_Inventory[m_equipped[i]].SpriteNames[0]);
            }
        }
    }

    private void SetActiveReplacementButton(int index, bool isActive, bool isEquipped = false)
    {
        // Enables or disables one selection button; with isEquipped it also adds a tick overlay,
        // otherwise it strips the tick and any text children.
        if (isActive)
        {
            m_equipSelection[index].Enable();
        }
        else
        {
            m_equipSelection[index].Disable();
        }

        if (isEquipped)
        {
            GameObject temp = SceneManager.Instance.CreatePanel(
                        "GUI-Panel-Equipped", new Vector2(2.5f, 5), "Textures/GUI/Gacha/Common/tick",
                        3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_RIGHT);

            m_equipSelection[index].AddChild(temp);
        }
        else
        {
            // Only children carrying a Text component, and the equipped tick panel, are removed here.
            foreach (Transform t in m_equipSelection[index].RectTransform)
            {
                if (t.gameObject.GetComponent<Text>() != null || t.gameObject.name.Contains("GUI-Panel-Equipped"))
                {
                    GameObject.Destroy(t.gameObject);
                }
            }
        }
    }
    #endregion

    #region Message Handler
    public void OnGameMessage(Message m)
    {
        // Only MessageGameGUI is registered for this handler, so the cast holds; only GAME_UNPAUSE
        // does anything.
        var gameMsg = (MessageGameGUI)m;
        switch (gameMsg.GameEvent)
        {
            // The checks run in order: finishing DOT, then moving from equipment completed to DOT,
            // then showing pointers, so a state changed by an earlier check is seen by a later one
            // in the same call.
            case GameGUIEvents.GAME_UNPAUSE:
                //DoT Tutorial
                if (!m_saveGame.DotTutorialCleared && PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.DOT_completed)
                {
                    // We done the DoT tutorials
                    PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Disabled;

                    // Undoes the tutorial lock from Start, except that the equipment bottom button
                    // stays disabled and selection button 2 is skipped just as Start skipped it.
                    guiAbilitiesButton.GetComponent<GUILiteButton>().Enable(true);
                    guiAbilitiesButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
                    EnableBottomButtons();
                    DisableBottomButton(BottomButtons.EQUIPMENT); // Sorry it's a hack
                    EnableTopButtons();

                    for (int i = 0; i < 3; i++)
                    {
                        m_equipButtons[i].GetComponent<GUILiteButton>().Enable(true);
                    }
                    for (int i = 0; i < 12; i++)
                    {
                        if (i == 2)
                        {
                            continue;
                        }
                        m_equipSelection[i].Enable(true);
                    }
                    m_equipColButton.GetComponent<GUILiteDynamicButton>().Enable();
                    // The flag is set and saved only after input is restored, so a reload after
                    // this point starts without tutorial locks.
                    m_saveGame.DotTutorialCleared = true;
                   
                    m_saveGame.Save(true);
                }

                // Moving to DOT here also makes the pointer check below put a pointer on the DOT
                // tab in this same call.
                if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Equipment_completed)
                {
                    // Start DoT tutorial
                    PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.DOT;

                    new MessageDialogueTrigger("DOTSTART");
                }

                //Pointers
                if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.DOT)
                {
                    guiDotButton.GetComponent<GUILiteButton>().SetTutorialPointer(true);
                }

                if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Equipment)
                {
                    
                    // In the equipment tutorial the pointer always goes on slot 0.
                    m_equipButtons[0].GetComponent<GUILiteButton>().SetTutorialPointer(true);
                }

                break;
            default:
                // Do Nothing
                break;
        }
    }
    #endregion
    #region UI Button Event Handling

    public override bool GUIButtonDownHandler(GameObject obj)
    {
        // Base handling wins; anything it reports as handled is not processed here.
        if (base.GUIButtonDownHandler(obj))
        {
            return true;
        }

        // Presses on per-item and per-slot buttons only play the click sound; their actions run on
        // button up. These prefixes all end with a dash, so the plain "GUI-Button-EquipCol" ID
        // falls through to the switch.
        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-EquipCol-"))
        {
            AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }

        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-EquipSel-"))
        {
            AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }

        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Equip-"))
        {
            AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }
        // Known fixed button IDs get the click sound and are reported handled; any other ID
        // returns false.
        switch (obj.GetComponent<GUILiteButton>().ID)
        {
            case "GUI-Button-Back":
            case "GUI-Button-EquipCol":
            case "GUI-Button-ColBack":
            case "GUI-Button-SelectEquip":
            case "GUI-Button-Abilities":
            case "GUI-Button-DOT":
            case "GUI-Button-DOTPowerList":
                AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                return true;
            default:
                return false;
        }
    }

    public override bool GUIButtonUpHandler(GameObject obj)
    {
        // Rebuilds the cost rows for the stored item before base handling can consume the Back
        // press, so they are current if the collection is shown again.
        if (obj.GetComponent<GUILiteButton>().ID == "GUI-Button-Back")
        {
            RefreshUpgradeStats(m_selectedEquip);
        }

        // Buttons the base handler consumes stop here, after the Back refresh above has run.
        if (base.GUIButtonUpHandler(obj))
        {
            return true;
        }


        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-EquipCol-"))
        {
            // The index is the fourth dash-separated part of the ID, for example
            // "GUI-Button-EquipCol-5" splits into GUI, Button, EquipCol, 5 and gives 5.
            int index = int.Parse(obj.GetComponent<GUILiteButton>().ID.Split('-')[3]);
            CollectionSelect(index);
            return true;
        }

        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-EquipSel-"))
        {
            int index = int.Parse(obj.GetComponent<GUILiteButton>().ID.Split('-')[3]);
            ReplacementSelect(index);
            return true;
        }

        if (obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-Equip-"))
        {
            int index = int.Parse(obj.GetComponent<GUILiteButton>().ID.Split('-')[3]);
            // Slot 2 needs VIP tier 2; without it a notice box is shown and the replacement panel
            // does not open.
            if (index == 2 && !m_saveGame.IsVipTierClaimed(2))
            {
                new ConfirmationBox(SceneText.Localized.Core_VIPWarning, false, "Locked Slot", "Textures/GUI/MenuHUD/vip_icon", false);
                return true;
            }
            // Remembered so the SelectEquip handler knows which slot to fill.
            m_replacementIndex = index;

            // In the equipment tutorial the first slot press advances to the list step, and the
            // following check then preselects item 2 in the same call.
            if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Equipment)
            {
                PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Equipment_list;
                new MessageDialogueTrigger("EQUIPLIST");
                new MessageDestroyPointers();
                m_selectButton.GetComponent<GUILiteButton>().SetTutorialPointer(true);
            }

            if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Equipment_list)
            {
                ReplacementSelect(2);
            }
            else
            {
                // Outside the tutorial, preselects the first unlocked item that is not in any
                // slot; if none qualifies, -1 leaves the select button disabled.
                int currentEquip = -1;
                for (int i = 0; i < 12; i++)
                {
                    if (m_Inventory[i].Level != 0 && m_Inventory[i].mEquipSlot == -1 && currentEquip == -1)
                    {
                        currentEquip = i;
                    }
                };

                ReplacementSelect(currentEquip);
            }
            // The replacement panel replaces the overview; Back or SelectEquip brings the overview
            // back.
            m_replacement.SetActive(true);
            m_overview.SetActive(false);
            return true;
        }
        switch (obj.GetComponent<GUILiteButton>().ID)
        {
            case "GUI-Button-Back":
                // Back works in two levels per tab: from a sub-panel it returns to the tab's
                // overview, and from the overview it leaves the scene for the map, challenges or
                // lobby depending on the saved current world. With neither container active it
                // does nothing but still reports handled.
                if (guiAbilitiesContainer.activeSelf)
                {
                    if (!m_overview.activeSelf)
                    {
                        m_overview.SetActive(true);
                        m_collection.SetActive(false);
                        m_replacement.SetActive(false);
                        GetComponent<InventoryBackground>().Title = SceneText.Localized.Core_Title;
                    }
                    else
                    {
                        if (m_saveGame.CurrWorld == WorldElements.World_Map)
                        {
                            SceneManager.Instance.GoToScene("SceneWorldMap");
                        }
                        else if (m_saveGame.CurrWorld == WorldElements.Challenges)
                        {
                            SceneManager.Instance.GoToScene("SceneChallenges");
                        }
                        else
                        {
                            SceneManager.Instance.GoToScene("SceneLobby");
                        }
                    }
                }
                else if (guiDotContainer.activeSelf)
                {
                    if (!guiDotOverviewContainer.activeSelf)
                    {
                        guiDotPowerListContainer.SetActive(false);
                        guiDotOverviewContainer.SetActive(true);
                    }
                    else
                    {
                        if (m_saveGame.CurrWorld == WorldElements.World_Map)
                        {
                            SceneManager.Instance.GoToScene("SceneWorldMap");
                        }
                        else if (m_saveGame.CurrWorld == WorldElements.Challenges)
                        {
                            SceneManager.Instance.GoToScene("SceneChallenges");
                        }
                        else
                        {
                            SceneManager.Instance.GoToScene("SceneLobby");
                        }
                    }
                }
                return true;
            case "GUI-Button-Abilities":
                // Showing the abilities tab also resets it to the overview panel and restores the
                // core title.
                guiAbilitiesButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);
                guiDotButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
                guiAbilitiesContainer.SetActive(true);
                guiDotContainer.SetActive(false);
                m_overview.SetActive(true);
                m_collection.SetActive(false);
                m_replacement.SetActive(false);
                GetComponent<InventoryBackground>().Title = SceneText.Localized.Core_Title;
                return true;
            case "GUI-Button-DOT":
                // Pressing the DOT tab while the DOT tutorial is active finishes it; the rest is
                // done on the next unpause in OnGameMessage.
                if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.DOT)
                {
                    new MessageDestroyPointers();
                    new MessageDialogueTrigger("DOTEND");
                    PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.DOT_completed;
                    guiDotButton.GetComponent<GUILiteButton>().Enable(true);
                }

                guiAbilitiesButton.GetComponent<GUILiteButton>().SetButtonAsActive(true);
                guiDotButton.GetComponent<GUILiteButton>().SetButtonAsActive(false);
                guiAbilitiesContainer.SetActive(false);
                guiDotContainer.SetActive(true);
                // The DOT tab always opens on its overview, not the power list.
                guiDotPowerListContainer.SetActive(false);
                guiDotOverviewContainer.SetActive(true);
                GetComponent<InventoryBackground>().Title = SceneText.Localized.DOT_Title;
                return true;
            case "GUI-Button-DOTPowerList":
                guiDotPowerListContainer.SetActive(true);
                guiDotOverviewContainer.SetActive(false);
                return true;
            case "GUI-Button-EquipCol":
                GetComponent<InventoryBackground>().Title = SceneText.Localized.Core_Upgrade.ToUpper();
                // Entering the collection always selects item 0 first, so the detail panel and
                // cost rows are never blank.
                CollectionSelect(0);
                m_overview.SetActive(false);
                m_collection.SetActive(true);
                return true;
            case "GUI-Button-ColBack":
                m_overview.SetActive(true);
                m_collection.SetActive(false);
                return true;
            case "GUI-Button-SelectEquip":
                //Deselect old
                int oldSelection = m_equipped[m_replacementIndex];
                // The item previously in this slot is freed and its selection button re-enabled,
                // which also removes its tick.
                if (oldSelection != -1)
                {
                    m_Inventory[oldSelection].mEquipSlot = -1;
                    SetActiveReplacementButton(oldSelection, true);
                }

                // Select new
                m_equipped[m_replacementIndex] = m_selectedEquip;
                // The new item's button is disabled with a tick, and the slot buttons are redrawn
                // from the updated m_equipped before the item's own slot field is written.
                SetActiveReplacementButton(m_selectedEquip, false, true);
                ResetEquipment();
                m_Inventory[m_selectedEquip].mEquipSlot = m_replacementIndex;
                // The manager is refreshed and the inventory saved only after both the old and new
                // items' slot fields are updated.
                EquipmentManager.Instance.RefreshEquippedItems();
                EquipmentManager.Instance.SaveInventory();
                
                m_overview.SetActive(true);
                m_replacement.SetActive(false);

                // Finishing the first equip in the tutorial clears the equipment tutorial, saves,
                // reports progress twice to analytics and locks the slot buttons until the DOT
                // tutorial ends.
                if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Equipment_list)
                {
                    PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Equipment_completed;
                    new MessageDialogueTrigger("EQUIPEND");
                    new MessageDestroyPointers();
                    m_saveGame.EquipmentTutorialCleared = true;
                    m_saveGame.Save(true);
                    AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_progress, "Level: abilitycores");
                    AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.tutorial_progress, new Dictionary<string, object>
                    {
                        {"level", "abilitycores"}
                    });

                    for (int i = 0; i < 3; i++)
                    {
                        m_equipButtons[i].GetComponent<GUILiteButton>().Disable(true);
                    }
                }
                return true;
            case "GUI-Button-Upgrade":

                // Works on the item last stored in m_selectedEquip and the type for its current
                // level, which holds the price of the next level.
                EquipmentInstance tempEquip = m_Inventory[m_selectedEquip];
                EquipmentType tempType = EquipmentManager.Instance.GetEquipmentLevel(tempEquip.TypeID, tempEquip.Level);

                //Counting
                if (tempEquip.mToken < tempType.Tokens)
                {
                    // Checks run tokens first and then Cost in index order; only the first
                    // shortfall is reported and nothing is spent here.
                    new ConfirmationBox(string.Format(
                        SceneText.Localized.Core_InsufficientCurrency,
                        SceneText.Localized.General_CorePart),
                                    false, "Insufficient Parts", string.Empty, false);
                    return true;
                }

                // Cost index 0 is compared with gold, 5 with premium currency and 1–4 with Orbs at
                // index minus one.
                for (int i = 0; i < tempType.Cost.Length; i++)
                {
                    if (i == 0)
                    {
                        if (m_saveGame.Gold < tempType.Cost[0])
                        {
                            new ConfirmationBox(string.Format(
                                SceneText.Localized.Core_InsufficientCurrency,
                                SceneText.Localized.General_Elemateria),
                                            false, "Insufficient Elemataria", string.Empty, false);
                            return true;
                        }
                    }
                    else if (i == 5)
                    {
                        if (m_saveGame.Premium < tempType.Cost[5])
                        {
                            new ConfirmationBox(string.Format(
                                SceneText.Localized.Core_InsufficientCurrency,
                                SceneText.Localized.General_Premium),
                                            false, "Insufficient Pure Aether", string.Empty, false);
                            return true;
                        }
                    }
                    else if (m_saveGame.Orbs[i-1] < tempType.Cost[i])
                    {
                        new ConfirmationBox(string.Format(
                            SceneText.Localized.Core_InsufficientCurrency,
                            SceneText.Localized.General_Orbs),
                                        false, "Insufficient Orbs", string.Empty, false);
                        return true;

                    }
                }

                // The confirmation box ID "Upgrade" routes the reply to OnConfirmBox; only the
                // message wording differs for unlocking a Level 0 item.
                if (tempEquip.Level == 0)
                {
                    new ConfirmationBox(
                        string.Format(SceneText.Localized.Core_UnlockConfirm, tempEquip.Name),
                        true, "Upgrade", string.Empty, false);
                }
                else
                {
                    new ConfirmationBox(
                        string.Format(SceneText.Localized.Core_UpgradeConfirm, tempEquip.Name),
                        true, "Upgrade", string.Empty, false);
                }

                return true;

            default:
                return false;
        }
    }

    public override void OnConfirmBox(Message m)
    {
        // Base handling runs first, then only the "Upgrade" ID is acted on.
        base.OnConfirmBox(m);
        var confirmBoxMsg = (MessageConfirmBoxConfirm)m;
        switch (confirmBoxMsg.ID)
        {
            case "Upgrade":
            {
                // The type is read before Upgrade raises the level, so the costs spent below are
                // the ones shown when the player confirmed.
                EquipmentInstance tempEquip = m_Inventory[m_selectedEquip];
                EquipmentType tempType = EquipmentManager.Instance.GetEquipmentLevel(tempEquip.TypeID, tempEquip.Level);

                // Nothing is spent unless Upgrade reports success.
                if (tempEquip.Upgrade())
                {
                    //Spend Tokens & Cost
                    tempEquip.SpendTokens(tempType.Tokens);
                    // Spends Cost[0] as gold, Cost[5] as premium and Cost[1]–Cost[4] as orbs
                    // indexed from 0, the same mapping the checks used.
                    m_saveGame.SpendGold(tempType.Cost[0]);
                    m_saveGame.SpendPremium(tempType.Cost[5]);
                    for (int i = 1; i < 5; i++)
                    {
                        m_saveGame.SpendOrbs((ItemSettings.ElementOrbs)(i - 1), tempType.Cost[i]);
                    }

                    // Level 1 right after an upgrade means the item was just unlocked, so its
                    // selection button becomes usable.
                    if (tempEquip.Level == 1)
                    {
                        SetActiveReplacementButton(m_selectedEquip, true);
                    }
                    if (Debug.isDebugBuild)
                        Debug.Log("Successfully Upgraded " + m_selectedEquip);
                    // Redraws the detail panel, slot buttons, badges and both icons with the new
                    // level before the manager is refreshed and everything is saved.
                    CollectionSelect(m_selectedEquip);
                    ResetEquipment();
                    RefreshUpgradeAvailability();
                    m_equipSelection[m_selectedEquip].LoadSprite(m_Inventory[m_selectedEquip].SpriteNames[0]);
                    m_equipCollection[m_selectedEquip].LoadSprite(m_Inventory[m_selectedEquip].SpriteNames[0]);
                    EquipmentManager.Instance.RefreshEquippedItems();
                    EquipmentManager.Instance.SaveInventory();
                    // Saving last means the spent currencies and the new level are stored
                    // together.
                    m_saveGame.Save(true);
                }
            }
            break;
        }
    }
    #endregion

    #region Miscellaneous logic
    
    public override void OnSceneEvent(Message m)
    {
        base.OnSceneEvent(m);
        var sceneEvt = (MessageSceneEvent)m;
        switch (sceneEvt.Event)
        {
            // When the scene is ready, the dialogue for the current tutorial stage starts;
            // equipment completed and DOT both start the DOT dialogue.
            case SceneEvent.READY:
                {
                    if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Equipment)
                    {
                       new MessageDialogueTrigger("EQUIPSTART");
                    }
                    else if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.DOT || 
                        PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Equipment_completed)
                    {
                        new MessageDialogueTrigger("DOTSTART");
                    }
                    break;
                }

            case SceneEvent.EXIT:
                {
                    // Leaving the scene sends the inventory to the server.
                    EquipmentManager.Instance.SaveInventoryToServer(true);
                    break;
                }
        }
    }
    public override void Update()
    {
        base.Update();
        // The messenger is advanced by this scene's update each frame with the frame's elapsed
        // time.
        Messenger.Update(Time.deltaTime);
    }
    #endregion
}
