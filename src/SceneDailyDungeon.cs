/*
 * Runs the daily dungeon menu as a three-step picker: the player chooses a mode, then a world
 * element, then a difficulty tier, and then the in-game scene is launched. Start reads the save
 * data once, shows the tries left and greys out mode tabs below their unlock level.
 * GUIButtonUpHandler moves between steps by toggling the mode, element and tier containers, and
 * calls UnlockElems, RefreshTiers and SelectTier on the way. The chosen mode, element and tier are
 * kept in fields. The Start button copies them into LevelManager and the save game, after the
 * energy check passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Both overridden handlers let the SceneMenuHUD base handle a button first, and only act when the
/// base returns false.
/// </summary>
public class SceneDailyDungeon : SceneMenuHUD 
{


	#region Editor Fields
	[Header("SceneDailyDungeon")]
	[SerializeField]
	GameObject m_container;
	[Header("Mode Select")]
	[SerializeField]
	GameObject pickModeContainer;
	[SerializeField]
	GUILiteText modeTriesText;
	[SerializeField]
	GUILiteButton xpTab;
	[SerializeField]
	GUILiteButton orbsTab;
	[SerializeField]
	GUILiteButton equipTab;
	
	[Header("Elem Select")]
	[SerializeField]
	GameObject pickElemContainer;
	[SerializeField]
	GUILiteText elemTitleText;
	[SerializeField]
	GUILiteText elemTriesText;
	[SerializeField]
	GameObject[] m_elemButtons;
	[SerializeField]
	GameObject[] m_elemDisabledButtons;
	[SerializeField]
	GUILitePanel m_rewardIcon;
	
	[Header("Tier Select")]
	[SerializeField]
	GameObject pickTierContainer;
	[SerializeField]
	GUILiteText pickTierTitle;
	/// <summary>
	/// These per-tier arrays are indexed by tier 0 to 2, so each needs at least three entries.
	/// </summary>
	[SerializeField]
	GUILiteButton[] pickTierButtons;
	[SerializeField]
	Text[] pickTierDifficultyTexts;
	[SerializeField]
	Text[] pickTierEnergyReqTexts;
	[SerializeField]
	GUILitePanel[] pickTierCrystals;
	[SerializeField]
	GUILiteText[] pickTierDescs;
	[SerializeField]
	GUILitePanel[] pickTierRewardContainers;

	[SerializeField]
	GUILiteCostButton m_startButton;
	#endregion
	
	
	#region Normal Fields
	/// <summary>
	/// Copied from the save in Start. The Start button decrements it and writes it back to the
	/// save.
	/// </summary>
	int m_numAttemptsLeft;
	DailyDungeonMode m_selectedMode;
	WorldElements m_selectedElem;
	/// <summary>
	/// Zero-based tier; it becomes LevelManager.CurrentLevel as tier + 1, so tier 0 is level 1.
	/// </summary>
	int m_selectedTier;
	#endregion
	
	
	#region MonoBehaviour Functions
	public override void Awake ()
	{
		base.Awake ();
		
	}
	
	public override void Start ()
	{
		// Every later save read and write in this class goes through this reference.
		m_saveGame = SaveGameManager.Instance.SaveGame;
		AudioManager.Instance.PlayLoop (1, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);
		base.Start ();
		
		m_numAttemptsLeft = m_saveGame.NumDailyDungeonAttemptsLeft;
		
		// init gui
		modeTriesText.SetText (string.Format(SceneText.Localized.DailyDungeon_TriesLeft, m_numAttemptsLeft.ToString ()));
		// A locked tab is only restyled and given a tooltip naming its level: 3 for XP, 5 for
		// orbs, 7 for equip. GUIButtonUpHandler and the end of RefreshTiers repeat these
		// thresholds, so all three places must change together.
		if (m_saveGame.LastClearedLevel < 3) {
			xpTab.SetButtonAsActive (true, true);
			xpTab.InitTooltip (true, new Vector2 (0, -110), true, string.Format(SceneText.Localized.DailyDungeon_UnlockReq, 3), 26, false, TextAnchor.MiddleCenter);
		}
		if (m_saveGame.LastClearedLevel < 5) {
			orbsTab.SetButtonAsActive (true, true);
			orbsTab.InitTooltip (true, new Vector2 (0, -110), true, string.Format(SceneText.Localized.DailyDungeon_UnlockReq, 5), 26, false, TextAnchor.MiddleCenter);
		}
		if (m_saveGame.LastClearedLevel < 7) {
			equipTab.SetButtonAsActive (true, true);
			equipTab.InitTooltip (true, new Vector2 (0, -110), true, string.Format(SceneText.Localized.DailyDungeon_UnlockReq, 7), 26, false, TextAnchor.MiddleCenter);
		}
		// With no attempts left, all three mode tabs are disabled, so the player never reaches
		// element or tier selection.
		if (m_numAttemptsLeft <= 0) {
			xpTab.Disable (true);
			orbsTab.Disable (true);
			equipTab.Disable (true);
		}
		elemTriesText.SetText (string.Format(SceneText.Localized.DailyDungeon_TriesLeft, m_numAttemptsLeft.ToString ()));
		
		// The energy label is a flat 1 once the king bundle is redeemed, otherwise the per-tier
		// table value. SelectTier applies the same rule to the start button's cost, while the
		// Start handler works out its own cost from literal values.
		for (int i = 0; i < 3; ++i) {
			if (m_saveGame.IsKingBundleRedeemed) {
				pickTierEnergyReqTexts [i].text = "1";
			}
			else {
				pickTierEnergyReqTexts [i].text = DailyDungeonSettings.DailyDungeonEneryReqs [i].ToString ();
			}
		}
		
		AnalyticsManager.Instance.DailyCustomEvent (AnalyticsSettings.Event.screen_view, new Dictionary<string, object> () { { "Screen", "dailydungeon" }
		});
		
		InitHUD (true, true);
		
		// The component is added at runtime; later code reaches it through GetComponent to change
		// the title, so it has to exist before any button is handled.
		gameObject.AddComponent<InventoryBackground> ().Title = SceneText.Localized.MainMenu_DailyDungeon;
		Debug.Log ("oi: " + m_container.transform.localScale.x);
		GetComponent<InventoryBackground> ().Content = m_container;
		
		m_IsInit = true;
	}
	
	#endregion
	
	#region Normal Functions
	/// <summary>
	/// Refresh the basic difficulty settings for hte tiers
	/// </summary>
	void RefreshTiers ()
	{
		// Set inside the mode and tier switch below. It is declared outside the tier loop, so any
		// mode not listed there keeps the previous tier's value.
		var requirement = 0;
		for (int tier = 0; tier < 3; tier++) {
			// Clears the icons from an earlier element choice, because this method runs again
			// every time an element is picked.
			foreach (Transform child in pickTierRewardContainers[tier].RectTransform) {
				Destroy (child.gameObject);
			}
			
			// The rewards table is indexed [mode][element][tier]. Each entry is an int pair: [0]
			// is cast to ResourceType, and [1] is passed as the item panel's later argument.
			List<int[]> rewards = ItemSettings.DailyDungeonRewards [(int)m_selectedMode][(int)m_selectedElem][tier];
			for (int i = 0; i < rewards.Count; ++i) {
				int[] item = rewards [i];
				// CORE rewards are alternatives, spaced 75 apart with an OR label between them.
				// For example, icon 0 sits at x 0, the label at 46.5 and icon 1 at 75. Other modes
				// use 55 spacing and no label.
				if (m_selectedMode == DailyDungeonMode.CORE) {
					GameObject reward = SceneManager.Instance.CreateItemPanel ("GUI-Panel-Reward-"+tier+ "-"+i, new Vector2 (0 + i*75, 0), (ResourceType)item [0], 1, GUIAnchorPoint.MIDDLE_LEFT, item [1], false, false, false, GUIShopState.None);
					pickTierRewardContainers [tier].AddChild (reward);
					reward.transform.localScale = new Vector3 (0.35f, 0.35f, 0.35f);
					if (i != rewards.Count-1) { // add between
						GameObject text = SceneManager.Instance.CreateText("GUI-Text-Or", "OR", new Vector2(0 + i*75 + 46.5f, 0), SceneText.DefaultFont, 1, 16, GUIAnchorPoint.MIDDLE_LEFT, false, false);
						pickTierRewardContainers [tier].AddChild (text);
					}
				} else {
					GameObject reward = SceneManager.Instance.CreateItemPanel ("GUI-Panel-Reward-"+tier+ "-"+i, new Vector2 (0 + i*55, 0), (ResourceType)item [0], 1, GUIAnchorPoint.MIDDLE_LEFT, item [1], false, false, false, GUIShopState.None);
					pickTierRewardContainers [tier].AddChild (reward);
					reward.transform.localScale = new Vector3 (0.35f, 0.35f, 0.35f);	
				}
			}
			
			// Picks the description and unlock level for this tier. For example, ORB tier 1 needs
			// LastClearedLevel of at least 35.
			string desc = string.Empty;
			switch (m_selectedMode) {
				case DailyDungeonMode.XP:
				switch (tier) {
				case 0:
					desc = SceneText.Localized.DailyDungeon_XPEasy;
					requirement = 3;
					break;
				case 1:
					desc = SceneText.Localized.DailyDungeon_XPMed;
					requirement = 35;
					break;
				case 2:
					desc = SceneText.Localized.DailyDungeon_XPHard;
					requirement = 68;
					break;
				}
				break;
				case DailyDungeonMode.ORB:
				switch (tier) {
				case 0:
					desc = SceneText.Localized.DailyDungeon_OrbEasy;
					requirement = 5;
					break;
				case 1:
					desc = SceneText.Localized.DailyDungeon_OrbMed;
					requirement = 35;
					break;
				case 2:
					desc = SceneText.Localized.DailyDungeon_OrbHard;
					requirement = 68;
					break;
				}
				break;
				case DailyDungeonMode.CORE:
				switch (tier) {
				case 0:
					desc = SceneText.Localized.DailyDungeon_CoreEasy;
					requirement = 7;
					break;
				case 1:
					desc = SceneText.Localized.DailyDungeon_CoreMed;
					requirement = 44;
					break;
				case 2:
					desc = SceneText.Localized.DailyDungeon_CoreHard;
					requirement = 60;
					break;
				}
				break;
			}
			
			// A locked tier gets a disabled button, the _disabled crystal texture, difficulty text
			// at half alpha, and the unlock level in place of its description. The else branch
			// restores all four.
			if ( m_saveGame.LastClearedLevel < requirement) {
				Color pickTierDiffColor = pickTierDifficultyTexts[tier].color;
				pickTierButtons[tier].Disable(true);
				pickTierCrystals[tier].LoadTexture("Textures/GUI/DailyDungeon/dungeon_crystal"+tier+"_disabled", false); 
				pickTierDiffColor.a = 0.5f;
				pickTierDifficultyTexts[tier].color = pickTierDiffColor;
				
				pickTierDescs[tier].SetText(string.Format(SceneText.Localized.DailyDungeon_UnlockReq, requirement.ToString ()));
			} else {
				Color pickTierDiffColor = pickTierDifficultyTexts[tier].color;
				pickTierButtons[tier].Enable(true);
				pickTierCrystals[tier].GetComponent<GUILitePanel>().LoadTexture("Textures/GUI/DailyDungeon/dungeon_crystal"+tier, false);
				pickTierDiffColor.a = 1.0f;
				pickTierDifficultyTexts[tier].GetComponent<Text>().color = pickTierDiffColor;
				
				pickTierDescs[tier].SetText(desc);
			}
		}
		
		// The start button is gated only by the mode's unlock level (3, 5 or 7). Locked tiers are
		// blocked through their own tier buttons above.
		switch (m_selectedMode) {
			case DailyDungeonMode.XP:
			if (m_saveGame.LastClearedLevel < 3 ) {
				m_startButton.GetComponent<GUILiteCostButton> ().Disable (false);
				m_startButton.GetComponent<GUILiteCostButton> ().DisableButtonAnimation ();
			} else {
				m_startButton.GetComponent<GUILiteCostButton> ().Enable (false);
				m_startButton.GetComponent<GUILiteCostButton> ().EnableButtonAnimation ();
			}
			break;
			case DailyDungeonMode.ORB:
			if (m_saveGame.LastClearedLevel < 5 ) {
				m_startButton.GetComponent<GUILiteCostButton> ().Disable (false);
				m_startButton.GetComponent<GUILiteCostButton> ().DisableButtonAnimation ();
			} else {
				m_startButton.GetComponent<GUILiteCostButton> ().Enable (false);
				m_startButton.GetComponent<GUILiteCostButton> ().EnableButtonAnimation ();
			}
			break;
			case DailyDungeonMode.CORE:
			if (m_saveGame.LastClearedLevel < 7 ) {
				m_startButton.GetComponent<GUILiteCostButton> ().Disable (false);
				m_startButton.GetComponent<GUILiteCostButton> ().DisableButtonAnimation ();
			} else {
				m_startButton.GetComponent<GUILiteCostButton> ().Enable (false);
				m_startButton.GetComponent<GUILiteCostButton> ().EnableButtonAnimation ();
			}
			break;
		}
	}
	
	/// <summary>
	/// Determine which worlds are aviailable to play this gamemode on today
	/// </summary>
	void UnlockElems ()
	{
		// The source of today's element list depends on the mode. Each entry is converted to a
		// WorldElements value before comparison.
		List<NetworkData.DailyElements> elems = new List<NetworkData.DailyElements> ();
		switch (m_selectedMode) {
			case DailyDungeonMode.CORE:
			elems = AWSAppDataManager.Instance.GetDailyEquip ();
			break;
			case DailyDungeonMode.ORB:
			elems = AWSAppDataManager.Instance.GetDailyOrbs ();
			break;
			case DailyDungeonMode.XP:
			elems = AWSAppDataManager.Instance.GetDailyXPDarklets ();
			break;
		}
		
		// Walks WorldElements values 1 to 8. Each one ends up with its live button shown, its
		// disabled copy shown, or both hidden.
		for (int i = 1; i < 9; i++) {
			WorldElements elem = (WorldElements)i;
			//exclude classic world elements for certain modes
			if (m_selectedMode == DailyDungeonMode.CORE) {
				if (elem == WorldElements.Earth || elem == WorldElements.Wind || 
					elem == WorldElements.Fire || elem == WorldElements.Water) {
					m_elemButtons [i].SetActive (false);
					m_elemDisabledButtons [i].SetActive (false);
					continue;
				}
			}
			if (m_selectedMode == DailyDungeonMode.ORB) {
				if (elem == WorldElements.Magma || elem == WorldElements.Lightning || 
					elem == WorldElements.Mud || elem == WorldElements.Ice) {
					m_elemButtons [i].SetActive (false);
					m_elemDisabledButtons [i].SetActive (false);
					continue;
				}
			}
			
			// AETHER as the first entry opens every element not hidden above. Otherwise an element
			// is live only if some entry converts to it.
			if (elems [0] == NetworkData.DailyElements.AETHER) {
				m_elemButtons [i].SetActive (true);
				m_elemDisabledButtons [i].SetActive (false);
			} else {
				bool available = false;
				for (int j = 0; j < elems.Count; j++) {
					if (elem == ManagerSettings.ConvertToWorldElem (elems [j])) {
						available = true;
						break;
					}
				}
				if (available) {
					m_elemButtons [i].SetActive (true);
					m_elemDisabledButtons [i].SetActive (false);
				} else {
					m_elemButtons [i].SetActive (false);
					m_elemDisabledButtons [i].SetActive (true);
				}
			}
		}
	}
	/// <summary>
	/// Highlight the difficulty text and change the backing button for the tier
	/// </summary>
	/// <param name="tier">Tier.</param>
	void SelectTier (int tier)
	{
		// Stored before the visuals loop; the Start handler reads it for the cost and the level
		// number.
		m_selectedTier = tier;
		for (int i = 0; i < 3; i++) {
			Color pickTierDiffColor = pickTierDifficultyTexts[i].color;
			
			int requirement = 0;
			
			switch (m_selectedMode) {
				case DailyDungeonMode.XP:
				switch (i) {
				case 0:
					requirement = 3;
					break;
				case 1:
					requirement = 35;
					break;
				case 2:
					requirement = 68;
					break;
				}
				break;
				case DailyDungeonMode.ORB:
				switch (i) {
				case 0:
					requirement = 5;
					break;
				case 1:
					requirement = 35;
					break;
				case 2:
					requirement = 68;
					break;
				}
				break;
				case DailyDungeonMode.CORE:
				switch (i) {
				case 0:
					requirement = 7;
					break;
				case 1:
					requirement = 44;
					break;
				case 2:
					requirement = 60;
					break;
				}
				break;
			}
			
			// Only the chosen tier, and only when unlocked, gets the active style and full alpha;
			// the rest are dimmed. If the chosen tier is locked, all three end up dimmed, yet
			// m_selectedTier still holds it.
			if (tier == i && m_saveGame.LastClearedLevel >= requirement) {
				pickTierButtons[i].SetButtonAsActive(false, true);
				pickTierDiffColor.a = 1.0f;
				pickTierDifficultyTexts[i].color = pickTierDiffColor;
			} else {
				pickTierButtons[i].SetButtonAsActive(true, true);
				pickTierDiffColor.a = 0.5f;
				pickTierDifficultyTexts[i].color = pickTierDiffColor;
				
			}
		}
		
		// Shows the same cost as the label set in Start: 1 with the king bundle, else the table
		// value for this tier.
		if (m_saveGame.IsKingBundleRedeemed) {
			m_startButton.GetComponent<GUILiteCostButton> ().SetCost (1);
		} else {
			m_startButton.GetComponent<GUILiteCostButton> ().SetCost (DailyDungeonSettings.DailyDungeonEneryReqs [tier]);
		}
	}
	
	/// <summary>
	/// Builds the available-on text with days joined by commas and the last two by "and". For Mon,
	/// Wed, Fri: at i=0, 2&lt;3 adds a comma; at i=1, 2+1==3 adds " and "; at i=2 nothing is added.
	/// Trim drops trailing spaces, such as the one after the prefix when the list is empty.
	/// </summary>
	string GetAvailString (DailyDungeonMode mode, WorldElements elem)
	{
		List<DayOfWeek> availDays = DailyDungeonSettings.GetAvailDays (mode, elem);
		string str = SceneText.Localized.DailyDungeon_AvailOn + SceneText.Localized.Punctuation_Space;
		for (int i = 0; i < availDays.Count; i++) {
			str += SceneText.GetDayName (availDays [i]);
			
			if (i + 2 == availDays.Count) {
				str += SceneText.Localized.Punctuation_Space + SceneText.Localized.General_And + SceneText.Localized.Punctuation_Space;
			} else if (i + 2 < availDays.Count) {
				str += SceneText.Localized.Punctuation_Comma + SceneText.Localized.Punctuation_Space;
			}
		}
		
		return str.Trim ();
	}
	#endregion
	
	#region Events Functions
	public override bool GUIButtonDownHandler (GameObject obj)
	{
		// A true result from the base means the click was consumed, so nothing more is done.
		if (base.GUIButtonDownHandler (obj))
		{
			return true;
		}
		
		// Button-down only plays the click sound for known buttons and marks them handled; the
		// real actions run in GUIButtonUpHandler. This prefix has no trailing dash, unlike the one
		// checked on button-up.
		if (obj.GetComponent<GUILiteButton> ().ID.StartsWith ("GUI-Button-PickElem")) {
			AudioManager.Instance.PlayOnce ( 101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		} else if (obj.GetComponent<GUILiteButton> ().ID.StartsWith ("GUI-Button-Tier-")) {
			AudioManager.Instance.PlayOnce ( 101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		} else {
			switch (obj.GetComponent<GUILiteButton> ().ID)
			{
				case "GUI-Button-Back":
				case "GUI-Button-XP":
				case "GUI-Button-Orb":
				case "GUI-Button-Equip":
				case "GUI-Button-Start":
				AudioManager.Instance.PlayOnce ( 101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
				default: 
				return false;
			}
		}
	}
	
	
	public override bool GUIButtonUpHandler (GameObject obj)
	{
		if (base.GUIButtonUpHandler (obj))
		{
			return true;
		}
		
		if (obj.GetComponent<GUILiteButton> ().ID.StartsWith ("GUI-Button-PickElem-")) {
			// Splitting on '-' puts the element name at index 3, e.g. GUI-Button-PickElem-Fire
			// gives Fire. Enum.Parse matches that name, so button IDs must end in the exact enum
			// member name.
			string colName = obj.GetComponent<GUILiteButton> ().ID.Split (new char[]{ '-' })[3];
			WorldElements elem = (WorldElements)Enum.Parse (typeof(WorldElements), colName);
			m_selectedElem = elem;
			// Moves from the element step to the tier step. The title includes the days this mode
			// and element are available.
			pickTierContainer.SetActive (true);
			pickElemContainer.SetActive (false);
			pickTierTitle.SetText (SceneText.Localized.DailyDungeon_SelectTier + "\n" + GetAvailString (m_selectedMode, m_selectedElem));
			// RefreshTiers sets lock states and rewards first; SelectTier then sets the highlight,
			// so its alpha values win.
			RefreshTiers ();
			SelectTier (0);
			
			return true;
		} else if (obj.GetComponent<GUILiteButton> ().ID.StartsWith ("GUI-Button-Tier-")) {
			// Tier button IDs end in the tier number, e.g. GUI-Button-Tier-2 gives index 2.
			string indexName = obj.GetComponent<GUILiteButton> ().ID.Split (new char[]{ '-' })[3];
			int index = Int32.Parse (indexName);
			SelectTier(index);
			return true;
		} else {
			switch (obj.GetComponent<GUILiteButton> ().ID)
			{
				case "GUI-Button-Start":
				
				// The cost is 1 with the king bundle, otherwise 10, 20 or 40 for tiers 0, 1 and 2.
				int costrequired = 0;
				
				if (m_saveGame.IsKingBundleRedeemed) {
					costrequired = 1;
				}
				else {
					switch (m_selectedTier + 1)
					{
						case 1:
						costrequired = 10;
						break;
						case 2: 
						costrequired = 20;
						break;
						case 3: 
						costrequired = 40;
						break;
					}
				}
				
				// When energy suffices, the attempt is used and saved before the scene changes;
				// energy is not deducted in this method. Otherwise the buy-energy panel opens and
				// no attempt is used.
				if (m_saveGame.EnergyLeft >= costrequired)
				{
					m_numAttemptsLeft--;
					m_saveGame.NumDailyDungeonAttemptsLeft = m_numAttemptsLeft;
					m_saveGame.Save(true);
					LevelManager.Instance.StartMode = StartModeType.DAILY_DUNGEON;
					
					LevelManager.Instance.DailyDungeonMode = m_selectedMode;
					
					//SceneInGame handles launching a specific element and level when
					//coming from a daily dungeon, so set these as well
					m_saveGame.CurrWorld = m_selectedElem;
					// Tier 0 to 2 becomes level 1 to 3.
					LevelManager.Instance.CurrentLevel = m_selectedTier+1;
					SceneManager.Instance.GoToScene("SceneInGame", true, false);
				}
				else
				{
					cashShop.CreateBuyEnergyPanel(true);
				}
				return true;
				
				case "GUI-Button-XP":
				// Rechecks the unlock level, because Start only restyles locked tabs. A locked
				// click is still reported as handled, but changes nothing.
				if (m_saveGame.LastClearedLevel >= 3) {
					m_selectedMode = DailyDungeonMode.XP;
					GetComponent<InventoryBackground> ().Title = SceneText.Localized.DailyDungeon_XPRun;
					elemTitleText.SetText (SceneText.Localized.DailyDungeon_XPDesc);
					m_rewardIcon.LoadTexture("Textures/GUI/Gacha/Common/xpdarkletslootimage_big", false);
					pickModeContainer.SetActive (false);
					pickElemContainer.SetActive (true);
					UnlockElems ();
				}
				return true;
				case "GUI-Button-Orb":
				if (m_saveGame.LastClearedLevel >= 5) {
					m_selectedMode = DailyDungeonMode.ORB;
					GetComponent<InventoryBackground> ().Title = SceneText.Localized.DailyDungeon_OrbRun;
					elemTitleText.SetText (SceneText.Localized.DailyDungeon_OrbDesc);
					m_rewardIcon.LoadTexture("Textures/GUI/IAP/orblootimage_big", false);
					pickModeContainer.SetActive (false);
					pickElemContainer.SetActive (true);
					UnlockElems ();
				}
				return true;
				case "GUI-Button-Equip":
				if (m_saveGame.LastClearedLevel >= 7) {
					m_selectedMode = DailyDungeonMode.CORE;
					GetComponent<InventoryBackground> ().Title = SceneText.Localized.DailyDungeon_CoreRun;
					elemTitleText.SetText (SceneText.Localized.DailyDungeon_CoreDesc);
					m_rewardIcon.LoadTexture("Textures/GUI/Equipment/coreslootimage_big", false);
					pickModeContainer.SetActive (false);
					pickElemContainer.SetActive (true);
					UnlockElems ();
				}
				return true;
				case "GUI-Button-Back":
				// Back steps one level up: element to mode, tier to element. From the mode step it
				// leaves for SceneChallenges after restoring World_CurrentElement from the save's
				// CurrWorld.
				if (pickElemContainer.activeSelf) {
					GetComponent<InventoryBackground> ().Title = SceneText.Localized.MainMenu_DailyDungeon;
					pickModeContainer.SetActive (true);
					pickElemContainer.SetActive (false);
				} else if (pickTierContainer.activeSelf) {
					pickElemContainer.SetActive (true);
					pickTierContainer.SetActive (false);
				} else {
					ManagerSettings.World_CurrentElement = m_saveGame.CurrWorld;
					SceneManager.Instance.GoToScene ("SceneChallenges", true, false);
				}
				return true;
				default: 
				return false;
			}
		}
	}
	public override void Update ()
	{
		base.Update ();
		// Advances Messenger once per frame by the frame time, after the base update.
		Messenger.Update (Time.deltaTime);
	}
	#endregion

}
