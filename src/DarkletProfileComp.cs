/*
 * Holds Inspector references for one darklet profile slot: portrait, leader header, border, level
 * text, element icons and button, with no logic.
 */
using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class DarkletProfileComp : MonoBehaviour 
{
	public GUILitePanel Portrait;
	public GameObject LeaderHeader;
	public ItemBorderSpriteComp Border;
	public TextMeshProUGUI LevelText;
	public ElemSpriteComp FirstElem;
	public ElemSpriteComp SecondElem;
	public GUILiteButton Button;
}
