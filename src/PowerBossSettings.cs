/*
 * Settings for powered-boss encounters: a timer, dampening constants, the stage at which each
 * element's boss unlocks, a reward table, and a lookup for share-image addresses. Every member is
 * const or static, so the public constructor creates an instance with nothing in it.
 * PoweredBossDampening rises in steps of 20 but repeats at checkpoint boundaries (60, 60 and 100,
 * 100). It has ten entries, while its comments label only nine checkpoint/boss pairs.
 */
using UnityEngine;
using System.Collections.Generic;

using static NetworkData;

public class PowerBossSettings {
	public const float BossTimer = 60f;
	/// <summary>
	/// 20 matches the step between most adjacent entries in PoweredBossDampening, for example 20 to
	/// 40 to 60.
	/// </summary>
	public const float PoweredBossDampeningIncrement = 20f;
	public const int TierOneTryThreshold = 1;
	public const int TierTwoTryThreshold = 5;

	// stage at which each boss unlocks
	public const int AirBossStageUnlock = 4;
	/// <summary>
	/// From Lightning onward the unlock stages are 4 apart (12, 16, …, 36); Air's unlock at 4 sits
	/// before that sequence.
	/// </summary>
	public const int LightningBossStageUnlock = 12;
	public const int FireBossStageUnlock = 16;
	public const int MagmaBossStageUnlock = 20;
	public const int EarthBossStageUnlock = 24;
	public const int MudBossStageUnlock = 28;
	public const int WaterBossStageUnlock = 32;
	public const int IceBossStageUnlock = 36;

	// public constructor for PowerBossSettings
	public PowerBossSettings() { }

	// Values are used to increment the dampeningAdjustment on the selected world in accordance with the checkpoint and boss 
	public static readonly List<float> PoweredBossDampening = new List<float>()
	{
		20f, 	// CP1B1
		40f, 	// CP1B2
		60f, 	// CP1B3
		60f, 	// CP2B1
		80f, 	// CP2B2
		100f, 	// CP2B3
		100f, 	// CP3B1
		120f, 	// CP3B2
		140f, 	// CP3B3
		160f,
	};

	/// <summary>
	/// Index 0 is an empty list, so BossRewards[0][t] throws for any t. Indices 1 to 8 follow the
	/// commented order Air, Lightning, Fire, Magma, Earth, Mud, Water, Ice. Each element has three
	/// lists of int pairs: the first is always {1, 20} and the last is always {0, 50}. The middle
	/// list holds one or two pairs whose second numbers add up to 20; for Lightning that is {2, 10}
	/// and {4, 10}.
	/// </summary>
	public static readonly List<List<List<int[]>>> BossRewards = new List<List<List<int[]>>>()
	{
		new List<List<int[]>> {}, //filler so that indexing works as intended
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{2, 20}},	 // AIR
														 	 		  new List<int[]>(){new int[]{0, 50}}},
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{2, 10}, new int[]{4, 10}}, // LIGHTNING
															  		  new List<int[]>(){new int[]{0, 50}}},
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{4, 20}},	 // FIRE
														 	 		  new List<int[]>(){new int[]{0, 50}}},
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{3, 10}, new int[]{4, 10}}, // MAGMA
												 	 	 		 	  new List<int[]>(){new int[]{0, 50}}},
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{3, 20}}, // EARTH
														 	 		  new List<int[]>(){new int[]{0, 50}}},
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{3, 10}, new int[]{5, 10}}, // MUD
														 	 		  new List<int[]>(){new int[]{0, 50}}},
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{5, 20}},	 // WATER
														 	 		  new List<int[]>(){new int[]{0, 50}}},
		new List<List<int[]>>(){ new List<int[]>(){new int[]{1, 20}}, new List<int[]>(){new int[]{2, 10}, new int[]{5, 10}}, // ICE
														 	 		  new List<int[]>(){new int[]{0, 50}}}
	};

	// share image for the powered boss of the given world
	public static string GetPoweredBossSharePicLink(WorldElements world) {
		// Each matched world appends a fixed image path to AWSAppDataManager.GetResourcesURL(),
		// and Lightning uses the Electric image name. Any other value, such as Dark or World_Map,
		// returns string.Empty, so callers get no usable address for those worlds.
		switch (world)
		{
			case WorldElements.Wind:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Air.jpg";
			case WorldElements.Earth:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Earth.jpg";
			case WorldElements.Lightning:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Electric.jpg";
			case WorldElements.Fire:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Fire.jpg";
			case WorldElements.Ice:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Ice.jpg";
			case WorldElements.Magma:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Magma.jpg";
			case WorldElements.Mud:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Mud.jpg";
			case WorldElements.Water:
				return AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/powered-boss/PB_Water.jpg";
			default:
				return string.Empty;
		}
	}
}
