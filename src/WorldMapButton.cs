using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class WorldMapButton : MonoBehaviour 
{
	//	Fields
	
	public Color BossColour;
	public Color BossDisabledColour;
	[SerializeField] private GUILiteText LevelText;
	[SerializeField] private GameObject CompletionRing;
	
	//	Methods
	
	public void Init(int index, WorldElements element, string stageType, bool isBoss, bool isCrownComplete)
	{
		// This assumes a Button and a GUILiteButton are on the same object.
		Button button = GetComponent<Button>();
		
		// Set button ID
		GetComponent<GUILiteButton>().ID = "GUI-WorldButton-" + element + "-" + index + "-" + stageType;
		
		// Set content accordingly (boss or regular button)
		if (isBoss)
		{
			LevelText.SetText("!!");
			ColorBlock colors = button.colors;
			colors.normalColor = BossColour;
			colors.highlightedColor = BossColour;
			colors.disabledColor = BossDisabledColour;
			button.colors = colors;
			
			// Icon scaling setup for level
			button.transform.localScale = (index == Singleton<SaveGameManager>.Instance.SaveGame.LastClearedLevel + 1) ?
				new Vector3(0.975f, 0.975f, 0.975f) : new Vector3(1.2f, 1.2f, 1.2f);
		}
		else
		{
			LevelText.SetText(index.ToString());
			
			// Icon scaling setup for level
			button.transform.localScale = (index == Singleton<SaveGameManager>.Instance.SaveGame.LastClearedLevel + 1) ?
				Vector3.one : new Vector3(0.8f, 0.8f, 0.8f);
		}
		
		// Disable interactivity if previous stage is uncleared
		if (index > Singleton<SaveGameManager>.Instance.SaveGame.LastClearedLevel + 1)
			GetComponent<GUILiteButton>().Disable(true);
		
		CompletionRing.SetActive(isCrownComplete);
	}
}
