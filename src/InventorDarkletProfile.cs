/*
 * Builds a popup that profiles one darklet instance, and handles presses on the popup's buttons.
 * ShowDarkletProfile closes any open popup and builds a new one. It lays out the portrait, name,
 * leader skill, element icons, level, favourite toggle, rank stars and four attribute slots. It
 * then adds the flavour text and action buttons chosen by PlayerSettings.InventoryGUIState.
 * m_container and m_currDarklet are the shared state: the button handlers ignore input while
 * m_container is null, and CloseProfile clears both. Button-up actions change the favourite flag,
 * team, sacrifice or selection lists on sibling components and hand control back to those screens,
 * while a "Sell" confirm message removes the shown darklet.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Relies on InventoryDarkletBrowser, InventorDarkletLevelUp and InventoryTeam on the same
/// GameObject, reached through GetComponent both when building buttons and when handling them.
/// </summary>
public class InventorDarkletProfile : MonoBehaviour
{
	// ============================== ENUMS ============================== //

	public enum PrevScreen
	{
		NONE,
		TEAM,
		SELL,
		LEVEL_UP,
		EVOLVE,
		QUICK_SELECT
	}

	// ============================== GLOBALS ============================== //
	// == Darklet Display ==//

	DarkletInstance m_currDarklet;			// Darklet being displayed
	/// <summary>
	/// Root of the popup: every built element is attached to it with AddChild, either directly or
	/// through the portrait and stats panels. While it is null, both button handlers return false.
	/// </summary>
	GameObject m_container;					// Container for the GUI
	/// <summary>
	/// Kept so the favourite button handler can swap the star image and relabel the button without
	/// looking the objects up again.
	/// </summary>
	private GameObject m_favIcon;
	private GameObject m_favText;
	private InventorDarkletProfile.PrevScreen m_prevScreen;

	/// <summary>
	/// Subscribes only while enabled, so a disabled profile does not act on Sell confirmations; it
	/// must stay paired with the Remove in OnDisable.
	/// </summary>
	public void OnEnable( )
	{
		Messenger.Listen(typeof(MessageConfirmBoxConfirm), new Messenger.ReceiveMessageDelegate(OnConfirmBoxConfirm));
	}

	public void OnDisable( )
	{
		Messenger.Remove(typeof(MessageConfirmBoxConfirm), new Messenger.ReceiveMessageDelegate(OnConfirmBoxConfirm));
	}

	/*============================================
	== Shows the darklet profile when selected 
	== - Param Darklet: Darklet to show the
	==	profile of
	===========================================*/
	public void ShowDarkletProfile(DarkletInstance darklet){

		// == Create Container == //
		if(m_container != null){
			// Tears down the previous popup first, so assigning a new container below does not
			// leave the old one on screen.
			CloseProfile();
		}

		// Set before building, because the leader skill text, the select labels and later button
		// handlers all read m_currDarklet.
		m_currDarklet = darklet;

		// disable new flag if it was set already
		if(m_currDarklet.New)
		{
			// Saves only when the flag actually changes, so viewing an already-seen darklet writes
			// nothing.
			m_currDarklet.New = false;
			PlayerInventoryManager.Instance.SaveInventory();
		}

		float screenXHeight = Screen.height / SceneManager.Instance.XScale;
		// Used at the end to scale the container by totalHeight/750: e.g. a screenXHeight of 850
		// with a clearance of 250 gives a totalHeight of 600, so the scale is divided by 1.25
		// (×0.8).
		float totalHeight = screenXHeight - SceneSettings.Gacha_Total_BG_Clearence;

		string BGFrameIcon = string.Empty;
		string topRankIcon = string.Empty;
		// Rank picks the frame suffix, reused for the stats background, and the tab texture for
		// the leader skill button; any other rank leaves both suffixes empty.
		switch(darklet.Rank){
		case Darklet_Data.Ranks.C:
			BGFrameIcon = "common";
			topRankIcon = "tab_common";
			break;
		case Darklet_Data.Ranks.B:
			BGFrameIcon = "bronze";
			topRankIcon = "tab_bronze";
			break;
		case Darklet_Data.Ranks.A:
			BGFrameIcon = "silver";
			topRankIcon = "tab_elemental";
			break;
		case Darklet_Data.Ranks.S:
			BGFrameIcon = "gold";
			topRankIcon = "tab_premium";
			break;
		default:
			break;
		}

		m_container = SceneManager.Instance.CreatePanel(
			"GUI-Panel-ProfileBackground", 
			new Vector2(0f, -32f), 
			"Textures/GUI/Gacha/Profile/popup_"+BGFrameIcon, 
			62, GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE
		);

		// == Picture of Darklet == //
		string darkletPicPath = "Gacha/"+darklet.DarkletTypeID+"/portrait";
		
		// Cuts the path at the first dot, which also drops "/portrait": e.g. "Gacha/7.x/portrait"
		// becomes "Gacha/7".
		if (darkletPicPath.IndexOf('.') != -1)
		{
			darkletPicPath = darkletPicPath.Substring(0, darkletPicPath.IndexOf('.'));
		}
		
		GameObject picObj = SceneManager.Instance.CreatePanel(
			"GUI-Panel-ProfilePic", 
			new Vector2(0f, 135f), 
			darkletPicPath, 
			1, 
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			true,
			false
		);
		
		// The portrait is attached to the container and then enlarged by 1.275; the name,
		// elements, level, favourite button, stars and final-form label are attached to it.
		m_container.GetComponent<GUILite>().AddChild(picObj);
		picObj.transform.localScale = new Vector3(1.275f, 1.275f, 1.275f);

		// == Name of Darklet == //

		GameObject nameObj = SceneManager.Instance.CreateOutlinedText(
			"GUI-Text-DarkletName", 
			darklet.Name.ToUpper(), 
			new Rect(-220.1f, 231f, 275f, 30f), 
			SceneText.DefaultFont, 
			1, 
			32,
			TextAnchor.MiddleLeft,
			GUIAnchorPoint.MIDDLE_MIDDLE);

		picObj.GetComponent<GUILite>().AddChild(nameObj);
		nameObj.GetComponent<Text>().resizeTextForBestFit = true;
		// A pivot of (0,1) makes the text rect's top-left corner its reference point.
		nameObj.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);

		// == Leader skill
		GameObject leaderSkillButton = SceneManager.Instance.CreateButton(
			"GUI-Button-LeaderSkill", 
			new Vector2(185, 385),
			"Textures/GUI/Gacha/Shop/"+topRankIcon,
			5,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
		m_currDarklet.GetLeaderSkillString(),
			new Vector2(-95,-190),
			26,
			true,
			false
		);
		
		m_container.GetComponent<GUILite>().AddChild(leaderSkillButton);

		GameObject leaderSkillText = SceneManager.Instance.CreateOutlinedText(
			"GUI-Text-LeaderSkill", 
			SceneText.Localized.Gacha_LeaderSkill.ToUpper(),
			new Rect(0f, 0f, 155f, 40f),
			SceneText.DefaultFont,
			1,
			24,
			TextAnchor.MiddleCenter,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		
		leaderSkillButton.GetComponent<GUILite>().AddChild(leaderSkillText);
		leaderSkillText.GetComponent<Text>().resizeTextForBestFit = true;

		// The button is always built and labelled, then hidden when LeaderSkill is 0.
		if (m_currDarklet.LeaderSkill == 0){
			leaderSkillButton.SetActive(false);
		}
		// == Element(s) Setup == //
		string elemIconKey = string.Empty;

		// Maps the first element to an icon suffix; None or any unlisted value leaves it empty,
		// giving the path "mini_".
		switch(darklet.FirstElement)
		{
      		case Darklet_Data.Elements.Air:
        		elemIconKey = "air";
        		break;
		case Darklet_Data.Elements.All:
			elemIconKey = "all";
			break;
      		case Darklet_Data.Elements.Dark:
        		elemIconKey = "dark";
        		break;
      		case Darklet_Data.Elements.Earth:
        		elemIconKey = "earth";
        		break;
      		case Darklet_Data.Elements.Fire:
        		elemIconKey = "fire";
        		break;
      		case Darklet_Data.Elements.Ice:
        		elemIconKey = "ice";
        		break;
      		case Darklet_Data.Elements.Lightning:
        		elemIconKey = "lightning";
        		break;
      		case Darklet_Data.Elements.Magma:
        		elemIconKey = "magma";
        		break;
      		case Darklet_Data.Elements.Mud:
        		elemIconKey = "mud";
        		break;
      		case Darklet_Data.Elements.Water:
        		elemIconKey = "water";
        		break;
            case Darklet_Data.Elements.Shield:
                elemIconKey = "shield";
                break;
            case Darklet_Data.Elements.Breaker:
                elemIconKey = "breaker";
                break;
    	}

		// == Element Icon == //
		float elemX = -203;
		// Layout with one element: icon at x=-203 and level at -181. With two elements, the first
		// is drawn at -203 inside the block, and then both the next icon and the level move right
		// 40, to -163 and -141.
		float lvlX = -181;
		if (darklet.SecondElement != Darklet_Data.Elements.None){
			string elemIconKey2 = string.Empty;
			switch(darklet.SecondElement)
			{
			case Darklet_Data.Elements.Air:
				elemIconKey2 = "air";
				break;
			case Darklet_Data.Elements.All:
				elemIconKey2 = "all";
				break;
			case Darklet_Data.Elements.Dark:
				elemIconKey2 = "dark";
				break;
			case Darklet_Data.Elements.Earth:
				elemIconKey2 = "earth";
				break;
			case Darklet_Data.Elements.Fire:
				elemIconKey2 = "fire";
				break;
			case Darklet_Data.Elements.Ice:
				elemIconKey2 = "ice";
				break;
			case Darklet_Data.Elements.Lightning:
				elemIconKey2 = "lightning";
				break;
			case Darklet_Data.Elements.Magma:
				elemIconKey2 = "magma";
				break;
			case Darklet_Data.Elements.Mud:
				elemIconKey2 = "mud";
				break;
			case Darklet_Data.Elements.Water:
				elemIconKey2 = "water";
				break;
			case Darklet_Data.Elements.Shield:
				elemIconKey2 = "shield";
				break;
			case Darklet_Data.Elements.Breaker:
				elemIconKey2 = "breaker";
				break;
    		}

			GameObject elemIconObj = SceneManager.Instance.CreatePanel(
				"GUI-Panel-ElemIcon", 
				new Vector2(elemX, 181f), 
				"Textures/GUI/Gacha/Profile/mini_"+elemIconKey+"", 
				1,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
			picObj.GetComponent<GUILite>().AddChild(elemIconObj);
			// After the first element is drawn, the key is swapped so the shared code below draws
			// the second element.
			elemIconKey = elemIconKey2;
			elemX += 40;
			lvlX += 40;
		}
		// Always drawn: it is the only element icon, or the second one when two exist.
		GameObject elemIconObj2 = SceneManager.Instance.CreatePanel(
			"GUI-Panel-ElemIcon", 
			new Vector2(elemX, 181f), 
			"Textures/GUI/Gacha/Profile/mini_"+elemIconKey+"", 
			1,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		
		picObj.GetComponent<GUILite>().AddChild(elemIconObj2);

		// == Level == //
		GameObject bgObjLevel = SceneManager.Instance.CreateOutlinedText(
			"GUI-Text-DarkletLevel", 
			"LVL "+darklet.Level, 
			new Vector2(lvlX, 201f), 
			SceneText.DefaultFont,
			1,
			36,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		picObj.GetComponent<GUILite>().AddChild(bgObjLevel);
		bgObjLevel.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);

		// == Favorite Checkbox == //

		GameObject favBtn = SceneManager.Instance.CreateDynamicButton(
			"GUI-Button-FaveButton", 
			new Vector2(-160, -120), 
			string.Empty,

			160, 80, 
			2, 
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE
		);
		
		picObj.GetComponent<GUILite>().AddChild(favBtn);

		// The favourite button is hidden in every tutorial state except Disabled.
		if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled){
			favBtn.SetActive(false);
		}

		// The label names the action a press would take: Unfav when already favourited.
		string favStr = (darklet.Favorited) ? SceneText.Localized.Gacha_Unfav : SceneText.Localized.Gacha_Fav;  

		m_favText = SceneManager.Instance.CreateText(
			"GUI-Text-Favourite",
			favStr.ToUpper(), 
			new Vector2(-15, 0), 
			SceneText.DefaultFont,
			1,
			30,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			Color.white);
		
		favBtn.GetComponent<GUILite>().AddChild(m_favText);
		m_favText.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.5f, 1.5f));

		m_favIcon = SceneManager.Instance.CreatePanel(
			"GUI-Panel-FavIcon", 
			new Vector2(-5, 0), 
			string.Empty, 
			2, 
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_RIGHT,
			false,
			false);
		
		m_favText.GetComponent<GUILite>().AddChild(m_favIcon);
		m_favIcon.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
		// The image is given both star textures. Toggle is called here for favourited darklets and
		// again by the favourite button handler, so the image state has to stay in step with
		// Favorited.
		m_favIcon.GetComponent<GUILiteImage>().LoadTexture(
			"Textures/GUI/Gacha/Shop/star_dark",
			"Textures/GUI/Gacha/Shop/star_light"
		);
		m_favIcon.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		
		if(darklet.Favorited){
			m_favIcon.GetComponent<GUILiteImage>().Toggle();
		}

		// == Squares == //
		Vector2 squarePos = new Vector2(135, -110);
		// Lights the first (underlying rank value + 1) stars of four. For example, a value of 1
		// lights stars 0 and 1. The x position steps 135, 158.4, 181.8, 205.2, and the layer drops
		// from 8 to 5.
		int elementCount = ((int)darklet.Rank) + 1;
		for(int j = 0; j < 4; j++){
			string starName = "Textures/GUI/Gacha/Shop/star_";
			if(j < elementCount){
				starName += "light";
			} else {
				starName += "dark";
			}

			GameObject squareObj = SceneManager.Instance.CreatePanel(
				"GUI-Panel-Star-"+j, 
				squarePos, 
				starName,
				8-j,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
			
			picObj.GetComponent<GUILite>().AddChild(squareObj);

			squarePos.x += 23.400002f;
		}

		// Check to see if this is the final form
		DarkletType DType = ResourcesManager.Instance.GetDarkletType(darklet.DarkletTypeID);
		// An EvTgtID of 0 is what triggers the final-form label.
		if(DType.EvTgtID == 0){
			GameObject FinalText = SceneManager.Instance.CreateOutlinedText("GUI-Text-FinalForm", SceneText.Localized.Gacha_FinalForm.ToUpper(), 
				new Vector2(171.5f, -140f), SceneText.DefaultFont, 8, 21, GUIAnchorPoint.MIDDLE_MIDDLE
			);
			picObj.GetComponent<GUILite>().AddChild(FinalText);


		}

		// == Descriptions and Stats == //
		DarkletEffectsStack attrs = darklet.Attributes;
		// Shares BGFrameIcon with the popup frame, so an unmatched rank gives the path "4info_".
		GameObject BGStats = SceneManager.Instance.CreatePanel(
			"GUI-Panel-StatsBG", 
			new Vector2(0f, -225), 
			"Textures/GUI/Gacha/Common/4info_"+BGFrameIcon, 
			1, 
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);

		m_container.GetComponent<GUILite>().AddChild(BGStats);

		// Four slots in a two-column grid: slot 0 at (21.5,14), slot 1 at (292.5,14), slot 2 at
		// (21.5,70) and slot 3 at (292.5,70).
		int colCount = 0;
		int rowCount = 0;
		for(int j = 0; j < 4; j++)
		{
			// Slots past attrs.Count get the "none" icon and dashes; attributes beyond the fourth
			// are never shown.
			if (j < attrs.Count) { 
				DarkletAttribute attr = attrs.Get(j);
				string elemKey = string.Empty;
				DarkletAttribute tempDA = attr;
				Darklet_Data.Elements tempEl = attr.GetElement();

				switch(tempEl)
				{
				case Darklet_Data.Elements.Air:
					elemKey = "air";
					break;
				case Darklet_Data.Elements.All:
					elemKey = "all";
					break;
				case Darklet_Data.Elements.Dark:
					elemKey = "dark";
					break;
				case Darklet_Data.Elements.Earth:
					elemKey = "earth";
					break;
				case Darklet_Data.Elements.Fire:
					elemKey = "fire";
					break;
				case Darklet_Data.Elements.Ice:
					elemKey = "ice";
					break;
				case Darklet_Data.Elements.Lightning:
					elemKey = "lightning";
					break;
				case Darklet_Data.Elements.Magma:
					elemKey = "magma";
					break;
				case Darklet_Data.Elements.Mud:
					elemKey = "mud";
					break;
				case Darklet_Data.Elements.Water:
					elemKey = "water";
					break;
				// With no element, the icon is chosen by effect; effects other than heal, shield
				// and breaker leave the key empty.
				case Darklet_Data.Elements.None: //Special Border
				switch(tempDA.GetEffect())
				{
					case Darklet_Data.Effects.heal:
					elemKey = "heal";
					break;
					case Darklet_Data.Effects.shield:
					elemKey = "shield";
					break;
					case Darklet_Data.Effects.breaker:
					elemKey = "breaker";
					break;
				}
						
					break;
				}
				GameObject ResIconObj2 = SceneManager.Instance.CreatePanel(
					"GUI-Panel-AttrIcon-"+j, 
					new Vector2(21.5f+(271*colCount), 14f+(56f*rowCount)), 
					"Textures/GUI/Gacha/Profile/mini_"+elemKey+"",
					1,
					GUIStretchType.SQUARE_RATIO,
					GUIAnchorPoint.TOP_LEFT);
				
				BGStats.GetComponent<GUILite>().AddChild(ResIconObj2);
				colCount += 1;
				
				// Computed for the current level and always shown with a plus sign and two
				// decimals; e.g. 3.5 shows as "+3.50", and "+3.50%" for shield or breaker.
				string attrValue = "+"+attr.CalculateAttrValue(darklet.Level).ToString("0.00");

				if(attr.GetEffect() == Darklet_Data.Effects.shield || attr.GetEffect() == Darklet_Data.Effects.breaker)
				{
					attrValue = attrValue+"%";
				}

				GameObject statusValueObj2 = SceneManager.Instance.CreateText(
					"GUI-Text-Attr-"+j,
					attrValue,
					new Vector2(-10f, 0f),
					SceneText.DefaultFont,
					1,
					26,
					 GUIAnchorPoint.MIDDLE_RIGHT
				);
				statusValueObj2.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
				ResIconObj2.GetComponent<GUILite>().AddChild(statusValueObj2);
			} else { //None Icon
				GameObject ResIconObj2 = SceneManager.Instance.CreatePanel(
					"GUI-Panel-AttrIcon-"+j, 
					new Vector2(21.5f+(271*colCount), 14f+(56f*rowCount)),
					"Textures/GUI/Gacha/Profile/mini_none",
					1,
					GUIStretchType.SQUARE_RATIO,
					GUIAnchorPoint.TOP_LEFT);
				
				BGStats.GetComponent<GUILite>().AddChild(ResIconObj2);
				colCount += 1;

				GameObject statusValueObj2 = SceneManager.Instance.CreateText(
					"GUI-Text-Attr-"+j,
					" ------",
					new Vector2(-10f, 4f),
					SceneText.DefaultFont,
					1,
					26,
					GUIAnchorPoint.MIDDLE_RIGHT
				);
				statusValueObj2.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
				ResIconObj2.GetComponent<GUILite>().AddChild(statusValueObj2);
			}
			
			// Moves to the next row after every second slot.
			if (colCount >= 2) {
				rowCount++;
				colCount = 0;
			}
		}

		// == Quote == //
		GameObject quoteObj = SceneManager.Instance.CreateText(
			"GUI-Text-FlavourText", 
			ResourcesManager.Instance.GetString(darklet.Descriptions), 
			new Rect(0f, -55f, 510, 85f),
			SceneText.DefaultFont,
			1,
			21,
			TextAnchor.MiddleCenter,
			GUIAnchorPoint.MIDDLE_MIDDLE);

		// The flavour text sits on the stats panel; darklet.Descriptions is resolved through
		// ResourcesManager.GetString.
		BGStats.GetComponent<GUILite>().AddChild(quoteObj);

		// == Select button (if in selling mode) == //

		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell ||
		   PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select ||
		   PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
		{
			// The three mass-select states share the GUI-Button-SelectButton ID. Its label
			// reflects membership in the browser's SelectedDarklets, which the up handler toggles.
			string selectText = (GetComponent<InventoryDarkletBrowser>().SelectedDarklets.Contains(m_currDarklet) ?
			                     SceneText.Localized.Gacha_Deselect : SceneText.Localized.General_Select);

			GameObject selectBtn = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-SelectButton", 
				new Vector2(80, 44), 
				selectText,
				2, 
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.BOTTOM_RIGHT
			);
			
			m_container.GetComponent<GUILite>().AddChild(selectBtn);
		}

		//Level up sacrifices
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice)
		{
			// The sacrifice state uses the level-up component's Sacrifices list instead, but the
			// same button ID.
			string selectText = (GetComponent<InventorDarkletLevelUp>().Sacrifices.Contains(m_currDarklet) ?
			                     SceneText.Localized.Gacha_Deselect : SceneText.Localized.General_Select);
			
			GameObject selectBtn = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-SelectButton", 
				new Vector2(80, 44), 
				selectText,
				2, 
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.BOTTOM_RIGHT
			);
			
			m_container.GetComponent<GUILite>().AddChild(selectBtn);
		}
		else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_single_swap)
		{
			// In single-swap mode, this button puts the shown darklet into the team slot stored by
			// a previous Swap press.
			GameObject selectBtn = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-SelectReplacement",
				new Vector2(80, 44),
				SceneText.Localized.Gacha_Replace,
				2,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.BOTTOM_RIGHT
			);
			
			m_container.GetComponent<GUILite>().AddChild(selectBtn);

			DarkletInstance contextDarklet = GetComponent<InventoryDarkletBrowser>().ContextDarklet;

			if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_selecting){
				selectBtn.GetComponent<GUILiteDynamicButton>().SetTutorialPointer(false);
			}
			// Replacing the context darklet with itself is blocked by disabling the button.
			if(contextDarklet == m_currDarklet){
				selectBtn.GetComponent<GUILiteButton>().Disable();
			}

		}
		else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team)
		{
			// Swap Button
			GameObject swapBtn = SceneManager.Instance.CreateDynamicButton("GUI-Button-Swap", 
			                                                               new Vector2(80, 44), SceneText.Localized.Gacha_Swap,
			                                                               2,
			                                                               GUIStretchType.SQUARE_RATIO,
			                                                               GUIAnchorPoint.BOTTOM_RIGHT
			                                                               );
			// In team view, Swap sits bottom-right and Set Leader bottom-left.
			m_container.GetComponent<GUILite>().AddChild(swapBtn);
			
				// Lead Button
				GameObject setLeadBtn = SceneManager.Instance.CreateDynamicButton("GUI-Button-SetLeader", 
				                                                                  new Vector2(80, 44), SceneText.Localized.Gacha_SetLeader,
				                                                                  2,
				                                                                  GUIStretchType.SQUARE_RATIO,
				                                                                  GUIAnchorPoint.BOTTOM_LEFT);
		
				m_container.GetComponent<GUILite>().AddChild(setLeadBtn);

				// Index 0 of the team list is treated as the leader, so Set Leader is disabled for
				// the current leader.
				if(DarkletTeamManager.Instance.List.IndexOf(m_currDarklet) == 0){
					setLeadBtn.GetComponent<GUILiteDynamicButton>().Disable();
				}

				// Opening a profile during the Team tutorial moves it to Team_swapping, with only
				// Swap usable. During the Leader tutorial, Swap is disabled and the LEADERSELECT
				// dialogue is triggered.
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team)
				{
					setLeadBtn.GetComponent<GUILiteDynamicButton>().Disable();

					swapBtn.GetComponent<GUILiteDynamicButton>().SetTutorialPointer(false);
				
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Team_swapping;

				}
				else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader)
				{
					swapBtn.GetComponent<GUILiteDynamicButton>().Disable();
					setLeadBtn.GetComponent<GUILiteDynamicButton>().SetTutorialPointer(false);

					new MessageDialogueTrigger("LEADERSELECT");
				}

		}

		// Scale the backgrounds to fit to the current aspect ratio
		m_container.transform.localScale /= (750f / totalHeight);
	}

	/*============================================
	== Closes the darklet profile
	===========================================*/
	public void CloseProfile(){

		// Clearing both fields is what makes the handlers ignore later presses. Any code that
		// needs the darklet must use it before calling this.
		m_currDarklet = null;
		Destroy(m_container);
	}

	// ============================== PUBLIC METHODS ============================== //

	/*============================================
	== Handles the button down event for gachapon
	== - Returns true if the event was acted on
	===========================================*/
	public bool GUIButtonDownHandler(GameObject obj)
	{
		
		// Returning false lets other screens handle the event.
		if(m_container == null){ // Don't handle any events if this isn't the active screen
			return false;
		}
		string btnId = obj.GetComponent<GUILiteButton>().ID;

		switch(btnId)
		{
		case "GUI-Button-Back":
		case "GUI-Button-FaveButton":
		case "GUI-Button-SelectReplacement":
		case "GUI-Button-Swap":
		case "GUI-Button-SelectButton":
		case "GUI-Button-SetLeader":
			// Only plays click sound 101 on the GUI layer and marks the event as consumed; the
			// actions run in the button-up handler.
			AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		};
		
		return false;
	}

	/*============================================
	== Handles the button up event for gachapon
	== - Returns true if the event was acted on
	===========================================*/
	public bool GUIButtonUpHandler(GameObject obj)
	{
		
		if(m_container == null){ // Don't handle any events if this isn't the active screen
			return false;
		}
		string btnId = obj.GetComponent<GUILiteButton>().ID;
		
		switch(btnId)
		{
		case "GUI-Button-Back":
			// Goes back to whichever screen matches the inventory state: team view or the browser.
			CloseProfile();
			if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team){
				GetComponent<InventoryTeam>().ShowTeam();
			}else{
				GetComponent<InventoryDarkletBrowser>().ShowBrowser();
			}
			return true;
		case "GUI-Button-SetLeader":
			new MessageDestroyPointers();

			// During the Leader tutorial, the progress flags are saved and analytics are sent
			// before the leader is assigned.
			if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader)
			{
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Leader_select;
				
				SaveGameManager.Instance.SaveGame.LeaderTutorialAvailable = false;
				SaveGameManager.Instance.SaveGame.StageOneTutorialAvailable = true;
				SaveGameManager.Instance.SaveGame.LastClearedLevel = 0;
				SaveGameManager.Instance.SaveGame.Save(true);
				AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_progress, "Level: leader");
				AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.tutorial_progress, new Dictionary<string, object>(){{ "level", "leader" }});
			}
			// Must come before CloseProfile, which nulls m_currDarklet.
			DarkletTeamManager.Instance.DarkletLeader = m_currDarklet;
			CloseProfile();
			GetComponent<InventoryTeam>().ShowTeam();
			return true;
		case "GUI-Button-FaveButton":
			// Flips the star image, the flag and the label together, so all three stay consistent.
			m_favIcon.GetComponent<GUILiteImage>().Toggle();
			m_currDarklet.Favorited = !m_currDarklet.Favorited;
			if(m_currDarklet.Favorited)
			{
				m_favText.GetComponent<GUILiteText>().SetText(SceneText.Localized.Gacha_Unfav.ToUpper());
			}
			else
			{
				m_favText.GetComponent<GUILiteText>().SetText(SceneText.Localized.Gacha_Fav.ToUpper());
			}
			return true;
		case "GUI-Button-SelectButton":
			// In sacrifice mode, an unlisted darklet is appended when ReplacementIndex is -1, or
			// written into that index otherwise. A listed one is removed, and the level-up screen
			// then replaces the browser.
			if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice)
			{
				if(!GetComponent<InventorDarkletLevelUp>().Sacrifices.Contains(m_currDarklet))
				{
					if(GetComponent<InventorDarkletLevelUp>().ReplacementIndex == -1)
					{
						GetComponent<InventorDarkletLevelUp>().Sacrifices.Add(m_currDarklet);
					}
					else
					{
						GetComponent<InventorDarkletLevelUp>().Sacrifices[GetComponent<InventorDarkletLevelUp>().ReplacementIndex] = m_currDarklet;
					}
				}
				else
				{
					GetComponent<InventorDarkletLevelUp>().Sacrifices.Remove(m_currDarklet);
				}
					
				CloseProfile();
				GetComponent<InventoryDarkletBrowser>().CloseBrowser();
				GetComponent<InventorDarkletLevelUp>().ShowDarkletLevelUp();
			}
			else
			{
				// In the other select modes, membership in SelectedDarklets is toggled and the
				// browser list is rebuilt.
				List<DarkletInstance> selected = GetComponent<InventoryDarkletBrowser>().SelectedDarklets;
				if(selected.Contains(m_currDarklet)){
					selected.Remove(m_currDarklet);
				}else{
					selected.Add(m_currDarklet);
				}

				CloseProfile();
				GetComponent<InventoryDarkletBrowser>().ResetList();
			}

			return true;
		case "GUI-Button-SelectReplacement":
			new MessageDestroyPointers();

			int slot = GetComponent<InventoryTeam>().Slot;
			// Uses the slot stored by the Swap case. In any tutorial state other than Disabled,
			// the team tutorial is then marked complete and saved.
			DarkletTeamManager.Instance.SwapDarklet(slot, m_currDarklet);
		
			if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
			{
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Team_completed;
					
				SaveGameManager.Instance.SaveGame.TeamTutorialAvailable = false;
				SaveGameManager.Instance.SaveGame.Save(true);
				AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_progress, "Level: team");
				AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.tutorial_progress, new Dictionary<string, object>(){{ "level", "team" }});
			}
		
			CloseProfile();
			
			GetComponent<InventoryDarkletBrowser>().CloseBrowser();
		
			GetComponent<InventoryTeam>().ShowTeam();
			return true;
		case "GUI-Button-Swap":
			new MessageDestroyPointers();
			// Stores this darklet's team slot for SelectReplacement and enters single-swap mode.
			// The browser is opened with m_currDarklet before CloseProfile clears it.
			GetComponent<InventoryTeam>().Slot = DarkletTeamManager.Instance.FindDarklet(m_currDarklet);
			PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.browsing_team_single_swap;

			if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_swapping) {
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Team_select;
					
			}
			GetComponent<InventoryTeam>().CloseTeamBrowser();
			GetComponent<InventoryDarkletBrowser>().ShowBrowser(m_currDarklet);
			CloseProfile();
		     
			return true;
		}

		return false;
	}

	private void OnConfirmBoxConfirm(Message m)
	{
		// Only the "Sell" ID is handled; other confirmations are ignored.
		MessageConfirmBoxConfirm confirmMsg = (MessageConfirmBoxConfirm) m;
		
		switch(confirmMsg.ID)
		{
			case "Sell":
			// Gold is credited from the darklet's sell value before the darklet leaves the
			// inventory. The inventory is then saved and the rewards display refreshed.
			SaveGameManager.Instance.SaveGame.AddGold(m_currDarklet.GetSellValue(), true);
			PlayerInventoryManager.Instance.RemoveDarklet(m_currDarklet);
			PlayerInventoryManager.Instance.SaveInventory();
			new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);

			GetComponent<InventoryDarkletBrowser>().ResetList();

			// The sold darklet is also dropped from the sacrifice list, if present, so it cannot
			// be consumed later.
			if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice && GetComponent<InventorDarkletLevelUp>().Sacrifices.Contains(m_currDarklet))
			{
				GetComponent<InventorDarkletLevelUp>().Sacrifices.Remove(m_currDarklet);
			}

			// Same teardown as CloseProfile, done inline.
			m_currDarklet = null;
			Destroy(m_container);
			break;
		}
	}
}
