/*
 * Turns server-delivered user messages into in-game rewards and holds the S3 endpoint, region and
 * admin constants. ProcessMessages routes each message by substring checks on its Item. VIP,
 * level-unlock and king-bundle items are applied at once and show their own confirmation box.
 * Every other item is parsed by ParseResourceType into a type and count pair, and all pairs are
 * passed together to ItemSettings.ProcessReward and shown in one reward box. Items take the form
 * "name" or "name:count", with the count defaulting to 1.
 */
using System.Collections.Generic;

/// <summary>
/// Settings for the http connections
/// </summary>
public class ServerSettings
{
	public enum ServerRegion
	{
		USA_east = 0,
		Singapore,
		Euro_east
	}

	/// <summary>
	/// ServerUrls and ServerNames each have three entries, matching this length.
	/// </summary>
	public const int SERVER_URLS_LENGTH = 3;

	///S3 Bucket URL Part
	public static readonly string[] ServerUrls = new string[]
	{
		"s3.amazonaws.com",
		"s3-ap-southeast-1.amazonaws.com",
		"s3-eu-central-1.amazonaws.com",
	};

	public static readonly string[] ServerNames = new string[]
	{
		"global",
		"singapore",
		"frankfurt",
	};

	/// <summary>
	/// The Admin user data will be always fetched.
	/// </summary>
	public const string ADMIN_USERNAME = "admin";
	public const string ADMIN_DISPLAY_NAME = "Admin";
	/// <summary>
	/// Admin Darklet ID, Level, used for rankings and price raising(but always remains the lowest)
	/// </summary>
	public const int ADMIN_DARKLET_ID = 74; // Unicorn
	public const int ADMIN_DARKLET_LEVEL = 10;

	public const double TimeoutInMilliseconds = 90000.0;

	public const string FREE_VIP_REWARD_ID = "free-vip";
	public const string SPECIFIED_DARKLET_ID = "free-darklet-";
	public const string LEVEL_UNLOCK = "level-unlock";
	public const string FREE_GENERIC_REWARD = "free-generic-reward-";
	public const string FREE_KING_BUNDLE = "free-king-bundle";

	/// <summary>
	/// The part before the first colon picks the type, and the count after it is read separately by
	/// the caller. Specified-darklet items also append an {id, level, count} entry to
	/// ItemSettings.SpecifiedDarkletRedemption as a side effect.
	/// </summary>
	private static ResourceType ParseResourceType(string rewardString)
	{
		string cleanRewardString;
		if (rewardString.Contains(":"))
		{
			cleanRewardString = (rewardString.Split(':'))[0];
		}
		else
		{
			cleanRewardString = rewardString;
		}



		if (cleanRewardString.Contains(SPECIFIED_DARKLET_ID))
		{
			int num;
			if (rewardString.Contains(":"))
			{
				num = int.Parse((rewardString.Split(':'))[1]);
			}
			else
			{
				num = 1;
			}
			// For example, "free-darklet-74-10:2" splits into free, darklet, 74, 10, giving id 74,
			// level 10 and count 2. Level stays 1 when there is no fourth part.
			string[] array = cleanRewardString.Split('-');
			int num2 = -1;
			int level = 1;

			if(array.Length >= 4)
			    int.TryParse(array[3], out level);
			
			if (int.TryParse(array[2], out num2) && num2 != -1)
			{
				ItemSettings.SpecifiedDarkletRedemption.Add(new int[]
				{
					num2,
					level,
					num
				});
				return ResourceType.SPECIFIED_DARKLET;
			}
			if (UnityEngine.Debug.isDebugBuild)
			{
				UnityEngine.Debug.LogWarning("Invalid darklet gift message!");
			}
			return ResourceType.NONE;
		}
		else if (cleanRewardString.Contains("free-generic-reward-"))
		{
			// "free-generic-reward-10:5" splits into four parts, and the fourth, 10, is cast
			// directly to ResourceType. A non-numeric fourth part makes int.Parse throw.
			string[] array2 = cleanRewardString.Split('-');
			int num3 = int.Parse(array2[3]);
			return (ResourceType)num3;
		}
		else
		{
			// Names not listed here map to NONE.
			switch (cleanRewardString)
			{
				case "free-morph-common":
					return ResourceType.COMMON_GACHA;
				case "free-morph-premium":
					return ResourceType.PREMIUM_GACHA;
				case "free-aether":
					return ResourceType.PURE_AETHER;
				case "free-elemateria":
					return ResourceType.ELEMATARIA;
				case "energy":
					return ResourceType.ENERGY;
                case "fire-orb":
                    return ResourceType.FIRE_ORB;
                case "water-orb":
                    return ResourceType.WATER_ORB;
                case "air-orb":
                    return ResourceType.AIR_ORB;
                case "earth-orb":
                    return ResourceType.EARTH_ORB;
				default:
					return ResourceType.NONE;
			}
		}
	}

