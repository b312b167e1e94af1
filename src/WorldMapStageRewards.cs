/*
 * Fills the stage rewards panel on Start from the current level and saved world. It sets the
 * element icon, an upper-cased title, the description and three crowns from saved achievement
 * states. It then lays out one item panel per reward in a centred row and starts the play button's
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class WorldMapStageRewards : MonoBehaviour 
{
	//--------------------------------------------------------------------------
	//  Fields
	//--------------------------------------------------------------------------
	
	public Sprite[] ElemSprites;
	public Sprite CrownActive;
	public Sprite CrownDisabled;

	[SerializeField] private Image StageIcon;
	[SerializeField] private GUILiteText StageName;
	[SerializeField] private GUILiteText StageDesc;
	[SerializeField] private Image[] Crowns;
	
	[SerializeField] private Transform RewardsContainer;

	// Stage Proceed button, to be accesed externally.
	public GameObject PlayButton;
	
	//--------------------------------------------------------------------------
	//  Unity Methods
	//--------------------------------------------------------------------------
	
	void Start()
	{
		int stage = LevelManager.Instance.CurrentLevel;
		WorldElements element = Singleton<SaveGameManager>.Instance.SaveGame.CurrWorld;
		
		// Initialize the header of text.
		StageIcon.sprite = ElemSprites[(int)element];
		// The localized stage text is the format string, so the stage number fills its placeholder
		// before the whole title is upper-cased.
		StageName.SetText(string.Format(
			SceneText.GetLocalizedElemName(element) + " - " +
			SceneText.Localized.WorldMap_Stage,
				stage.ToString()).ToUpper());
		StageDesc.SetText(Singleton<TextManager>.Instance.GetLevelDesc(stage));
		
		// Initialize the crowns.
		bool[] crownStates = Singleton<SaveGameManager>.Instance.SaveGame.GetAchievementCrowns(stage);
		// GetAchievementCrowns must return at least three states, and Crowns must hold three
		// images.
		for (int i = 0; i < 3; ++i)
		{
			if (crownStates[i])
				Crowns[i].sprite = CrownActive;
			else
				Crowns[i].sprite = CrownDisabled;
		}
		
		// Initialize items.
		List<int[]> rewards = ItemSettings.GetStoryStageReward(stage, ManagerSettings.World_CurrentStageType, element);
		for (int i = 0; i < rewards.Count; ++i)
		{
			// Each reward's first value is cast to ResourceType, and its second is passed on to
			// CreateItemPanel.
			ResourceType type = (ResourceType)rewards[i][0];
			// Panels sit 150 apart, centred on x 0: three rewards give x -150, 0 and 150, two give
			// -75 and 75, all at y -220.
			SingletonBehavior<SceneManager>.Instance.CreateItemPanel("GUI-Panel-RewardBorder-" + i,
				new Vector2(-150f * ((rewards.Count) / 2f - 0.5f) + 150f * i, -220f),
				type, GUIAnchorPoint.MIDDLE_MIDDLE, RewardsContainer, rewards[i][1], true, false, false,
				GUIShopState.None);
		}

		// Enable stage proceed button
		PlayButton.GetComponent<GUILiteDynamicButton>().EnableButtonAnimation();
	}
}
