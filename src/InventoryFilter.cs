/*
 * Builds and runs a sort-by overlay for the inventory list. ShowFilter creates a visible toggle
 * button, plus a hidden grid of fifteen sort buttons, a semi-transparent blackout panel and a
 * full-screen transparent close button. The handlers match pressed objects by their button ID. The
 * toggle shows or hides the grid, while a sort button's ID is parsed back into a DarkletSortTypes
 * value that re-sorts the player's darklets, refreshes the browser list and highlights that
 * button. CloseFilter destroys the four root objects, and the handlers expect ShowFilter to have
 * filled the fields first.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryFilter : MonoBehaviour 
{	
	GameObject m_container;
	
	GameObject m_filterSelect;
	GameObject m_blackout;
	GameObject m_closeButton;
	
	GameObject m_filterSelectContainer;
	
	/// <summary>
	/// Set true at the end of ShowFilter and false by Awake and CloseFilter; IsActive reads it,
	/// though the field itself is also public.
	/// </summary>
	public bool m_isActive = false;
	
	
	/// <summary>
	/// Indexed by the int value of each DarkletSortTypes, so GUIButtonUpHandler can reach the
	/// button for a parsed sort type.
	/// </summary>
	GameObject[] m_filterButtons;

    public bool IsActive
    {
        get 
		{
            return m_isActive;
        }
    }
	
	
	void Awake () 
	{
		m_isActive = false;
	}
	
	
	public void ShowFilter()
	{
		m_filterSelectContainer = SceneManager.Instance.CreatePanelContainer(
				"GUI-Container-FilterSelect", 
				new Vector2(0,SceneSettings.Gacha_Content_Offset),
				17, 
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_filterSelect = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-FilterSelect",
				new Vector2(0,415.0f*-1.0f),
				SceneText.Localized.Gacha_SearchBy,
				7,  
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.TOP_MIDDLE);
		
		m_filterSelectContainer.GetComponent<GUILite>().AddChild(m_filterSelect);
		
		
		m_filterSelect.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
		
		// During any gacha tutorial step the toggle is disabled, so the sort grid cannot be
		// opened.
		if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
		{
			m_filterSelect.GetComponent<GUILiteButton>().Disable(false);	
		}
		
		
		//FILTERS CONTAINER
		m_closeButton = SceneManager.Instance.CreateButton("GUI-Button-FiltersContainer", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_transparent", 12, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE);
		
		
		m_blackout = SceneManager.Instance.CreatePanel(
				"GUI-Panel-Blackout",
				Vector2.zero,
				"Textures/GUI/Common/common_ui_1x1_semi_transparent",
				12, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_container = SceneManager.Instance.CreatePanelContainer(
				"GUI-Container-Filters", 
				new Vector2(0,SceneSettings.Gacha_Content_Offset),
				13, 
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
		GameObject filterBG = SceneManager.Instance.CreateCustomDynamicPanel(
				"GUI-Panel-TabBG",
				new Rect(0, 45,600,550),
				"Sprites/tab_grey", 
				1,  GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_container.GetComponent<GUILite>().AddChild(filterBG);
		
		
		int xCount = 0;
		int yCount = 0;
		
		// The array size and loop count are fixed at 15 and each index is cast to
		// DarkletSortTypes, so the grid covers exactly the enum values 0 to 14.
		m_filterButtons = new GameObject[15]; //no of darklet sort types
		
		for (int i = 0; i < 15; i++) 
		{
			DarkletSortTypes darkSortType = (DarkletSortTypes) i;
			
			// Three buttons per row: x is -192.5, 0 or 192.5 and y grows 105 per row, so i = 4 has
			// xCount 1, yCount 1 and sits at (0, 125). The ID ends in the enum name, which
			// GUIButtonUpHandler splits back out.
			m_filterButtons[i] = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-FilterBy-"+darkSortType.ToString(),
				new Vector2((-192.5f+(192.5f*xCount)),(20.0f+(105.0f*yCount))),
				string.Empty,
				175,
				1,  
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.TOP_MIDDLE);
			
			filterBG.GetComponent<GUILite>().AddChild(m_filterButtons[i]);
			
			
			
			string filterName = string.Empty;
			
			// Picks the localized label for the sort type; a value without a case keeps the empty
			// label.
			switch (darkSortType) 
			{
				case DarkletSortTypes.Air : 
				{
					filterName = SceneText.Localized.Element_Air;
					break;
				}
				case DarkletSortTypes.Dark : 
				{
					filterName = SceneText.Localized.Element_Dark;
					break;
				}
				case DarkletSortTypes.Earth : 
				{
					filterName = SceneText.Localized.Element_Earth;
					break;
				}
				case DarkletSortTypes.Favourite : 
				{
					filterName = SceneText.Localized.Gacha_Fav;
					break;
				}
				case DarkletSortTypes.Fire : 
				{
					filterName = SceneText.Localized.Element_Fire;
					break;
				}
				case DarkletSortTypes.Ice : 
				{
					filterName = SceneText.Localized.Element_Ice;
					break;
				}
				case DarkletSortTypes.Level : 
				{
					filterName = SceneText.Localized.Gacha_LVL;
					break;
				}
				case DarkletSortTypes.Lightning : 
				{
					filterName = SceneText.Localized.Element_Lightning;
					break;
				}
				case DarkletSortTypes.Magma : 
				{
					filterName = SceneText.Localized.Element_Magma;
					break;
				}
				case DarkletSortTypes.Mud : 
				{
					filterName = SceneText.Localized.Element_Mud;
					break;
				}
				case DarkletSortTypes.Rank : 
				{
					filterName = SceneText.Localized.Gacha_Rarity;
					break;
				}
				case DarkletSortTypes.Breaker : 
				{
					filterName = SceneText.Localized.Attribute_Breaker;
					break;
				}
				case DarkletSortTypes.XP : 
				{
					filterName = SceneText.Localized.Gacha_XP;
					break;
				}
				case DarkletSortTypes.Shield : 
				{
					filterName = SceneText.Localized.Attribute_Shield;
					break;
				}
				case DarkletSortTypes.Water : 
				{
					filterName = SceneText.Localized.Element_Water;
					break;
				}
				
			}
			
			
			GameObject filterButtonText = SceneManager.Instance.CreateText(
					"GUI-ButtonText-FilterBy-"+darkSortType.ToString(),
					filterName.ToUpper(),
					new Rect(27,0,80,28), 
					SceneText.DefaultFont, 
					2,  
					22, 
					TextAnchor.MiddleCenter, 
					GUIAnchorPoint.MIDDLE_MIDDLE);
			
			m_filterButtons[i].GetComponent<GUILite>().AddChild(filterButtonText);
			
			filterButtonText.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.0f,1.0f));
			filterButtonText.GetComponent<Text>().resizeTextForBestFit = true;
			
			// The icon texture path is built from the lowercased enum name, so each sort type
			// needs a matching mini_ texture.
			GameObject filterButtonImage = SceneManager.Instance.CreatePanel(
					"GUI-Panel-Icon",
					new Vector2(20,0),
					"Textures/GUI/Gacha/Profile/mini_"+darkSortType.ToString().ToLower(), 
					2,  
					GUIStretchType.SQUARE_RATIO,
					GUIAnchorPoint.MIDDLE_LEFT);
			
			m_filterButtons[i].GetComponent<GUILite>().AddChild(filterButtonImage);
			
			
			// Wraps to a new row after every third button.
			xCount++;
			
			if(xCount >= 3)
			{
				xCount = 0;
				yCount++;
			}
			
		}
		
		
		// Grid, blackout and close button start hidden; only the toggle shows until it is pressed.
		m_container.SetActive(false);
		m_blackout.SetActive(false);
		m_closeButton.SetActive(false);
		m_isActive = true;
		
		// Both containers take InventoryBackground's current scale so they line up with the
		// background.
		m_container.transform.localScale = GetComponent<InventoryBackground>().CurrScaleVec;
		m_filterSelectContainer.transform.localScale = GetComponent<InventoryBackground>().CurrScaleVec;
		
		// Shifts both containers by half the difference between the top reserve (clearance plus
		// 178 scaled) and the bottom reserve (clearance plus 28.5 scaled), negated. With
		// clearances 100 and 50 at scale 1 it gives ((100+178)-(50+28.5))/-2 = -99.75, then
		// multiplied by XScale.
		float yOffset = ((SceneSettings.Gacha_Top_HUD_Clearence + (2.0f * 89.0f) * GetComponent<InventoryBackground>().CurrScale) - (SceneSettings.Gacha_Bottom_HUD_Clearence + (2.0f *14.25f) * GetComponent<InventoryBackground>().CurrScale))/-2.0f;
		m_filterSelectContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,yOffset*SceneManager.Instance.XScale);
		m_container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,yOffset*SceneManager.Instance.XScale);
	}
	
	
	public void CloseFilter()
	{
		// Only the four stored roots are destroyed; the sort buttons and filterBG were added under
		// m_container and the toggle under m_filterSelectContainer.
		Destroy(m_container);
		Destroy(m_filterSelectContainer);
		Destroy(m_blackout);
		Destroy(m_closeButton);
		m_isActive = false;
	}
	
	/// <summary>
	/// Returns true when the press was handled. Any sort button or the toggle only plays a click
	/// sound here; the actual action waits for button up.
	/// </summary>
	public bool GUIButtonDownHandler(GameObject obj)
    {
		if((obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-FilterBy")) || (obj.GetComponent<GUILiteButton>().ID == "GUI-Button-FilterSelect"))
		{
			AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		}
		
		// The full-screen transparent close button catches presses outside the grid and hides the
		// grid, blackout and itself on press down rather than on release.
		if(obj.GetComponent<GUILiteButton>().ID == "GUI-Button-FiltersContainer")
		{
			m_container.SetActive(false);
			m_blackout.SetActive(false);
			m_closeButton.SetActive(false);
			return true;
		}
		
		return false;
	}
	
	public bool GUIButtonUpHandler(GameObject obj)
    {
		if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-FilterBy-"))
		{
			// Splitting "GUI-Button-FilterBy-Level" on '-' gives four parts, the fourth being the
			// enum name; Enum.Parse throws if that name is not a DarkletSortTypes member.
			string[] buttonTypeSplit = obj.GetComponent<GUILiteButton>().ID.Split('-');
			
			DarkletSortTypes darkSortType = (DarkletSortTypes) System.Enum.Parse(typeof(DarkletSortTypes), buttonTypeSplit[3] );
			
			PlayerInventoryManager.Instance.SortDarklets(darkSortType, false, false);
			
			GetComponent<InventoryDarkletBrowser>().ResetList();
			
			// Every sort button is cleared before the chosen one is set, so exactly one stays
			// highlighted; the grid then closes.
			foreach (GameObject filterButton in m_filterButtons) 
			{
				if(filterButton != null)
				{
					filterButton.GetComponent<GUILiteDynamicButton>().SetButtonAsActive(false);	
				}
			}
			
			m_filterButtons[(int) darkSortType].GetComponent<GUILiteDynamicButton>().SetButtonAsActive(true);	
			
			m_container.SetActive(false);
			m_blackout.SetActive(false);
			m_closeButton.SetActive(false);
			return true;
		}
		
		if(obj.GetComponent<GUILiteButton>().ID == "GUI-Button-FilterSelect")
		{
			// The toggle flips the grid, blackout and close button together, based on whether the
			// grid is currently active.
			if(m_container.activeSelf)
			{
				m_container.SetActive(false);
				m_blackout.SetActive(false);
				m_closeButton.SetActive(false);
			}
			else
			{
				m_container.SetActive(true);
				m_blackout.SetActive(true);
				m_closeButton.SetActive(true);
			}
			
			return true;
		}
	
		return false;

	}
}
