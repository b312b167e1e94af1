using System.Collections.Generic;

/// <summary>
/// Static settings for VIP Reward Amounts.
/// 
/// Item Types:
///1 => Pure Aether
///0 => Elemateria
///10 => Energy
///26 => Random Darklet Package
///58 => Darklet Star Glyph
///37 => Light Glyph
///47 => Time Glyph
///66 => Terror Glyph
///70 => Freeze Glyph
///71 => Shock Glyph
///23 => New Weapon Box
/// </summary>
public class VipSettings
{
	/// <summary>
	/// Must match the number of entries in PureAetherRequirements and RewardAmounts.
	/// ServerSettings.ProcessVIPReward also assumes 4 tiers.
	/// </summary>
	public const int NumTiers = 4;

	/// <summary>
	/// Index i is the Pure Aether threshold for tier i, in rising order.
	/// </summary>
	public static readonly int[] PureAetherRequirements = { 38, 388, 688, 1288 };

	/// <summary>
	/// Outer index is the tier, matching PureAetherRequirements. Each entry is an item built by
	/// ItemSettings.New from a type and an amount.
	/// </summary>
	public static readonly List<List<int[]>> RewardAmounts = new List<List<int[]>>()
	{
		new List<int[]>() //Silver VIP Reward
		{
			ItemSettings.New(ResourceType.PURE_AETHER, 38),//1=Pure Aether
			ItemSettings.New(ResourceType.ELEMATARIA, 1888),//0=Elemateria
			ItemSettings.New(ResourceType.ENERGY, 88),//10=Energy
			ItemSettings.New(ResourceType.COMMON_GACHA, 1),//26=Random Darklet Package
			ItemSettings.New(ResourceType.UNCOMMON_GACHA, 1),//58=Darklet Star Glyph
			ItemSettings.New(ResourceType.RANDOM_CORE_PART, 1)//37=Light Glyph
        },

		new List<int[]>() //Gold VIP Reward
		{
			ItemSettings.New(ResourceType.PURE_AETHER, 88),//1=Pure Aether
			ItemSettings.New(ResourceType.ELEMATARIA, 3888),//0=Elemateria
			ItemSettings.New(ResourceType.ENERGY, 188),//10=Energy
			ItemSettings.New(ResourceType.COMMON_GACHA, 3),//26=Random Darklet Package
			ItemSettings.New(ResourceType.ENERGY, 1),//47=Time Glyph
			ItemSettings.New(ResourceType.RANDOM_CORE_PART, 1),//66=Terror Glyph
			ItemSettings.New(ResourceType.RANDOM_CORE_PART, 1)//63=Freeze Glyph
        },

		new List<int[]>() //Plat VIP Reward
		{
			ItemSettings.New(ResourceType.PURE_AETHER, 138),//1=Pure Aether
			ItemSettings.New(ResourceType.ELEMATARIA, 6888),//0=Elemateria
			ItemSettings.New(ResourceType.ENERGY, 288),//10=Energy
			ItemSettings.New(ResourceType.COMMON_GACHA, 5),//26=Random Darklet Package
			ItemSettings.New(ResourceType.RANDOM_CORE_PART, 1),//64=Freeze Glyph
			ItemSettings.New(ResourceType.RANDOM_CORE_PART, 1),//67=Shock Glyph
			ItemSettings.New(ResourceType.ENERGY, 1)//47=Time Glyph
		},

		new List<int[]>() //Platinum VIP Reward
		{
			ItemSettings.New(ResourceType.PURE_AETHER, 238),//1=Pure Aether
			ItemSettings.New(ResourceType.ELEMATARIA, 8888),//0=Elemateria
			ItemSettings.New(ResourceType.ENERGY, 388),//10=Energy
			ItemSettings.New(ResourceType.COMMON_GACHA, 8),//26=Random Darklet Package
			ItemSettings.New(ResourceType.RANDOM_CORE_PART, 1),//65=Spark Glyph
			ItemSettings.New(ResourceType.ENERGY, 2),//47=Time Glyph
			ItemSettings.New(ResourceType.CORE_PART_BUNDLE, 12)//23=New Weapon Box
		}
	};
}
