/*
 * Builds a paged grid of darklet profiles, four columns by four rows, and drives it. What the grid
 * shows, its title, its extra buttons and what a tap does all depend on
 * PlayerSettings.InventoryGUIState and the tutorial state. ShowBrowser builds the panel tree once:
 * the title, an optional count or price row with a confirm button, and the page arrows. ResetList
 * then filters the inventory for the current mode, places one page of profiles through
 * AddToScrollView and refreshes the counters. The public button handlers toggle entries in
 * m_selectedDarklets, step pages, or hand the chosen darklet to sibling components on the same
 * GameObject before closing. Mass selling takes two steps: the sell button only opens a
 * confirmation box, and OnConfirmBoxConfirm, subscribed while the component is enabled, removes
 * the darklets and pays out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//TMP using SceneInventoryObjects;

/// <summary>
/// Inventory darklet browser.
/// </summary>
public class InventoryDarkletBrowser : MonoBehaviour
{
	/* private */
	private const 	float	M_SPACING				= 142.0f;
	/// <summary>
	/// Profile slots per page, four columns by four rows. ResetList lowers it by one when a pinned
	/// entry takes the first slot. ShowBrowser divides the whole inventory by it to decide whether
	/// the page arrows are shown at all. The column step M_SPACING above, with the -213 start in
	/// AddToScrollView, puts the columns at x = -213, -71, 71 and 213, symmetric around zero.
	/// </summary>
	private const 	int		M_DARKLET_PAGE_CAP		= 16;
	/// <summary>
	/// Root of the whole browser. ShowBrowser destroys any previous one before building a new tree,
	/// and CloseBrowser destroys it, taking every child panel with it.
	/// </summary>
	private 		GameObject m_container			= null;
	/// <summary>
	/// Parent of the profile grid. ResetList destroys its children on every redraw, so it only ever
	/// holds the current page.
	/// </summary>
	private 		GameObject m_scrollview			= null;
	/// <summary>
	/// Darklet the browser was opened for. ShowBrowser(DarkletInstance) sets it and the
	/// parameterless overload keeps the previous value. ResetList hides it from the listed
	/// inventory in several modes and pins it at the top in single-swap mode.
	/// </summary>
	private 		DarkletInstance m_contextDarklet = null;

	/// <summary>
	/// Working selection for the sell, team mass-select and level-up mass-sacrifice modes. Only
	/// ShowBrowser creates it, and only in those three modes, so in any other mode it keeps
	/// whatever an earlier opening left.
	/// </summary>
	private List<DarkletInstance>	m_selectedDarklets	= null;
	/// <summary>
	/// Darklets placed on the current page, in grid order, rebuilt from scratch by each ResetList.
	/// </summary>
	private List<DarkletInstance> 	m_viewableDarklets	= null;

	/// <summary>
	/// Remaining-count number beside the count title, created only in the two mass-select modes;
	/// ResetTeamCount logs and returns while it is null.
	/// </summary>
	private GameObject m_teamCountText	= null;
	/// <summary>
	/// Sell total text, created only in sell mode. ResetSellPrice writes into it without a null
	/// check, so it is only called in that mode.
	/// </summary>
	private GameObject m_priceCountText	= null;

	// Page controller
	private GameObject nextPage 	= null;
	/// <summary>
	/// Page arrows; ResetList enables, disables and tints them on every call, so ShowBrowser must
	/// have built them before any ResetList runs.
	/// </summary>
	private GameObject prevPage 	= null;
	/// <summary>
	/// Shows pageNum/maxPage; hidden together with the arrows when the full inventory fits on one
	/// page.
	/// </summary>
	private GameObject pageCountText= null;

	/* x,y tracking */
	private int xCount 				= 0;
	/// <summary>
	/// Grid cursor: AddToScrollView reads xCount (column 0 to 3) and yCount (row) for placement and
	/// then advances them. ResetList zeroes both before each page.
	/// </summary>
	private int yCount				= 0;
	/// <summary>
	/// Current page, counted from 1. ShowBrowser sets it to 1, the arrow buttons step it, and
	/// ResetList sets it to 0 when nothing passes the filter.
	/// </summary>
	private int pageNum				= 0;
	/// <summary>
	/// Page count. ShowBrowser first computes it from the unfiltered inventory, then ResetList
	/// overwrites it from the filtered list.
	/// </summary>
	private int maxPage 			= 0;

	/// <summary>
	/// Initialisation stuff for tutorial. Need to make sure only one aura item is selected.
	/// This is not needed once we have access to multiple aura items.
	/// </summary>
	private bool hardAuraSelected   = false;

	/// <summary>
	/// Gets the viewable darklets.
	/// This is used to free up the inventory darklet profile's setting.
	/// 
	/// By maintaining a list of viewable darklets, the profile function
	/// is decoupled from the inventory system; so it knows only know
	/// the ID when it's ready to be destroyed.
	/// </summary>
	/// <value>The viewable darklets.</value>
	public List<DarkletInstance> ViewableDarklets
	{
		get
		{
			// Returns the live list, not a copy. A caller holding this reference keeps the old
			// list after the next ResetList assigns a new one.
			return m_viewableDarklets;
		}
	}

	/// <summary>
	/// Gets the selected darklets.
	/// </summary>
	/// <value>The selected darklets.</value>
	public List<DarkletInstance> SelectedDarklets
	{
		get
		{
			// The live list; in the three selection modes the button handlers add and remove
			// entries in it in place.
			return m_selectedDarklets;
		}
	}

	/// <summary>
	/// Gets the context darklet.
	/// </summary>
	/// <value>The context darklet.</value>
	public DarkletInstance ContextDarklet
	{
		get
		{
			return m_contextDarklet;
		}
	}

	/// <summary>
	/// Subscribes to confirmation-box results while the component is enabled, paired with the
	/// removal in OnDisable; without it the Mass Sell confirmation never reaches
	/// OnConfirmBoxConfirm. It also clears the tutorial flag so the next Team_select pass can place
	/// its pointer again.
	/// </summary>
	public void OnEnable()
	{
		Messenger.Listen(typeof(MessageConfirmBoxConfirm), OnConfirmBoxConfirm);
		hardAuraSelected = false; // reset the selection state.
	}

	public void OnDisable()
	{
		Messenger.Remove(typeof(MessageConfirmBoxConfirm), OnConfirmBoxConfirm);
	}

	/// <summary>
	/// Shows the browser.
	/// </summary>
	public void ShowBrowser(DarkletInstance selected)
	{
		// The context must be set before the rebuild, since ResetList reads it to pin or hide this
		// darklet.
		m_contextDarklet = selected;
		ShowBrowser();
	}

	/// <summary>
	/// Shows the browser.
	/// </summary>
	public void ShowBrowser()
	{
		// in case the browser is already active
		if(m_container != null)
			Destroy(m_container);
		
		// reset the sort type
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_evolve)
			PlayerInventoryManager.Instance.SortDarklets(DarkletSortTypes.Level);
		else
			PlayerInventoryManager.Instance.SortDarklets(DarkletSortTypes.Selected);

		// Vertical offset of the page-arrow row; the sell and both mass-select modes lower it from
		// 310 to 295 further down.
		Vector2 pageOffset = new Vector2(0.0f, 310.0f);
		// Sets the localised heading; states without a case here leave the InventoryBackground
		// title unchanged.
		switch(PlayerSettings.InventoryGUIState)
		{
			case PlayerSettings.GUIInventoryState.select_evolve:
				GetComponent<InventoryBackground>().Title = SceneText.Localized.DarkletBrowser_SelectEvol;
				break;
			case PlayerSettings.GUIInventoryState.browsing_team_mass_select:
			case PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice:
				GetComponent<InventoryBackground>().Title = SceneText.Localized.DarkletBrowser_SelectMult;
				break;
			case PlayerSettings.GUIInventoryState.browsing_team_single_swap:
			case PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice:
			case PlayerSettings.GUIInventoryState.browsing_evolve_sacrifice:
			case PlayerSettings.GUIInventoryState.select_levelup:
				GetComponent<InventoryBackground>().Title = SceneText.Localized.DarkletBrowser_SelectOne;
				break;
			case PlayerSettings.GUIInventoryState.sell:
				GetComponent<InventoryBackground>().Title = SceneText.Localized.DarkletBrowser_SelectSale;
				break;
		}
			
		// setup the filter functions
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_single_swap ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_evolve_sacrifice ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_levelup ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_evolve ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice)
		{
			// Each of the eight listed states opens the filter panel; the IsActive check avoids
			// calling ShowFilter again while it is already open.
			if(!GetComponent<InventoryFilter>().IsActive)
				GetComponent<InventoryFilter>().ShowFilter();
		}

		// hide operative buttons
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell)
		{
			pageOffset = new Vector2(0.0f, 295.0f);
			// Sell mode always starts with nothing chosen, so the price row reads 0.
			m_selectedDarklets = new List<DarkletInstance>();
		}

		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select)
		{
			pageOffset = new Vector2(0.0f, 295.0f);
			// Preloads the current team, so the grid opens with existing members ticked and the
			// remaining count starts at 12 minus the team size.
			m_selectedDarklets = new List<DarkletInstance>();
			
			// load the current selection from the team's manager
			foreach(DarkletInstance darklet in DarkletTeamManager.Instance.List)
				m_selectedDarklets.Add (darklet);		
		}

		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
		{
			pageOffset = new Vector2(0.0f, 295.0f);
			// Preloads the level-up screen's current sacrifices, so earlier choices stay ticked
			// and count toward the limit of 5.
			m_selectedDarklets = new List<DarkletInstance>();
			
			// load the current selection from the team's manager
			foreach(DarkletInstance darklet in GetComponent<InventorDarkletLevelUp>().Sacrifices)
				m_selectedDarklets.Add (darklet);
		}

		// create the window container
		m_container = SceneManager.Instance.CreatePanelContainer("GUI-Container-ShopScrollView",
			new Vector2(0.0f, SceneSettings.Gacha_Content_Offset),
			10,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			false);

		// create the scrollview pane itself
		m_scrollview = SceneManager.Instance.CreatePanelContainer("GUI-Container-Inventory",
			 new Vector2(0.0f, 325.0f),
			 1,
			 GUIStretchType.SQUARE_RATIO,
			 GUIAnchorPoint.BOTTOM_MIDDLE,
			 false
			 );
		// The scroll pane is a child of the container, so destroying m_container also removes the
		// grid.
		m_container.GetComponent<GUILite>().AddChild(m_scrollview);
		
		// add the team selection title if we're doing multi-select
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select)
		{
			// Builds a row of count title, remaining-count text and confirm button.
			// GUIButtonUpHandler matches the confirm button's ID to commit the team.
			GameObject teamTitle = SceneManager.Instance.CreateText("GUI-Text-CountTitle",
				SceneText.Localized.Gacha_SlotsRemaining,
				new Vector2(-275.0f, -375.0f),
				SceneText.DefaultFont,
				7,
				32,
				GUIAnchorPoint.BOTTOM_LEFT,
				false);
			m_container.GetComponent<GUILite>().AddChild(teamTitle);
				
			m_teamCountText = SceneManager.Instance.CreateText("GUI-Text-CurrentCount",
				string.Empty,
				new Vector2(1.0f, 0.0f),
				SceneText.DefaultFont,
				7,
				32,
				GUIAnchorPoint.MIDDLE_RIGHT,
				false);
			teamTitle.GetComponent<GUILite>().AddChild(m_teamCountText);
			// The left pivot makes the number start at the title's right edge and grow rightward.
			m_teamCountText.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
				
			GameObject conf = SceneManager.Instance.CreateDynamicButton("GUI-Button-TeamConfirm",
				new Vector2(560.0f, 0.0f),
				SceneText.Localized.General_Confirm,
				7,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_LEFT);
			teamTitle.GetComponent<GUILite>().AddChild(conf);
			// The right pivot with the x offset of 560 puts the button's right edge at a fixed
			// distance from the title's left side.
			conf.GetComponent<RectTransform>().pivot = new Vector2(1.0f, 0.5f);
			conf.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
					
			// Needs m_teamCountText assigned just above; otherwise ResetTeamCount only logs an
			// error.
			ResetTeamCount();
		}

		// add the team selection title if we're doing multi-select
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
		{
			// Same row as in team mass-select, but its confirm ID makes GUIButtonUpHandler hand
			// the selection to the level-up screen.
			GameObject teamTitle = SceneManager.Instance.CreateText("GUI-Text-CountTitle",
				SceneText.Localized.Gacha_SlotsRemaining,
				new Vector2(-275.0f, -375.0f),
				SceneText.DefaultFont,
				7,
				32,
				GUIAnchorPoint.BOTTOM_LEFT,
				false);
			m_container.GetComponent<GUILite>().AddChild(teamTitle);
				
			m_teamCountText = SceneManager.Instance.CreateText("GUI-Text-CurrentCount",
				string.Empty,
				new Vector2(1.0f, 0.0f),
				SceneText.DefaultFont,
				7,
				32,
				GUIAnchorPoint.MIDDLE_RIGHT,
				false);
			teamTitle.GetComponent<GUILite>().AddChild(m_teamCountText);
			m_teamCountText.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
				
			GameObject conf = SceneManager.Instance.CreateDynamicButton("GUI-Button-LevelUpMassConfirm",
				new Vector2(560.0f, 0.0f),
				SceneText.Localized.General_Confirm,
				7,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_LEFT);
			teamTitle.GetComponent<GUILite>().AddChild(conf);
			conf.GetComponent<RectTransform>().pivot = new Vector2(1.0f, 0.5f);
			conf.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
					
			ResetTeamCount();
		}

		// add the sell child.
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell)
		{
			// Sell row: title, price text with a currency icon, and the sell button.
			GameObject sellTitle = SceneManager.Instance.CreateText("GUI-Text-SellTitle",
				SceneText.Localized.Gacha_SellPrice,
				new Vector2(-275.0f, -375.0f),
				SceneText.DefaultFont,
				7,
				32,
				GUIAnchorPoint.BOTTOM_LEFT,
				false);
			m_container.GetComponent<GUILite>().AddChild(sellTitle);
			
			m_priceCountText = SceneManager.Instance.CreateText("GUI-Text-PriceCount",
				string.Empty,
				new Vector2(-10.0f, 0.0f),
				SceneText.DefaultFont,
				7,
				32,
				GUIAnchorPoint.MIDDLE_RIGHT,
				false);
			sellTitle.GetComponent<GUILite>().AddChild(m_priceCountText);
			m_priceCountText.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
			
			GameObject gold = SceneManager.Instance.CreatePanel("GUI-Panel-GoldIcon",
				new Vector2(-52.5f, 0.0f),
				"Textures/GUI/MenuHUD/elemateria",
				1,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_RIGHT,
				false
				);
			m_priceCountText.GetComponent<GUILite>().AddChild(gold);
			gold.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
			
			// don't forget the sell button!
			ResetSellPrice();
			
			// In GUIButtonUpHandler this ID only opens a confirmation box; the sale itself waits
			// for OnConfirmBoxConfirm.
			GameObject conf = SceneManager.Instance.CreateDynamicButton("GUI-Button-SellConfirm",
				new Vector2(560.0f, 0.0f),
				SceneText.Localized.Gacha_Sell,
				7,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_LEFT);
			sellTitle.GetComponent<GUILite>().AddChild(conf);
			conf.GetComponent<RectTransform>().pivot = new Vector2(1.0f, 0.5f);
			conf.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		}

		// show the inventory 
		pageNum = 1;
		// Computed from the whole inventory, not the filtered list, and used only to decide arrow
		// visibility below; ResetList recomputes it. Example: 20 darklets give ceil(20 / 16) = 2,
		// so the arrows show. If the filter then leaves 10, ResetList yields 1 page and both
		// arrows turn transparent and disabled.
		maxPage = Mathf.CeilToInt((float)PlayerInventoryManager.Instance.List.Count / (float)M_DARKLET_PAGE_CAP);
		
		GameObject pageContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Pages",
			pageOffset,
			1,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.TOP_MIDDLE,
			false);
		m_container.GetComponent<GUILite>().AddChild(pageContainer);
		
		// page count text
		pageCountText = SceneManager.Instance.CreateText("GUI-Text-PageCount",
			pageNum + "/" + maxPage,
			new Vector2(0.0f, 0.0f),
			SceneText.DefaultFont,
			1,
			32,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			false);
		pageContainer.GetComponent<GUILite>().AddChild(pageCountText);
		
		prevPage 	= SceneManager.Instance.CreateButton("GUI-Button-PrevPage",
			new Vector2(-75.0f, 0.0f),
			"Textures/GUI/Gacha/Profile/arrow_stone",
			1,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			false);
		pageContainer.GetComponent<GUILite>().AddChild(prevPage);
		// The negative x scale mirrors the shared arrow texture so it points left.
		prevPage.transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);
		prevPage.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;
		prevPage.GetComponent<GUILite>().AddAnimation(new Vector2(-85.0f,0.0f), 0.3f, Easing.TYPE.LERP);

		nextPage 	= SceneManager.Instance.CreateButton("GUI-Button-NextPage", 
			new Vector2(75.0f, 0.0f),
			"Textures/GUI/Gacha/Profile/arrow_stone",
			1,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			false);
		pageContainer.GetComponent<GUILite>().AddChild(nextPage);
		nextPage.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		nextPage.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;
		nextPage.GetComponent<GUILite>().AddAnimation(new Vector2(85.0f,0.0f), 0.3f, Easing.TYPE.LERP);

		// Only the whole-inventory page count decides visibility here; ResetList handles enabling
		// and tinting each arrow.
		if(maxPage <= 1)
		{
			pageCountText.SetActive(false);
			prevPage.SetActive(false);
			nextPage.SetActive(false);
		}
		else
		{
			pageCountText.SetActive(true);
			prevPage.SetActive(true);
			nextPage.SetActive(true);
		}

		// Fills page 1 and sets the arrow states, so every GameObject above must exist first.
		ResetList();
		
		// Copies the background's current scale so the browser matches the surrounding panel.
		m_container.transform.localScale = GetComponent<InventoryBackground>().CurrScaleVec;
		float dy;
		// Shifts the container by half the difference between the top reserve (top HUD clearance
		// plus 178 scaled) and the bottom reserve (bottom clearance plus 28.5 scaled), centring it
		// in the free band. Example: clearances 100 and 40 at scale 1 give ((100 + 178) - (40 +
		// 28.5)) / -2 = -104.75, moving it down. The result is then multiplied by
		// SceneManager.Instance.XScale.
		dy = ((SceneSettings.Gacha_Top_HUD_Clearence + 178.0f * GetComponent<InventoryBackground>().CurrScale) - (SceneSettings.Gacha_Bottom_HUD_Clearence + 28.5f * GetComponent<InventoryBackground>().CurrScale)) / -2.0f;
		m_container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, dy * SceneManager.Instance.XScale);
	}

	/// <summary>
	/// Adds the darklet profile parent to the scroll.
	/// </summary>
	/// <param name="profile">Darklet profile.</param>
	/// <param name="isEnabled">If set to <c>true</c> the profile stays enabled.</param>
	private void AddToScrollView(GameObject profile, bool isEnabled)
	{
		// The profile is parented before it is positioned, so the anchored position below is
		// relative to the scroll pane's top middle.
		m_scrollview.GetComponent<GUILite>().AddChild(profile);
		
		profile.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.TOP_MIDDLE);
		// Grid placement from the shared cursor: x = -213 + 142 * column, y = -(12 + 149.5 * row).
		// Example: the sixth profile on a page has column 1 and row 1, so it lands at (-71,
		// -161.5). The sixteenth lands at (213, -460.5).
		profile.GetComponent<RectTransform>().anchoredPosition = new Vector2(-213.0f + (M_SPACING * xCount), -(12.0f + (149.5f * yCount)));

		// set inactive
		if(!isEnabled)
		{
			// Disabled profiles are tinted to half brightness, children included, and then their
			// buttons are switched off one by one below.
			profile.GetComponent<GUILite>().SetColorOfSelfAndChildren(new Color(0.5f, 0.5f, 0.5f), true);

			// disabling this component was proving to be buggy, so iterate over the children
			// to disable
			foreach(Transform t in profile.transform)
			{
				// Iterating a Transform yields only its direct children, so only those are
				// checked.
				GUILiteButton button = t.gameObject.GetComponent<GUILiteButton>();
				if(button != null)
				{
					// Button labels get a lighter 0.75 grey than the 0.5 tint used on the rest of
					// the profile.
					button.Disable(false);
					if(button.ButtonText != null)
						button.ButtonText.GetComponent<GUILiteText>().SetColor(new Color(0.75f, 0.75f, 0.75f));
				}
				
				// SetColorOfSelfAndChildren wasn't actually changing this at all !!!!!!!!!
				if(t.gameObject.name.StartsWith("GUI-Panel-Level-"))
				{
					// Level panels are matched by name prefix and recoloured directly on their
					// Image and on the GUILiteText of their first child, so such a panel is
					// expected to have a child at index 0.
					t.gameObject.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
					t.GetChild(0).GetComponent<GUILiteText>().SetColor(new Color(0.5f, 0.5f, 0.5f, 1.0f));
				}
			}
		}

		// x,y shenanegin's
		xCount ++;
		// Wraps after four columns: the fifth call on a page moves to column 0 of row 1, so a
		// 16-slot page fills four rows.
		if(xCount >= 4)
		{
			xCount = 0;
			yCount ++;
		}

		// animate appearance
		profile.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Resets the list.
	/// </summary>
	public void ResetList()
	{
		// make a list with the viewable darklets as we don't actually
		// want this thing to have any conscience knowledge of darklets!!
		m_viewableDarklets = new List<DarkletInstance>();

		// get rid of all existing children
		if(m_scrollview != null)
		{
			// Destroy is deferred to the end of the frame, so the old profiles still exist while
			// new ones are added. The loop runs before any new child is parented, so it only
			// touches the old set.
			foreach(Transform t in m_scrollview.transform)
			{
				Destroy(t.gameObject);
			}
		}
		
		// re-init if this thing was constructed already.
		int specialCount = 0;
		// The grid cursor restarts at the top left before the optional pinned entry, so that entry
		// always takes slot 0.
		xCount = 0;
		yCount = 0;

		// for the purpose of the team screen swaps, show the existing target.
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_single_swap && m_contextDarklet != null)
		{
			// Single swap pins the slot's current occupant as the first cell, ticked when it is on
			// the team (Selected).
			GameObject childTarget = m_contextDarklet.GetProfile();
			if(m_contextDarklet.Selected)
				AppendSelectedIndicator(childTarget);

			// when the tutorial is running, disable this 
			if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
			{
				// During any tutorial step the pinned occupant is shown greyed out and cannot be
				// tapped.
				AddToScrollView(childTarget, false);
			}
			else
			{
				AddToScrollView(childTarget, true);
			}
			m_viewableDarklets.Add(m_contextDarklet);
			// One slot is now used, so each page holds 15 list entries instead of 16.
			specialCount = 1;
		}
		else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice &&
			GetComponent<InventorDarkletLevelUp>().ReplacementIndex != -1)
		{
			// When a specific sacrifice is being replaced, the sacrifice at ReplacementIndex is
			// pinned and ticked. It stays enabled, so tapping it removes it in GUIButtonUpHandler.
			DarkletInstance darklet = GetComponent<InventorDarkletLevelUp>().Sacrifices[GetComponent<InventorDarkletLevelUp>().ReplacementIndex];
			GameObject childTarget = darklet.GetProfile();
			AppendSelectedIndicator(childTarget);
			AddToScrollView(childTarget, true);
			m_viewableDarklets.Add(darklet);
			specialCount = 1;
		}

		// populate the list
		List<DarkletInstance> trimmedList = new List<DarkletInstance>();

		// Builds trimmedList by skipping darklets per mode; states without a branch here keep
		// every darklet.
		foreach(var darklet in PlayerInventoryManager.Instance.List)
		{
			// for levels up through sacrifice computation or
			if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice)
			{
				// show no selected items, the current focus item or
				// existing replacements
				if(darklet.Selected ||
					darklet == m_contextDarklet ||
					GetComponent<InventorDarkletLevelUp>().Sacrifices.Contains(darklet))
					continue;
			}
			// for level ups: do with a multi-select
			else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
			{
				// show no selected items or the current focus item
				if(darklet.Selected ||
					darklet == m_contextDarklet)
					continue;
			}
			// for evolution darklet sacrifice
			else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_evolve_sacrifice)
			{
				// show no selected items, the current focus item or
				// existing replacements
				if(darklet == m_contextDarklet ||
					darklet.Selected ||
					darklet.DarkletTypeID != GetComponent<InventoryDarkletEvolve>().m_pendingType.TypeID ||
					GetComponent<InventoryDarkletEvolve>().Sacrifices.ContainsValue(darklet))
					continue;
			}
			// showing for team
			else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_single_swap)
			{
				// hide the currently active dude as it's showing at the top of the list atm
				if(darklet == m_contextDarklet)
					continue;

				// hide if the selection doesn't match the current active member
				// null also needs to be checked for, so we won't accidentally swap
				// to an incorrect position
				if(m_contextDarklet == null)
				{
					// default behaviour, hide selected
					if(darklet.Selected)
						continue;
				}
				else
				{
					// Swaps only cross team membership: a team member can only be exchanged with a
					// non-member, and the reverse. Example: if the context is on the team, every
					// other team member is hidden and only benched darklets remain.
					if(m_contextDarklet.Selected && darklet.Selected)
						continue;
					if(!m_contextDarklet.Selected && !darklet.Selected)
						continue;
				}
			}
			else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell)
			{
				// hide the currently selected items in sell mode.
				if(darklet.Selected)
					continue;
			}
			else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_evolve)
			{
				// Only darklets whose type has a non-zero evolve target stay listed.
				DarkletType type = ResourcesManager.Instance.GetDarkletType(darklet.DarkletTypeID);
				// hide non-evol darklets
				if(type.EvTgtID == 0)
					continue;
			}

			// trim list
			trimmedList.Add(darklet);
		}
		
		// Pages use the slots left after the pinned entry. Example: 40 entries with specialCount 1
		// give ceil(40 / 15) = 3 pages; with none pinned, ceil(40 / 16) = 3; 0 entries give 0.
		maxPage = Mathf.CeilToInt((float)trimmedList.Count / (float)(M_DARKLET_PAGE_CAP - specialCount));

		// reset page num if enough
		if(trimmedList.Count == 0)
			pageNum = 0;

		// Arrows are disabled and made fully transparent rather than deactivated. Page 1, and the
		// empty state with page 0, turn off the back arrow.
		if(pageNum <= 1)
		{
			prevPage.GetComponent<GUILiteButton>().Disable(false);
			prevPage.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}
		else
		{
			prevPage.GetComponent<GUILiteButton>().Enable(false);
			prevPage.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		
		// With an empty list both pageNum and maxPage are 0, so this also disables the next arrow.
		// On the last of three pages, pageNum 3 equals maxPage.
		if(pageNum == maxPage)
		{
			nextPage.GetComponent<GUILiteButton>().Disable(false);
			nextPage.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}
		else
		{
			nextPage.GetComponent<GUILiteButton>().Enable(false);
			nextPage.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		
		// page info
		pageCountText.GetComponent<GUILiteText>().SetText(pageNum + "/" + maxPage);

		// display the inventory
		if(trimmedList.Count > 0)
		{
			// Shows at most M_DARKLET_PAGE_CAP profiles per page, minus one when a pinned entry
			// was already placed at the top. Example: page 2 with specialCount 1 covers indices 15
			// to 29, fifteen items plus the pinned one for sixteen slots. Each page shifts by the
			// same reduced count, so no index is skipped between pages.
			for (int i = (pageNum - 1) * (M_DARKLET_PAGE_CAP - specialCount); i < pageNum * (M_DARKLET_PAGE_CAP - specialCount); i++)
			{
				// The last page is usually short; the loop stops at the end of the filtered list.
				if(i >= trimmedList.Count)
					break;

				DarkletInstance darklet = trimmedList[i];

				GameObject profile = darklet.GetProfile();
				
				// first item sacrifice for LU
				if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice &&
					GetComponent<InventorDarkletLevelUp>().Sacrifices.Contains(darklet) ||
					PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell &&
					m_selectedDarklets.Contains(darklet))
				{
					// Ticks darklets already chosen as level-up sacrifices or picked for sale.
					AppendSelectedIndicator(profile);
				}
				// then, figure out enabled/disabled
				if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice)
				{
					// Level-up tutorial: while selecting, only the entry at list index 0 (the
					// first slot of page 1) is enabled and pointed at. After a pick, every entry
					// is greyed out.
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_selecting)
					{
						if(GetComponent<InventorDarkletLevelUp>().Sacrifices.Contains(darklet))
						{
							AddToScrollView(profile, false);
						}
						else if(i == 0)
						{
							profile.GetComponent<GUILiteImage>().SetTutorialPointer(true);
							AddToScrollView(profile, true);
						}
						else{
							AddToScrollView(profile, false);
						}
					}
					else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_selected)
					{
						AddToScrollView(profile, false);
					}
					else
					{
						AddToScrollView(profile, true);
					}
				}
				else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
				{
					// Mass sacrifice allows at most 5. Chosen entries stay enabled so they can be
					// untoggled, and once 5 are chosen every other entry is greyed out.
					if(m_selectedDarklets.Contains(darklet))
					{
						AppendSelectedIndicator(profile);
						AddToScrollView(profile, true);
					}
					else if(m_selectedDarklets.Count >= 5)
					{
						AddToScrollView(profile, false);
					}
					else
					{
						AddToScrollView(profile, true);
					}
				}else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select)
				{
					if(m_selectedDarklets.Contains(darklet))
						AppendSelectedIndicator(profile);

					// Team size is 12: with a full selection only chosen members stay tappable.
					// The tick above is added whether or not the entry is enabled.
					if(m_selectedDarklets.Count == 12 && !m_selectedDarklets.Contains(darklet))
						AddToScrollView(profile, false);
					else
						AddToScrollView(profile, true);
				}
				else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_levelup)
				{
					// disable max level darklets since you can't level it up
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Disabled)
					{
						// Outside the tutorial, darklets already at MaxLevel are greyed out.
						bool available = darklet.Level < darklet.MaxLevel;
						AddToScrollView(profile, available);
					}
					else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_pick &&
						darklet.Level != 1 && darklet.Selected)
					{
						// In the LevelUp_pick step, a darklet that is on the team (Selected) and
						// not at level 1 is enabled with a pointer; every other entry is greyed
						// out.
						profile.GetComponent<GUILiteImage>().SetTutorialPointer(true);
						AddToScrollView(profile, true);
					}
					else
					{
						AddToScrollView(profile, false);
					}
				}
				else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_evolve)
				{
					// Only darklets at max level are enabled for evolving; during Evolve_pick each
					// of them also gets a pointer.
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_pick &&
						darklet.Level == darklet.MaxLevel)
					{
						profile.GetComponent<GUILiteImage>().SetTutorialPointer(true);
					}
					AddToScrollView(profile, darklet.Level == darklet.MaxLevel);
				}
				else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_single_swap &&
				        PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_select)
				{
					// In the Team_select tutorial step, the first darklet with type ID 18 reached
					// in this enable cycle gets the pointer and is the only one added to the grid.
					// Other entries are not parented to the scroll view but are still added to
					// m_viewableDarklets. hardAuraSelected stays set until OnEnable clears it.
					if(!hardAuraSelected && darklet.DarkletTypeID == 18)
					{
						profile.GetComponent<GUILiteImage>().SetTutorialPointer(true);
						AddToScrollView(profile, true);
						hardAuraSelected = true;
					}
				}
				else if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
				{
					// Any other mode during a tutorial: Evolve_selecting enables every entry with
					// a pointer, and other steps grey everything out.
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_selecting)
					{
						profile.GetComponent<GUILiteImage>().SetTutorialPointer(true);
						AddToScrollView(profile, true);
					}
					else
					{
						AddToScrollView(profile, false);
					}
				}
				else
				{
					// No tutorial and no special mode: the profile is shown enabled.
					AddToScrollView(profile, true);
				}
				
				// Recorded whether enabled or not, in the same order as placed.
				m_viewableDarklets.Add(darklet);
			}
	
			// for the sake of resetting display info
			if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell)
				ResetSellPrice();
			else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select ||
				PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
				ResetTeamCount();
		}
	}

	/// <summary>
	/// Appends "Check" type marking on a gui entity thing with a simple parent/child relationship
	/// </summary>
	/// <param name="parent">Parent.</param>
	private void AppendSelectedIndicator(GameObject parent)
	{
		// add a check-mark 
		GameObject selIndicator = SceneManager.Instance.CreatePanel("GUI-Panel-Selected",
			new Vector2(50.0f, -17.5f),
			"Textures/GUI/Gacha/Common/tick",
			6,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.TOP_MIDDLE,
			false,
			false);
		// The tick is a child of the profile, so it goes with it when ResetList destroys the page.
		// The profile image's NewAmount is also zeroed whenever a tick is added.
		parent.GetComponent<GUILite>().AddChild(selIndicator);
		parent.GetComponent<GUILiteImage>().NewAmount = 0;
	}

	/// <summary>
	/// Closes the browser.
	/// </summary>
	public void CloseBrowser()
	{
		// Closes the filter panel that ShowBrowser opened, then destroys the whole browser tree.
		GetComponent<InventoryFilter>().CloseFilter();
		Destroy(m_container);
	}

	/// <summary>
	/// Resets the text of the team.
	/// </summary>
	private void ResetTeamCount()
	{
		// Logs only in debug builds; in every build it returns without touching the text.
		if(m_teamCountText == null)
		{
			if(Debug.isDebugBuild)
				Debug.LogError("Attempting to reset text for team counter text that is not initialised");
			return;
		}

		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select)
		{
			// Shows slots left out of 12, in red while the team is incomplete. Example: 9 chosen
			// shows 3 in red; 12 chosen shows 0 in white.
			m_teamCountText.GetComponent<GUILiteText>().SetText((12 - m_selectedDarklets.Count).ToString());
			if(m_selectedDarklets.Count < 12)
				m_teamCountText.GetComponent<GUILiteText>().SetColor(new Color(1.0f, 0.0f, 0.0f));
			else
				m_teamCountText.GetComponent<GUILiteText>().SetColor(new Color(1.0f, 1.0f, 1.0f));
		}
		else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
		{
			// Shows sacrifices left out of 5, in red once the limit is reached. Example: 2 chosen
			// shows 3 in white; 5 chosen shows 0 in red.
			m_teamCountText.GetComponent<GUILiteText>().SetText((5 - m_selectedDarklets.Count).ToString());
			if(m_selectedDarklets.Count >= 5)
				m_teamCountText.GetComponent<GUILiteText>().SetColor(new Color(1.0f, 0.0f, 0.0f));
			else
				m_teamCountText.GetComponent<GUILiteText>().SetColor(new Color(1.0f, 1.0f, 1.0f));
		}
	}

	/// <summary>
	/// Resets the price of the sell.
	/// </summary>
	private void ResetSellPrice()
	{
		// Sums GetSellValue over the current sale selection; an empty selection shows 0.
		int total = 0;
		foreach(DarkletInstance darklet in m_selectedDarklets)
		{
			total += darklet.GetSellValue();
		}

		m_priceCountText.GetComponent<GUILiteText>().SetText(total.ToString());
	}

	/// <summary>
	/// Loads the evolve screen.
	/// </summary>
	/// <returns>The evolve screen.</returns>
	/// <param name="darklet">Darklet.</param>
	private IEnumerator LoadEvolveScreen(DarkletInstance darklet)
	{
		// Runs as a coroutine started from GUIButtonUpHandler. It validates the darklet, makes
		// sure the asset bundles for the evolve result and its required darklets are loaded, and
		// only then switches to the evolve screen.
		DarkletType evolution = ResourcesManager.Instance.GetDarkletType(darklet.DarkletTypeID);

		// A zero evolve target means the type cannot evolve; the coroutine ends and the browser
		// stays open.
		if(evolution.EvTgtID == 0)
		{
			if(Debug.isDebugBuild)
				Debug.LogError("Evolve Error: Darklet " + darklet.DarkletTypeID + " has no valid evolve target");
			yield break;
		}

		// should also double-check level, just in-case users try some funky shit.
		if(darklet.Level != darklet.MaxLevel)
		{
			if(Debug.isDebugBuild)
				Debug.LogError("Evolve Error: Darklet not at max level!");
			yield break;
		}

		// load in evolution target(s)
		List<DarkletInstance> tempList = new List<DarkletInstance>();
		// These temporary instances only carry type IDs to the bundle manager: the evolve target
		// first, then one per required type ID.
		DarkletInstance tempResult = new DarkletInstance(evolution.EvTgtID);
		DarkletInstanceExtensions.Init(tempResult);
		tempList.Add(tempResult);

		foreach(int req in evolution.EvReqIDs)
		{
			DarkletInstance tempReq = new DarkletInstance(req);
			DarkletInstanceExtensions.Init(tempReq);
			tempList.Add(tempReq);
		}

		// isLoaded becomes true as soon as any listed type is not yet loaded, which routes
		// execution to the download path below.
		bool isLoaded = false;
		// check if the darklet is loaded, if it isn't, load the darklet
		foreach(DarkletInstance d in tempList)
		{
			if(!DDAssetBundleManager.Instance.IsDarkletLoaded(d.DarkletTypeID))
			{
				isLoaded = true;
				break;
			}
		}

		// Everything is already present, so the screens switch at once without the load screen.
		if(!isLoaded)
		{
			// darklets are already loaded, skip to the gui setup
			GetComponent<InventoryDarkletBrowser>().CloseBrowser();
			GetComponent<InventoryDarkletEvolve>().ShowDarkletEvolve(darklet);
			yield break;
		}

		// load network transition screen
		DDAssetBundleManager.Instance.LoadDarkletBundles(tempList);
		// The network load screen covers the wait. The loop below yields once per frame until
		// HasLoaded turns true, with no timeout.
		SceneManager.Instance.CreateNetworkLoadScreen();

		while(!DDAssetBundleManager.Instance.HasLoaded)
			yield return null;

		// The load screen is removed before the browser closes and the evolve screen opens.
		SceneManager.Instance.RemoveNetworkLoadScreen();

		GetComponent<InventoryDarkletBrowser>().CloseBrowser();
		GetComponent<InventoryDarkletEvolve>().ShowDarkletEvolve(darklet);
	}

	/// <summary>
	/// Handlers the holding of a gui interface object's button
	/// </summary>
	/// <returns><c>true</c>, if gui button down handler was
	/// successfully handled.<c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public bool GUIButtonHoldHandler(GameObject obj)
	{
		// determine what screen was requested..
		if(m_scrollview != null && 
			obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
		{
			// Acts only on profile buttons once a grid has been built. Profile IDs end in the
			// darklet's numeric ID after the last dash. Example: "GUI-Button-DarkletProfile-42"
			// splits into four parts and the last, "42", parses to 42; int.Parse throws if that
			// part is not an integer.
			string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
			int id = int.Parse(idarr[idarr.Length - 1]);
			DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(id);

			if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell ||
				PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select ||
				PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice)
			{
				// play sfx
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LEVEL_UP, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				// In the three selection modes a long press opens the profile view instead of
				// toggling; toggling is done by the up handler.
				GetComponent<InventorDarkletProfile>().ShowDarkletProfile(darklet);
				return true;
			}
			else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Disabled &&
				PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice)
			{
				// Level-up sacrifice browsing allows the profile view only outside tutorials.
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LEVEL_UP, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				GetComponent<InventorDarkletProfile>().ShowDarkletProfile(darklet);
				return true;
			}
			else if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_single_swap)
			{
				// cleanup pointers because there could have been a tutorial screen
				new MessageDestroyPointers();

				// A long press performs the swap: any darklet other than the pinned occupant goes
				// into InventoryTeam's current Slot. Pressing the occupant changes nothing but
				// still returns true.
				if(darklet != m_contextDarklet)
				{
					AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LEVEL_UP, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
					int slot = GetComponent<InventoryTeam>().Slot;
					DarkletTeamManager.Instance.SwapDarklet(slot, darklet);
					if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
					{
						// Finishing the swap during a tutorial completes the team tutorial and
						// saves that flag at once.
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Team_completed;
						SaveGameManager.Instance.SaveGame.TeamTutorialAvailable = false;
						SaveGameManager.Instance.SaveGame.Save();
					}

					CloseBrowser();
					GetComponent<InventoryTeam>().ShowTeam();
				}
				return true;
			}
		}
		// False tells the caller the press was not handled here, as for any non-profile button or
		// for other modes.
		return false;
	}

	/// <summary>
	/// Handlers the pressing down of a gui interface object's button
	/// </summary>
	/// <param name="obj">Object.</param>
	public void GUIButtonDownHandler(GameObject obj)
	{
		// play the general button down sound.
		switch(obj.GetComponent<GUILiteButton>().ID)
		{
			// The down handler only plays sounds; every state change happens in the up and hold
			// handlers.
			case "GUI-Button-PrevPage":
			case "GUI-Button-NextPage":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LEVEL_UP, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				break;
			
			case "GUI-Button-Back":
			case "GUI-Button-TeamConfirm":
			case "GUI-Button-SellConfirm":
			case "GUI-Button-LevelUpMassConfirm":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				break;
		}
		
		// play select sfx for buttons that are for darklet profiles
		if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_evolve_sacrifice ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_mass_select||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.browsing_team_single_swap ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.sell ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_evolve ||
			PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.select_levelup)
		{
			// Profile buttons in each of the eight listed modes get the select sound, the same one
			// the page arrows use.
			if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LEVEL_UP, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		}
	}

	/// <summary>
	/// Handlers the pressing of a gui interface object's button
	/// </summary>
	/// <returns><c>true</c>, if gui button up handler was
	/// successfully handled.<c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public bool GUIButtonUpHandler(GameObject obj)
	{
		// Page arrows are handled first: the page changes and ResetList redraws. Their IDs match
		// none of the mode cases below, so the method returns false even for an arrow press.
		// pageNum is not clamped here; only the disabled arrow states set by ResetList keep it
		// within 1..maxPage.
		switch(obj.GetComponent<GUILiteButton>().ID)
		{
			case "GUI-Button-PrevPage":
				pageNum --;
				ResetList();
				break;
			case "GUI-Button-NextPage":
				pageNum ++;
				ResetList();
				break;
		}
		
		// determine what screen was requested..
		switch(PlayerSettings.InventoryGUIState)
		{
			// for the mass selling screen
			case PlayerSettings.GUIInventoryState.sell:
				// Tapping a profile toggles it in the sale selection; ResetList then redraws the
				// tick and the price.
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(id);
					
					// select or unselect
					if(m_selectedDarklets.Contains(darklet))
					{
						m_selectedDarklets.Remove(darklet);
					}
					else
					{
						m_selectedDarklets.Add(darklet);
					}
					ResetList();
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-SellConfirm":
						// Only asks for confirmation: the ConfirmationBox carries the ID "Mass
						// Sell", and the sale runs in OnConfirmBoxConfirm when the confirm message
						// with that ID arrives. This path breaks out of the switch and returns
						// false.
						int totalValue = 0;
						foreach(DarkletInstance darklet in m_selectedDarklets)
						{
							totalValue += darklet.GetSellValue();
						}

						// ask before selling
						new ConfirmationBox(SceneText.Localized.Gacha_SellConfirmMsg + "\n" + totalValue.ToString() +
							SceneText.Localized.Punctuation_Space + SceneText.Localized.General_UnitCounter + SceneText.Localized.General_Elemateria,
							SceneText.Localized.Gacha_Sell + SceneText.Localized.Punctuation_QuestionMark,
							true, "Mass Sell", string.Empty, false);
						break;
					case "GUI-Button-Back":
						// Back from selling returns to the team screen.
						CloseBrowser();
						GetComponent<InventoryTeam>().ShowTeam();
						return true;
				}
				break;
			
			// for the team manager screen
			case PlayerSettings.GUIInventoryState.browsing_team_single_swap:
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(id);
					
					// Tapping opens the darklet's profile view and closes the browser; the swap
					// itself is the long press in GUIButtonHoldHandler. Tutorial steps advance
					// first, with pointers cleared.
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_selecting)
					{
						new MessageDestroyPointers();
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_selected;
					}
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_select)
					{
						new MessageDestroyPointers();
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Team_selecting;
					}
					GetComponent<InventorDarkletProfile>().ShowDarkletProfile(darklet);
					CloseBrowser();
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-Back":
						CloseBrowser();
						GetComponent<InventoryTeam>().ShowTeam();
						return true;
				}
				break;

			// multi-select team button screen
			case PlayerSettings.GUIInventoryState.browsing_team_mass_select:
				// Toggles with no limit check here; the cap of 12 is enforced only by ResetList
				// greying out the rest once 12 are chosen.
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(id);
					
					// select or unselect
					if(m_selectedDarklets.Contains(darklet))
					{
						m_selectedDarklets.Remove(darklet);
					}
					else
					{
						m_selectedDarklets.Add(darklet);
					}
					ResetList();
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-TeamConfirm":
						// The team is replaced only with exactly 12 members; otherwise a warning
						// box appears and the browser stays open. After a successful replace the
						// switch breaks, so the method returns false.
						if(m_selectedDarklets.Count != 12)
						{
							new ConfirmationBox(SceneText.Localized.Gacha_FullTeamWarning, false, "Full Team Warning", string.Empty, false);
							return true;
						}

						DarkletTeamManager.Instance.ReplaceTeam(m_selectedDarklets);
						CloseBrowser();
						GetComponent<InventoryTeam>().ShowTeam();
						break;
					
					case "GUI-Button-Back":
						CloseBrowser();
						GetComponent<InventoryTeam>().ShowTeam();
						return true;
				}
				break;

			// for the levels up select screen
			case PlayerSettings.GUIInventoryState.select_levelup:
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance selectedItem = PlayerInventoryManager.Instance.FindDarkletWithID(id);

					// In the LevelUp_profile step, choosing a darklet advances the tutorial to
					// LevelUp_screen.
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_profile)
					{
						new MessageDestroyPointers();
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_screen;
					}

					// show the profile next
					GetComponent<InventorDarkletLevelUp>().ShowDarkletLevelUp(selectedItem);
					// ShowDarkletLevelUp receives the chosen darklet before the browser is closed.
					CloseBrowser();
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-Back":
						CloseBrowser();
						GetComponent<InventoryTeam>().ShowTeam();
						return true;
				}
				break;

			// for the levels up mass select sacrifice screen
			case PlayerSettings.GUIInventoryState.browsing_levelup_mass_sacrifice:
				// Same toggle as team mass-select; the cap of 5 is enforced by ResetList's
				// greying.
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(id);
					
					// select or unselect
					if(m_selectedDarklets.Contains(darklet))
					{
						m_selectedDarklets.Remove(darklet);
					}
					else
					{
						m_selectedDarklets.Add(darklet);
					}
					ResetList();
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-LevelUpMassConfirm":
						
						// bring over to levelup screen
						GetComponent<InventorDarkletLevelUp>().Sacrifices.Clear();
						// The level-up screen's sacrifices are replaced by the selection, not
						// merged with it. The local list is then cleared, and ShowBrowser reloads
						// it from Sacrifices the next time.
						GetComponent<InventorDarkletLevelUp>().Sacrifices.AddRange(m_selectedDarklets);

						m_selectedDarklets.Clear();
						// Both confirm and back return the GUI state to select_levelup before
						// reopening the level-up screen.
						PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_levelup;
						GetComponent<InventoryDarkletBrowser>().CloseBrowser();
						GetComponent<InventorDarkletLevelUp>().ShowDarkletLevelUp();
						return true;
					case "GUI-Button-Back":
						PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_levelup;
						GetComponent<InventoryDarkletBrowser>().CloseBrowser();
						GetComponent<InventorDarkletLevelUp>().ShowDarkletLevelUp();
						return true;

				}
				break;

			// for the browser sacrifice given a levels up
			case PlayerSettings.GUIInventoryState.browsing_levelup_sacrifice:
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance selectedItem = PlayerInventoryManager.Instance.FindDarkletWithID(id);

					// Tapping a new darklet appends it as a sacrifice, or overwrites the entry at
					// ReplacementIndex when one is set (-1 means none). Tapping one already chosen
					// removes it.
					if(!GetComponent<InventorDarkletLevelUp>().Sacrifices.Contains(selectedItem))
					{
						if(GetComponent<InventorDarkletLevelUp>().ReplacementIndex == -1)
							GetComponent<InventorDarkletLevelUp>().Sacrifices.Add(selectedItem);
						else
							GetComponent<InventorDarkletLevelUp>().Sacrifices[GetComponent<InventorDarkletLevelUp>().ReplacementIndex] = selectedItem;
					}
					else
						GetComponent<InventorDarkletLevelUp>().Sacrifices.Remove(selectedItem);

					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_selecting)
					{
						new MessageDestroyPointers();
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_selected;
					}

					CloseBrowser();
					GetComponent<InventorDarkletLevelUp>().ShowDarkletLevelUp();
					
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-Back":
						PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_levelup;
						GetComponent<InventoryDarkletBrowser>().CloseBrowser();
						GetComponent<InventorDarkletLevelUp>().ShowDarkletLevelUp();
						return true;
				}
				break;

			// for the browser given an evolve
			case PlayerSettings.GUIInventoryState.select_evolve:
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(id);
					
					// The evolve screen opens only after LoadEvolveScreen has checked the darklet
					// and loaded any missing bundles, which may take several frames.
					StartCoroutine(LoadEvolveScreen(darklet));
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-Back":
						// Back during an unfinished tutorial with no evolve tutorial available
						// reinitialises the tutorials first. Every back press then returns to the
						// team screen and raises the scene READY event.
						if(!SaveGameManager.Instance.SaveGame.TutorialComplete && !SaveGameManager.Instance.SaveGame.EvolveTutorialAvailable)
						{
							GetComponent<SceneInventory>().InitTutorials();
						}
						new MessageDestroyPointers();
						CloseBrowser();
						GetComponent<InventoryTeam>().ShowTeam();
						new MessageSceneEvent(SceneManager.Instance.SceneName, SceneEvent.READY);
						return true;
				}
				break;

			// for the browser to choose darklets
			case PlayerSettings.GUIInventoryState.browsing_evolve_sacrifice:
				if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
				{
					// manage pointers
					if(!SaveGameManager.Instance.SaveGame.TutorialComplete && 
						PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_selecting)
					{
						new MessageDestroyPointers();
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Evolve_selected;
					}

					// fire then!
					string[] idarr = obj.GetComponent<GUILiteButton>().ID.Split('-');
					int id = int.Parse(idarr[idarr.Length - 1]);
					DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(id);

					// The chosen darklet fills the evolve screen's pending slot, and ResetList's
					// ContainsValue check hides it in later sacrifice browsing.
					GetComponent<InventoryDarkletEvolve>().Sacrifices[GetComponent<InventoryDarkletEvolve>().m_pendingSlot] = darklet;

					GetComponent<InventoryDarkletBrowser>().CloseBrowser();

					// Reopens the evolve screen for the darklet being evolved, which is held as
					// the context.
					GetComponent<InventoryDarkletEvolve>().ShowDarkletEvolve(m_contextDarklet);
					return true;
				}
				switch(obj.GetComponent<GUILiteButton>().ID)
				{
					case "GUI-Button-Back":

						if(!SaveGameManager.Instance.SaveGame.TutorialComplete && 
							!SaveGameManager.Instance.SaveGame.EvolveTutorialAvailable)
						{
							// Same tutorial condition as in select_evolve, but here the whole
							// inventory scene is reloaded.
							SceneManager.Instance.GoToScene("SceneInventory");
						}
						else
						{
							new MessageDestroyPointers();
							PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_evolve;
							GetComponent<InventoryDarkletBrowser>().CloseBrowser();
							GetComponent<InventoryDarkletEvolve>().ShowDarkletEvolve(m_contextDarklet);
						}
						return true;
				}
				break;
		}
		// Reached for unhandled IDs, and also after the sell confirm and team confirm paths that
		// break out of the switch.
		return false;
	}

	private void OnConfirmBoxConfirm(Message m)
	{
		// Reacts only to the "Mass Sell" box raised by GUIButtonUpHandler; any other confirmation
		// ID is ignored.
		MessageConfirmBoxConfirm message = (MessageConfirmBoxConfirm)m;
		switch(message.ID)
		{
			case "Mass Sell":
				// One pass over m_selectedDarklets totals the gold and removes each chosen darklet
				// from the inventory; the inventory is then saved once.
				int totalValue = 0;
				foreach(DarkletInstance darklet in m_selectedDarklets)
				{
					totalValue += darklet.GetSellValue();
					// don't forget this darklet!
					PlayerInventoryManager.Instance.RemoveDarklet(darklet);
				}
				PlayerInventoryManager.Instance.SaveInventory();
				
				// Gold is added after the inventory save, and a refresh message then updates the
				// displayed gold.
				SaveGameManager.Instance.SaveGame.AddGold(totalValue);
				
				// update the GUI so we show the new amounts of gold
				new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
				
				// Leaves for the team screen; m_selectedDarklets keeps the sold entries until the
				// next ShowBrowser in sell mode replaces the list.
				CloseBrowser();
				GetComponent<InventoryTeam>().ShowTeam();
				break;
		}
	}
}
