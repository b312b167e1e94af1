/*
 * Runs the Challenges menu. Start loads the save, plays menu music, runs the base setup and sets
 * the world to Challenges. It marks the power boss and daily dungeon buttons with unlock tooltips
 * when progress is too low, builds the HUD, logs a screen view and flags init as done. The button
 * handlers give SceneMenuHUD first claim, then play the press sound or move to another scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class SceneChallenges : SceneMenuHUD
{
	[HeaderAttribute("SceneChallenges Pointers")]
	[SerializeField]
	private GameObject guiPowerBossButton       = null;
	[SerializeField]
	private GameObject guiDailyDungeonButton    = null;
	
	public SceneChallenges()
	{
	}
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		m_saveGame = SaveGameManager.Instance.SaveGame;
		
		AudioManager.Instance.PlayLoop((int)SoundNames.BGM_MENU, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);

		base.Start();
		
		// Reset save game world
		m_saveGame.CurrWorld = WorldElements.Challenges;
		
		// Power boss unlocks at LastClearedLevel 4, and the tooltip names the wind boss and that
		// number.
		if (m_saveGame.LastClearedLevel < 4)
		{
			guiPowerBossButton.GetComponent<GUILiteButton>().SetButtonAsActive(true, true);
			guiPowerBossButton.GetComponent<GUILiteButton>().InitTooltip(true, new Vector2(0.0f, -75.0f), true, string.Format(SceneText.Localized.PowerBoss_UnlockReq, SceneText.GetBossName(WorldElements.Wind), 4), 26, false, TextAnchor.MiddleCenter);
		}
		
		// The three bounds reduce to LastClearedLevel < 3 and the minimums below end at 3, so the
		// tooltip agrees with the unlock check in GUIButtonUpHandler, which reduces to >= 3.
		if (m_saveGame.LastClearedLevel < 7 && m_saveGame.LastClearedLevel < 5 && m_saveGame.LastClearedLevel < 3)
		{
			guiDailyDungeonButton.GetComponent<GUILiteButton>().SetButtonAsActive(true, true);
			
			int leastLevelToClearRequired = 7;
			
			if (5 < leastLevelToClearRequired) leastLevelToClearRequired = 5;
			if (3 < leastLevelToClearRequired) leastLevelToClearRequired = 3;
			
			guiDailyDungeonButton.GetComponent<GUILiteButton>().InitTooltip(true, new Vector2(0.0f, -75.0f), true, string.Format(SceneText.Localized.DailyDungeon_UnlockReq, leastLevelToClearRequired.ToString()), 26, false, TextAnchor.MiddleCenter);
		}
		
		InitHUD(true, true);
		
		AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.screen_view, new Dictionary<string, object>{
			{"Screen", "challenges"}
		});
		
		m_IsInit = true;
	}
	
	public override void Update()
	{
		base.Update();
		
		// Messenger is ticked each frame after the base update.
		Messenger.Update(Time.deltaTime);
	}
	
	public override bool GUIButtonDownHandler(GameObject obj)
	{
		// The base handler gets first claim on every button; if it returns true, this scene's
		// cases are skipped.
		if (base.GUIButtonDownHandler(obj))
		{
			return true;
		}
		
		switch(obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-Back":
		case "GUI-Button-Story":
		case "GUI-Button-BossRush":
		case "GUI-Button-PowerBoss":
		case "GUI-Button-DailyDungeon":
			AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		default:
			return false;
		}
	}
	
	public override bool GUIButtonUpHandler(GameObject obj)
	{
		if (base.GUIButtonUpHandler(obj))
		{
			return true;
		}
		
		switch(obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-Back":
			SceneManager.Instance.GoToScene("SceneLobby", true);
			return true;
		case "GUI-Button-Story":
			SceneManager.Instance.GoToScene("SceneWorldMap", true);
			return true;
		case "GUI-Button-BossRush":
			// The leaderboard is sorted on both paths; without save data loaded from the server, a
			// download prompt is shown instead of changing scene.
			FriendsList.Instance.SortLeaderBoard();
			if(m_saveGame.IsLoadFromServer)
			{
				SceneManager.Instance.GoToScene("SceneConsumables", true);
			}
			else
			{
				SceneManager.Instance.CreateDownloadRewardsPrompt();
			}	
			return true;
		case "GUI-Button-PowerBoss":
			// A locked button still reports the event as handled, just without a scene change.
			if (m_saveGame.LastClearedLevel >= 4)
			{
				SceneManager.Instance.GoToScene("ScenePoweredBoss", true);
			}
			return true;
		case "GUI-Button-DailyDungeon":
			if (m_saveGame.LastClearedLevel >= 7 || m_saveGame.LastClearedLevel >= 5 || m_saveGame.LastClearedLevel >= 3)
			{
				SceneManager.Instance.GoToScene("SceneDailyDungeon", true);
			}
			return true;
		default:
			return false;
		}
	}
}
