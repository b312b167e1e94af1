/*
 * Builds the team screen: one container holding a profile for each team darklet on a four-column
 * grid, a chart of twelve team stat values, and Sell, Level Up, Evolve and Edit Team buttons. It
 * then scales and positions that container against the inventory background. The gacha tutorial
 * state decides which profile buttons are disabled, which get pointers and which closing messages
 * are sent. ID-keyed handlers leave the screen by destroying the container and switching
 * PlayerSettings.InventoryGUIState: a tap opens one darklet's profile, a hold opens a single-swap
 * browser and Edit Team opens a mass-select browser. The button helpers act on fields that
 * ShowTeam fills, so they need ShowTeam to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryTeam : MonoBehaviour 
{
	GameObject m_container;
	
	/// <summary>
	/// Horizontal gap between profile columns; rows are 149.5 apart.
	/// </summary>
	const float M_SPACING = 142.0f;

    /// <summary>
    /// Team index of the darklet last held, set from DarkletTeamManager.FindDarklet in
    /// GUIButtonHoldHandler and exposed through Slot.
    /// </summary>
    int m_selectedSlot;

    public int Slot
    {
        get { return m_selectedSlot; }
        set { m_selectedSlot = value; }
    }
 
    /// <summary>
    /// Filled by ShowTeam; the button helpers below dereference them without checks, so they are
    /// null until the first ShowTeam.
    /// </summary>
    GameObject sellButton;
    GameObject levelUpButton;
    GameObject evolveButton;
    GameObject editTeamButton;

    /// <summary>
    /// First profile whose darklet has type ID 2, captured only during the Leader tutorial step.
    /// ShowTeam assigns it only while it is null, so once set it keeps that object.
    /// </summary>
    GameObject m_leaderTutorial_evolved = null;

    public void ShowTeam()
    {
        GetComponent<InventoryBackground>().Title = SceneText.Localized.MenuHUD_Team;
		
        // The handlers below act only while the state is team, and they switch it when leaving
        // this screen.
        PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.team;
		
		
		//comparird darklet is used to show a level up that wont be instantly applied
		PlayerInventoryManager.XPCompareDarklet = new DarkletInstance(1);
		
		PlayerInventoryManager.XPCompareDarklet.Init();

        // Rebuilding while the screen is open destroys the old container first, so grids do not
        // stack.
        if(m_container != null)
        {
            CloseTeamBrowser();
        }
		
		int xCount = 0;
		int yCount = 0;
		float xOffset = -213.0f;
		float yOffset = 350.0f;
		
		m_container = SceneManager.Instance.CreatePanelContainer(
				"GUI-Container-Team", 
				new Vector2(0,SceneSettings.Gacha_Content_Offset),
				8, 
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);

        // Set when any team darklet still carries its New flag; the flags are cleared in the loop
        // and the inventory is saved once afterwards so the cleared flags persist.
        bool bateryTested = false;
		
		for (int i = 0; i < DarkletTeamManager.Instance.List.Count; i++) 
		{
			DarkletInstance darklet = DarkletTeamManager.Instance.List[i];

            if(darklet.New)
            {
                darklet.New = false;
                bateryTested = true;
            }

            GameObject darkletProfile = darklet.GetProfile(true, true);

            if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader &&
                m_leaderTutorial_evolved == null && darklet.DarkletTypeID == 2)
            {
                m_leaderTutorial_evolved = darkletProfile;
            }
	
			m_container.GetComponent<GUILite>().AddChild(darkletProfile);
			darkletProfile.GetComponent<GUILite>().SetAnchor(GUIAnchorPoint.MIDDLE_MIDDLE);
			// Columns sit at -213, -71, 71 and 213 and rows step down 149.5 from 350, so i = 5
			// lands at (-71, 200.5).
			darkletProfile.GetComponent<RectTransform>().anchoredPosition = new Vector2(xOffset + (M_SPACING*xCount),yOffset - (149.5f*yCount));
		
            // In the Team tutorial step only the profile at index 1 stays usable and gets a
            // pointer; every other profile has its child buttons disabled and their text greyed.
            if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team)
            {
                if(i != 1)
                {
                    foreach(Transform child in darkletProfile.transform as Transform)                   
                    {
                        GUILiteButton obj = child.gameObject.GetComponent<GUILiteButton>();

                        if (obj != null)
                        {
                            obj.Disable(false);

                            if(obj.ButtonText != null)
                            {
                                obj.ButtonText.GetComponent<GUILiteText>().SetColor(new Color(0.75f,0.75f,0.75f));
                            }
                        }
                    }
                }
                else
                {
                    darkletProfile.GetComponent<GUILiteImage>().SetTutorialPointer(true);
                }
            }

            // In each of these later tutorial steps all profile buttons are disabled, using
            // Disable(true) where the Team step uses Disable(false).
            if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp
              || PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_selected
                || PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_completed
                 || PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve
                    || PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader
                        || PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader_select
                            || PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader_completed)
            {
                foreach(Transform child in darkletProfile.transform as Transform)                   
                {
                    GUILiteButton obj = child.gameObject.GetComponent<GUILiteButton>();

                    if (obj != null)
                    {
                        obj.Disable(true);
                    }
                }
            }
			
			xCount++;
			
			if(xCount >= 4)
			{
				xCount = 0;
				yCount++;
			}
		}

        if (bateryTested)
        {
            PlayerInventoryManager.Instance.SaveInventory();
        }
		
		GameObject teamStats = SceneManager.Instance.CreatePanel(
				"GUI-Panel-StatsBG",
				new Vector2(0.0f,-165.0f),
				"Textures/GUI/Gacha/Team/chart", 
				1,  
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_container.GetComponent<GUILite>().AddChild(teamStats);
						
		// Stats are refreshed before any totals are read.
		DarkletTeamManager.Instance.RefreshTeamStats();
		
		// Slots hold nine element damage totals, the base shield, entry 1 of the non-elemental
		// stats and the breaker bonus; the array starts at zero, so each += just stores the value.
		float[] teamStatValues = new float[12];

		teamStatValues[0] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark);
		teamStatValues[1] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire);
        teamStatValues[2] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water);
        teamStatValues[3] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth);
        teamStatValues[4] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind);
        teamStatValues[5] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma);
        teamStatValues[6] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning);
        teamStatValues[7] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice);
        teamStatValues[8] += DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud);
        teamStatValues[9] += DarkletTeamManager.Instance.GetBaseShield();
        teamStatValues[10] += DarkletTeamManager.Instance.mNonElementalTeamStats[1];
        teamStatValues[11] += DarkletTeamManager.Instance.mBreakerBonus;
		
		
		int yCount2 = 0;
        int xCount2 = 0;

        const float yOffset2 = 55.0f;
        const float xOffset2 = 182.5f;

        // Values are laid out four per column, top to bottom, then in the next column: i = 9 is
        // column 2, row 1, at (69.5 + 365, 21.5 + 55) = (434.5, 76.5), shown with two decimals.
        for (int i = 0; i < 12; i++)
        {
            GameObject teamStat = SceneManager.Instance.CreateText(
                    "GUI-Text-StatsValue-"+i,
                    teamStatValues[i].ToString("0.00"),
                    new Vector2(69.5f +(xOffset2*xCount2),21.5f + (yOffset2*yCount2)),
                    SceneText.DefaultFont, 
                    1,  
                    26, 
                    GUIAnchorPoint.TOP_LEFT);

            teamStats.GetComponent<GUILite>().AddChild(teamStat);

            yCount2++;

            if (yCount2 > 3)
            {
                yCount2 = 0;
                xCount2++;
            }
        }
		
		sellButton = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-Sell",
				new Vector2(-220.0f,-350.0f),
				SceneText.Localized.Gacha_Sell,
				130,
				2,  
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_container.GetComponent<GUILite>().AddChild(sellButton);
		
		
		levelUpButton = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-Level",
				new Vector2(-85.0f,-350.0f),
				SceneText.Localized.Gacha_LevelUp,
				135,
				2,  
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_container.GetComponent<GUILite>().AddChild(levelUpButton);

		
		evolveButton = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-Evolve",
				new Vector2(50.0f,-350.0f),
				SceneText.Localized.Gacha_Evolve,
				130,
				2,  
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_container.GetComponent<GUILite>().AddChild(evolveButton);

		
		editTeamButton = SceneManager.Instance.CreateDynamicButton(
				"GUI-Button-EditTeam",
				new Vector2(200.0f,-350.0f),
				SceneText.Localized.Gacha_Edit,
				165,
				2,  
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE);
		
		m_container.GetComponent<GUILite>().AddChild(editTeamButton);

		
		
		// Converts screen height into unscaled units and subtracts the background clearance;
		// dividing the scale by 820/BGHeight multiplies it by BGHeight/820, so an available height
		// of 410 halves the container's scale.
		float screenHeight = Screen.height/SceneManager.Instance.XScale;
		float BGHeight = screenHeight - SceneSettings.Gacha_Total_BG_Clearence;
		
		m_container.transform.localScale /= 820.0f/BGHeight;
		// The resulting scale, divided by XScale, goes to InventoryBackground before the offset
		// below reads its CurrScale.
		GetComponent<InventoryBackground>().SetXScale(m_container.transform.localScale.x/SceneManager.Instance.XScale);
		
		
		// Same vertical offset formula the filter overlay uses: half the difference between the
		// top and bottom reserved heights, negated.
		float yOffset3 = ((SceneSettings.Gacha_Top_HUD_Clearence + (2.0f * 89.0f) * GetComponent<InventoryBackground>().CurrScale) - (SceneSettings.Gacha_Bottom_HUD_Clearence + (2.0f *14.25f) * GetComponent<InventoryBackground>().CurrScale))/-2.0f;
		m_container.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,yOffset3*SceneManager.Instance.XScale);

        // Any tutorial step starts with all four action buttons disabled.
        if (PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled)
        {
            DisableInventoryButtons(); //make sure we are disabled
        }

        if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader)
        {
            LeaderSkillTutorial();
        }
		
        // Team_completed points to the Back HUD button and sends the TEAMEND message.
        if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_completed)
        {
            GetComponent<SceneInventory>().ShowPointerToHUD(BottomButtons.BACK);
            new MessageDialogueTrigger("TEAMEND");

        }

        // Reaching the team screen in Leader_select advances the tutorial to Leader_completed
        // before pointing to Back.
        if (PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader_select)
        {
            PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Leader_completed;
            GetComponent<SceneInventory>().ShowPointerToHUD(BottomButtons.BACK);
            new MessageDialogueTrigger("LEADEREND");
        }

	}
	
	/// <summary>
	/// Only the container is destroyed; profiles, chart and buttons were added under it. Unity's
	/// null comparison then reports the container as null, which ShowTeam and GUIButtonHoldHandler
	/// check.
	/// </summary>
	public void CloseTeamBrowser()
	{
		Destroy(m_container);
	}
	
	
    /// <summary>
    /// Puts a tutorial pointer on one action button; each case uses the fields from the last
    /// ShowTeam.
    /// </summary>
    public void ShowPointerToButton(InventoryButtons button)
    {

        switch (button)
        {
            case InventoryButtons.SELL:
                sellButton.GetComponent<GUILiteButton>().SetTutorialPointer(false);
                break;
            case InventoryButtons.LEVELUP:
                levelUpButton.GetComponent<GUILiteButton>().SetTutorialPointer(false);
                break;
            case InventoryButtons.EVOLVE:
                evolveButton.GetComponent<GUILiteButton>().SetTutorialPointer(false);
                break;
            case InventoryButtons.EDIT_TEAM:
                editTeamButton.GetComponent<GUILiteButton>().SetTutorialPointer(false);
                break;
        }
    }

    /// <summary>
    /// The Enable and Disable methods act on a single action button chosen by the enum; a value
    /// without a case does nothing.
    /// </summary>
    public void EnableInventoryButton(InventoryButtons button)
    {
        switch (button)
        {
            case InventoryButtons.SELL:
                sellButton.GetComponent<GUILiteButton>().Enable(false);
                break;
            case InventoryButtons.LEVELUP:
                levelUpButton.GetComponent<GUILiteButton>().Enable(false);
                break;
            case InventoryButtons.EVOLVE:
                evolveButton.GetComponent<GUILiteButton>().Enable(false);
                break;
            case InventoryButtons.EDIT_TEAM:
                editTeamButton.GetComponent<GUILiteButton>().Enable(false);
                break;
        }
    }

    public void DisableInventoryButton(InventoryButtons button)
    {
        switch (button)
        {
            case InventoryButtons.SELL:
                sellButton.GetComponent<GUILiteButton>().Disable(false);
                break;
            case InventoryButtons.LEVELUP:
                levelUpButton.GetComponent<GUILiteButton>().Disable(false);
                break;
            case InventoryButtons.EVOLVE:
                evolveButton.GetComponent<GUILiteButton>().Disable(false);
                break;
            case InventoryButtons.EDIT_TEAM:
                editTeamButton.GetComponent<GUILiteButton>().Disable(false);
                break;
        }
    }

    /// <summary>
    /// Turns all four action buttons back on, undoing the blanket disable ShowTeam applies in
    /// tutorial steps.
    /// </summary>
    public void EnableInventoryButtons()
    {
        sellButton.GetComponent<GUILiteButton>().Enable(false);
        levelUpButton.GetComponent<GUILiteButton>().Enable(false);
        evolveButton.GetComponent<GUILiteButton>().Enable(false);
        editTeamButton.GetComponent<GUILiteButton>().Enable(false);
    }

    public void DisableInventoryButtons()
    {
        sellButton.GetComponent<GUILiteButton>().Disable(false);
        levelUpButton.GetComponent<GUILiteButton>().Disable(false);
        evolveButton.GetComponent<GUILiteButton>().Disable(false);
        editTeamButton.GetComponent<GUILiteButton>().Disable(false);
    }

    /// <summary>
    /// A long press opens the swap browser, but only on the team screen with no tutorial running.
    /// The darklet ID is the last '-' part of the profile ID, so "GUI-Button-DarkletProfile-42"
    /// gives 42; int.Parse throws on a non-numeric tail.
    /// </summary>
    public bool GUIButtonHoldHandler(GameObject obj)
    {
		if (m_container != null && PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team && PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Disabled &&
            obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
		{
			string[] buttonType = obj.GetComponent<GUILiteButton>().ID.Split('-');
			int darkletID = int.Parse(buttonType[buttonType.Length -1]);
			
			//find the darklet properly
			DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(darkletID);
            if (PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team)
            {
                new MessageDestroyPointers();
                

                AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                // Stores which team slot is being replaced, switches to single-swap state and
                // destroys the team grid before the browser opens with the held darklet.
                m_selectedSlot = DarkletTeamManager.Instance.FindDarklet(darklet);
                PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.browsing_team_single_swap;
                CloseTeamBrowser();
                GetComponent<InventoryDarkletBrowser>().ShowBrowser(darklet);
				return true;
            }
			
		}
		return false;
	}


    /// <summary>
    /// Only plays the click sound on press; the action waits for release or hold.
    /// </summary>
    public void GUIButtonDownHandler(GameObject obj)
    {
        if (PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team)
		{
			if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-") ||
				obj.GetComponent<GUILiteButton>().ID == "GUI-Button-EditTeam")
			{
				AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			}
		}
    }

    /// <summary>
    /// A tap on a profile opens that darklet's profile view and Edit Team opens the mass-select
    /// browser. Returns false on every path, even after handling a press.
    /// </summary>
    public bool GUIButtonUpHandler(GameObject obj)
    {
        if (PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team)
        {
			if(obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-DarkletProfile-"))
			{
                new MessageDestroyPointers();
				
				string[] buttonType = obj.GetComponent<GUILiteButton>().ID.Split('-');
				int darkletID = int.Parse(buttonType[buttonType.Length -1]);
				
				//find the darklet properly
				DarkletInstance darklet = PlayerInventoryManager.Instance.FindDarkletWithID(darkletID);
                GetComponent<InventorDarkletProfile>().ShowDarkletProfile(darklet);
				CloseTeamBrowser();

			}

			if(obj.GetComponent<GUILiteButton>().ID == "GUI-Button-EditTeam")
			{
                PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.browsing_team_mass_select;
				CloseTeamBrowser();
				GetComponent<InventoryDarkletBrowser>().ShowBrowser();
			}
        }

        return false;
    }

    /// <summary>
    /// Called by ShowTeam in the Leader step after the grid is built, since it needs the profile
    /// captured there. Without one it logs an error in debug builds and returns.
    /// </summary>
    public void LeaderSkillTutorial()
    {
        //find leader darklet
        if (m_leaderTutorial_evolved == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Leader Skill Tutorial cannot find evolved Wary Darklet!");
            }
            return;
        }

        GUILiteButton obj = null;

        // Re-enables every button child of that profile and whitens its text; the pointer goes on
        // the last button child found.
        foreach(Transform child in m_leaderTutorial_evolved.transform as Transform)                   
        {
            GUILiteButton found = child.gameObject.GetComponent<GUILiteButton>();

            if (found != null)
            {
                obj = found;
                obj.Enable(false);

                if(obj.ButtonText != null)
                {
                    obj.ButtonText.GetComponent<GUILiteText>().SetColor(new Color(1f,1f,1f));
                }
            }
        }

        obj.GetComponent<GUILiteButton>().SetTutorialPointer(true);
    }

}
