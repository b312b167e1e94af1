/*
 * Fills the stage intel panel, comparing the team's per-element damage with a required power
 * derived from the current level. That power sets seven defence labels and each element's attack
 * rating, which drives the bar sprite, width and text colour. A second pass over the same ratings
 * picks the status line. While the tutorial is incomplete, the proceed button gets a pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class WorldMapStageIntel : MonoBehaviour 
{	
	//--------------------------------------------------------------------------
	//  Fields
	//--------------------------------------------------------------------------

	public Sprite[] powerBarSprites;

	[SerializeField] private GUILiteDynamicButton proceedButton;

	[SerializeField] private GUILiteText[] enemyDefenceTexts;
	[SerializeField] private GUILiteText[] playerPowerTexts;
	[SerializeField] private Image[] playerPowerBars;

	[SerializeField] private GUILiteText damageStatusText;
	
	//--------------------------------------------------------------------------
	//  Methods
	//--------------------------------------------------------------------------
	
	public void Init(bool isTip, float reqPower)
	{
		// The defence labels below step by 5 from reqPower - 5, floored at 0: reqPower 20 gives
		// 15, 20, ..., 45, and reqPower 2 gives 0, 2, 7, and so on.
		reqPower = ManagerSettings.CalculatePowerDampening(LevelManager.Instance.CurrentLevel);
		proceedButton.gameObject.SetActive(!isTip);
		
		// Set Requirement Power Level
		for (int i = 0; i < 7; ++i)
			enemyDefenceTexts[i].SetText(Mathf.Max(0f, reqPower - 5f + 5 * i).ToString());
		
		// Set Powers Per-Element
		int[] totalPower = new int[9];
		// Slots follow this element order, which playerPowerTexts and playerPowerBars must share;
		// totals are rounded up, so 12.1 becomes 13.
		totalPower[0] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark));
		totalPower[1] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind));
		totalPower[2] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning));
		totalPower[3] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire));
		totalPower[4] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma));
		totalPower[5] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth));
		totalPower[6] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud));
		totalPower[7] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water));
		totalPower[8] = Mathf.CeilToInt(Singleton<DarkletTeamManager>.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice));
		for (int i = 8; i >= 0; --i)
		{
			float attackRating = 0f;
			if (totalPower[i] > 0)
			{
				// Rating is (total - reqPower + 10) / 5, so a total of 30 against reqPower 20
				// gives 4. A positive total with a negative rating gets 0.2 so it still draws a
				// short bar, and a zero total gives 0.
				attackRating = (totalPower[i] - reqPower + 10f) / 5f;
				if (attackRating < 0) attackRating = 0.2f;
			}
			else
				attackRating = 0f;
			
			playerPowerTexts[i].SetText(Mathf.CeilToInt(totalPower[i]).ToString());
			if (attackRating >= 4f)
				playerPowerTexts[i].SetColor(new Color(0.65f, 1f, 0.5f));
			// Bar tiers: up to 3 uses sprite 0, up to 4 sprite 1, up to 5 sprite 2, up to 6 sprite
			// 3 and above 6 sprite 4. Five sprites are therefore needed, and rating exactly 4 gets
			// green text with sprite 1.
			if (attackRating <= 3f)
				playerPowerBars[i].sprite = powerBarSprites[0];
			else if (attackRating <= 4f)
				playerPowerBars[i].sprite = powerBarSprites[1];
			else if (attackRating <= 5f)
				playerPowerBars[i].sprite = powerBarSprites[2];
			else if (attackRating <= 6f)
				playerPowerBars[i].sprite = powerBarSprites[3];
			else
				playerPowerBars[i].sprite = powerBarSprites[4];
			
			// Width is 55 per rating point, capped at 425, which is reached near rating 7.73;
			// rating 4 gives 220.
			float sizeDelta = attackRating * 55f;
			if (sizeDelta > 425f) sizeDelta = 425f;
			playerPowerBars[i].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeDelta);
		}
	
		// Set Status Text
		string status = SceneText.Localized.Legend_NormalDamage;
		// The loop stops at the first element, in slot order, that reaches rating 4, so Dark at
		// 4.5 yields the good-damage text even if Ice is at 8. When no element reaches 4, the
		// normal-damage text stays.
		for (int i = 0; i < 9; ++i)
		{
			float attackRating = 0f;
			if (totalPower[i] > 0)
			{
				attackRating = (totalPower[i] - reqPower + 10f) / 5f;
				if (attackRating < 0) attackRating = 0.2f;
			}
			else
				attackRating = 0f;

			if (attackRating >= 7f)
				{ status = SceneText.Localized.Legend_ExtremeDamage; break; }
			else if (attackRating >= 6f)
				{ status = SceneText.Localized.Legend_ExcellentDamage; break; }
			else if (attackRating >= 5f)
				{ status = SceneText.Localized.Legend_GreatDamage; break; }
			else if (attackRating >= 4f)
				{ status = SceneText.Localized.Legend_GoodDamage; break; }
		}
			
		damageStatusText.SetText(status);
		
		// Show Pointer (Tutorial)
		if (!Singleton<SaveGameManager>.Instance.SaveGame.TutorialComplete)
		{
			// Clear Pointers
			new MessageDestroyPointers();
			
			proceedButton.SetTutorialPointer(true);
		}

		// Stage Proceed Button
		proceedButton.EnableButtonAnimation();
	}
}
