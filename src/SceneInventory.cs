/*
 * Runs the darklet inventory screen. Once asset bundles load, it adds the background, filter,
 * team, browser, profile, level-up and evolve components and shows the team view. Button presses
 * go to those components and the HUD base class in a fixed order; this class handles only the
 * bottom buttons none of them took. PlayerSettings.GachaTutorialState drives a guided tutorial.
 * InitTutorials picks a stage, READY plays its dialogue and advances it, buttons move it on, and
 * GUIUpHandler points at the next button. On EXIT the inventory is saved locally and to the
 * server.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneInventory : SceneMenuHUD
{
	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
	}
	
	public override void Start() 
	{
		// Setup scene manager
		if(!DDAssetBundleManager.Instance.HasLoaded)
			return;
			
		// InitTutorials and the Back button both read m_saveGame, so it must be set before them.
		m_saveGame = SaveGameManager.Instance.SaveGame;

		AudioManager.Instance.PlayLoop((int)SoundNames.BGM_MENU, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);
		
		// Setup HUD
		base.Start();
		// Inventory data is initialised before the components that display it are added and before
		// it is sorted below.
		PlayerInventoryManager.Instance.Init ();
		
		gameObject.AddComponent<InventoryBackground>();
		gameObject.AddComponent<InventoryFilter>();
		gameObject.AddComponent<InventoryTeam>();
		gameObject.AddComponent<InventoryDarkletBrowser>();
		gameObject.AddComponent<InventorDarkletProfile>();
		gameObject.AddComponent<InventorDarkletLevelUp>();
		gameObject.AddComponent<InventoryDarkletEvolve>();
		
		// Sorting by selection happens before ShowTeam below displays the team.
		PlayerInventoryManager.Instance.SortDarklets(DarkletSortTypes.Selected, false, false);
		
		InitHUD(true, true);
		// InitTutorials runs before the check below, so any stage it picks also causes the
		// dialogue to load.
		InitTutorials();
		
		GetComponent<InventoryTeam>().ShowTeam();
		
		if(PlayerSettings.GachaTutorialState != PlayerSettings.GUIGachaTutorialState.Disabled) {
			DialogueManager.Instance.Init();
			DialogueManager.Instance.LoadDialogue();
			m_hasWorldDialogue = true;
		}
		
		AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.screen_view, new Dictionary<string, object>() {
            { "Screen", "inventory" }
        });
		
		// Until this is set, Update keeps calling Start.
		m_IsInit = true;
	}
	
	public void InitTutorials() 
	{	
		// Only the first available tutorial is chosen, checked in the order Team, LevelUp, Evolve,
		// Leader. If none is available, the state keeps its previous value.
		if(m_saveGame.TeamTutorialAvailable) {
			PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Team;
		} else if(m_saveGame.LevelUpTutorialAvailable) {
			PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp;
			// Tops gold up to exactly 90 for the level-up tutorial: with 40 gold, 50 is added;
			// with 90 or more, nothing is added.
			if(m_saveGame.Gold < 90) {
				m_saveGame.AddGold(90 - m_saveGame.Gold, true);
			}
			// The currency display refreshes even when no gold was added.
			cashShop.UpdateCurrency();
		} else if(m_saveGame.EvolveTutorialAvailable) {
			PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Evolve;
		} else if(m_saveGame.LeaderTutorialAvailable) {
			PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Leader;
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		Messenger.Update(Time.deltaTime);
		
		// Run first update
 		if(!m_IsInit) {
			// Start returns early until the bundles load, so it is retried on every frame until
			// m_IsInit is set.
			if(DDAssetBundleManager.Instance.HasLoaded)
 				Start();
			else
 				return;
 		}
	}
	
	private void CloseAll()
	{
		// Closes all five panels so each view switch in GUIButtonUpHandler starts from an empty
		// screen.
		GetComponent<InventoryDarkletBrowser>().CloseBrowser();
		GetComponent<InventorDarkletProfile>().CloseProfile();
		GetComponent<InventorDarkletLevelUp>().CloseLeveUp();
		GetComponent<InventoryDarkletEvolve>().CloseEvolve();
		GetComponent<InventoryTeam>().CloseTeamBrowser();
	}
	
	public override bool GUIButtonDownHandler(GameObject obj) 
	{
		// Profile, then filter, then the HUD base each get first claim; the first one returning
		// true ends handling.
		if(GetComponent<InventorDarkletProfile>().GUIButtonDownHandler(obj))
			return true;
		
		if(GetComponent<InventoryFilter>().GUIButtonDownHandler(obj))
			return true;

		if(base.GUIButtonDownHandler(obj))
			return true;

		// These four components all receive the press and their results are ignored, so more than
		// one can react to it.
		GetComponent<InventoryTeam>().GUIButtonDownHandler(obj);
		GetComponent<InventoryDarkletBrowser>().GUIButtonDownHandler(obj);
		GetComponent<InventorDarkletLevelUp>().GUIButtonDownHandler(obj);
		GetComponent<InventoryDarkletEvolve>().GUIButtonDownHandler(obj);
		
		// Assumes the pressed object has a GUILiteButton. The four listed IDs play the button-down
		// sound and report the press as handled.
		switch(obj.GetComponent<GUILiteButton>().ID) {
			case "GUI-Button-Back":
			case "GUI-Button-Evolve":
			case "GUI-Button-Sell":
			case "GUI-Button-Level":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;
			default:
				return false;
		}
		
	}
	
	public override bool GUIButtonHoldHandler(GameObject obj) 
	{	
		// Hold goes to the team view only in the team state; in every other state it goes to the
		// darklet browser.
		return (PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team) ? GetComponent<InventoryTeam>().GUIButtonHoldHandler(obj) : 
								GetComponent<InventoryDarkletBrowser>().GUIButtonHoldHandler(obj);
		
	}
	
	// Remove all pointers
	// Leave Inventory scene
	public override bool GUIButtonUpHandler(GameObject obj) 
	{	
		// The HUD base goes first, then each component in turn; the first one returning true ends
		// handling.
		if(base.GUIButtonUpHandler(obj)) 
			return true;
		
		if(GetComponent<InventorDarkletProfile>().GUIButtonUpHandler(obj))
			return true;

		if(GetComponent<InventoryFilter>().GUIButtonUpHandler(obj))
			return true;

		if(GetComponent<InventoryTeam>().GUIButtonUpHandler(obj))
			return true;

		if(GetComponent<InventorDarkletLevelUp>().GUIButtonUpHandler(obj))
			return true;
		
		if(GetComponent<InventoryDarkletEvolve>().GUIButtonUpHandler(obj))
			return true;
			
		if(GetComponent<InventoryDarkletBrowser>().GUIButtonUpHandler(obj))
			return true;
		
		switch(obj.GetComponent<GUILiteButton>().ID) {
			case "GUI-Button-Back":
				// Back leaves only from the team view. In other states it returns true without any
				// change of scene.
				if(PlayerSettings.InventoryGUIState == PlayerSettings.GUIInventoryState.team) {
					// When the team tutorial is done, the tutorial is switched off and play
					// resumes at the level after the last cleared one. For example, if
					// LastClearedLevel is 3, level 4 starts.
					if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Team_completed) {
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Disabled; 
							
						m_saveGame.CurrWorld = WorldElements.Tutorial;
						LevelManager.Instance.Mode = EditMode.NONE;
						LevelManager.Instance.StartMode = StartModeType.DRAW;
						LevelManager.Instance.CurrentLevel = m_saveGame.LastClearedLevel+1;
						SceneManager.Instance.GoToScene("SceneInGame", true, true);
						return true;
					} else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader_completed) {
						// When the leader tutorial is done, the tutorial is switched off and the
						// scene returns to the world map.
						PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Disabled; 
						SceneManager.Instance.GoToScene("SceneWorldMap", true, false);
						return true;
					} else if(m_saveGame.CurrWorld == WorldElements.World_Map) {
						SceneManager.Instance.GoToScene("SceneWorldMap", true, false);
					} else if(m_saveGame.CurrWorld == WorldElements.Challenges) {
						SceneManager.Instance.GoToScene("SceneChallenges", true, false);
					} else {
						SceneManager.Instance.GoToScene("SceneLobby", true, false);
					}
				}
				return true;
			case "GUI-Button-Team":
				// Team, Sell, Level and Evolve each close every panel first, then open their own
				// view.
				CloseAll();
				GetComponent<InventoryTeam>().ShowTeam();
				return true;
			case "GUI-Button-Sell":
				CloseAll();
				PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.sell;
				GetComponent<InventoryDarkletBrowser>().ShowBrowser();
				return true;	
			case "GUI-Button-Level":
				CloseAll();
				// Level and Evolve also clear tutorial pointers, and they move a tutorial in its
				// pick stage on to its profile stage.
				new MessageDestroyPointers();
				PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_levelup;
				GetComponent<InventoryDarkletBrowser>().ShowBrowser();
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_pick) {
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_profile; 
				}
				return true;
			case "GUI-Button-Evolve":
				CloseAll();
				new MessageDestroyPointers();
				PlayerSettings.InventoryGUIState = PlayerSettings.GUIInventoryState.select_evolve;
				GetComponent<InventoryDarkletBrowser>().ShowBrowser();
				if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_pick) {
					PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Evolve_profile; 
				}
				return true;
			default:
				return false;
		}
	}
	
	public override void OnSceneEvent(Message m)
	{
		// The base handler runs first, then this scene's tutorial and save steps.
		base.OnSceneEvent(m);
		MessageSceneEvent message = (MessageSceneEvent)m;

		if(message.Event == SceneEvent.READY) {
			// READY plays the stage's opening dialogue. LevelUp and Evolve move on to their pick
			// stage, while Leader keeps its state.
			if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp) {
				new MessageDialogueTrigger("LEVELUPSTART");
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.LevelUp_pick; 
			} else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve) {
				new MessageDialogueTrigger("EVOLVESTART");
				PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Evolve_pick; 
			} else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Leader) {
				new MessageDialogueTrigger("LEADERSTART");
			} 
		} else if(message.Event == SceneEvent.EXIT) {
			// Clears every darklet's New flag before saving, so the flags are not saved as set.
			foreach(DarkletInstance durkletInstance in PlayerInventoryManager.Instance.List) {
				durkletInstance.New = false;
			}
				
			PlayerInventoryManager.Instance.SaveInventory();
			PlayerInventoryManager.Instance.SaveInventoryToServer(true);
		}
	}
	
	public override void GUIUpHandler() 
	{
		// Pointers appear only when no dialogue is showing. Each tutorial stage points at the
		// button the player should press next.
		if(!DialogueManager.Instance.IsActive) {
			if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.LevelUp_pick) {
				GetComponent<InventoryTeam>().ShowPointerToButton(InventoryButtons.LEVELUP);
			} else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_pick) {
				GetComponent<InventoryTeam>().ShowPointerToButton(InventoryButtons.EVOLVE);
			} else if(PlayerSettings.GachaTutorialState == PlayerSettings.GUIGachaTutorialState.Evolve_completed) {
				GetComponent<SceneInventory>().ShowPointerToHUD(BottomButtons.BACK);
			}
		} 
	}
}