	/// <summary>
	/// Expects "free-vip:N" with N from 1 to 4. For example, "free-vip:2" unlocks tier index 1,
	/// shows the second tier name and uses icon vip_icont1. A missing colon throws, and an N
	/// outside 1 to 4 leaves the tier name empty.
	/// </summary>
	private static void ProcessVIPReward(string reward)
	{
		string numString = (reward.Split(':'))[1];
		int num = int.Parse(numString);
		SaveGameManager.Instance.SaveGame.UnlockVIPTier(num - 1,true);
		string empty = string.Empty;
		switch (num)
		{
			case 1:
				empty = SceneText.Localized.VIP_TierNameOne;
				break;
			case 2:
				empty = SceneText.Localized.VIP_TierNameTwo;
				break;
			case 3:
				empty = SceneText.Localized.VIP_TierNameThree;
				break;
			case 4:
				empty = SceneText.Localized.VIP_TierNameFour;
				break;
		}
		new ConfirmationBox(string.Format(SceneText.Localized.VIP_TierUnlockPopupMessage, empty), SceneText.Localized.General_Rewards, false, "VIP Unlock", "Textures/GUI/MenuHUD/vip_icont" + (num - 1), false);
	}

	/// <summary>
	/// Expects "level-unlock:N". For example, "level-unlock:5" with LastClearedLevel 2 sets it to
	/// 4, grants all three crowns on levels 1 to 4, corrects the crown achievement, saves and shows
	/// a popup. If progress is already 4 or higher, nothing changes and no popup appears, so
	/// progress never goes down.
	/// </summary>
	private static void ProcessLevelUnlock(string reward)
	{
		string numString = (reward.Split(':'))[1];
		int num = int.Parse(numString);
		if (SaveGameManager.Instance.SaveGame.LastClearedLevel < num - 1)
		{
			SaveGameManager.Instance.SaveGame.LastClearedLevel = num - 1;
			for (int i = 1; i < num; ++i)
			{
				SaveGameManager.Instance.SaveGame.SetAchievementCrowns(i, new bool[]
				{
					true,
					true,
					true
				});
			}
			SaveGameManager.Instance.SaveGame.CorrectAchievementCrownAchievement();
			SaveGameManager.Instance.SaveGame.Save(true);
			new ConfirmationBox(string.Format(SceneText.Localized.Notifications_LevelUnlock, numString), SceneText.Localized.General_Rewards, false, "Level Unlock", string.Empty, false);
		}
	}

	public static void ProcessMessages(UserDataManager.Message message)
	{
		ProcessMessages(new List<UserDataManager.Message>()
		{
			message
		});
	}

	public static void ProcessMessages(List<UserDataManager.Message> messages)
	{
		List<int[]> redeemRewardInfo = new List<int[]>();
		foreach (UserDataManager.Message current in messages)
		{
			// The checks run in this order on substrings, so an item containing "free-vip"
			// anywhere takes the VIP path, even if it also matches a later check.
			if (current.Item.Contains("free-vip"))
			{
				ProcessVIPReward(current.Item);
			}
			else if (current.Item.Contains("level-unlock"))
			{
				ProcessLevelUnlock(current.Item);
			}
			else if (current.Item.Contains("free-king-bundle"))
			{
				SaveGameManager.Instance.SaveGame.NumPrePurchasedPremium = 101;
				new ConfirmationBox("The Dark Dot King Bundle is now available for free!", SceneText.Localized.General_Rewards, false, "Level Unlock", "Textures/GUI/Lobby/darkdotkingbundle_image", false);
			}
			else
			{
				// Count comes from the text after the first colon, or 1. Items that parse to NONE
				// are still added to the batch.
				int num;
				if (current.Item.Contains(":"))
				{
					num = int.Parse((current.Item.Split(':'))[1]);
				}
				else
				{
					num = 1;
				}
				ResourceType resourceType = ParseResourceType(current.Item);
				redeemRewardInfo.Add(new int[]
				{
					(int)resourceType,
					num
				});
			}
		}
		// The batch and its reward box appear only when at least one item reached the generic
		// path.
		if (redeemRewardInfo.Count > 0)
		{
			ItemSettings.ProcessReward(redeemRewardInfo);
			new ConfirmationBox(string.Empty, false, "Reward", redeemRewardInfo);
		}
	}
}
