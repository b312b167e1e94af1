/*
 * Holds shared scene constants, layout tables and screen-dependent offsets as static members of
 * one static class. Most members are fixed when the type initialises; the Gacha_ and InGame_ float
 * fields start at zero and take real values only after InitGachaPixelOffsets has run, and only
 * that method writes them here. The memory tables (MemoryLevelUnlock, ComicCount, PanelCount,
 * MemoryPanelUnlockCount, MemoryPos) each have eleven entries and line up by index.
 * DownloadPrompt_Announcement and LoginRequest are public mutable statics with no value set here.
 */
using UnityEngine;

using System.Collections.Generic;

//TMP using DDDSpreadsheets;

public static class SceneSettings{
	//Offset of drop shadows
	public static readonly Vector2 ShadowOffset = new Vector2(2,-2);

	//Constant for screen touch fingerID indicating not dragging
	public const int GUI_InvalidFingerID = -88;

	public const float InGame_CounterAnimTime = 2.0f;
	public const float InGame_FadeDuration = 0.15f;

	//Default positions of In Game Power Buttons
	public static readonly Vector2 InGame_DefaultPowerButtonPos = new Vector2(0.0f,0.0f);
	/// <summary>
	/// Each button sits on a circle of radius InGame_ButtonDistance (225) around the default
	/// position; reading it here before its declaration works because it is a const. Angles run
	/// clockwise in 40 degree steps: 90, 50, 10, -30, -70, -110, -150, -190, -230. For Dark at 90
	/// degrees, (cos, sin) = (0, 1), so the position is (0, 225). The cos/sin vector is already
	/// unit length, so normalized leaves it unchanged.
	/// </summary>
	public static readonly Vector2 InGame_DarkPowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(Mathf.PI/2),Mathf.Sin(Mathf.PI/2))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_WindPowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(Mathf.PI*5.0f/18),Mathf.Sin(Mathf.PI*5.0f/18))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_LightningPowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(Mathf.PI/18),Mathf.Sin(Mathf.PI/18))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_FirePowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(-Mathf.PI*2.0f/12),Mathf.Sin(-Mathf.PI*2.0f/12))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_MagmaPowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(-Mathf.PI*3.5f/9),Mathf.Sin(-Mathf.PI*3.5f/9))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_EarthPowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(-Mathf.PI*11.0f/18),Mathf.Sin(-Mathf.PI*11.0f/18))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_MudPowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(-Mathf.PI*5.0f/6),Mathf.Sin(-Mathf.PI*5.0f/6))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_WaterPowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(-Mathf.PI*19.0f/18),Mathf.Sin(-Mathf.PI*19.0f/18))).normalized*InGame_ButtonDistance;
	public static readonly Vector2 InGame_IcePowerButtonPos = InGame_DefaultPowerButtonPos + (new Vector2(Mathf.Cos(-Mathf.PI*23.0f/18),Mathf.Sin(-Mathf.PI*23.0f/18))).normalized*InGame_ButtonDistance;
	//Power Button rad from default position
	public const float InGame_ButtonDistance = 225.0f;

	//Darkness required to break heart
	public const float InGame_DarknessBreakReq = 100.0f;

    /// <summary>
    /// Eleven rows of three values. From the fourth row on, the first column rises by 4 per row and
    /// each row's three values are 33 apart, e.g. 8, 41, 74.
    /// </summary>
    public static readonly List<int[]> MemoryLevelUnlock = new List<int[]>(){
	    new int[3] {36,69,102},
		new int[3] {0,103,103},
		new int[3] {103,103,103},
		new int[3] {8,41,74},
		new int[3] {12,45,78},
		new int[3] {16,49,82},
		new int[3] {20,53,86},
		new int[3] {24,57,90},
	    new int[3] {28,61,94},
		new int[3] {32,65,98},
		new int[3] {36,69,102}
	};
	/// <summary>
	/// Entry i is the length of PanelCount[i]: for example 5 matches the five values in
	/// {4,5,3,2,4}.
	/// </summary>
	public static readonly int[] ComicCount = new int[]{
	    2,5,3,1,
		1,2,1,1,
		1,2,2
	};
	/// <summary>
	/// Each list's values add up to the row total in MemoryPanelUnlockCount and to the number of
	/// positions in MemoryPos at the same index, e.g. index 1 gives 4+5+3+2+4 = 18 and 14+4+0 = 18.
	/// </summary>
	public static readonly List<int>[] PanelCount = new List<int>[]{
	    new List<int>{4,1},
		new List<int>{4,5,3,2,4},
		new List<int>{4,4,5},
		new List<int>{5},
		new List<int>{3},
		new List<int>{3,3},
		new List<int>{3},
		new List<int>{3},
		new List<int>{3},
	    new List<int>{3,1},
		new List<int>{4,4}
	};
	/// <summary>
	/// Row sums are 5, 18, 13, 5, 3, 6, 3, 3, 3, 4, 8, which match the PanelCount totals and the
	/// MemoryPos list sizes; changing one table without the others breaks that agreement.
	/// </summary>
	public static readonly int[][] MemoryPanelUnlockCount = new int[][]{
		new int[3] {2,2,1},
		new int[3] {14,4,0},
		new int[3] {13,0,0},
		new int[3] {1,2,2},
		new int[3] {1,1,1},
		new int[3] {2,2,2},
		new int[3] {1,1,1},
		new int[3] {1,1,1},
		
		new int[3] {1,1,1},
		new int[3] {1,1,2},
		new int[3] {4,2,2}
	};
	//Hardcoded indicies of all the memory locations in each memory book
	public static readonly List<Vector2>[] MemoryPos = new List<Vector2>[]{
	    new List<Vector2>{
			// The first list holds five positions, the same count as its row sums in PanelCount
			// and MemoryPanelUnlockCount; one entry in the second list reuses
			// InGame_ButtonDistance as its y value, so it moves if that constant changes.
			new Vector2(-120,219),
			new Vector2(181.5f,219),
			new Vector2(-150.5f,-185),
			new Vector2(151,-185),
			new Vector2(0,0),
		},
		new List<Vector2>{
		    new Vector2(0,289),
		    new Vector2(0,74),
		    new Vector2(5,-218),
		    new Vector2(176,-193),
			new Vector2(-140,274),
			new Vector2(132,274),
			new Vector2(0,14.5f),
			new Vector2(-144,-260),
			new Vector2(156.5f,-260),
		    new Vector2(-149,260.5f),
			new Vector2(136,260.5f),
			new Vector2(0,-142),
			new Vector2(0,SceneSettings.InGame_ButtonDistance),
			new Vector2(0,-162.5f),
			new Vector2(0,260),
			new Vector2(-116.5f,-41),
			new Vector2(176,-41),
			new Vector2(0,-301)
		},
		new List<Vector2>{
		    new Vector2(0,254),
			new Vector2(-165,-1),
			new Vector2(136.5f,-1),
			new Vector2(0,-254.5f),
			new Vector2(0,253.5f),
			new Vector2(-99,-9),
            new Vector2(-119.5f,-262.5f),
            new Vector2(155,-147.5f),
			new Vector2(-145.5f,286.5f),
			new Vector2(123.5f,286.5f),
			new Vector2(-140.5f,67),
			new Vector2(132,67),
			new Vector2(0,-220)
        },
		new List<Vector2>{
		    new Vector2(0,239),
		    new Vector2(-60,-48),
			new Vector2(137,-48),
			new Vector2(-103.5f,-285.5f),
			new Vector2(190,-285.5f)
		},
		new List<Vector2>{
		    new Vector2(0,168.5f),
		    new Vector2(-108.5f,-233),
			new Vector2(152,-233)
		},
		new List<Vector2>{
		    new Vector2(0,269.5f),
			new Vector2(0,-5.5f),
			new Vector2(0,-235),
			new Vector2(-71,271.5f),
			new Vector2(0,123.5f),
			new Vector2(0,-264.5f)
		},
	    new List<Vector2>{
	    	new Vector2(-91,236.5f),
	    	new Vector2(-119,-166),
			new Vector2(139.5f,0)
	    },
		new List<Vector2>{
		    new Vector2(0,258.5f),
		    new Vector2(-3.5f,-84.75f),
			new Vector2(0,-274)
		},
		new List<Vector2>{
		    new Vector2(4.5f,272),
		    new Vector2(-92.5f,-130),
			new Vector2(46.5f,-130)
		},
	    new List<Vector2>{
	    	new Vector2(0,268.5f),
	    	new Vector2(-144.5f,-135),
			new Vector2(157.5f,-135),
			new Vector2(0,0)
	    },
		new List<Vector2>{
			new Vector2(-90.5f,273.5f),
			new Vector2(188,273.5f),
			new Vector2(0,32),
			new Vector2(0,-241.5f),
			new Vector2(-154.5f,243),
			new Vector2(115.5f,243),
			new Vector2(0,1),
			new Vector2(0,-241.5f)
		}
	};
	/// <summary>
	/// Six fixed positions, each listed once.
	/// </summary>
	public static readonly Vector2[] Victory_SparklePos = new Vector2[]{
		new Vector2(310,97),
		new Vector2(-31,-159),
		new Vector2(-297,490),
		new Vector2(122,567),
		new Vector2(-251,33),
		new Vector2(51,-417)
	};
	//---------- Miscellaneous Settings ----------
	public static AWSAppDataManager.Announcements DownloadPrompt_Announcement = new AWSAppDataManager.Announcements(); //Language String
	public const string DownloadPrompt_ID = "DownloadPrompt";
	public const string DownloadPrompt_Language = "English";
	public const string DownloadPrompt_Content = "Download to enjoy the full game!";
	public const string DownloadPrompt_Title = "Update Now";
	public const string DownloadPrompt_URL = "";
	/// <summary>
	/// Bordered_Content_Height and Content_Area_Width are compile-time constants, unlike the offset
	/// fields below, which change with screen size.
	/// </summary>
	public const int Bordered_Content_Height = 820;
	public const int Content_Area_Width = 720;

	/// <summary>
	/// All of these stay 0 until InitGachaPixelOffsets runs, so reading them earlier yields zero
	/// layout.
	/// </summary>
	public static float Gacha_Top_HUD_Clearence = 0;
	public static float Gacha_Bottom_HUD_Clearence = 0;
	public static float Gacha_Total_HUD_Clearence = 0;
	public static float Gacha_Total_BG_Clearence = 0;
	public static float Gacha_BG_Offset = 0;
	public static float Gacha_Content_Offset = 0;
	public static float Gacha_Adjusted_Aspect = 0;

	public static float InGame_Top_HUD_Clearence = 0;
	public static float InGame_Bottom_HUD_Clearence = 0;
	public static float InGame_Total_HUD_Clearence = 0;
	public static float InGame_BG_Offset = 0;
	public static float InGame_Total_BG_Clearence = 0;
	public static float InGame_Content_Offset = 0;
	/// <summary>
	/// Divides fixed pixel heights by an adjusted aspect, so a wider screen gives smaller
	/// clearances. The results reflect Screen size at the time of the call; nothing here recomputes
	/// them later.
	/// </summary>
	public static void InitGachaPixelOffsets(){
		//------ Gacha Related Stuff ------
		Gacha_Adjusted_Aspect = (float)Screen.width/(float)Screen.height * (1280.0f/960);
		// Screen aspect times 4/3. At 1920x1080 this is 16/9 * 4/3 = 64/27, about 2.370.
		Gacha_Top_HUD_Clearence = (196/Gacha_Adjusted_Aspect);
		Gacha_Bottom_HUD_Clearence = (124/Gacha_Adjusted_Aspect);
		Gacha_Total_HUD_Clearence = Gacha_Top_HUD_Clearence + Gacha_Bottom_HUD_Clearence;
		// At 1920x1080 the top is 196*27/64 = 82.6875 and the bottom is 52.3125, so the total is
		// 135 and this offset is 30.375 / -2 = -15.1875.
		Gacha_BG_Offset = (Gacha_Top_HUD_Clearence - Gacha_Bottom_HUD_Clearence)/-2;
		float temp_res = (640/Gacha_Adjusted_Aspect)/2.0f; //Target height for Bordered_Content
		float temp_BG_res = (284/Gacha_Adjusted_Aspect)/2.0f; //Target height for BG
		Gacha_Total_BG_Clearence = temp_res + temp_BG_res;
		// At 1920x1080, temp_res = 135 and temp_BG_res = 59.90625, giving a total of 194.90625 and
		// an offset of 37.546875.
		Gacha_Content_Offset = (temp_res-temp_BG_res)/2;

		//------ In Game related Stuff ------
		InGame_Top_HUD_Clearence = (115/Gacha_Adjusted_Aspect);
		// The in-game values reuse Gacha_Adjusted_Aspect, so they depend on it having been set at
		// the top of this method.
		InGame_Bottom_HUD_Clearence = (140/Gacha_Adjusted_Aspect);
		InGame_Total_HUD_Clearence = InGame_Top_HUD_Clearence + InGame_Bottom_HUD_Clearence;
		// At 1920x1080 the top is 48.515625 and the bottom is 59.0625; since the bottom is larger,
		// the offset comes out positive, about 5.27.
		InGame_BG_Offset = (InGame_Top_HUD_Clearence - InGame_Bottom_HUD_Clearence)/-2;
		float temp_IG_res = (478/Gacha_Adjusted_Aspect)/2.0f; //Target height for Bordered_Content
		float temp_IG_BG_res = (316/Gacha_Adjusted_Aspect)/2.0f; //Target height for BG
		InGame_Total_BG_Clearence = temp_IG_res + temp_IG_BG_res;
		InGame_Content_Offset = (temp_IG_res-temp_IG_BG_res)/2;
	}
	//Server IRequest Settings
	public static IRequest<string> LoginRequest;
}
