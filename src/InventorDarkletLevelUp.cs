/*
 * Builds and runs the level-up screen for one darklet. ShowDarkletLevelUp rebuilds every panel
 * under a single container: it works out the level the pending sacrifices would reach from the
 * per-rank experience table and shows current and projected stats, sacrifice slots and buttons.
 * The button handlers send taps to the darklet browser, to back navigation, or to a confirmation.
 * A confirmed "LevelUp" message starts a chain: LevelUpAnimation glows each sacrificed icon in
 * turn, Update fills the bar level by level, and FinishingAnimation ends by calling LevelUp.
 * LevelUp applies the experience and gold cost, then redraws the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Relies on InventoryBackground, InventoryDarkletBrowser, SceneInventory and InventoryTeam being
/// on the same GameObject, since it reaches them through GetComponent.
/// </summary>
public class InventorDarkletLevelUp : MonoBehaviour
{
	/// <summary>
	/// Width of the level bar in UI units. The mask width is the fill fraction times this value, so
	/// 0.5 gives 284.
	/// </summary>
	private const float LEVEL_UP_BAR_LENGTH = 568f;
	/// <summary>
	/// Fill fraction gained per second while animating, so at 1 one full level takes one second.
	/// </summary>
	private const float ANIMATION_INCREASE_RATE = 1f;
	
	//Data (cache)
	private int m_levelingCost;
	/// <summary>
	/// Must be set before the parameterless ShowDarkletLevelUp is called. If it is null, that
	/// method logs in debug builds and draws nothing.
	/// </summary>
	private DarkletInstance m_currDarklet;
	/// <summary>
	/// Root of every panel on this screen. Destroying it removes the whole screen, and each redraw
	/// makes a new one.
	/// </summary>
	private GameObject m_container;
	/// <summary>
	/// Pending sacrifices in slot order. The list is created lazily and outlives the container, so
	/// choices made in the browser are still there when this screen is shown again. It is cleared
	/// on Back and after LevelUp.
	/// </summary>
	private List<DarkletInstance> m_sacrificedDarklets;
	/// <summary>
	/// Matches m_sacrificedDarklets by index. LevelUpAnimation looks up the icon for a slot here.
	/// </summary>
	private List<GameObject> m_sacrificedIcons;
	/// <summary>
	/// The five slot objects: an add button for an empty slot, or a profile object for a filled
	/// one. All are disabled once a level-up is confirmed.
	/// </summary>
	private GameObject[] m_sacrificeButtons;
	/// <summary>
	/// Index of the tapped sacrifice to replace. It is -1 when the browser was opened from an empty
	/// slot, and also when IndexOf does not find the tapped darklet.
	/// </summary>
	private int m_replacementIndex;

	//Gameobjects
	private GameObject levelUpButton;
	/// <summary>
	/// Created only when the darklet is below max level, like levelUpButton and the slots.
	/// </summary>
	private GameObject massSelectButton;
	private GameObject m_profileGlow;
	private GameObject m_profileRays;
	/// <summary>
	/// Mask whose width controls how much of the levelbar_full child is visible.
	/// </summary>
	private GameObject m_levelBarMask;
	private GameObject m_levelBarBG;
	private GameObject m_labelLevel;
	private GameObject m_blackOverlay;
	/// <summary>
	/// Fill fraction the bar animation stops at once the target level is reached. A value of 0
	/// marks a destination at max level, and Update turns it into a full bar.
	/// </summary>
	private float m_targetPercentage;
	private int m_targetLevel;
	/// <summary>
	/// Fill fraction of m_currentLevel during the animation. It starts at ToNextLevel divided by
	/// that level's requirement.
	/// </summary>
	private float m_currentPercentage;
	private int m_currentLevel;
	/// <summary>
	/// True while Update animates the bar. GUIButtonUpHandler swallows every tap while it is set.
	/// </summary>
	private bool m_animatingLevelUp;
	 
	//Propeties
	public List<DarkletInstance> Sacrifices { get { return m_sacrificedDarklets; } }
	/// <summary>
	/// -1 means the browser was opened to add a sacrifice rather than to replace one.
	/// </summary>
	public int ReplacementIndex { get { return m_replacementIndex; } }
	
	//Methods
	public void OnEnable()
	{
		// Listens only while enabled, so a disabled screen ignores confirmations. OnDisable
		// removes the same handler.
		Messenger.Listen(typeof(MessageConfirmBoxConfirm), OnConfirmBoxConfirm);
	}
	
	public void OnDisable()
	{
		Messenger.Remove(typeof(MessageConfirmBoxConfirm), OnConfirmBoxConfirm);
	}
	
	/// <summary>
	/// Shows Darklet level up screen
	/// </summary>
	/// <param name="darklet">Darklet being inspected for level up</param>
	public void ShowDarkletLevelUp(DarkletInstance darklet)
	{
		// Stores the darklet, then redraws the whole screen for it.
		m_currDarklet = darklet;
		ShowDarkletLevelUp();
	}
	
	public void ShowDarkletLevelUp()
	{
		// Cleared on every redraw so taps are accepted again after a finished level-up.
		m_animatingLevelUp = false;
		
		//Safety code - Shows error messages if no darklets exist
		if(m_currDarklet == null)
		{
			//Return early
			if (Debug.isDebugBuild) { Debug.LogError("No darklet assigned for level up"); }
			return;
		}
		
		//Assign the darklet to show in XP compare
		PlayerInventoryManager.XPCompareDarklet = m_currDarklet;

		//Cache player data
		if(m_currDarklet.New)
		{
			// The New flag is cleared and saved at once, so it stays cleared even if the screen is
			// left without levelling.
			m_currDarklet.New = false;
			PlayerInventoryManager.Instance.SaveInventory();
		}
		
		m_currentLevel = m_currDarklet.Level;

		if(m_currentLevel != m_currDarklet.MaxLevel)
		{
			// Reads the requirement table by rank row and level-1 column. For example, ToNextLevel
			// 30 against a requirement of 120 gives 0.25. At max level this is skipped, so
			// m_currentPercentage keeps its earlier value.
			m_currentPercentage = ((float) m_currDarklet.ToNextLevel) / ((float) PlayerSettings.LevelUpExpReq[(int)m_currDarklet.Rank, m_currentLevel - 1]);
		}
		
		if(m_sacrificedDarklets == null)
		{
			// Both lists are created together, so m_sacrificedIcons is never null when the
			// sacrifice list exists.
			m_sacrificedDarklets = new List<DarkletInstance>();
			m_sacrificedIcons = new List<GameObject>();
		}

		GetComponent<InventoryBackground>().Title = SceneText.Localized.Gacha_LevelUpText;
		
		//Create container to prepare for purging
		if(m_container != null)
		{
			// Removes the previous screen so a redraw, for example after LevelUp, does not stack
			// duplicate panels.
			GameObject.Destroy(m_container);
		}
		
		m_container = SceneManager.Instance.CreatePanelContainer("GUI-Container-LevelUp", new Vector2(0.0f, SceneSettings.Gacha_Content_Offset),
		                                                        GUIPanel.DEPTH_MIDDLE, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);


        if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_screen)
        { 
#pragma warning disable 618
			// Tutorial dialogue shown when the tutorial has reached the level-up screen.
			new MessageDialogueTrigger("LEVELUPSCREEN");
#pragma warning restore 618
		}

		//Create stat box
		string rarity = "";
		// Maps rank to the stats-box texture suffix. A rank with no case leaves the suffix empty.
		switch (m_currDarklet.Rank)
		{
			case Darklet_Data.Ranks.C:
				rarity = "common";
				break;
			case Darklet_Data.Ranks.B:
				rarity = "bronze";
				break;
			case Darklet_Data.Ranks.A:
				rarity = "silver";
				break;
			case Darklet_Data.Ranks.S:
				rarity = "gold";
				break;
		}
		GameObject statsBox = SceneManager.Instance.CreatePanel("GUI-Panel-StatsBox", new Vector2(0f, -250f), "Textures/GUI/Gacha/Common/4info_" + rarity, GUIPanel.DEPTH_MIDDLE, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
		m_container.GetComponent<GUILite>().AddChild(statsBox);
		
		//Compute destination
		m_levelingCost = 0;
		// Projects the result without changing the darklet. Cost is Level × 10 × (rank value + 1)
		// per sacrifice. For example, a level-3 darklet with one sacrifice of rank value 2 costs
		// 3×10×3 = 90. Experience is the sacrifices' value for this darklet's first element plus
		// ToNextLevel.
		int totalExperience = 0;
		foreach (DarkletInstance sacrifice in m_sacrificedDarklets)
		{
			totalExperience += sacrifice.GetExperienceValue(m_currDarklet.FirstElement);
			m_levelingCost += m_currDarklet.Level * 10 * ((int)sacrifice.Rank + 1);
		}
		totalExperience += m_currDarklet.ToNextLevel;
		
		int destinationLevel = m_currDarklet.Level;
		
		//Check for maxed out darklets
		if(m_currDarklet.Level < m_currDarklet.MaxLevel)
		{
			// Spends whole levels only while the total is strictly greater than the requirement,
			// so an exact match does not level up. For example, with 30 + 200 = 230 and
			// requirements 120 then 150, it goes up one level with 110 left, and 110 is not above
			// 150, so the bar shows 110/150 ≈ 0.73.
			while(totalExperience > PlayerSettings.LevelUpExpReq[(int) m_currDarklet.Rank, destinationLevel - 1])
			{
				totalExperience -= PlayerSettings.LevelUpExpReq[(int) m_currDarklet.Rank, destinationLevel - 1];
				destinationLevel ++;
				
				// Stops at max level. Any experience left over is then ignored by the display.
				if(destinationLevel == m_currDarklet.MaxLevel)
					break;
			}
		}
		
		m_targetLevel = destinationLevel;
		
		//Stats
		DarkletEffectsStack attributes = m_currDarklet.Attributes;
		int x = 0;
		int y = 0;
		
		// Always draws four stat cells in a 2×2 grid: columns are 271 units apart and rows 56
		// units apart.
		for (int i = 0; i < 4; i++)
		{
			if (i < attributes.Count)
			{
				DarkletAttribute attr = attributes.Get(i);
				string attrType = string.Empty;

				// Element names map to icon suffixes. For an element of None the effect name is
				// used instead, and any other effect leaves the suffix empty.
				switch (attr.GetElement())
				{
					case Darklet_Data.Elements.Air:
						attrType = "air";
						break;
					case Darklet_Data.Elements.All:
						attrType = "all";
						break;
					case Darklet_Data.Elements.Dark:
						attrType = "dark";
						break;
					case Darklet_Data.Elements.Earth:
						attrType = "earth";
						break;
					case Darklet_Data.Elements.Fire:
						attrType = "fire";
						break;
					case Darklet_Data.Elements.Ice:
						attrType = "ice";
						break;
					case Darklet_Data.Elements.Lightning:
						attrType = "lightning";
						break;
					case Darklet_Data.Elements.Magma:
						attrType = "magma";
						break;
					case Darklet_Data.Elements.Mud:
						attrType = "mud";
						break;
					case Darklet_Data.Elements.Water:
						attrType = "water";
						break;
					case Darklet_Data.Elements.None:
						switch (attr.GetEffect())
						{
							case Darklet_Data.Effects.heal:
								attrType = "heal";
								break;
							case Darklet_Data.Effects.shield:
								attrType = "shield";
								break;
							case Darklet_Data.Effects.breaker:
								attrType = "breaker";
								break;
						}
						break;
				}
				
				GameObject attrIcon = SceneManager.Instance.CreatePanel("GUI-Panel-AttrIcon-" + i, new Vector2(21.5f + x * 271f, 14f + y * 56f), "Textures/GUI/Gacha/Profile/mini_" + attrType, GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
				statsBox.GetComponent<GUILite>().AddChild(attrIcon);
				
				//Get old value
				float val = attr.CalculateAttrValue(m_currDarklet.Level);
				// Shown with two decimals. Heal and breaker values get a percent sign.
				string value = val.ToString("0.00");
				if(attr.GetEffect() == Darklet_Data.Effects.heal || attr.GetEffect() == Darklet_Data.Effects.breaker)
				{
					value += "%";
				}
				
				GameObject valueText = SceneManager.Instance.CreateText("GUI-Text-Attr-" + i, value, new Rect(82.5f + x * 271f, 25f + y * 56f, 60, 30), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 18, TextAnchor.MiddleLeft, GUIAnchorPoint.TOP_LEFT);
				statsBox.GetComponent<GUILite>().AddChild(valueText);
				valueText.GetComponent<Text>().resizeTextForBestFit = true;
				
				//Actual update
				if(destinationLevel > m_currDarklet.Level)
				{
					GameObject arrow = SceneManager.Instance.CreatePanel("GUI-Panel-NextArrow-" + i, new Vector2(151f + x * 271f, 30f + y * 56f), "Textures/GUI/Gacha/Profile/mini_arrow", GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
					statsBox.GetComponent<GUILite>().AddChild(arrow);
					
					//Computing new value
					val = attr.CalculateAttrValue(destinationLevel);
					value = val.ToString("0.00");
					if(attr.GetEffect() == Darklet_Data.Effects.heal || attr.GetEffect() == Darklet_Data.Effects.breaker)
					{
						value += "%";
					}
					
					GameObject newValueText = SceneManager.Instance.CreateText("GUI-Text-NewAttr-" + i, value, new Rect(175f + x * 271f, 25f + y * 56f, 60, 30), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 18, TextAnchor.MiddleLeft, GUIAnchorPoint.TOP_LEFT, new Color(0.0f, 1.0f, 0.0f));
					statsBox.GetComponent<GUILite>().AddChild(newValueText);
					newValueText.GetComponent<Text>().resizeTextForBestFit = true;
				}
			}
			else
			{
				// Cells past the attribute count show dashes.
				GameObject valueText = SceneManager.Instance.CreateText("GUI-Text-Attr-" + i, " ------", new Vector2(82.5f + x * 271f, 19f + y * 56f), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 26);
				statsBox.GetComponent<GUILite>().AddChild(valueText);
			}
			
			//Shift if x coordinate more than 2
			x++;
			// Wraps to the next row after two columns.
			if(x >= 2)
			{
				y++;
				x = 0;
			}
		}
		
		//Flavour text
		GameObject flavourText = SceneManager.Instance.CreateText("GUI-Text-FlavourText", ResourcesManager.Instance.GetString(m_currDarklet.Descriptions), new Rect(0f, -55f, 510f, 85f), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 21, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
		statsBox.GetComponent<GUILite>().AddChild(flavourText);

		//Black Overlay
		m_blackOverlay = SceneManager.Instance.CreatePanel("GUI-Panel-BlackBg", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_semi_transparent.png",
		                                                         GUIPanel.DEPTH_BOTTOM, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE);
		m_container.GetComponent<GUILite>().AddChild(m_blackOverlay);
		m_blackOverlay.transform.localScale = new Vector2(2.0f, 2.0f);
		// The overlay is created hidden at double scale. Nothing in this class shows it.
		m_blackOverlay.SetActive(false);

		//Portrait
		string texturePath = "Gacha/" + m_currDarklet.DarkletTypeID + "/thumbnail";
		// Cuts the path at its first dot, so "Gacha/a.b/thumbnail" becomes "Gacha/a".
		if (texturePath.IndexOf('.') != -1)
		{
			texturePath = texturePath.Substring(0, texturePath.IndexOf('.'));
		}
		GameObject darklet = SceneManager.Instance.CreatePanel("GUI-Panel-PortraitPic", new Vector2(-265f, -385f), texturePath, GUIPanel.DEPTH_TOP + 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, true);
		m_container.GetComponent<GUILite>().AddChild(darklet);
		
		//Portrait
		string frame = null;
		switch (m_currDarklet.Rank)
		{
			case Darklet_Data.Ranks.C:
				frame = "Textures/GUI/Gacha/Inventory/common";
				break;
			case Darklet_Data.Ranks.B:
				frame = "Textures/GUI/Gacha/Inventory/bronze";
				break;
			case Darklet_Data.Ranks.A:
				frame = "Textures/GUI/Gacha/Inventory/silver";
				break;
			case Darklet_Data.Ranks.S:
				frame = "Textures/GUI/Gacha/Inventory/gold";
				break;
		}
		GameObject border = SceneManager.Instance.CreatePanel("GUI-Panel-PortraitBorder", Vector2.zero, frame, GUIPanel.DEPTH_TOP + 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		darklet.GetComponent<GUILite>().AddChild(border);
		
		//Glow
		m_profileGlow = SceneManager.Instance.CreatePanel("GUI-Panel-Glow", new Vector2(0f, 0f), "Textures/GUI/Gacha/Inventory/portrait_glow", GUIPanel.DEPTH_TOP + 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		darklet.GetComponent<GUILite>().AddChild(m_profileGlow);
		// Hidden until FinishingAnimation flashes it.
		m_profileGlow.SetActive(false);
		
		string element = string.Empty;
		switch (m_currDarklet.FirstElement)
		{
			case Darklet_Data.Elements.Air:
				element = "air";
				break;
			case Darklet_Data.Elements.All:
				element = "all";
				break;
			case Darklet_Data.Elements.Dark:
				element = "dark";
				break;
			case Darklet_Data.Elements.Earth:
				element = "earth";
				break;
			case Darklet_Data.Elements.Fire:
				element = "fire";
				break;
			case Darklet_Data.Elements.Ice:
				element = "ice";
				break;
			case Darklet_Data.Elements.Lightning:
				element = "lightning";
				break;
			case Darklet_Data.Elements.Magma:
				element = "magma";
				break;
			case Darklet_Data.Elements.Mud:
				element = "mud";
				break;
			case Darklet_Data.Elements.Water:
				element = "water";
				break;
			case Darklet_Data.Elements.Shield:
				element = "shield";
				break;
			case Darklet_Data.Elements.Breaker:
				element = "breaker";
				break;
		}
		
		//Element
		float elemX = 130f;
		// With a second element, the first-element icon is drawn at x 130 and the last icon moves
		// to x 170 showing the second element. Otherwise a single first-element icon sits at x
		// 130. Name, level and stars are children of that last icon.
		if (m_currDarklet.SecondElement != Darklet_Data.Elements.None)
		{
			string subElement = string.Empty;
			switch (m_currDarklet.SecondElement)
			{
				case Darklet_Data.Elements.Air:
					subElement = "air";
					break;
				case Darklet_Data.Elements.All:
					subElement = "all";
					break;
				case Darklet_Data.Elements.Dark:
					subElement = "dark";
					break;
				case Darklet_Data.Elements.Earth:
					subElement = "earth";
					break;
				case Darklet_Data.Elements.Fire:
					subElement = "fire";
					break;
				case Darklet_Data.Elements.Ice:
					subElement = "ice";
					break;
				case Darklet_Data.Elements.Lightning:
					subElement = "lightning";
					break;
				case Darklet_Data.Elements.Magma:
					subElement = "magma";
					break;
				case Darklet_Data.Elements.Mud:
					subElement = "mud";
					break;
				case Darklet_Data.Elements.Water:
					subElement = "water";
					break;
				case Darklet_Data.Elements.Shield:
					subElement = "shield";
					break;
				case Darklet_Data.Elements.Breaker:
					subElement = "breaker";
					break;
			}
			
			GameObject subIcon = SceneManager.Instance.CreatePanel("GUI-Panel-ElemIcon", new Vector2(elemX, -15f), "Textures/GUI/Gacha/Profile/mini_" + element, GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
			darklet.GetComponent<GUILite>().AddChild(subIcon);
			element = subElement;
			elemX += 40f;
		}
		
		GameObject icon = SceneManager.Instance.CreatePanel("GUI-Panel-Elem", new Vector2(elemX, -15f), "Textures/GUI/Gacha/Profile/mini_" + element, GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
		darklet.GetComponent<GUILite>().AddChild(icon);
		
		GameObject nameText = SceneManager.Instance.CreateOutlinedText("GUI-Text-Name", m_currDarklet.Name.ToUpper(), new Rect(57f, 0f, 340f, 45f), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 34, TextAnchor.MiddleLeft, GUIAnchorPoint.MIDDLE_LEFT);
		icon.GetComponent<GUILite>().AddChild(nameText);
		nameText.GetComponent<Text>().resizeTextForBestFit = true;

		GameObject levelText = SceneManager.Instance.CreateOutlinedText("GUI-Text-CurrLevel", SceneText.Localized.Gacha_LVL + " " + m_currDarklet.Level, new Vector2(57f, 50f), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 34);
		icon.GetComponent<GUILite>().AddChild(levelText);
		
		//Stars
		Vector2 starPos = new Vector2(57f, 100f);
		// Shows rank value + 1 stars, each 26.325 units right of the previous one, with depth
		// lowered for each star.
		int maxRank = (int) m_currDarklet.Rank + 1;
		
		for(int i = 0; i < maxRank ; i ++)
		{
			GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-Star-" + i, starPos, "Textures/GUI/Gacha/Shop/star_light", GUIPanel.DEPTH_TOP - i, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
			icon.GetComponent<GUILite>().AddChild(star);
			starPos.x += 26.325f;
		}
		
		//Leader Skill
		string leaderSkillBgPath = null;
		// Leader-skill tab background by rank. A rank with no case leaves the path null.
		switch (m_currDarklet.Rank)
		{
			case Darklet_Data.Ranks.C:
				leaderSkillBgPath = "tab_common";
				break;
			case Darklet_Data.Ranks.B:
				leaderSkillBgPath = "tab_bronze";
				break;
			case Darklet_Data.Ranks.A:
				leaderSkillBgPath = "tab_elemental";
				break;
			case Darklet_Data.Ranks.S:
				leaderSkillBgPath = "tab_premium";
				break;
		}
		
		GameObject leaderSkillButton = SceneManager.Instance.CreateButton("GUI-Button-LeaderSkill", new Vector2(185f, 310f), "Textures/GUI/Gacha/Shop/" + leaderSkillBgPath, GUIPanel.DEPTH_MIDDLE, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, m_currDarklet.GetLeaderSkillString(),
		                                                 new Vector2(-95.0f, -190f), SceneText.MENU_BUTTON_FONT_SIZE, true);
		m_container.GetComponent<GUILite>().AddChild(leaderSkillButton);
		
		GameObject leaderSkillText = SceneManager.Instance.CreateOutlinedText("GUI-Text-LeaderSkill", SceneText.Localized.Gacha_LeaderSkill.ToUpper(), new Rect(0.0f, 0.0f, 155.0f, 40.0f), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 24, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
		leaderSkillButton.GetComponent<GUILite>().AddChild(leaderSkillText);
		leaderSkillText.GetComponent<Text>().resizeTextForBestFit = true;
		
		//Hiding leader skill here for awhile
		if(m_currDarklet.LeaderSkill == 0)
		{
			// The leader-skill button is hidden when LeaderSkill is 0.
			leaderSkillButton.SetActive(false);
		}
		
		//Level up bar
		string levelString = destinationLevel > m_currDarklet.Level ? SceneText.Localized.Gacha_LVL + " <color=#00FF00FF>{0}</color>/{1}" : SceneText.Localized.Gacha_LVL + " {0}/{1}";
		m_labelLevel = SceneManager.Instance.CreateText("GUI-Text-Level", string.Format(levelString, destinationLevel, m_currDarklet.MaxLevel), new Vector2(0f, -45f), SceneText.DefaultFont, GUIPanel.DEPTH_TOP, 34, TextAnchor.MiddleCenter
				, GUIAnchorPoint.MIDDLE_MIDDLE);
		m_container.GetComponent<GUILite>().AddChild(m_labelLevel);
		
		m_levelBarBG = SceneManager.Instance.CreatePanel("GUI-Panel-LevelBar", new Vector2(0f, -5f), "Textures/GUI/Gacha/Levelup/levelbar_empty", GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE);
        // The top-centre pivot makes the bar hang just below the level label.
        m_levelBarBG.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1.0f);
		m_labelLevel.GetComponent<GUILite>().AddChild(m_levelBarBG);
		
		m_levelBarMask = SceneManager.Instance.CreatePanel("GUI-Mask-LevelBar", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_black", GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT);
		// The Mask clips the full-bar child to the mask's width. The mask's own graphic is hidden,
		// so only the clipped full bar shows.
		m_levelBarMask.AddComponent<Mask>().showMaskGraphic = false;
		m_levelBarMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 24.0f);
		
		if(destinationLevel == m_currDarklet.MaxLevel)
		{
			// A destination at max level shows a full bar and stores 0 as the target, which Update
			// reads as "end full".
			m_levelBarMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, LEVEL_UP_BAR_LENGTH);
			m_targetPercentage = 0;
		}
		else
		{
			float destPercentage = ((float)totalExperience) / PlayerSettings.LevelUpExpReq[(int) m_currDarklet.Rank, destinationLevel - 1];
			// A zero fraction while sacrifices are pending is drawn as a full bar.
			if(destPercentage == 0.0f && m_sacrificedDarklets.Count != 0)
			{
				destPercentage = 1.0f;
			}
			m_levelBarMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, destPercentage * LEVEL_UP_BAR_LENGTH);
			
			m_targetPercentage = destPercentage;
		}
		
		m_levelBarBG.GetComponent<GUILite>().AddChild(m_levelBarMask);
		
		GameObject levelBar = SceneManager.Instance.CreatePanel("GUI-Panel-LevelBarFull", Vector2.zero, "Textures/GUI/Gacha/Levelup/levelbar_full", GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT);
		
		m_levelBarMask.GetComponent<GUILite>().AddChild(levelBar);
		
		//Sacrifices
		m_sacrificedIcons.Clear();
		// Always five slots. Entries stay null when the darklet is at max level, because the loop
		// below is skipped.
		m_sacrificeButtons = new GameObject[5];
		
		if(m_currDarklet.Level != m_currDarklet.MaxLevel)
		{
			// Slots sit at x -240, -120, 0, 120 and 240.
			float xCoordinate = -240f;
			
			for (int i = 0; i < 5; ++i)
			{
				// Parses as (i < Count) == false, so indices at or past the sacrifice count get an
				// empty add slot.
				if (i < m_sacrificedDarklets.Count == false)
				{
					GameObject emptyIconBg = SceneManager.Instance.CreatePanel("GUI-Panel-PortraitBg", new Vector2(xCoordinate, 125f), "Textures/GUI/BossRush/consumable_bg.png", GUIPanel.DEPTH_MIDDLE + 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);
					m_container.GetComponent<GUILite>().AddChild(emptyIconBg);

					GameObject emptyBorder = SceneManager.Instance.CreatePanel("GUI-Panel-Border", new Vector2(0f, 0f), "Textures/GUI/Gacha/Inventory/common", GUIPanel.DEPTH_TOP + 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
					emptyIconBg.GetComponent<GUILite>().AddChild(emptyBorder);

					GameObject emptyIcon = SceneManager.Instance.CreateButton("GUI-Button-EmptySacrifice", Vector2.zero, "Textures/GUI/Gacha/Levelup/levelup_add", GUIPanel.DEPTH_MIDDLE + 2);
					emptyIconBg.GetComponent<GUILite>().AddChild(emptyIcon);
					
					// During a tutorial with exactly one sacrifice, the empty slots are disabled
					// so no more can be added.
					if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled && m_sacrificedDarklets.Count == 1)
					{
						emptyIcon.GetComponent<GUILiteButton>().Disable();
					}
	
					emptyIconBg.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					m_sacrificeButtons[i] = emptyIcon;
				}
				else
				{
					// A filled slot uses the sacrifice's profile object with its button. That
					// button's ID carries the darklet ID that GUIButtonUpHandler parses.
					GameObject sacrificedDarklet = m_sacrificedDarklets[i].GetProfile(hasButton: true);
					sacrificedDarklet.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.TOP_MIDDLE);
					sacrificedDarklet.GetComponent<GUILite>().Depth = GUIPanel.DEPTH_MIDDLE + 2;
					
					m_container.GetComponent<GUILite>().AddChild(sacrificedDarklet);
					sacrificedDarklet.GetComponent<RectTransform>().anchoredPosition = new Vector2(xCoordinate, -125f);
					sacrificedDarklet.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
					
					m_sacrificedIcons.Add(sacrificedDarklet);
					m_sacrificeButtons[i] = sacrificedDarklet;
					
					// Same tutorial lock as for empty slots. The profile's button sits on a child,
					// so the children are searched.
					if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled && m_sacrificedDarklets.Count == 1)
					{
						foreach(Transform child in sacrificedDarklet.transform)
						{
							if(child.gameObject.GetComponent<GUILiteButton>() != null)
							{
								child.gameObject.GetComponent<GUILiteButton>().Disable();
							}
						}
					}
				}

				xCoordinate += 120;
			}

			if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_screen)
			{
				// The tutorial pointer goes on the middle slot, index 2.
				m_sacrificeButtons[2].GetComponent<GUILiteImage>().SetTutorialPointer(true);
			}

			//BUTTONS
			//Go to mass selection	
			massSelectButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-LevelUpMassSelect", new Vector2(-130f, -315f), SceneText.Localized.Gacha_MassSelect, GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			m_container.GetComponent<GUILite>().AddChild(massSelectButton);
			massSelectButton.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			
			if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
			{
				// Mass selection is unavailable in any tutorial state.
				massSelectButton.GetComponent<GUILiteDynamicButton>().Disable();
			}
			
			//LEVEL UP BUTTON
			levelUpButton = SceneManager.Instance.CreateCostButton("GUI-Button-LevelUpConfirm", new Vector2(165f, -315f), SceneText.Localized.Gacha_LevelUp
			                                                       , "Textures/GUI/MenuHUD/elemateria", m_levelingCost, GUIPanel.DEPTH_TOP, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			// The cost shown on the button is m_levelingCost from the projection above. LevelUp
			// later spends this same amount.
			m_container.GetComponent<GUILite>().AddChild(levelUpButton);
			levelUpButton.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
			
			//no sacrifices, disable it
		    if(Sacrifices.Count == 0)
		    {
				// Nothing to sacrifice, so confirming is not allowed.
				levelUpButton.GetComponent<GUILiteCostButton>().Disable();
		    }
		    
			if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_selected && m_sacrificedDarklets.Count != 0)
			{
				// Moves the tutorial from LevelUp_selected to LevelUp_confirming once a sacrifice
				// exists. LevelUp checks for that state.
				levelUpButton.GetComponent<GUILiteCostButton>().Disable();
				levelUpButton.GetComponent<GUILiteButton>().SetTutorialPointer(false); 
				
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_confirming;
			}
			//Tutorial is existing, disable if no darklets are sacrificed, irrelevant to the unlock of darkforce
			else if (PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
			{
               levelUpButton.GetComponent<GUILiteCostButton>().Disable();
			}
		}
		
		//Correct the positions of the objects to fix current background
		
		//Get the raw height (960)
		float rawHeight = Screen.height / SceneManager.Instance.XScale;
		// The container is scaled by limitHeight / 820. For example, a limit of 738 gives a scale
		// of 0.9.
		float limitHeight = rawHeight - SceneSettings.Gacha_Total_BG_Clearence;
		
		//Modify the scale to fit
		m_container.transform.localScale /= 820.0f / limitHeight;
		
		//Transform the y coordinates - background is calculated from the top of the membrane.
		float anchoredY = (SceneSettings.Gacha_Top_HUD_Clearence + (178.0f * GetComponent<InventoryBackground>().CurrScale) - (SceneSettings.Gacha_Bottom_HUD_Clearence + (28.5f * GetComponent<InventoryBackground>().CurrScale))) / -2.0f;
		
		// Centres the container between the top and bottom HUD clearances, each widened by a
		// margin scaled with the background. The shift is halved, negated, then converted to
		// screen units by XScale.
		m_container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, anchoredY * SceneManager.Instance.XScale);
	}
	
	public void CloseLeveUp()
	{
		// Destroys only the panels. The sacrifice lists and the current darklet are kept for the
		// next show.
		GameObject.Destroy(m_container);
	}
	
	//Call when a button is down
	public bool GUIButtonDownHandler(GameObject obj)
	{
		// Returns true when this screen handled the press, false when it did not. With no
		// container open, nothing is handled.
		if(m_container == null)
		{
			return false;
		}
		
		// Profile buttons of sacrificed darklets only play a sound on press. Their action happens
		// on release.
		if (obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
		{
			AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SCOREBOARD, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		}
		
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
			case "GUI-Button-Back":
			case "GUI-Button-SelectDarklets":
			case "GUI-Button-LevelUpConfirm":
			case "GUI-Button-LevelUpMassSelect":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
			case "GUI-Button-EmptySacrifice":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SCOREBOARD, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
			default:
				return false;
		}
	}

	//Call when a button is up
	public bool GUIButtonUpHandler(GameObject obj)
	{
		// While the bar is animating, every release is consumed and ignored.
		if(m_animatingLevelUp)
		{
			return true;
		}
		
		if(m_container == null)
		{
			return false;
		}
		
		if (obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
		{
			string[] tokens = obj.GetComponent<GUILiteButton>().ID.Split('-');
			// The darklet ID is the last dash-separated token, so "GUI-Button-DarkletProfile-42"
			// gives 42. int.Parse throws if that token is not a number.
			int darkletID = int.Parse(tokens[tokens.Length - 1]);
			DarkletInstance tappedDarklet = PlayerInventoryManager.Instance.FindDarkletWithID(darkletID);
			m_replacementIndex = m_sacrificedDarklets.IndexOf(tappedDarklet);
			
			// The browser is opened in replace-sacrifice mode, using m_replacementIndex, before
			// this screen closes.
			PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice;
			this.gameObject.GetComponent<InventoryDarkletBrowser>().ShowBrowser(m_currDarklet);
			CloseLeveUp();
			return true;
		}
		
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-LevelUpMassSelect":
			PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice;
			//Show the darklets to sacrifice
			this.gameObject.GetComponent<InventoryDarkletBrowser>().ShowBrowser(m_currDarklet);
			CloseLeveUp();
			return true;
		case "GUI-Button-Back":
				
				//Return early
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_completed)
				{
					// After the level-up tutorial, Back ends the tutorial and loads the game scene
					// at the level after the last cleared one.
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Disabled;
					
					SaveGameManager.Instance.SaveGame.CurrWorld = WorldElements.Tutorial;
					LevelManager.Instance.Mode = EditMode.NONE;
					LevelManager.Instance.StartMode = StartModeType.DRAW;
					LevelManager.Instance.CurrentLevel = SaveGameManager.Instance.SaveGame.LastClearedLevel + 1;
					SceneManager.Instance.GoToScene("SceneInGame");
					return true;
				}
				
				// Replaces the XP-compare darklet with a fresh, initialised instance of a fixed
				// type.
				PlayerInventoryManager.XPCompareDarklet = new DarkletInstance((int) Darklet_Data.Darklets.FIRE_ENHANCED_I);
				PlayerInventoryManager.XPCompareDarklet.Init();
				//Go back to select screen without sacrificing	
				if (SaveGameManager.Instance.SaveGame.TutorialComplete == false && SaveGameManager.Instance.SaveGame.LevelUpTutorialAvailable == false)
				{
					// In the main tutorial, once the level-up tutorial is used up, Back returns to
					// the team view instead of the browser.
					new MessageDestroyPointers();
				
					CloseLeveUp();
					
					m_sacrificedDarklets.Clear();
					//Clear rankings
					GetComponent<SceneInventory>().InitTutorials();
					//Show team
					GetComponent<InventoryTeam>().ShowTeam();
					
					new MessageSceneEvent(SceneManager.Instance.SceneName, SceneEvent.READY);
				}
				else
				{
					CloseLeveUp();
					
					// Normal Back: sacrifices are dropped and the level-up selection browser is
					// shown.
					PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_levelup;
					m_sacrificedDarklets.Clear();
					
					this.gameObject.GetComponent<InventoryDarkletBrowser>().ShowBrowser();
				}
					
				return true;
			case "GUI-Button-EmptySacrifice":
				
				//Show full select screen
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_screen)
				{
#pragma warning disable 618
					new MessageDialogueTrigger("LEVELUPSACRIFICE");
#pragma warning restore 618
					// The first tap on an empty slot in the tutorial shows the sacrifice dialogue
					// and advances the tutorial state.
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_selecting;
				}
				
				// -1 tells the browser it is adding a sacrifice, not replacing one.
				m_replacementIndex = -1;
				PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice;
				gameObject.GetComponent<InventoryDarkletBrowser>().ShowBrowser(m_currDarklet);
				CloseLeveUp();
				return true;
			case "GUI-Button-LevelUpConfirm":
					
					// The gold check comes first. During a tutorial the box is skipped, and a
					// MessageConfirmBoxConfirm with the "LevelUp" ID, the one OnConfirmBoxConfirm
					// acts on, is created directly.
					if(SaveGameManager.Instance.SaveGame.Gold < m_levelingCost)
					{
						new ConfirmationBox(SceneText.Localized.Gacha_GoldWarning, false, "Insufficient Gold");
					}
					else if (PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
					{
						new MessageDestroyPointers();
						new MessageConfirmBoxConfirm("LevelUp");
					}
					else
					{
						new ConfirmationBox(SceneText.Localized.Gacha_LevelUpConfirmation, true, "LevelUp");
					}
					
					return true;
			default:
				return false;
		}
	}

	//Call to upgrade a darklet
	//Slot must be sequential
	private bool LevelUpAnimation(int slot)
	{
		// Returning false past the last sacrifice is what ends the slot-by-slot chain.
		if(slot >= m_sacrificedDarklets.Count)
		{
			return false;
		}
		
		if(slot == 0)
		{
			// The screen was showing the projected level, so the first slot resets the label and
			// bar to the real current level before animating.
			m_labelLevel.GetComponent<GUILiteText>().SetText(SceneText.Localized.Gacha_LVL + " " + m_currentLevel + "/" + m_currDarklet.MaxLevel);
			
			m_levelBarMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_currentPercentage * LEVEL_UP_BAR_LENGTH);
		}
		
		//Start level up animation
		
		GameObject icon = m_sacrificedIcons[slot];
		
		GameObject slotGlow = SceneManager.Instance.CreatePanel("GUI-Panel-SlotGlow" + slot, new Vector2(0f, 0f), "Textures/GUI/Gacha/Inventory/portrait_glow", 20, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		icon.GetComponent<GUILite>().AddChild(slotGlow);
		slotGlow.transform.localScale = new Vector3(1f, 1f, 1f);
		slotGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		slotGlow.GetComponent<GUILitePanel>().FadeIn(4f, 0.8f);
		
        // When this slot's glow finishes, the next slot starts, so icons glow one after another.
        // After the last one, the rotating rays appear and m_animatingLevelUp hands control to
        // Update. With no sacrifices, LevelUpAnimation(0) returns false straight away and this
        // chain never starts.
        slotGlow.GetComponent<GUILite>().OnFadeEnd(delegate
		{
			if(!LevelUpAnimation(slot + 1))
			{
					
				//Finalize level animation
				m_profileRays = SceneManager.Instance.CreatePanel("GUI-Panel-WinGlow", new Vector2(-210.5f, 330.5f), "Textures/GUI/InGame/Results/rays_purple_small_sprite", 0, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
			    m_container.GetComponent<GUILite>().AddChild(m_profileRays);
			    m_profileRays.transform.localScale = new Vector2(0.5f, 0.5f);
			    GUILite rays = m_profileRays.GetComponent<GUILite>();
			    rays.AddRotation(0f, -360f, 2f);
			    rays.RotationMode = WrapMode.Loop;
				m_profileRays.GetComponent<GUILitePanel>().FadeIn(4f, 1f);
				
				m_animatingLevelUp = true;
			} 
		}
		);
		
		return true;
	}
	
	/// <summary>
	/// Applies the level-up: each sacrifice is removed and its experience summed the same way as
	/// the projection. The total is added to the darklet, the inventory saved and the projected
	/// gold spent. The lists are cleared, then the screen is redrawn.
	/// </summary>
	private void LevelUp()
	{
		//Substract darklet, add xp, save inventory
		int experience = 0;
		int oldLevel = m_currDarklet.Level;
		
		foreach (DarkletInstance sacrifice in m_sacrificedDarklets)
		{
			PlayerInventoryManager.Instance.RemoveDarklet(sacrifice);
			
			experience += sacrifice.GetExperienceValue(m_currDarklet.FirstElement);
		}
		
		m_currDarklet.IncreaseExp(experience);
		PlayerInventoryManager.Instance.SaveInventory();
		
		//Deduct money
		SaveGame saveGame = SaveGameManager.Instance.SaveGame;
		saveGame.SpendGold(m_levelingCost);
		
		new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
		
		// Cleared before the redraw so the new screen shows empty slots and a zero cost.
		m_sacrificedDarklets.Clear();
		m_sacrificedIcons.Clear();
		
		//Send achievements if not tutorial
		if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Disabled)
		{
			// Achievements count only outside the tutorial and only when the level actually rose,
			// with an extra one for reaching max level.
			if(m_currDarklet.Level > oldLevel)
			{
				AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.DAILY, AchievementSettings.AchieveDaily_LevelUp);
				AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_LevelUp,
			                                                               AchievementSettings.Achieve_LevelUpOne, 1);
				
				if(m_currDarklet.Level == m_currDarklet.MaxLevel)
				{
					AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_LevelUp,
			                                                               AchievementSettings.Achieve_LevelUpUpUp, 1);
				}
			}
		}
		
		//Show new ui
		ShowDarkletLevelUp();
		
		// Completes the level-up tutorial: dialogue, saved state, a pointer to the Back button and
		// analytics events.
		if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_confirming)
		{
			new MessageDestroyPointers();
#pragma warning disable 618
			new MessageDialogueTrigger("LEVELUPEND");
#pragma warning restore 618
			PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_completed;
			SaveGameManager.Instance.SaveGame.LevelUpTutorialAvailable = false;
			SaveGameManager.Instance.SaveGame.Save(true);
			GetComponent<SceneInventory>().ShowPointerToHUD(BottomButtons.BACK);
			AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_progress, "Level: levelup");
			
			AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.general, new Dictionary<string, object>{{ "level", "levelup" }});
		}
	}
	
	/// <summary>
	/// Runs once the bar animation ends: sound, a glow that fades in then out, and a growing
	/// explosion and sparkles on the portrait.
	/// </summary>
	private void FinishingAnimation()
	{
		AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LEVEL_UP, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));

		m_profileGlow.SetActive(true);
		m_profileGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		//Flash glow
		m_profileGlow.GetComponent<GUILitePanel>().FadeIn(5f, 0.8f);
        m_profileGlow.GetComponent<GUILitePanel>().OnFadeEnd(delegate
		{
			m_profileGlow.GetComponent<GUILitePanel>().FadeOut(5f);
            m_profileGlow.GetComponent<GUILitePanel>().OnFadeEnd(delegate
			{
				//No Need
			}
			);
		}
		);
		
		//Initialize explosion
		GameObject explosion = SceneManager.Instance.CreatePanel("GUI-Panel-ProfileExplode", new Vector2(-0f, -0f), "Textures/GUI/Gacha/Inventory/evolve_explode", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		m_profileGlow.GetComponent<GUILitePanel>().AddChild(explosion);
		explosion.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		explosion.GetComponent<GUILitePanel>().AddScaling(1f, 10f, 0.5f);
		explosion.GetComponent<GUILitePanel>().FadeOut(2f);
		
		GameObject sparkles = SceneManager.Instance.CreatePanel("GUI-Panel-ProfileExplode", new Vector2(-0f, -0f), "Textures/GUI/InGame/Results/sparkles_many", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		m_profileGlow.GetComponent<GUILitePanel>().AddChild(sparkles);
		
		sparkles.GetComponent<GUILitePanel>().FadeOut(1f);
		sparkles.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		sparkles.GetComponent<GUILitePanel>().AddScaling(1f, 5f, 1f);
		
		// LevelUp runs only after the sparkles finish scaling, so the inventory and gold change
		// after the visual effects.
		sparkles.GetComponent<GUILitePanel>().OnScaleEnd(delegate
		{
			LevelUp();
		});
	}

	private void OnConfirmBoxConfirm(Message m)
	{
		MessageConfirmBoxConfirm msg = (MessageConfirmBoxConfirm)m;
		switch (msg.ID)
		{
		// Only the "LevelUp" ID is acted on. Any other confirmation ID is ignored here.
		case "LevelUp":
			//Finishing animation for level up begins here, disable everything
			LevelUpAnimation(0);
			levelUpButton.SetActive(false);
			massSelectButton.SetActive(false);
			
			foreach(GameObject btn in m_sacrificeButtons)
			{
				// An empty slot is itself a button. A filled slot's profile keeps its button on a
				// child.
				if(btn.GetComponent<GUILiteButton>() == null)
				{
					foreach(Transform child in btn.transform)
					{
						if(child.gameObject.GetComponent<GUILiteButton>() != null)
						{
							child.gameObject.GetComponent<GUILiteButton>().Disable();
						}
					}
				}
				else
				{
					btn.GetComponent<GUILiteButton>().Disable();
				}
			}
			break;			
		}
	}

	/// <summary>
	/// While animating, adds deltaTime × rate to the fill each frame. Passing 1 below the target
	/// level moves up a level, plays a sound and sparks, and restarts at 0. Reaching both target
	/// level and target fill snaps to the target and starts FinishingAnimation. For example, 3 at
	/// 0.25 to 4 at 0.73 takes 0.75 s plus 0.73 s.
	/// </summary>
	private void Update()
	{
		if(m_animatingLevelUp)
		{
			m_currentPercentage += Time.deltaTime * ANIMATION_INCREASE_RATE;
			
			if(m_currentLevel >= m_targetLevel && m_currentPercentage >= m_targetPercentage)
			{
				// A target of 0 means the destination is max level, so the bar ends full.
				if(m_targetPercentage == 0)
				{
					m_targetPercentage = 1.0f;
				}
				//Supress
				m_currentLevel = m_targetLevel;
				m_currentPercentage = m_targetPercentage;
				
				m_profileRays.GetComponent<GUILitePanel>().FadeOut(5f);
				FinishingAnimation();
				// Cleared here so this branch runs once, and button releases are accepted again.
				m_animatingLevelUp = false;
				
				m_levelBarMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_targetPercentage * LEVEL_UP_BAR_LENGTH);
			}
			else
			{
				if(m_currentPercentage >= 1.0f)
				{
					AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LEVEL_UP, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
					m_currentLevel ++;
					m_currentPercentage = 0;
					
					// At max level the bar stays full, which also meets any target fill on the
					// next frame.
					if(m_currentLevel == m_currDarklet.MaxLevel)
					{
						m_currentPercentage = 1.0f;
					}
					
					//Spawn explosion
					GameObject explosion = SceneManager.Instance.CreatePanel("GUI-Panel-BarExplode", new Vector2(0f, 0f), "Textures/GUI/InGame/Results/sparkles_many", 2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
					m_levelBarBG.GetComponent<GUILitePanel>().AddChild(explosion);
					explosion.GetComponent<GUILitePanel>().FadeOut(3f);
					explosion.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					explosion.GetComponent<GUILitePanel>().AddScaling(1f, 3f, 0.33f);
					explosion.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
				}
				
				m_labelLevel.GetComponent<GUILiteText>().SetText(SceneText.Localized.Gacha_LVL + " " + m_currentLevel + "/" + m_currDarklet.MaxLevel);
				
				m_levelBarMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_currentPercentage * LEVEL_UP_BAR_LENGTH);
			}
		}
	}
}
