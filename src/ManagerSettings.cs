using UnityEngine;

using static NetworkData;

public static class ManagerSettings
{
	// this var will be globally available for infinite number of worlds
	public static readonly string [] World_Elems = new string[] {"Dark", "Wind", "Lightning", "Fire", "Magma", "Earth", "Mud", "Water", "Ice", "Tutorial"};	
	public static int World_MaxLevelCount = 103;
	public static WorldElements World_CurrentElement = WorldElements.World_Map;
	public static StageTypes World_CurrentStageType = StageTypes.None;

	/// <summary>
	/// Pairs are symmetric: Wind/Earth, Lightning/Mud, Fire/Water, Magma/Ice each map to the other,
	/// so adding an element means adding both directions.
	/// </summary>
	public static WorldElements GetOpposingElem (WorldElements elem) {
		switch (elem)
		{
			case WorldElements.Wind:
				return WorldElements.Earth;
			case WorldElements.Lightning:
				return WorldElements.Mud;
			case WorldElements.Fire:
				return WorldElements.Water;
			case WorldElements.Magma:
				return WorldElements.Ice;
			case WorldElements.Earth:
				return WorldElements.Wind;
			case WorldElements.Mud:
				return WorldElements.Lightning;
			case WorldElements.Water:
				return WorldElements.Fire;
			case WorldElements.Ice:
				return WorldElements.Magma;
			// Dark, Tutorial, World_Map and any other value have no opposite and fall back to
			// World_Map, which callers can test as "no pairing".
			default:
				return WorldElements.World_Map;
		}
	}

	/// <summary>
	/// Daily element names differ from world names (AIR is Wind, ELECTRIC is Lightning); anything
	/// unmatched becomes Dark rather than failing.
	/// </summary>
	public static WorldElements ConvertToWorldElem (DailyElements element) {
		switch (element)
		{
			case DailyElements.AIR:
				return WorldElements.Wind;
			case DailyElements.EARTH:
				return WorldElements.Earth;
			case DailyElements.ELECTRIC:
				return WorldElements.Lightning;
			case DailyElements.FIRE:
				return WorldElements.Fire;
			case DailyElements.ICE:
				return WorldElements.Ice;
			case DailyElements.MAGMA:
				return WorldElements.Magma;
			case DailyElements.MUD:
				return WorldElements.Mud;
			case DailyElements.WATER:
				return WorldElements.Water;
			default:
				return WorldElements.Dark;
		}
	}

	/// <summary>
	/// Level_WorldBorder is a float, so level / 35f is real division and CeilToInt rounds up to the
	/// count of 35-level bands begun. Level 10 gives floor(12.5 + 10*1*0.25) = 15; level 40 gives
	/// floor(50 + 40*2*0.25) = 70; level 0 gives 0.
	/// </summary>
	public static int CalculatePowerDampening(int level) {
		return Mathf.FloorToInt(level * 1.25f + (level * Mathf.CeilToInt(level / Level_WorldBorder) * 0.25f));
	}

	// camera
	public const float Camera_OrthoRatio = 1.33f;
	public const float Camera_OrthoSpeed = 10;
	public const float Camera_FastSpeed = 250;		 
	// 0 will be ignored (direct set)
	public const float Camera_CamAutoSpeed = 0;
	public const float Camera_SideBar = 0; 

	// dialogue
	public const int Dialogue_DialogueGUIDepth = 0;
	public const int Dialogue_PortraitGUIDepth = 1;
	public const int Dialogue_DialogueFPS = 5;
	public const float Dialogue_BoxLeftOffset = 179;
	public const float Dialogue_BoxRightOffset = 10;
	public const float Dialogue_TextLeftOffset = 205;
	public const float Dialogue_TextRightOffset = 24;

	
	// drawing	[old]
	public const string Drawing_LineMaterial = "Materials/Misc/mat_line";
	public const float Drawing_GradientThreshold = 1f;
	public const int Drawing_GridInternal = 10;					// internal for the grid
	/// <summary>
	/// 200 is 10 squared plus 10 squared, the squared diagonal of one grid cell, so distances can
	/// be compared without a square root.
	/// </summary>
	public const float Drawing_GridDiagonalSQ = 200f;			// squared diagonal of size 10x10 
	public const float Drawing_MinDistance = 15f;				// 900 = 30px away & 225 = 15px away (5.23002f when diagonal evaluated aka root 200) // 200 = 14.142f // 50 = 7.0710 	// The formula for finding a point P on the line AB at distance D from A is:	P = A + D*(B - A)/|B - A|


	// Player Flocking
	public const float Flock_PlayerSpeed = 100f;
	public const float Flock_PlayerSeparationStrength = 5f;
	public const float Flock_PlayerSeparationRadius = 10f;
	public const float Flock_PlayerSeekStrength = 40f;


	// input
	public const float Input_TouchTimeout = 0.5f;
	/// <summary>
	/// Compared against squared distances like the drawing thresholds, so 900 stands for 30 pixels.
	/// </summary>
	public const float Input_TouchDistanceThreshold = 900f;
	public const float Input_MoveThreshold = 900f;
	public const int Input_MockFingerID = 88;

	// level editor
	public const float LevelEdit_DefaultObstacleZ = 0;
	public const float LevelEdit_DefaultChargerZ = -1;
	public const float LevelEdit_DefaultFlockZ = -10;
	public const int LevelEdit_Threshold = 5;
	public const float LevelEdit_LineWidthStart = 3;
	public const float LevelEdit_LineWidthEnd = 3;
	public const int LevelEdit_BoxWidth = 200;
	public const int LevelEdit_BoxHeight = 720;

	/// <summary>
	/// Shared empty value for editor fields; a const string keeps it usable in switch labels and
	/// attributes.
	/// </summary>
	public const string LevelEdit_EmptyString = "";

	// grid
	public const int Level_PixelToCoor = 10;			// each sprite grid block is 10px^2
	public const int Level_PixelToWorldUnitRatio = 2;	// 10px = 20wu
	public const float Level_BoundExtent = 50f; // along a particular axis
	/// <summary>
	/// Also the band width used by CalculatePowerDampening, so changing it shifts every dampening
	/// value.
	/// </summary>
	public const float Level_WorldBorder = 35f;	// this world's boundaries are controlled by the grid

	public const float Level_DefaultY = 0;

	public const string Level_MapPath = "Materials/Tile/";
	public const string Level_TerrainObjectName = "Terrain";

	public const string Level_XMLPath = "LevelData";


	// world
	public const int World_BaseRequiredPower = 0;

	// obstacle
	public const int Obstacle_InvalidID = -1;
	public const float Obstacle_MinTrapSize = 6.4f;					// leave enough room for player & charger 
	/// <summary>
	/// Must match the pixel size the obstacle textures are resized to, or editor sizes will not
	/// line up.
	/// </summary>
	public const int Obstacle_TextureSize = 64;						// keep in sync with resized targets
	public const float Obstacle_RealToTextureSize = 10.0f;			// converts real obstacle size to numbers that match the editor's times 64
	public const float Obstacle_DefaultY = 0;

	// scene
	public const float Scene_FadeIntensity = 1.0f;

	// update
	public const int Update_JobListSize = 64;
	public const float Update_SlowMoTimeFactor = 0.1f;		// time multiplier when slowed down


	// Resources
	public const string ResourcePathFiles = "resources";
	public const string StringResourceFiles = "StringRes_";
	public const string DarkletFiles = "darkletdata";
	public const string GachaGroupsFile = "gachagrpsdata";
	public const string GachaTypesFile = "gachatypesdata";
	public const string EquipmentTypesFile = "equipmentdata";
}
