/*
 * Two asset types created from the Create menu through CreateAssetMenu: one holds an array of
 * string rows, the other GUI sprites for borders, element icons, stat icons and resources.
 */
using UnityEngine;

[CreateAssetMenu]
public class AchievementStats : ScriptableObject
{
	public string[] Rows;
}

[CreateAssetMenu]
public class GUIStats : ScriptableObject
{
	//4 borders


	[Header("Borders")]
	public Sprite CommonBorder;
	public Sprite BronzeBorder;
	public Sprite SilveBorder;
	public Sprite GoldBorder;
	/// <summary>
	/// Header attributes only group fields in the Inspector and don't change how data is stored.
	/// </summary>
	[Header("Elem Icons")]
	public Sprite DarkElemIcon;
	public Sprite WindElemIcon;
	public Sprite ElecElemIcon;
	public Sprite FireElemIcon;
	public Sprite MagmaElemIcon;
	public Sprite EarthElemIcon;
	public Sprite MudElemIcon;
	public Sprite WaterElemIcon;
	public Sprite IceElemIcon;
	public Sprite AllElemIcon;
	public Sprite BreakerElemIcon;
	public Sprite HealElemIcon;
	//lvl, rank, fav, xp
	public Sprite ShieldIcon;
	public Sprite LvlIcon;
	public Sprite RankIcon;
	public Sprite FavIcon;
	public Sprite XpIcon;
	/// <summary>
	/// An array, so its order decides which sprite each index gets.
	/// </summary>
	public Sprite[] ResourceSprites;
}
