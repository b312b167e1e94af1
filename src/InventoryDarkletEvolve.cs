/*
 * Drives the darklet evolve screen. It shows the current darklet beside the instance it evolves
 * into, compares their attributes and lists the sacrifice slots its type requires. On confirmation
 * it consumes the sacrifices, swaps the darklet in the inventory and plays a chained evolve
 * animation. ShowDarkletEvolve(darklet) stores the darklet and builds the target and requirement
 * list, and the parameterless overload draws the panel from that stored state, so it can be called
 * again after the sacrifice browser closes. A slot tap records m_pendingSlot and m_pendingType,
 * closes the panel and opens InventoryDarkletBrowser, while m_currDarklet and m_chosenDarklets
 * stay set. Confirming checks gold, then an "Evolve" confirm message reaches OnConfirmBoxConfirm,
 * which destroys the panel, runs EvolveDarklet and starts PlayEvolveAnimation; the full-screen
 * close button made at the end is handled in GUIButtonUpHandler and returns to the browser.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class InventoryDarkletEvolve : MonoBehaviour {

	#region Vars
	//Control Vars
	int m_evolveCost;
	
	/// <summary>
	/// Darklet being evolved; it is null before assignment, after the Back button and after
	/// EvolveDarklet has replaced it in the inventory.
	/// </summary>
	DarkletInstance m_currDarklet;
	/// <summary>
	/// Fresh instance of the evolve target type, made in ShowDarkletEvolve(darklet) and put into
	/// the inventory by EvolveDarklet in place of m_currDarklet.
	/// </summary>
	DarkletInstance m_evolvedDarklet;
	/// <summary>
	/// Holds the pre-evolve darklet so PlayEvolveAnimation can still draw it after EvolveDarklet
	/// has set m_currDarklet to null.
	/// </summary>
	DarkletInstance m_evolvingDarklet;
	
	/// <summary>
	/// Type IDs that must be sacrificed, one entry per slot; slot i in the UI, in button IDs and in
	/// m_chosenDarklets all refer to entry i.
	/// </summary>
	List<int> m_requiredDarklets;
	/// <summary>
	/// Sacrifice picked for each slot, keyed by slot index. It is created only once and survives
	/// closing the panel for the browser; only the Back button and the final close after an evolve
	/// clear it.
	/// </summary>
	Dictionary<int, DarkletInstance> m_chosenDarklets;
	
	//GUI Vars
	GameObject m_container;
	
	/// <summary>
	/// Cost button, created only when the sacrifice check passes; every later Disable call on it
	/// sits behind that same check.
	/// </summary>
	GameObject confirmButton;
	
	/// <summary>
	/// Dimmed full-screen overlay that parents the whole evolve animation; it is destroyed on the
	/// final close.
	/// </summary>
	GameObject m_evolveAnimationContainer;
	GameObject m_animationGlow;
	/// <summary>
	/// Current darklet's profile inside the panel; it is a child of m_container and is removed with
	/// it.
	/// </summary>
	GameObject m_animationProfile;
	
	List<GameObject> m_darkletStars;
	List<GameObject> m_evolvedStars;

	/// <summary>
	/// Slot index and required type recorded when a slot button is released, just before the
	/// sacrifice browser opens; this class only writes them.
	/// </summary>
	public int m_pendingSlot;
	public DarkletType m_pendingType;
    #endregion

    #region Accessors
	/// <summary>
	/// These return the live dictionary and list, not copies, so changes made through them change
	/// this screen's state.
	/// </summary>
	public Dictionary<int, DarkletInstance> Sacrifices { get { return m_chosenDarklets; } }
	public List<int> Requirements { get { return m_requiredDarklets; } }
    #endregion

//--------------------------------------public methods-----------------------//
//------------------------------------------------------------------------------

	#region MonoBehaviour
	public void OnEnable(){
		// Paired with the Remove in OnDisable, so only an enabled component reacts to confirm-box
		// messages.
		Messenger.Listen(typeof(MessageConfirmBoxConfirm), OnConfirmBoxConfirm);
	}
	
	public void OnDisable(){
		Messenger.Remove(typeof(MessageConfirmBoxConfirm), OnConfirmBoxConfirm);
	}
    #endregion

	#region Show/Close
	/// <summary>
	/// Stores the darklet, builds a new instance of its evolve target and copies the requirement
	/// IDs, then draws the panel. The two checks only log in debug builds and never return, so the
	/// flow continues either way. Sacrifice choices already in m_chosenDarklets are kept.
	/// </summary>
	public void ShowDarkletEvolve(DarkletInstance darklet){
		m_currDarklet = darklet;
		
		DarkletType darkletType = ResourcesManager.Instance.GetDarkletType(m_currDarklet.DarkletTypeID);
		
		if(darkletType.EvTgtID == 0 && Debug.isDebugBuild){
			Debug.LogError("Evolve Error: Darklet " + m_currDarklet.DarkletTypeID + " has no valid evolve target");
		}
		if(darklet.Level != darklet.MaxLevel && Debug.isDebugBuild){
			Debug.LogError("Evolve Error: Darklet not at max level!");
		}
		
		// Init runs before the panel reads the target's level, rank, leader skill and attributes.
		m_evolvedDarklet = new DarkletInstance(darkletType.EvTgtID);
		m_evolvedDarklet.Init();
		
		// A new list built from EvReqIDs, so edits to m_requiredDarklets leave the type's data
		// untouched.
		m_requiredDarklets = new List<int>(darkletType.EvReqIDs);
		
		ShowDarkletEvolve();
	}
	
	/// <summary>
	/// Builds the whole panel from stored state: m_currDarklet, m_evolvedDarklet,
	/// m_requiredDarklets and m_chosenDarklets. Without an assigned darklet it logs in debug builds
	/// and returns with nothing drawn. Each call creates a new m_container; CloseEvolve and the
	/// Back button are what destroy it.
	/// </summary>
	public void ShowDarkletEvolve(){
		if(m_currDarklet == null){
			
			if(Debug.isDebugBuild){
				Debug.LogError("Evolve Error: No darklet assigned");
			}
			
			return;
		}
			
		// Cost rises by 100 per rank step: a rank whose int value is 2 costs (2 + 1) * 100 = 300
		// gold.
		m_evolveCost = ((int)m_currDarklet.Rank + 1) * 100;
		
		// Created only on the first draw, so choices made through the browser survive each redraw.
		if(m_chosenDarklets == null){ m_chosenDarklets = new Dictionary<int, DarkletInstance>(); }
		
		GetComponent<InventoryBackground>().Title = SceneText.Localized.Gacha_Evolve;
		
		// Parent of everything on this screen, so destroying it removes the whole panel in one
		// call.
		m_container = SceneManager.Instance.CreatePanelContainer("GUI-Container-Evolve", 
		                                                         new Vector2(0f, SceneSettings.Gacha_Content_Offset),
		                                                         10, GUIStretchType.SQUARE_RATIO, 
		                                                         GUIAnchorPoint.MIDDLE_MIDDLE);
		#region Leader Skill
		// The profile row sits at y 325 when either darklet has a leader skill and at 275 when
		// neither does.
		float leaderSkillOffset = (m_currDarklet.LeaderSkill == 0 && m_evolvedDarklet.LeaderSkill == 0) ? 275f : 325f;

		GameObject profiles = SceneManager.Instance.CreatePanelContainer("GUI-Container-Profiles", new Vector2(0f, leaderSkillOffset), 1, 
		                                                                 GUIStretchType.SQUARE_RATIO, 
		                                                                 GUIAnchorPoint.MIDDLE_MIDDLE);
		m_container.GetComponent<GUILite>().AddChild(profiles);
		// Current profile goes on the left at x -125 and the evolved one on the right at x 125,
		// with the arrow panel between them.
		m_animationProfile = m_currDarklet.GetProfile(true);
		profiles.GetComponent<GUILite>().AddChild(m_animationProfile);
		m_animationProfile.GetComponent<RectTransform>().anchoredPosition = new Vector2(-125f, 0f);
		
		GameObject evolvedProfile = m_evolvedDarklet.GetProfile(true);
		profiles.GetComponent<GUILite>().AddChild(evolvedProfile);
		evolvedProfile.GetComponent<RectTransform>().anchoredPosition = new Vector2(125f, 0f);
		
		GameObject glow = SceneManager.Instance.CreatePanel("GUI-Panel-ResultGlow", 
		                                                    new Vector2(125f, 0f), 
		                                                    "Textures/GUI/Gacha/Shop/reveal_glow", 0, 
		                                                    GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		profiles.GetComponent<GUILite>().AddChild(glow);
		// The glow behind the evolved profile gets a rotation from 0 to -360, and the looping wrap
		// mode repeats it.
		glow.GetComponent<GUILite>().AddRotation(0f, -360f, 4f, Easing.TYPE.LERP);
		glow.GetComponent<GUILite>().RotationMode = WrapMode.Loop;
		
		GameObject arrow = SceneManager.Instance.CreatePanel("GUI-Panel-Pointer",
		                                                     new Vector2(7.5f, -0f),
		                                                     "Textures/GUI/Gacha/Profile/arrow_stone",
		                                                     1, GUIStretchType.SQUARE_RATIO, 
		                                                     GUIAnchorPoint.MIDDLE_MIDDLE);
		profiles.GetComponent<GUILite>().AddChild(arrow);
		
		string tabLeftPath = string.Empty;
		// Tab texture follows the rank, so the left and right leader tabs look different when the
		// evolve raises the rank.
		switch(m_currDarklet.Rank){
		case Darklet_Data.Ranks.C: tabLeftPath = "tab_common"; break;
		case Darklet_Data.Ranks.B: tabLeftPath = "tab_bronze"; break;
		case Darklet_Data.Ranks.A: tabLeftPath = "tab_elemental"; break;
		case Darklet_Data.Ranks.S: tabLeftPath = "tab_premium"; break;
		}
		GameObject leaderSkill1 = SceneManager.Instance.CreateButton("GUI-Button-CurrLeaderSkill",
		                                                             new Vector2(-125f, 200f),
		                                                             "Textures/GUI/Gacha/Shop/" + tabLeftPath,
		                                                             5, GUIStretchType.SQUARE_RATIO, 
		                                                             GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                             m_currDarklet.GetLeaderSkillString(),
		                                                             new Vector2(-95f, -190f),
		                                                             26, true);
		m_container.GetComponent<GUILite>().AddChild(leaderSkill1);
		GameObject leaderText1 = SceneManager.Instance.CreateOutlinedText("GUI-Text-CurrLeaderSkill",
		                                                                  SceneText.Localized.Gacha_LeaderSkill,
		                                                                  new Vector2(0f, 0f),
		                                                                  SceneText.DefaultFont,
		                                                                  1, 28, GUIAnchorPoint.MIDDLE_MIDDLE);
		leaderSkill1.GetComponent<GUILite>().AddChild(leaderText1);
		// Both leader tabs are always built and then hidden when that darklet's leader skill is 0.
		if(m_currDarklet.LeaderSkill == 0){
			leaderSkill1.SetActive(false);
		}
		
		string tabRightPath = string.Empty;
		switch(m_evolvedDarklet.Rank){
		case Darklet_Data.Ranks.C: tabRightPath = "tab_common"; break;
		case Darklet_Data.Ranks.B: tabRightPath = "tab_bronze"; break;
		case Darklet_Data.Ranks.A: tabRightPath = "tab_elemental"; break;
		case Darklet_Data.Ranks.S: tabRightPath = "tab_premium"; break;
		}
		GameObject leaderSkill2 = SceneManager.Instance.CreateButton("GUI-Button-EvolvedLeaderSkill",
		                                                             new Vector2(125f, 200f),
		                                                             "Textures/GUI/Gacha/Shop/" + tabRightPath,
		                                                             5, GUIStretchType.SQUARE_RATIO, 
		                                                             GUIAnchorPoint.MIDDLE_MIDDLE,
		                                                             m_evolvedDarklet.GetLeaderSkillString(),
		                                                             new Vector2(-95f, -190f),
		                                                             26, true);
		m_container.GetComponent<GUILite>().AddChild(leaderSkill2);
		GameObject leaderText2 = SceneManager.Instance.CreateOutlinedText("GUI-Text-EvolvedLeaderSkill",
		                                                                  SceneText.Localized.Gacha_LeaderSkill,
		                                                                  new Vector2(0f, 0f),
		                                                                  SceneText.DefaultFont,
		                                                                  1, 28, GUIAnchorPoint.MIDDLE_MIDDLE);
		leaderSkill2.GetComponent<GUILite>().AddChild(leaderText2);
		if(m_evolvedDarklet.LeaderSkill == 0){
			leaderSkill2.SetActive(false);
		}
		#endregion
		
		#region Attributes
		GameObject attributeContainer = SceneManager.Instance.CreatePanel("GUI-Panel-StatsBG", 
		                                                                  new Vector2(0f, 50f), 
		                                                                  "Textures/GUI/Gacha/Common/4info-narrow", 1,
		                                                                  GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		m_container.GetComponent<GUILite>().AddChild(attributeContainer);

		// Four attribute cells in a two-by-two grid: eleCounter is the column (0 or 1) and
		// rowCounter the row. Cell i = 3 sits at column 1, row 1, so its icon lands at (21.5 +
		// 271, 14 + 56) = (292.5, 70).
		int eleCounter = 0;
		int rowCounter = 0;
		DarkletEffectsStack baseStack = m_currDarklet.Attributes;
		DarkletEffectsStack evolvedStack = m_evolvedDarklet.Attributes;
		for(int i = 0; i < 4; ++i){
			// Cells past the base attribute count show a dash placeholder instead. The evolved
			// stack is read at the same index as the base stack.
			if(i < baseStack.Count){				
				DarkletAttribute baseAtt = baseStack.Get(i);
				DarkletAttribute evolvedAtt = evolvedStack.Get(i);
				
				string iconPath = string.Empty;
				// Element picks the mini icon; with no element, the effect (heal, shield or
				// breaker) picks it instead.
				switch(baseAtt.GetElement()){
				case Darklet_Data.Elements.Air: iconPath  = "air"; break;
				case Darklet_Data.Elements.All: iconPath = "all"; break;
				case Darklet_Data.Elements.Dark: iconPath = "dark"; break;
				case Darklet_Data.Elements.Earth: iconPath = "earth"; break;
				case Darklet_Data.Elements.Fire: iconPath = "fire"; break;
				case Darklet_Data.Elements.Ice: iconPath = "ice"; break;
				case Darklet_Data.Elements.Lightning: iconPath = "lightning"; break;
				case Darklet_Data.Elements.Magma: iconPath = "magma"; break;
				case Darklet_Data.Elements.Mud: iconPath = "mud"; break;
				case Darklet_Data.Elements.Water: iconPath = "water"; break;
				case Darklet_Data.Elements.None:
					switch(baseAtt.GetEffect()){
					case Darklet_Data.Effects.heal: iconPath = "heal"; break;
					case Darklet_Data.Effects.shield: iconPath = "shield"; break;
					case Darklet_Data.Effects.breaker: iconPath = "breaker"; break;
					}
					break;
				}			
				Vector2 iconAnchor = new Vector2(21.5f + eleCounter * 271f, 14f + rowCounter * 56f);
				GameObject icon = SceneManager.Instance.CreatePanel("GUI-Panel-AttrIcon-" + i,
				                                                    iconAnchor,
				                                                    "Textures/GUI/Gacha/Profile/mini_" + iconPath,
				                                                    1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
				attributeContainer.GetComponent<GUILite>().AddChild(icon);
				
				// Base value is taken at the current level and the evolved value at the evolved
				// darklet's level, both printed to two decimals.
				float attrVal = baseAtt.CalculateAttrValue(m_currDarklet.Level);
				string attrValClipped = attrVal.ToString("0.00");

				// Element addition and breaker read as percentages. The evolved value below is
				// tested against the base attribute's effect too, so both columns share one
				// format.
				if(baseAtt.GetEffect() == Darklet_Data.Effects.elementAddition || baseAtt.GetEffect() == Darklet_Data.Effects.breaker){ 
					attrValClipped += "%"; 
				}
				
				Rect attrTextPosition = new Rect(82.5f + eleCounter * 271f, 25f + rowCounter * 56f, 60f, 30f);	
				GameObject attrText = SceneManager.Instance.CreateText("GUI-Text-Attr-" + i, attrValClipped,
				                                                       attrTextPosition, 
				                                                       SceneText.DefaultFont, 1, 18, 
				                                                       TextAnchor.MiddleCenter, GUIAnchorPoint.TOP_LEFT);
				attributeContainer.GetComponent<GUILite>().AddChild(attrText);	
				// Best fit lets long values shrink to fit the 60 by 30 text rectangle.
				attrText.GetComponent<Text>().resizeTextForBestFit = true;
				
				Vector2 arrowPos = new Vector2(151f + eleCounter * 271f, 30f + rowCounter * 56f);
				GameObject arrow2 = SceneManager.Instance.CreatePanel("GUI-Panel-NextArrow-" + i, arrowPos, "Textures/GUI/Gacha/Profile/mini_arrow", 1, 
				                                                      GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT);
				attributeContainer.GetComponent<GUILite>().AddChild(arrow2);	
				
				float evolvedAttrVal = evolvedAtt.CalculateAttrValue(m_evolvedDarklet.Level);
				string evolvedAttrValClipped = evolvedAttrVal.ToString("0.00");
				if(baseAtt.GetEffect() == Darklet_Data.Effects.elementAddition || baseAtt.GetEffect() == Darklet_Data.Effects.breaker){ 
					evolvedAttrValClipped += "%"; 
				}
				
				Rect evolvedAttrTextPosition = new Rect(175f + eleCounter * 271f, 25f + rowCounter * 56f, 60f, 30f);
				// Evolved value is drawn in green to the right of the arrow.
				GameObject evolvedAttrText = SceneManager.Instance.CreateText("GUI-Text-NewAttr-" + i, 
				                                                              evolvedAttrValClipped,
				                                                              evolvedAttrTextPosition, 
				                                                              SceneText.DefaultFont,
				                                                              1, 18, TextAnchor.MiddleCenter, 
				                                                              GUIAnchorPoint.TOP_LEFT, new Color(0f, 1f, 0f));
				attributeContainer.GetComponent<GUILite>().AddChild(evolvedAttrText);	
				evolvedAttrText.GetComponent<Text>().resizeTextForBestFit = true;
				
			}else{
				Vector2 attrTextPosition = new Vector2(82.5f + eleCounter * 271f, 19f + rowCounter * 56f);	
				GameObject attrText = SceneManager.Instance.CreateText("GUI-Text-Attr-" + i, " ------",
				                                                       attrTextPosition, 
				                                                       SceneText.DefaultFont, 1, 26, 
				                                                       GUIAnchorPoint.TOP_LEFT);
				attributeContainer.GetComponent<GUILite>().AddChild(attrText);					
			}
			
			// Wraps to the next row after two cells.
			eleCounter++;
			if(eleCounter >= 2){				
				rowCounter++;
				eleCounter = 0;
			}
		}
		#endregion
		
		#region Sacrifice and Required List
		// Passes when the inventory holds an unselected darklet of the first required type. Entry
		// 0 is read directly, so the requirement list must hold at least one ID here.
		bool checkResult = false;
		foreach(DarkletInstance dark in PlayerInventoryManager.Instance.List){
			if(dark.DarkletTypeID == m_requiredDarklets[0] && dark.Selected == false){
				checkResult = true;
    			break;
    		}
		}

		// A pass puts the cost button at the bottom; a fail puts a warning panel in the same
		// place.
		if(checkResult == true){
			confirmButton = SceneManager.Instance.CreateCostButton("GUI-Button-EvolveConfirm", 
			                                                       new Vector2(0f, -315f),
			                                                       SceneText.Localized.Gacha_Evolve, 
			                                                       "Textures/GUI/MenuHUD/elemateria",
			                                                       m_evolveCost, 
			                                                       4, 
			                                                       GUIStretchType.SQUARE_RATIO, 
			                                                       GUIAnchorPoint.MIDDLE_MIDDLE);
			m_container.GetComponent<GUILite>().AddChild(confirmButton);
			confirmButton.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
				
		}else{
			GameObject requiredWarningPanel = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-SacrificeWarning",
			                                                                                 new Rect(0f, -295f, 575f, 80f),
			                                                                                 "Textures/GUI/Gacha/Shop/tab_common", 4, 
			                                                                                 GUIStretchType.SQUARE_RATIO,
			                                                                                 GUIAnchorPoint.MIDDLE_MIDDLE);
			m_container.GetComponent<GUILite>().AddChild(requiredWarningPanel);
			
			GameObject requiredWarningText = SceneManager.Instance.CreateOutlinedText("GUI-Text-SacrificeWarning",
			                                                                          SceneText.Localized.Gacha_EvolveWarning.ToUpper(),
			                                                                          new Rect(0f, 0f, 535f, 45f),
			                                                                          SceneText.DefaultFont,
			                                                                          1, 28, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
			requiredWarningPanel.GetComponent<GUILite>().AddChild(requiredWarningText);	
			requiredWarningText.GetComponent<Text>().resizeTextForBestFit = true;
		}
		
		// Row of sacrifice slots under a "Requires" heading, placed inside the scaled panel.
		GameObject requiredContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Required",
		                                                                          new Vector2(0, 5f), 3,
		                                                                          GUIStretchType.SQUARE_RATIO, 
		                                                                          GUIAnchorPoint.MIDDLE_MIDDLE);
		m_container.GetComponent<GUILite>().AddChild(requiredContainer);
		
		GameObject requiredText = SceneManager.Instance.CreateOutlinedText("GUI-Text-Requires",
		                                                                   SceneText.Localized.Gacha_Requires.ToUpper(),
		                                                                   new Vector2(0, -55f), SceneText.DefaultFont,
		                                                                   1, 32, GUIAnchorPoint.MIDDLE_MIDDLE);
		requiredContainer.GetComponent<GUILite>().AddChild(requiredText);
		
		// Centres the slots, which sit 120 apart. With 2 slots the start is 57 - (240 - 6) * 0.5 =
		// -60, giving -60 and 60; with 1 slot it is 0.
		float darkletListXPos = 57f - ((120f * m_requiredDarklets.Count - 6f) * 0.5f);
		
		for(int i = 0; i < m_requiredDarklets.Count; ++i){

			// Empty slot: a greyed thumbnail button of the required type with a rank frame. A
			// filled slot shows the chosen darklet's profile instead.
			if(!m_chosenDarklets.ContainsKey(i)){
				DarkletType profileType = ResourcesManager.Instance.GetDarkletType(m_requiredDarklets[i]);
					
				string thumbnailPath = ResourcesManager.Instance.GetResourcePath(profileType.SpriteNames[2]);
				if(thumbnailPath.IndexOf('.') != -1){
					thumbnailPath = thumbnailPath.Substring(0, thumbnailPath.IndexOf('.'));
				}
				// The button ID ends in the slot index, which GUIButtonUpHandler parses back out.
				GameObject profileButton = SceneManager.Instance.CreateButton("GUI-Button-SelectDarkletsEvolve-" + i,
				                                                              new Vector2(darkletListXPos, 100f), 
				                                                              "Gacha/" + profileType.TypeID + "/thumbnail", 2, 
				                                                              GUIStretchType.SQUARE_RATIO, 
				                                                              GUIAnchorPoint.TOP_MIDDLE, true);			
				requiredContainer.GetComponent<GUILite>().AddChild(profileButton);

				Color currImageColor = new Color(0.5f,0.5f,0.5f);
				
				string framePath = null;
				switch(profileType.Rank){
				case Darklet_Data.Ranks.C: framePath = "Textures/GUI/Gacha/Inventory/common"; break;
				case Darklet_Data.Ranks.B: framePath = "Textures/GUI/Gacha/Inventory/bronze"; break;
				case Darklet_Data.Ranks.A: framePath = "Textures/GUI/Gacha/Inventory/silver"; break;
				case Darklet_Data.Ranks.S: framePath = "Textures/GUI/Gacha/Inventory/gold"; break;
				}
				GameObject profileBorder = SceneManager.Instance.CreatePanel("GUI-Panel-RequiredBorder-" + i,
				                                                             Vector2.zero, framePath, 4, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
				profileButton.GetComponent<GUILite>().AddChild(profileBorder);
				profileBorder.GetComponent<GUILiteImage>().GUIImage.color = currImageColor;
				
				// When a matching sacrifice exists, an empty slot gets a faded add icon and
				// disables confirm, so any empty slot blocks confirming. When none exists, the
				// slot button itself is disabled.
				if(checkResult == true){
					GameObject emptySacrificeIcon = SceneManager.Instance.CreatePanel("GUI-Button-EmptySacrifice",
					                                                                  Vector2.zero, "Textures/GUI/Gacha/Levelup/levelup_add",
					                                                                  2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
					profileButton.GetComponent<GUILite>().AddChild(emptySacrificeIcon);
					emptySacrificeIcon.GetComponent<GUILiteImage>().SetAlpha(0.5f);
					profileButton.GetComponent<GUILiteImage>().GUIImage.color = currImageColor;
					confirmButton.GetComponent<GUILiteCostButton>().Disable();
						
				}else{
					profileButton.GetComponent<GUILiteButton>().Disable();
				}
				
				// In the profile step of the tutorial, each empty slot's frame gets a pointer and
				// triggers the "EVOLVESCREEN" dialogue.
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_profile){
					profileBorder.GetComponent<GUILiteImage>().SetTutorialPointer(false);
					new MessageDialogueTrigger("EVOLVESCREEN");
				}
				
			}else{
				// Chosen slot: the sacrifice's own profile, anchored to the top of the row at this
				// slot's x position.
				GameObject profilePic = m_chosenDarklets[i].GetProfile(true, true);
				profilePic.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.TOP_MIDDLE);
				requiredContainer.GetComponent<GUILite>().AddChild(profilePic);
				profilePic.GetComponent<RectTransform>().anchoredPosition = new Vector2(darkletListXPos, -100f);
				

				// The first child with a Button is given the slot's select ID, so tapping a chosen
				// sacrifice reopens selection for that slot. During the selecting step of the
				// tutorial that button is disabled.
				foreach(Transform child in profilePic.transform){
					UnityEngine.UI.Button btn = child.gameObject.GetComponent<UnityEngine.UI.Button>();
					if(btn != null){
						child.GetComponent<GUILite>().ID = "GUI-Button-SelectDarkletsEvolve-" + i;
						if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_selecting){							
							child.GetComponent<GUILiteButton>().Disable();
						}
						break;
					}
				}

			}
			darkletListXPos += 120f;
		}
		// During the tutorial, confirm is forced off unless something is chosen and the darklet is
		// level 1. There is a confirm button only when the sacrifice check passed.
		if(checkResult && PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled){
			if(m_chosenDarklets.Count == 0 || m_currDarklet.Level != 1){
				confirmButton.GetComponent<GUILiteCostButton>().Disable();
				
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_selecting){
					confirmButton.GetComponent<GUILiteButton>().SetTutorialPointer(false);
				}
				
			}else{
				confirmButton.GetComponent<GUILiteButton>().SetTutorialPointer(false);
			}
		}
		#endregion
		
		// Fits the panel to the height between the HUD bars: the screen height in unscaled units
		// minus the fixed clearance, compared with an 820-unit design height. A bar height of 410
		// halves the panel's scale.
		float newHeight = Screen.height / SceneManager.Instance.XScale;
		float bottomBarHeight = newHeight - SceneSettings.Gacha_Total_BG_Clearence;
		
		m_container.transform.localScale /= (820f / bottomBarHeight);

		// Centres the panel in the gap between the top and bottom HUDs: top 200 and bottom 100
		// give (200 - 100) / -2 = -50, a downward shift, multiplied by XScale to get screen units.
		float topHudPos = SceneSettings.Gacha_Top_HUD_Clearence + 178f * GetComponent<InventoryBackground>().CurrScale;
		float bottomHudPos = SceneSettings.Gacha_Bottom_HUD_Clearence + 28.5f * GetComponent<InventoryBackground>().CurrScale;	
		float centerOfScreenOffset = ((topHudPos - bottomHudPos)/ -2f);
				
		m_container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, centerOfScreenOffset * SceneManager.Instance.XScale);
	}

	/// <summary>
	/// Builds a preview text for the evolved darklet: a first line "level / max", then one line per
	/// attribute value. Experience is summed over every chosen sacrifice, valued against the
	/// current darklet's first element.
	/// </summary>
	public string GetEvolvedStats(){
		string displayString = string.Empty;

		int exp = 0;
		foreach(KeyValuePair<int, DarkletInstance> pair in m_chosenDarklets){
			exp += pair.Value.GetExperienceValue(m_currDarklet.FirstElement);
		}

		int counter = 0;
		// Spends experience level by level using the evolved rank's row of the requirement table.
		// It stops when exp no longer exceeds the next requirement or the next level would be max.
		// With requirements 100, 150, 200, an exp of 300 pays 100 and 150, leaves 50, and stops at
		// counter 2, which shows as level 3. Exp equal to a requirement does not level up, because
		// the test is strict.
		while(exp > PlayerSettings.LevelUpExpReq[(int)m_evolvedDarklet.Rank, counter]){
			exp -= PlayerSettings.LevelUpExpReq[(int)m_evolvedDarklet.Rank, counter];
			counter++;
			if(counter+1 == m_evolvedDarklet.MaxLevel){
				break;
			}
		}
		
		// Counter is zero-based, hence the + 1 in the displayed level.
		displayString += (counter + 1) + " / " + m_evolvedDarklet.MaxLevel + "\n";
		for(int i = 0; i < m_evolvedDarklet.Attributes.Count; ++i){
			if(counter+1 <= m_evolvedDarklet.MaxLevel){
				DarkletAttribute attribute = m_evolvedDarklet.Attributes.Get(i);
				float value = attribute.CalculateAttrValue(counter);
				
				if(attribute.GetElement() == Darklet_Data.Elements.All){
					// An All-element attribute writes its value on nine separate lines; every
					// other attribute writes one line.
					for(int j = 0; j < 9; ++j){
						displayString += value.ToString("0.00");
						if(attribute.GetEffect() == Darklet_Data.Effects.elementAddition || 
						   attribute.GetEffect() == Darklet_Data.Effects.breaker){
							displayString += "%\n";
						}else{
							displayString += "\n";
						}
					}
				}else{
					displayString += value.ToString("0.00");
					if(attribute.GetEffect() == Darklet_Data.Effects.elementAddition || 
					   attribute.GetEffect() == Darklet_Data.Effects.breaker){
						displayString += "%\n";
					}else{
						displayString += "\n";
					}
				}
			}
		}
		
		return displayString;
	}
	
	/// <summary>
	/// Destroys only the panel. The darklet, requirements and choices stay set, so the panel can be
	/// redrawn from them.
	/// </summary>
	public void CloseEvolve(){
		Destroy(m_container);
	}
    #endregion

	#region GUI
	/// <summary>
	/// Press handler: it plays the press sound and claims the event by returning true, and changes
	/// no state. It declines every button while no panel exists. Slot buttons match by their ID
	/// prefix, since their IDs end in a slot index.
	/// </summary>
	public bool GUIButtonDownHandler(GameObject obj){
		if(m_container == null){ return false; }

		switch (obj.GetComponent<GUILiteButton>().ID){
		case "GUI-Button-Back":
		case "GUI-Button-EvolveFinalClose":
		case "GUI-Button-EvolveConfirm":
			AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
			
		case "GUI-Button-SelectDarkletsEvolve":
			AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		}
		
		if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-SelectDarkletsEvolve-")){
			AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Release handler. The final close is tested before the panel check, because
	/// OnConfirmBoxConfirm destroyed m_container when the evolve began.
	/// </summary>
	public bool GUIButtonUpHandler(GameObject obj){
		if(obj.GetComponent<GUILiteButton>().ID == "GUI-Button-EvolveFinalClose"){
			// Ends the evolve: it clears the spent sacrifices, removes the animation overlay and
			// the full-screen close button, closes the profile and returns to the evolve browser.
			// While the tutorial is incomplete it also plays the end dialogue and marks the evolve
			// step done.
			m_chosenDarklets.Clear();
			Destroy(m_evolveAnimationContainer);
			Destroy(obj);
			
			GetComponent<InventorDarkletProfile>().CloseProfile();
			PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_evolve;
			GetComponent<InventoryDarkletBrowser>().ShowBrowser(); 
			
			if(SaveGameManager.Instance.SaveGame.TutorialComplete == false){
				new MessageDialogueTrigger("EVOLVEEND");
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Evolve_completed;
			}
			
			return true;		
			
		}else if(m_container == null){ 
			return false; 
		}
		
		switch(obj.GetComponent<GUILiteButton>().ID){
		case "GUI-Button-Back":
			// Back discards the whole screen state (panel, choices and current darklet) before
			// returning to the browser.
			Destroy(m_container);
			m_chosenDarklets.Clear();
			m_currDarklet = null;
			PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_evolve;
			GetComponent<InventoryDarkletBrowser>().ShowBrowser();
			return true;
			
		case "GUI-Button-EvolveConfirm":
			// Too little gold opens a warning box. Otherwise the tutorial skips the dialogue and
			// posts the "Evolve" confirm directly, while normal play opens a confirmation box with
			// ID "Evolve", matching the case in OnConfirmBoxConfirm.
			if(SaveGameManager.Instance.SaveGame.Gold < m_evolveCost){
				new ConfirmationBox(SceneText.Localized.Gacha_GoldWarning, false, "Insufficient Gold", "", false);
			}else{
				if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled){
					new MessageDestroyPointers();
					new MessageConfirmBoxConfirm("Evolve");
				}else{
					new ConfirmationBox(SceneText.Localized.Gacha_LevelUpConfirmation, true, "Evolve", "", false);
				}
			}
			return true;
			
		default:
			if(obj.GetComponent<GUILiteButton>().ID.Contains("GUI-Button-SelectDarkletsEvolve-")){
				
				// Slot taps are ignored in the selecting step of the tutorial; a tap in the
				// profile step moves the tutorial on to selecting.
				if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Evolve_selecting){
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_profile){
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Evolve_selecting;
					}
					
					// Slot index is the text after the last dash:
					// "GUI-Button-SelectDarkletsEvolve-2" gives 2, which then picks the required
					// type for m_pendingType.
					string slot = obj.GetComponent<GUILiteButton>().ID.Substring(obj.GetComponent<GUILiteButton>().ID.LastIndexOf("-") + 1);
					m_pendingSlot = int.Parse(slot);
					m_pendingType = ResourcesManager.Instance.GetDarkletType(m_requiredDarklets[m_pendingSlot]);
					PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.browsing_evolve_sacrifice;
					// The browser opens in sacrifice mode for m_currDarklet, then only the panel
					// closes, so the stored state is ready for the redraw.
					GetComponent<InventoryDarkletBrowser>().ShowBrowser(m_currDarklet);
					CloseEvolve();
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Builds the overlay and chains the animation through end callbacks. The two portraits move
	/// and shake, sparkles appear, a glow fades in and swaps the old portraits for the evolved one,
	/// and a second sparkle's rotation end leads into FinishEvolveAnimation. It reads
	/// m_evolvingDarklet and m_chosenDarklets[0], so EvolveDarklet must run first and slot 0 must
	/// hold a sacrifice.
	/// </summary>
	void PlayEvolveAnimation(){	
		AudioManager.Instance.PlayOnce(119, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		
		m_evolveAnimationContainer = SceneManager.Instance.CreatePanel("GUI-Container-EvolveAnimation", 
		                                                               Vector2.zero, "Textures/GUI/common/common_ui_1x1_black",
		                                                               61, GUIStretchType.FILL, 
		                                                               GUIAnchorPoint.BOTTOM_LEFT);
		// Alpha 0.8 on the black texture dims the screen behind the animation.
		m_evolveAnimationContainer.GetComponent<GUILiteImage>().GUIImage.color = new Color(1f,1f,1f,0.8f);
		GameObject current = SceneManager.Instance.CreatePanelContainer("GUI-Panel-TargetProfile-1", new Vector2(-120f, 0f),
		                                                                2, GUIStretchType.SQUARE_RATIO, 
		                                                                GUIAnchorPoint.MIDDLE_MIDDLE);
		m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(current);
		current.GetComponent<GUILite>().AddScaling(1f, 1.5f, 0.01f);
		// Left container holds the old darklet and the right one holds the slot-0 sacrifice; both
		// get the old darklet's star count.
		GameObject profilePic1 = m_evolvingDarklet.GetProfile(true, true);
		current.GetComponent<GUILite>().AddChild(profilePic1);

		GameObject evolved = SceneManager.Instance.CreatePanelContainer("GUI-Panel-TargetProfile-2", new Vector2(120f, 0f),
		                                                                2, GUIStretchType.SQUARE_RATIO, 
		                                                                GUIAnchorPoint.MIDDLE_MIDDLE);
		m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(evolved);
		evolved.GetComponent<GUILite>().AddScaling(1f, 1.5f, 0.01f);
		GameObject profilePic2 = m_chosenDarklets[0].GetProfile(true, true);
		evolved.GetComponent<GUILite>().AddChild(profilePic2);

		// Stars are 40 apart and centred on 0: three stars start at -(40 * 2 * 0.5) = -40 and sit
		// at -40, 0 and 40.
		int currentNumStars = 1 + (int)m_evolvingDarklet.Rank;
		Vector2 currStarPos = new Vector2(0f + (40f * (currentNumStars-1) * 0.5f) * -1f, 
		                                  -55f);
		for(int i = 0; i < currentNumStars; ++i){
			GameObject baseStar = SceneManager.Instance.CreatePanel("GUI-Panel-AnimationStar-"+i, 
			                                                        currStarPos, 
			                                                        "Textures/GUI/Gacha/Shop/star_light",
			                                                        1, GUIStretchType.SQUARE_RATIO, 
			                                                        GUIAnchorPoint.BOTTOM_MIDDLE);
			profilePic1.GetComponent<GUILite>().AddChild(baseStar);
			
			GameObject evolveStar = SceneManager.Instance.CreatePanel("GUI-Panel-AnimationStar-"+i, 
			                                                          currStarPos, 
			                                                          "Textures/GUI/Gacha/Shop/star_light",
			                                                          1, GUIStretchType.SQUARE_RATIO, 
			                                                          GUIAnchorPoint.BOTTOM_MIDDLE);
			profilePic2.GetComponent<GUILite>().AddChild(evolveStar);
			
			currStarPos.x += 40f;
		}
		
		// Evolved profile waits hidden inside the left container, with stars for the new rank,
		// until the glow step shows it.
		GameObject profilePic3 = m_evolvedDarklet.GetProfile(true, true);
		current.GetComponent<GUILite>().AddChild(profilePic3);
		profilePic3.SetActive(false);
		
		int newNowNumStars = 1 + (int)m_evolvedDarklet.Rank;
		Vector2 evolvedStarPos = new Vector2(0f + (40f * (newNowNumStars-1) * 0.5f) * -1f, 
		                                  -55f);
		for(int i = 0; i < newNowNumStars; ++i){
			
			GameObject star = SceneManager.Instance.CreatePanel("GUI-Panel-EvolvedStar-"+i, 
			                                                        evolvedStarPos, 
			                                                        "Textures/GUI/Gacha/Shop/star_light",
			                                                        1, GUIStretchType.SQUARE_RATIO, 
			                                                        GUIAnchorPoint.BOTTOM_MIDDLE);
			profilePic3.GetComponent<GUILite>().AddChild(star);			
			evolvedStarPos.x += 40f;
		}
			
		#region Shake and Swap
		// Mirrored move queues: each side moves outward, then to 0, then shakes 10 units and
		// settles. The right side's animation end starts the sparkle chain.
		current.GetComponent<GUILitePanel>().AddAnimation(new Vector2(-140f, 0f), 0.2f, Easing.TYPE.SINERP);
		current.GetComponent<GUILitePanel>().AddAnimation(new Vector2(0f, 0f), 0.5f, Easing.TYPE.COSERP);
		current.GetComponent<GUILitePanel>().AddAnimation(new Vector2(-0f, 0f), new Vector2(-10f, 0f), 0.2f, Easing.TYPE.SINERP);
		current.GetComponent<GUILitePanel>().AddAnimation(new Vector2(-10f, 0f), new Vector2(0f, 0f), 0.2f, Easing.TYPE.COSERP);
		
		evolved.GetComponent<GUILitePanel>().AddAnimation(new Vector2(140f, 0f), 0.2f, Easing.TYPE.SINERP);
		evolved.GetComponent<GUILitePanel>().AddAnimation(new Vector2(0f, 0f), 0.5f, Easing.TYPE.COSERP);
		evolved.GetComponent<GUILitePanel>().AddAnimation(new Vector2(-0f, 0f), new Vector2(10f, 0f), 0.2f, Easing.TYPE.SINERP);
		evolved.GetComponent<GUILitePanel>().AddAnimation(new Vector2(10f, 0f), new Vector2(0f, 0f), 0.2f, Easing.TYPE.COSERP);
		#endregion
		
		GameObject evolveSparkles1 = SceneManager.Instance.CreatePanel("GUI-Panel-MorphSparkles1", Vector2.zero, 
		                                                               "Textures/GUI/InGame/Results/sparkles_many",
		                                                                 4, GUIStretchType.SQUARE_RATIO, 
		                                                                 GUIAnchorPoint.MIDDLE_MIDDLE);
		m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(evolveSparkles1);
		// Both sparkle panels get their scaling and a one-shot fade, then stay inactive until
		// their step in the chain turns them on.
		evolveSparkles1.GetComponent<GUILite>().AddScaling(2f, 0.005f, 0.5f, Easing.TYPE.SINERP);
		evolveSparkles1.GetComponent<GUILitePanel>().FadeIn(3f, 1f);
		evolveSparkles1.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		evolveSparkles1.SetActive(false);
		
		GameObject evolveSparkles2 = SceneManager.Instance.CreatePanel("GUI-Panel-MorphSparkles2", Vector2.zero, 
		                                                               "Textures/GUI/InGame/Results/sparkles_many",
		                                                               4, GUIStretchType.SQUARE_RATIO, 
		                                                               GUIAnchorPoint.MIDDLE_MIDDLE);
		m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(evolveSparkles2);
		evolveSparkles2.GetComponent<GUILite>().AddScaling(2f, 0.005f, 0.5f, Easing.TYPE.SINERP);
		evolveSparkles2.GetComponent<GUILitePanel>().FadeIn(3f, 1f);
		evolveSparkles2.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		evolveSparkles2.SetActive(false);
		
		evolved.GetComponent<GUILitePanel>().OnAnimationEnd(delegate{
			// First sparkles appear when the portraits finish moving; their scale end creates the
			// portrait glow and starts the second sparkles.
			evolveSparkles1.SetActive(true);
			evolveSparkles1.GetComponent<GUILite>().OnScaleEnd(delegate{
				
				GameObject portraitGlow = SceneManager.Instance.CreatePanel("GUI-Panel-Glow",
				                                                            new Vector2(0f, 0f),
				                                                            "Textures/GUI/Gacha/Inventory/portrait_glow",
				                                                            5, GUIStretchType.SQUARE_RATIO,
				                                                            GUIAnchorPoint.MIDDLE_MIDDLE);
				m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(portraitGlow);
				portraitGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
				portraitGlow.GetComponent<GUILitePanel>().FadeIn(5f, 1f);
				portraitGlow.transform.localScale *= 1.5f;
				
				// After the glow has faded in, a back glow appears, the front glow fades out, and
				// the old and sacrifice portraits are swapped for the evolved one.
				portraitGlow.GetComponent<GUILitePanel>().OnFadeEnd(delegate{
					
					GameObject portraitBackGlow = SceneManager.Instance.CreatePanel("GUI-Panel-PortraitBackGlow",
					                                                                new Vector2(0f, 0f),
					                                                                "Textures/GUI/Gacha/Shop/glow",
					                                                                1, GUIStretchType.SQUARE_RATIO,
					                                                                GUIAnchorPoint.MIDDLE_MIDDLE);
					m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(portraitBackGlow);
					portraitBackGlow.GetComponent<GUILitePanel>().FadeIn(5f, 0.27f);
					portraitBackGlow.GetComponent<GUILitePanel>().AddScaling(1f, 2.8f, 0.1f);

					portraitGlow.GetComponent<GUILitePanel>().FadeOut(3f, 0.75f);
					portraitGlow.GetComponent<GUILitePanel>().OnFadeEnd(delegate{});

					profilePic1.SetActive(false);
					profilePic2.SetActive(false);
					profilePic3.SetActive(true);

				});
			
				
				portraitGlow.GetComponent<GUILite>().AddScaling(1f, 2f, 0.5f, Easing.TYPE.COSERP);
				evolveSparkles2.SetActive(true);
				evolveSparkles2.GetComponent<GUILite>().OnScaleEnd(delegate{
					// A rotation from 0 to 0 changes nothing on screen; it only supplies an
					// OnRotateEnd callback to wait on before the finish.
					evolveSparkles2.GetComponent<GUILite>().AddRotation(0f, 0f, 1f, Easing.TYPE.LERP);
					evolveSparkles2.GetComponent<GUILite>().OnRotateEnd(delegate{
						
						// Sparkles are destroyed after the finish has started; the finish builds
						// its own panels on the overlay.
						FinishEvolveAnimation();
	
						Destroy(evolveSparkles1);
						Destroy(evolveSparkles2);
					});
				});
			});
		});
		
		
	}

	/// <summary>
	/// Applies the evolve to saved data. It removes every chosen sacrifice from the inventory,
	/// swaps the current darklet for m_evolvedDarklet, adds the star-value gain, saves the
	/// inventory, spends the gold and refreshes reward displays. m_chosenDarklets is not cleared
	/// here, because the animation still shows slot 0.
	/// </summary>
	void EvolveDarklet(){
		int exp = 0;
		foreach(KeyValuePair<int, DarkletInstance> pair in m_chosenDarklets){
			PlayerInventoryManager.Instance.RemoveDarklet(pair.Value);
			exp += pair.Value.GetExperienceValue(m_currDarklet.FirstElement);
		}
		
		// Taken before m_currDarklet is set to null; the animation reads it.
		m_evolvingDarklet = m_currDarklet;
		PlayerInventoryManager.Instance.ReplaceDarklet(m_currDarklet, m_evolvedDarklet);

		// Adds only the difference in star value between the evolved and the old darklet.
		SaveGameManager.Instance.SaveGame.IncrementDarkletStarCount(DOTSettings.GetDarkletStarValue(m_evolvedDarklet) - DOTSettings.GetDarkletStarValue(m_currDarklet), false);
		
		m_currDarklet = null;

		// The inventory is saved before the gold is spent, and the cost is then zeroed.
		PlayerInventoryManager.Instance.SaveInventory();		
		SaveGameManager.Instance.SaveGame.SpendGold(m_evolveCost, true);
		m_evolveCost = 0;

		new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);


		// Achievement progress counts only outside the tutorial.
		if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Disabled){
			AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, 
			                                                          AchievementSettings.Achieve_LevelUp, 
			                                                          2, 1);
		}
		
		// The first evolve ends the evolve tutorial, unlocks the leader tutorial, saves, and
		// reports tutorial progress to analytics twice, once as a string event and once as a
		// custom event.
		if(SaveGameManager.Instance.SaveGame.EvolveTutorialAvailable){
			SaveGameManager.Instance.SaveGame.EvolveTutorialAvailable = false;
			SaveGameManager.Instance.SaveGame.LeaderTutorialAvailable = true;
			SaveGameManager.Instance.SaveGame.Save(true);
			
			AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_progress, "Level: evolve");
			
			AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.tutorial_progress, new Dictionary<string, object>{
				{"level", "evolve"}
			});
		}
	}
	
	/// <summary>
	/// Final flash: a glow, a border glow and rays fade in, then grow while a white screen fades
	/// in. Under the white it refreshes the dot points panel, removes the glows, opens the evolved
	/// profile and adds a full-screen transparent close button, then fades the white out.
	/// </summary>
	void FinishEvolveAnimation(){
		AudioManager.Instance.PlayOnce(112, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		
		GameObject portraitGlow = SceneManager.Instance.CreatePanel("GUI-Panel-OverGlow",
		                                                            new Vector2(0f, 0f),
		                                                            "Textures/GUI/Gacha/Shop/glow",
		                                                            5, GUIStretchType.SQUARE_RATIO,
		                                                            GUIAnchorPoint.MIDDLE_MIDDLE);
		m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(portraitGlow);
		portraitGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		portraitGlow.GetComponent<GUILitePanel>().FadeIn(2f, 0.75f);
		portraitGlow.transform.localScale *= 4f;
		
		GameObject portraitBorderGlow = SceneManager.Instance.CreatePanel("GUI-Panel-Glow",
		                                                                  new Vector2(0f, 0f),
		                                                                  "Textures/GUI/Gacha/Inventory/portrait_glow",
		                                                                  5, GUIStretchType.SQUARE_RATIO,
		                                                                  GUIAnchorPoint.MIDDLE_MIDDLE);
		m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(portraitBorderGlow);
		portraitBorderGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		portraitBorderGlow.GetComponent<GUILitePanel>().FadeIn(2f, 0.75f);
		portraitBorderGlow.transform.localScale *= 1.5f;
		
		GameObject portraitRays = SceneManager.Instance.CreatePanel("GUI-Panel-OverRays",
		                                                            new Vector2(0f, 0f),
		                                                            "Textures/GUI/InGame/Results/rays_white_small",
		                                                            5, GUIStretchType.SQUARE_RATIO,
		                                                            GUIAnchorPoint.MIDDLE_MIDDLE);
		m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(portraitRays);
		portraitRays.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		portraitRays.GetComponent<GUILitePanel>().FadeIn(2f, 0.75f);
		portraitRays.transform.localScale *= 1.5f;

		portraitRays.GetComponent<GUILitePanel>().OnFadeEnd(delegate{
			// Both grow once the rays have faded in, while the white cover starts fading in over
			// them.
			portraitGlow.GetComponent<GUILitePanel>().AddScaling(1f, 2f, 1f, Easing.TYPE.COSERP);
			portraitRays.GetComponent<GUILitePanel>().AddScaling(1f, 4f, 1f, Easing.TYPE.COSERP);
				
			GameObject portraitWhiteOut = SceneManager.Instance.CreatePanel("GUI-Panel-OverRays",
			                                                                new Vector2(0f, 0f),
			                                                                "Textures/GUI/Common/common_ui_1x1_white",
			                                                                5, GUIStretchType.FILL,
			                                                                GUIAnchorPoint.MIDDLE_MIDDLE);
			m_evolveAnimationContainer.GetComponent<GUILite>().AddChild(portraitWhiteOut);

			portraitWhiteOut.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
			portraitWhiteOut.GetComponent<GUILitePanel>().FadeIn(2f, 1f);
				
			portraitWhiteOut.GetComponent<GUILitePanel>().OnFadeEnd(delegate{
				// The cast requires the current scene to be a SceneInventory.
				SceneInventory invScene = (SceneInventory)SceneManager.Instance.CurrentScene;
				invScene.CreateDotPointsPanel();

				Destroy(portraitBorderGlow);
				Destroy(portraitGlow);
				Destroy(portraitRays);

				// The evolved darklet's profile opens under the white cover, so it is already in
				// place when the white fades out.
				GetComponent<InventorDarkletProfile>().ShowDarkletProfile(m_evolvedDarklet);
				
				// This full-screen button is what the next tap hits; its release reaches the
				// "GUI-Button-EvolveFinalClose" branch of GUIButtonUpHandler. It is not added to
				// the overlay, so that branch destroys it separately.
				GameObject clickInterceptor = SceneManager.Instance.CreateButton("GUI-Button-EvolveFinalClose",
				                                                                 	new Vector2(0f, 0f),
				                                                                 	"Textures/GUI/Common/common_ui_1x1_transparent",
				                                                                 	63, GUIStretchType.FILL,
				                                                                 	GUIAnchorPoint.MIDDLE_MIDDLE);
	
				
				portraitWhiteOut.GetComponent<GUILitePanel>().FadeOut(2f, 1f);

				portraitWhiteOut.GetComponent<GUILitePanel>().OnFadeEnd(delegate{
				});

			});
			
		});
		


	}
	#endregion

	#region Messages
	/// <summary>
	/// Handles the "Evolve" confirm: it destroys the panel, applies the evolve, then starts the
	/// animation. EvolveDarklet must come first, because it sets m_evolvingDarklet for
	/// PlayEvolveAnimation.
	/// </summary>
	void OnConfirmBoxConfirm(Message m){
		MessageConfirmBoxConfirm msg = (MessageConfirmBoxConfirm)m;
		
		switch(msg.ID){
		case "Evolve":
			Destroy(m_container);
			EvolveDarklet();
			PlayEvolveAnimation();

			break;
		}
	}
	#endregion
}
