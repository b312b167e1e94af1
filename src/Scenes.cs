/// <summary>
/// Names of the game scenes.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each constant holds the scene name used elsewhere to identify the scene, such as INGAME
	/// being "SceneInGame".
	/// </summary>
	public const string MAINMENU = "SceneMainMenu";
	public const string WORLDMAP = "SceneWorldMap";
	public const string CHALLENGES = "SceneChallenges";
	public const string INGAME = "SceneInGame";
	public const string SHOP = "SceneShop";
	public const string INVENTORY = "SceneInventory";
	public const string MEMORIES = "SceneMemories";
	public const string LOBBY = "SceneLobby";
	public const string CONSUMABLES = "SceneConsumables";
	public const string EQUIPMENT = "SceneEquipment";
	public const string POWERBOSS = "ScenePoweredBoss";
	public const string DAILYDUNGEON = "SceneDailyDungeon";
	public const string INTRO = "SceneIntro";
	public const string ENDING = "SceneEnding";

	/// <summary>
	/// Returns false only for INGAME. Every other string returns true, including unknown names and
	/// null, because a C# string switch with no null case falls to default.
	/// </summary>
	public static bool SceneCanSleep(string sceneName)
	{
		switch (sceneName)
		{
			case INGAME:
				return false;
			default:
				return true;
		}
	}
}
