/*
 * Holds Inspector references for a shop portrait view: background and stats sprite lists, portrait
 * and glow, name, level, attribute and flavour texts, element and attribute icons, stars and close
 * button. It has no logic of its own.
 */
using UnityEngine.UI;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopPortraitComp : MonoBehaviour 
{
	public SpriteListComp Background;
	public GameObject PortraitGlow;
	public Image Portrait;
	public GUILiteText Name;
	public GameObject LeaderSkillButton;
	public ElemSpriteComp FirstElemSprite;
	public ElemSpriteComp SecondElemSprite;
	public GUILiteText LevelText;
	public SpriteListComp[] Stars;
	public GameObject FinalFormText;
	public SpriteListComp StatsBox;
	public ElemSpriteComp[] AttrIcons;
	public GUILiteText[] AttrText;
	public GUILiteText FlavourText;
	public GameObject CloseButton;
    public GameObject Glow;
    public GameObject CardSparkle;
}
