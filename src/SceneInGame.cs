/*
 * Holds the constants, scene references and state fields for an in-game HUD scene built on
 * SceneMenuHUD. Fields marked SerializeField are filled through the Unity Inspector. The other
 * references and flags start at their C# defaults unless an initializer is given. The only
 * behaviour here is the BreakButton property, which returns the GameObject behind guiButtonDPower,
 * and an Awake override that just runs the base class's Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SceneInGame : SceneMenuHUD
{
	// "Abstract" constants
	const float TAB_SHAKE_INTERVAL = 0.04f;
	const float TAB_SHAKE_X_OFFSET = 5f;
	const float TIMER_FLICKER_INTERVAL_NORMAL = 1f;
	const float TIMER_FLICKER_INTERVAL_FAST = 0.5f;
	/// <summary>
	/// The flicker intervals pair with the thresholds by name, and both sets halve at each step:
	/// thresholds 10, 5 and 2.5 go with intervals 1, 0.5 and 0.25.
	/// </summary>
	const float TIMER_FLICKER_INTERVAL_SUPER_FAST = 0.25f;
	const float TIMER_FLICKER_NORMAL_THRESHHOLD = 10f;
	const float TIMER_FLICKER_FAST_THRESHHOLD = 5f;
	const float TIMER_FLICKER_SUPER_FAST_THRESHHOLD = 2.5f;

	[Header("SceneInGame Pointers")]
	// Game Over panel references
	private GameObject resultsScreenBG;
	private GameObject resultsGlow;
	private GameObject resultsContentArea;
	private GameObject announcementText;
	private GameObject defeatContainer;

	private GameObject guiButtonMainMenu;
	private GameObject victoryConfirmButton;
	private GameObject shareButton;
	private GameObject[] guiPanelVictoryCrowns;
	private bool[] savedCrowns;
	/// <summary>
	/// Starts null, and its dimensions are fixed only when an array is assigned, so any access
	/// needs that assignment first.
	/// </summary>
	private GameObject[,] scoreTextGobs = null;

	private GameObject guiPanelPause;
	private GameObject guiPanelConfirmationLevelSelection;
	private GameObject guiPanelSkipTutorial;
	private float guiDrawButtonCooldown = 0f;

	/// <summary>
	/// SerializeField makes Unity serialize these private fields, so they can be wired in the
	/// Inspector while staying hidden from other classes.
	/// </summary>
	[SerializeField] private GUILite guiPanelTopContainer;
	[SerializeField] private GUILiteButton guiButtonDraw;
	[SerializeField] private GameObject guiButtonPause;
	[SerializeField] private GameObject guiButtonFastForward;
	[SerializeField] private GUILiteButton guiButtonDPower;
	private GameObject guiButtonDChargerLevel;
	private bool m_isDrawPointerReady = false;

	[SerializeField] private GameObject guiDBButtonShine;
	[SerializeField] private GameObject guiDBButtonFadeIn;
	[SerializeField] private GameObject guiDBButtonGlow;
	bool m_isAnimatingDBButton;
	private GameObject guiDarkletWarning;

	private GameObject guiElementButtonBg;				// a static image of 4 elements side by
														// side, not part of the elements panel
	private GameObject guiLabelPowersAvailTitle;
	private GameObject guiLabelPowersAvail;
	[SerializeField] private GUILiteButton guiElementButtonSelect;	// the invisible button over the 4-element static image
	private GameObject guiButtonElementDark;
	private GameObject guiButtonElementWind;
	private GameObject guiButtonElementFire;
	private GameObject guiButtonElementWater;
	private GameObject guiButtonElementEarth;
	private GameObject guiButtonElementIce;
	private GameObject guiButtonElementMud;
	private GameObject guiButtonElementLightning;
	private GameObject guiButtonElementMagma;
	private GameObject guiPanelElementHighlight;
	private GameObject guiButtonElementSelected;
	/// <summary>
	/// Created empty at construction, so adding to it needs no null check.
	/// </summary>
	private List<GameObject> elementButtons = new List<GameObject>();

	// the following components require list views on top of having pointers to them in EditorSetup():

	[SerializeField] private GameObject guiPanelDReady1;
	[SerializeField] private GameObject guiPanelDReady2;
	[SerializeField] private GameObject guiPanelDReady3;
	[SerializeField] private GameObject guiPanelDReady4;
	[SerializeField] private GameObject guiPanelDReady5;
	[SerializeField] private GameObject guiPanelDReady6;
	[SerializeField] private GameObject guiPanelDReady7;
	[SerializeField] private GameObject guiPanelDReady8;
	[SerializeField] private GameObject guiPanelDReady9;
	[SerializeField] private GameObject guiPanelDReady10;
	[SerializeField] private GameObject guiPanelDReady11;
	[SerializeField] private GameObject guiPanelDReady12;

	/// <summary>
	/// The array length comes from the Inspector, not from code, so indexing must stay within what
	/// was assigned there.
	/// </summary>
	[SerializeField] private GameObject[] guiShieldIcons;
	[SerializeField] private GameObject guiShieldCountTextGob;
	private GUILiteText guiShieldCountText;
	[SerializeField] private GameObject guiPanelHUDBackground;
	private GameObject guiIceBreakOverlay;

	[SerializeField] private GUILiteText guiTextScorePoints;
	[SerializeField] private GUILiteText guiTextScoreMultiplier;

	[SerializeField] private GameObject guiPanelBossBorder;
	[SerializeField] private GUILiteText guiLabelBossName;
	[SerializeField] private GameObject[] guiPanelBossLifeIndicators;
	[SerializeField] private GameObject[] guiPanelBossLifeIndicatorsEmpty;
	/// <summary>
	/// Fully qualified because only UnityEngine is imported, not UnityEngine.UI.
	/// </summary>
	[SerializeField] private UnityEngine.UI.Image guiPanelChargerProgressMask;
	[SerializeField] private UnityEngine.UI.Image guiPanelBossLifeMask;


	// the following components DON'T require list views, but still need pointers:
	[SerializeField] private GameObject guiPanelChargerPressed;
	private GameObject guiPanelBlackOverlay;
	private GameObject guiPanelTutorialOverlay;
	private GameObject guiPanelTutorial1_Draw;

	[SerializeField] private GameObject guiPanelDrawWhiteOut;
	[SerializeField] private GameObject guiPanelDrawEffect;
	[SerializeField] private GameObject guiPanelPowerEffect;

	[SerializeField] private GameObject guiPanelBossWarning_Main;
	[SerializeField] private GUILitePanel guiPanelBossWarning_TrimTop;
	[SerializeField] private GUILitePanel guiPanelBossWarning_TropBottom;

	/// <summary>
	/// Holds no list until one is assigned.
	/// </summary>
	private List<FriendsList.FriendUser> m_leaderboard;
	private GameObject guiSideIndicatorTab;
	private GameObject guiSideIndicatorContainer;
	private GameObject guiFriendProfile;
	private GameObject guiFriendName;
	private GameObject guiFriendScore;
	private GameObject guiHitOne;
	private GameObject guiHitTwo;
	private FriendsList.FriendUser m_nextHighestFriend;
	private int m_nextHighestFriendRank;
	private ulong m_nextHighestScore;
	bool m_isShaking;
	bool m_isAnimatingTab;
	bool m_tabNeedsRefresh;
	float m_shakeTimerInterval;
	bool m_friendsIndicatorLoaded;

	// Timer stuff
	float m_bossTimer;
	float m_redFlickerInterval;
	bool m_isTimerRed;
	private GameObject guiBossTimer;

	public ComponentSettings.EnumElements CurrElement;
	bool m_bIsDisabled;
	bool m_bIsPaused;
	bool m_dBurstUsed;

	float m_chargerBarScale;
	float m_fastForwardTimer;
	float m_dPowerTemp = 0;
	float m_EarthBreakTimer;
	float m_EarthBreakDelay = 2;
	int m_scoreMultiplierTemp = 1;
	bool m_bIsDBreak;
	bool m_bIsEarthBreak;
	bool m_bIsGameStarted;
	bool m_bIsFastForwarding;

	int m_prevDBurst;
	int m_dBurst;
	Vector3 m_chargerFillerRotationAt;
	Vector2 m_chargerFillerScreenPos;

	/// <summary>
	/// Fixed at four entries, all zero at construction, and indexed from 0 to 3.
	/// </summary>
	int[] m_orbs = new int[4];

	/// <summary>
	/// These are instance fields rather than const because C# const cannot hold a struct such as
	/// Color. The three-argument constructor leaves alpha at 1.
	/// </summary>
	Color TOTAL_SCORE_TITLE_COLOR = new Color(0.55f, 0.5f, 0.5f);
	Color LOSE_COLOR  = new Color(1.0f, 0.4f, 0.35f);

	/// <summary>
	/// As a ulong the final score can never be negative. It starts at zero, like the counts below
	/// it.
	/// </summary>
	ulong m_finalScore = 0;
	int m_chargersCleared = 0;
	int m_darkDotsAlive = 0;
	int m_gold = 0;

	// Number counter
	List<GUILiteText> m_counterTexts;
	List<ulong> m_counterValues;
	List<OnNumberCounterEndDelegate> m_counterOnEnd;

	// Confirmation box
	ConfirmationBoxDelegate m_confirmationDelegate;

	// Logic
	int m_continueCount;
	InGameRoulette m_roulette;
    /// <summary>
    /// Both flags start false, so neither return nor skip happens unless one is set.
    /// </summary>
    private bool m_returnToWorldMap = false;
    private bool m_bSkipVictory = false;
    private bool m_bIsVictory;

	private GameObject finalScoretext;
	private GameObject highscoreText;

	/// <summary>
	/// Exposes the power button's GameObject rather than its GUILiteButton component, so callers
	/// get the object itself.
	/// </summary>
	public GameObject BreakButton { get { return guiButtonDPower.gameObject; } }

	/// <summary>
	/// The override adds nothing yet. It must keep the base.Awake call so that SceneMenuHUD's own
	/// Awake setup still runs.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
	}
}
