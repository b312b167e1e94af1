using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Level Editor
/// 
/// Note: Make sure SetEditorFunction Always changes to an acceptable Editor Functions 
/// because there are only valid functions for current editor mode
/// </summary>
public class LevelEditManager : MonoBehaviour 
{
	private static LevelEditManager m_instance = null;
	private LevelEditManager() {}
	public static LevelEditManager Instance
	{
		get
		{
			// The component is created lazily on first access, but never once quitting has
			// started. In that case, this returns whatever instance is left, which may be null.
			if (m_instance == null && !m_bIsQuitting)
			{
				m_instance = new GameObject("LevelEditManager").AddComponent<LevelEditManager>();
			}
			if (m_bIsQuitting) {
				Debug.Log ("LevelEditManager is quitting.. Cannot create");
			}
			return m_instance;
		}
	}
	#region Clean Up

	public static bool IsQuitting
	{
		set { m_bIsQuitting = value; }
	}
	public void CleanUp()
	{
		// must unload asset bundle before do anything else
		if(mIsInit)
		{
			DDAssetBundleManager.Instance.UnloadLevelDataBundle();
		}
		
		// clear editor functions
		SetEditorFunction(EditorFunction.NONE);

		// clear agent temp points
		if(m_tempAgentPoints != null)
		{
			m_tempAgentPoints.Clear();
		}
 
		// clear obstacle reference
		if(m_currentObstacle != null)
		{
			GameObject.Destroy(m_currentObstacle);
		}

		// clear agents reference
		if(m_agents != null)
		{
			m_agents.Clear();
		}

		// clear select obstacle reference
		if(m_selectedObstacles != null)
		{
			m_selectedObstacles.Clear();
		}

		// clear select agents reference
		if(m_selectedPoints != null)
		{
			m_selectedPoints.Clear();
		}

		// destroy editor grid
		if(m_gridTex != null)
		{
			m_gridTex = null;
		}

		mIsInit = false;
	}

	private static bool m_bIsQuitting = false;

	public void OnDestroy()
	{
		// The quitting flag is set before CleanUp, so any Instance access during teardown cannot
		// create a new editor object.
		m_bIsQuitting = true;
		CleanUp();
	}

	#endregion

	#region Monobehaviour Functions
	
	// Use this for initialization
	public void Init () 
	{
		// CleanUp runs first so a second Init releases the bundle and selection state from the
		// previous one. Its null checks cover the first call, before any list exists.
		CleanUp();
		
		// Agent Stuffs
		m_adjustSpawnPointID = -1;
		m_adjustPathPointID = -1;
		m_agentData = new AgentStruct();
		m_agentData.type = GameObjectType.AGENT_ENEMY_WIND_SOUL;
		m_agentData.fireDirection = ProjectileDirection.NORTH;
		m_agentData.strength = 1;		// strength
		m_agentStrengthStr = m_agentData.strength.ToString();
		m_agentData.moveBehave = EnemyBehaviourMode.BEHAVE_CYCLE;
		m_agentData.spawnDelay = 0.0f;
		m_agentSpawnDelayStr = m_agentData.spawnDelay.ToString();
		m_agentData.interval = 2.0f;
		m_agentSpawnIntervalStr = m_agentData.interval.ToString();
		m_bChangeSpawnPoint = false;
		m_bShowAgentTypesUI = false;
		m_bShowAgentMovementUI = false;
		m_bShowFireDirectionUI = false;
		m_bShowAgentPaths = false;
		m_bShowAgentTriggerPoints = false;
		m_bCopyFlippedX = false;
		m_bCopyFlippedZ = false;
		m_agentTypes = GameObjectManager.Instance.GetAgentArray();
		m_agentMovementTypes = Enum.GetNames(typeof(EnemyBehaviourMode));
		m_agentFireDirectionStrings = Enum.GetNames(typeof(ProjectileDirection));
		m_agentBehaviourScroll = Vector2.zero;
		m_currentAgent = null;
		m_currAgentOriginalColor = Color.gray;
		m_agents = new List<GameObject>();
		m_tempAgentPoints = new List<Vector3>();
		m_agentEditType = 0;

		// Obstacle Stuffs
		m_obstacleType = 0;
		m_adjustObstacleID = -1;
		m_adjustObstaclePointID = -1;
		m_bChangeObstaclePoint = false;
		m_bShowObstacleTypesUI = false;
		m_obstacleTypes = GameObjectManager.Instance.GetObstacleArray();
		m_currentObstacle = null;
		m_selectedObstacles = new List<int>();
		m_obstacleEditType = 0;

		// Components stuff
		m_bChangeCharger = false;
		m_currChargerGroup = null;
		m_chargerID = ChargerIndex.InvalidIndex;
		m_chargerEditType = 0;
		m_chargerType = 0;
		m_chargerTypes = System.Enum.GetNames(typeof(ChargerType));
		m_bShowChargerTypesUI = false;

		// General variables
		m_editMode = EditMode.NONE;
		m_editorFunction = EditorFunction.NONE;
		m_information = string.Empty;
		m_bShowSelectPolygon = false;
		m_selectPolygon = new Vector3[4];
		m_currentPoint = Vector3.zero;
		m_bDragPolygon = false;

		// Show grid
		m_bShowGrid = true;
		m_bSnapToGrid = false;
		m_gridUnit = 10;
		m_gridUnitString = m_gridUnit.ToString();
		m_gridSnap = 5;
		m_gridSnapStr = m_gridSnap.ToString();
		m_gridTex = null;
		// The grid is on layer 20, the same layer given to spawn points.
		m_editorGrid = GameObject.Instantiate(Resources.Load("Prefabs/EditorGrid")) as GameObject;
		m_editorGrid.layer = 20;
		m_editorGridRenderer = m_editorGrid.GetComponent<ComponentPlaneSpriteRenderer>();
		
		// SELECTED POINTS
		m_selectedPoints = new List<GameObject>();

		m_selectPolygonLine = new GameObject("Select Polygon Line Renderer");
		m_selectPolygonLineRenderer = m_selectPolygonLine.AddComponent<LineRenderer>();
		
		// GUI
		// Function pointers
		m_guiWinFunc = GuiWinFunc;
		m_selectObstacleTypeWinFunc = SelectObstacleTypeWinFunc;
		m_selectAgentTypeWinFunc = SelectAgentTypeWinFunc;
		m_selectAgentMovementWinFunc = SelectAgentMovementWinFunc;
		m_selectAgentFireDirWinFunc = SelectAgentFireDirWinFunc;
		m_selectChargerTypeWinFunc = SelectChargerTypeWinFunc;

		// GUI Window
		m_tempWindowRect = new Rect();
		m_screenRect = new Rect(0, 0, Screen.width, Screen.height);
		mGUIMode = UIMode.eLevelEditorMode;
		
		//init for select polygon
		m_selectPolygonLineRenderer.SetWidth(3.0f, 3.0f);
		m_selectPolygonLineRenderer.material = new Material(Resources.Load<Material>("Materials/Misc/mat_line") );	
		
		LevelManager lm = LevelManager.Instance;
		
		// setup level editor grid
		m_editorGrid.GetComponent<Renderer>().enabled = m_bShowGrid;
		m_editorGridRenderer.PixelHeight = (int)lm.TerrainHeight;
		// The grid covers the terrain minus the world border on both sides. It is centred on the
		// terrain, with its scale converted from world units by PIXEL_TO_COORDS.
		m_editorGridRenderer.PixelWidth = (int)(lm.TerrainWidth - lm.WORLD_BORDER * 2);
		m_editorGridRenderer.GetComponent<Renderer>().material = new Material(Shader.Find("Transparent/Diffuse"));	
		m_editorGrid.transform.localPosition = new Vector3(lm.TerrainWidth / 2, 
				                                           lm.TerrainHeight / 2, 
				                                           99f);	// grid must be in front of others
		m_editorGrid.transform.localScale = new Vector3((lm.TerrainWidth - lm.WORLD_BORDER * 2) / lm.PIXEL_TO_COORDS, 
		                                                1, 
		                                                lm.TerrainHeight / lm.PIXEL_TO_COORDS);
		CreateGridTexture();
		
		// Generate Agent GameObjs and Show
		GenerateAgents();
		// Spawn points stay hidden until EnableEditor(true) shows them.
		ShowSpawnPoint(false);

		// Level Maps
		mLevelMapManager = new LevelEditorMapManager();
		mLevelMapManager.Init();

		// Remove the prefix of each agent and obstacle elements for easy reading
		for(int i = 0; i < m_obstacleTypes.Length; ++i)
		{
			// Every obstacle type name has a fixed 9-character prefix, which is dropped for
			// display. Any name shorter than 9 characters would throw here. The display index plus
			// 201 is the GameObjectType, as used in AddObstacle and GetInformation.
			m_obstacleTypes[i] = m_obstacleTypes[i].Substring(9);
		}
		for(int i = 0; i < m_agentTypes.Length; ++i)
		{
			// Agent names lose a 12-character prefix. Names that then begin with "PLAYER" get
			// "ENEMY_" in front, so SelectAgentTypeWinFunc can rebuild the full enum name by
			// prepending "AGENT_ENEMY_".
			m_agentTypes[i] = m_agentTypes[i].Substring(12);
			if(m_agentTypes[i].StartsWith("PLAYER"))
			{
				m_agentTypes[i] = "ENEMY_" + m_agentTypes[i];
			}
		}

		// This is set last, so OnGUI and DoUpdate do nothing until all the state above exists.
		mIsInit = true;
	}

	#endregion

	#region Button Functions
	public void HideEditorGUI(bool doShow)
	{
		Debug.Log ("ShowEditorGUI: " + doShow);
		if(doShow)
		{
			mGUIMode = UIMode.eLevelEditorMode;
		}
		else
		{
			mGUIMode = UIMode.eNone;
		}
	}

	public void SetEditorUIMode(UIMode mode)
	{
		if(mode == UIMode.eLevelEditorMode
		   || mode == UIMode.eLevelSelectMode
		   || mode == UIMode.eNone)
		{
			mGUIMode = mode;
		}
	}
	
	#endregion

	#region Agent Editor Variables
	// Agent Stuffs
	private int m_adjustSpawnPointID;		
	private int m_adjustPathPointID;
	private AgentStruct m_agentData;
	private string m_agentStrengthStr;
	private string m_agentSpawnDelayStr;
	private string m_agentSpawnIntervalStr;

	private bool m_bChangeSpawnPoint;
	private bool m_bShowAgentTypesUI;
	private bool m_bShowAgentMovementUI;
	private bool m_bShowFireDirectionUI;
	private bool m_bShowAgentPaths;

	private bool m_bShowAgentTriggerPoints;

	private bool m_bCopyFlippedX;
	private bool m_bCopyFlippedZ;

	private string[] m_agentTypes;
	private string[] m_agentMovementTypes;
	private string[] m_agentFireDirectionStrings;
	private Vector2 m_agentBehaviourScroll;

	private GameObject m_currentAgent;
	private Color m_currAgentOriginalColor;

	// this is integer determines what function of Agent Editor mode you're in
	private int m_agentEditType;
	#endregion

	#region Obstacle Editor Variables
	// Obstacle Stuffs
	private int m_obstacleType;
	private int m_adjustObstacleID;
	private int m_adjustObstaclePointID;
	private bool m_bChangeObstaclePoint;
	private bool m_bShowObstacleTypesUI;
	private string[] m_obstacleTypes;

	private GameObject m_currentObstacle;
	
	// this is integer determines what function of Obstacle Editor mode you're in
	private int m_obstacleEditType;
	#endregion

	#region Components Editor Variables
	// Charger Stuffs
	private LevelEditorMapManager mLevelMapManager;
	private bool m_bChangeCharger;
	private ChargerGroupContainer m_currChargerGroup;
	private ChargerIndex m_chargerID;
	
	// this is integer determines what function of Charger Editor mode you're in
	private int m_chargerEditType;
	private int m_chargerType;
	private string[] m_chargerTypes;
	private bool m_bShowChargerTypesUI;
	#endregion

	#region General Variables
	private EditMode m_editMode;
	private EditorFunction m_editorFunction;
	private string m_information;

	private GameObject m_selectPolygonLine;
	private LineRenderer m_selectPolygonLineRenderer;
	private bool m_bShowSelectPolygon;
	private Vector3[] m_selectPolygon;
	private Vector3 m_currentPoint;
	private bool m_bDragPolygon;

	// Show grid and snap
	private bool m_bShowGrid;
	private bool m_bSnapToGrid;
	private string m_gridUnitString;
	private int m_gridUnit;
	private string m_gridSnapStr;
	private int m_gridSnap;
	private Texture2D m_gridTex;
	private GameObject m_editorGrid;
	private ComponentPlaneSpriteRenderer m_editorGridRenderer;
	
	private List<Vector3> m_tempAgentPoints;
	private List<GameObject> m_agents;
	private List<int> m_selectedObstacles;
	private List<GameObject> m_selectedPoints;

	private GUI.WindowFunction m_guiWinFunc;
	private GUI.WindowFunction m_selectObstacleTypeWinFunc;
	private GUI.WindowFunction m_selectAgentTypeWinFunc;
	private GUI.WindowFunction m_selectAgentMovementWinFunc;
	private GUI.WindowFunction m_selectAgentFireDirWinFunc;
	private GUI.WindowFunction m_selectChargerTypeWinFunc;
	private Rect m_tempWindowRect;
	private Rect m_screenRect;
	private UIMode mGUIMode;

	private bool mIsInit = false;

	// window location
	private static readonly int m_boxx = Screen.width - 200;
	private static readonly int m_boxy = 0;

	// scroll bar
	Vector2 agentPos = new Vector2();
	Vector2 obstaclePos = new Vector2();
	Vector2 chargerPos = new Vector2();
	#endregion

	// EDITOR FUNCTION ENUM — can have only one function at a time.
	public enum EditorFunction
	{
		NONE=0,
		SPAWN_POINT_ADD,
		SPAWN_POINT_ADD_PATH,
		SPAWN_POINT_ADJUST,
		SPAWN_POINT_DELETE,
		SPAWN_POINT_COPY,
		SPAWN_POINT_SET_TRIGGER_POINT,

		OBSTACLE_ADD,				// 7
		OBSTACLE_ADJUST,
		OBSTACLE_DELETE,
		OBSTACLE_ADD_PATH,

		CHARGER_ADD,				// 11
		CHARGER_ADD_NODE,
		CHARGER_ADJUST,
		CHARGER_DELETE,
		CHARGER_COPY,
	};

	// EDITOR window IDs
	private enum EditorWindowIndices
	{
		EDITOR_WINDOW=0,
		SELECT_OBSTACLE_WINDOW,
		SELECT_AGENT_TYPE_WINDOW,
		SELECT_AGENT_MOVEMENT_WINDOW,
		SELECT_AGENT_FIRE_DIR_WINDOW,
		SELECT_CHARGER_WINDOW
	};
	
	#region Agent Editor
 
	private void GenerateAgents()
	{
		// clear current agents
		SetCurrentAgent( null );
		foreach(GameObject g in m_agents)
		{
			// Script and path lists are released before each old spawn point is destroyed and
			// rebuilt from the level manager's agent list.
			ComponentSpawnPoint spawnPoint = g.GetComponent<ComponentSpawnPoint>();
			if(spawnPoint.agent.scripts != null)
			{
				spawnPoint.agent.scripts.Clear();
				spawnPoint.agent.scripts = null;
			}
			if(spawnPoint.agent.path != null)
			{
				spawnPoint.agent.path.Clear();
				spawnPoint.agent.path = null;
			}
			GameObject.Destroy(g);
		}
		m_agents.Clear();

		// generate new agents into m_agents
		List<AgentStruct> agentStruct = LevelManager.Instance.Agents;
		foreach(AgentStruct ss in agentStruct)
		{
			// Player entries are not given editor spawn points. Each enemy is placed at its first
			// path point.
			if(!ss.player)
			{
				CreateSpawnPoint(ss.path[0], ss, ss.path);
			}
		}
	}
	
	/// <summary>
	/// Control Function for showing agents.
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	private void ShowSpawnPoint(bool b)
	{
		foreach(GameObject g in m_agents)
		{
			g.SetActive(b);
		}
	}

	#endregion

	#region Obstacle Editor
	
	/// <summary>
	/// FOR OBSTACLES Get the mouse position using LevelEditor's main camera.
	/// </summary>
	/// <returns>
	/// Mouse pointer Position
	/// </returns>
	public Vector3 GetMousePosition()
	{	
		return CameraManager.Instance.ScreenPosToPlanePos(Input.mousePosition);
	}
	
	/// <summary>
	/// Add obstacle with ID of m_obstacleType + 201 at p position. For button use only
	/// </summary>
	/// <param name="p">Position</param>
	public void AddObstacle(Vector3 p)
	{
		if(m_bSnapToGrid)
		{
			p = SnapToGrid(p);
		}
		// Obstacle list index 0 corresponds to GameObjectType 201. GetInformation subtracts 201 to
		// map back, so the two offsets must stay equal.
		ObstacleManager.Instance.AddObstacle(p, (GameObjectType)(m_obstacleType + 201));
	}

	/// <summary>
	/// Remove one obstacle at position. For button use.
	/// </summary>
	/// <param name="p">Position</param>
	public void RemoveOneObstacle(Vector3 p)
	{
		ObstacleManager.Instance.RemoveObstacle(p);
	}

	/// <summary>
	/// Save the obstacles to XML
	/// </summary>
	public void SaveObstaclesAndChargers()
	{
		LevelManager.Instance.UpdateObstacleXML();
	}

	/// <summary>
	/// Reload the obstacles from XML
	/// </summary>
	public void ReloadObstacles()
	{
		m_currentObstacle = null;
		SetCurrentChargerGroup(null);
		LevelManager.Instance.LoadObstacle(LevelManager.Instance.CurrentLevel);
	}

	/// <summary>
	/// Select obstacles within select polygon
	/// </summary>
	private void SelectObstacles()
	{
		m_selectedObstacles.Clear();

		Dictionary<int, GameObject>.Enumerator obstacleEnum = ObstacleManager.Instance.ObstacleEnumerator;
		while(obstacleEnum.MoveNext())
		{
			if(IsInPolygon(obstacleEnum.Current.Value.transform.localPosition, m_selectPolygon))
			{
				m_selectedObstacles.Add(obstacleEnum.Current.Key);
			}
		}
	}
	
	/// <summary>
	/// Move all the selected obstacle by this point
	/// </summary>
	/// <param name="p">Mouse position.</param>
	private void MoveSelectedObstacle(Vector3 p)
	{	
		// find delta
		Vector3 delta = p - m_currentPoint;
		// The anchor is updated every frame, so each call moves objects only by the motion since
		// the previous frame, not since the drag began.
		m_currentPoint = p;
		
		// update select polygon
		for(int i  = 0; i < m_selectPolygon.Length; ++i)
		{
			// Only x and y move, so the polygon's z stays where the selection was started.
			m_selectPolygon[i].x += delta.x;
			m_selectPolygon[i].y += delta.y;
		}
		
		//move all currently selected obstacles
		foreach(int ob in m_selectedObstacles)
		{
			//Get the object
			ObstacleManager.Instance.MoveObstacleByDelta(ob,delta);
		}
	}

	/// <summary>  
	/// Finds the adjust obstacle.
	/// </summary>
	/// <param name="p">Position current mouse position</param>
	/// <returns>TRUE by default</returns>
	private bool FindAdjustObstacle(Vector3 p)
	{
		// init adjust index
		m_adjustObstacleID = m_adjustObstaclePointID = -1;
		
		//First check if we are inside a obstacle
		int obstacleIndex = ObstacleManager.Instance.FindObstacle(p);
		if(obstacleIndex != -1)
		{
			// return the obstacle
			m_adjustObstacleID = obstacleIndex;
			m_currentObstacle = ObstacleManager.Instance.GetObstacle(obstacleIndex);
			return true;
		}
		
		// Check if we are selecting a obstacle to move
		if(IsInPolygon(p, m_selectPolygon))
		{
			m_bDragPolygon = true;
			m_currentPoint = p;
			return true;
		}
		
		// Re selecting a new region
		for(int i = 0; i < m_selectPolygon.Length; ++i)
		{
			// This collapses the box to the click point, so the drag that follows builds a new
			// rectangle from corner 0.
			m_selectPolygon[i] = p;
		}
		return true;
	}

	/// <summary>
	/// Post adjust obstacle, looks for which adjust function to perform
	/// </summary>
	/// <param name="p">Position current mouse position</param>
	private void SetAdjustObstacle(Vector3 p)
	{	
		p.z = 0;
		if(m_bSnapToGrid)
		{
			p = SnapToGrid(p);
		}

		// if we want to adjust the obstacle
		if(m_adjustObstacleID != -1)
		{	
			ObstacleManager.Instance.MoveObstacle(m_adjustObstacleID, p);
		}
		else if(m_adjustObstaclePointID != -1)
		{	
			Vector3[] pts = m_currentObstacle.GetComponent<ComponentObstacleController>().GetPoints();
			// Truncate to whole units so the resized rectangle lands on integer coordinates. The
			// cast goes toward zero, so 12.7 becomes 12 and -12.7 becomes -12.
			p = new Vector3((int)p.x, (int)p.y, (int)p.z);
			// Corners are indexed around the rectangle, so (id + 2) % 4 is the corner diagonally
			// opposite the one being dragged. For example, dragging corner 1 keeps corner 3 fixed,
			// and dragging corner 3 wraps around to keep corner 1 fixed.
			Vector3 p2 = pts[(m_adjustObstaclePointID + 2) % 4];
			// The new centre is the midpoint of the dragged point and the fixed opposite corner.
			// The half extents are half the gap between their absolute coordinates. For example, p
			// = (10, 20) and p2 = (30, 60) give c = (20, 40), x = 10 and y = 20.
			Vector3 c = (p + p2) / 2;
			float x = Mathf.Abs(Mathf.Abs(p.x) - Mathf.Abs(p2.x)) / 2;
			float y = Mathf.Abs(Mathf.Abs(p.y) - Mathf.Abs(p2.y)) / 2;

			ObstacleManager.Instance.SetDynamicTraps(m_currentObstacle, c, x, y);
		}
		else if(m_bDragPolygon)
		{	
			MoveSelectedObstacle(p);
		}
		else
		{		// selecting
			// Corner 0 is the press point and corner 2 is the current mouse. The other two corners
			// are filled in so the four points go around the rectangle in order.
			m_selectPolygon[1] = new Vector3(p.x, m_selectPolygon[0].y, 0);
			m_selectPolygon[2] = p;
			m_selectPolygon[3] = new Vector3(m_selectPolygon[0].x, p.y, 0);
			
			// Find obstacles within the region
			SelectObstacles();
		}
	}
	
	#endregion

	#region Agent Editor

	/// <summary>
	/// Sets the current agent to desired gameobject and updates other variable to match the agent
	/// else if agent is set to null and prev agent exists, the variable not debendent on agent stay the same
	/// </summary>
	/// <param name="agent">Select GameObject</param>
	private void SetCurrentAgent(GameObject agent)
	{
		if(agent == m_currentAgent)
		{	// no need to do anything
			return;
		}
		
		// restore original color
		if(m_currentAgent != null)
		{
			// The original colour must be restored before m_currentAgent is replaced, because the
			// saved colour only belongs to the previous agent.
			m_currentAgent.GetComponent<Renderer>().material.color = m_currAgentOriginalColor;
			// Lines revert to the global show-all settings once this agent is no longer the
			// selected one.
			SetAgentPathLineVisible(m_currentAgent, m_bShowAgentPaths);
			SetAgentTriggerLineVisible(m_currentAgent, m_bShowAgentTriggerPoints);
		}
		
		// set new current
		m_currentAgent = agent;
		if(m_currentAgent != null)
		{
			AgentStruct agentData = m_currentAgent.GetComponent<ComponentSpawnPoint>().agent;
			try
			{
				m_currAgentOriginalColor = m_currentAgent.GetComponent<Renderer>().material.color;
				// This tint is 70% the original colour and 30% white, marking the selected agent.
				m_currentAgent.GetComponent<Renderer>().material.color = Color.Lerp(Color.white, m_currAgentOriginalColor, 0.7f);
			}
			catch(System.NullReferenceException)
			{
				m_currAgentOriginalColor = m_currentAgent.GetComponent<Renderer>().material.color;
				m_currentAgent.GetComponent<Renderer>().material.color = Color.white;
			}
			SetAgentPathLineVisible(m_currentAgent, true);
			SetAgentTriggerLineVisible(m_currentAgent, true);

			m_agentData.type = agentData.type;
			m_agentData.strength = agentData.strength;
			m_agentStrengthStr = m_agentData.strength.ToString();
			m_agentData.moveBehave = agentData.moveBehave;
			m_agentData.spawnDelay = agentData.spawnDelay;
			m_agentSpawnDelayStr = m_agentData.spawnDelay.ToString();
			m_agentData.interval = agentData.interval;
			m_agentSpawnIntervalStr = m_agentData.interval.ToString();
			m_agentData.fireDirection = agentData.fireDirection;
		}
		else if(m_agentData.moveBehave == EnemyBehaviourMode.BEHAVE_SCRIPT)
		{
			m_agentData.moveBehave = EnemyBehaviourMode.BEHAVE_CYCLE;
			m_bShowAgentMovementUI = false;
		}
	}

	/// <summary>
	/// Sets the current agent's trigger point.
	/// </summary>
	/// <param name="p">Position P.</param>
	private void SetTriggerPoint(Vector3 p)
	{
		if(m_currentAgent == null)
		{
			throw new System.NullReferenceException("LevelEditManager::CopySpawnPoint() m_currentAgent is null!");
		}
		
		// Trigger points are kept at z = -10, the same depth as spawn points.
		m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.triggerPoint = new Vector3(p.x, p.y, -10);
		Debug.Log(m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.triggerPoint);
		SetAgentTriggerLineVisible(m_currentAgent, true);
	}

	/// <summary>
	/// For buttons. Add spawn point at desired position. Important, AGENT_ENEMY_WIND_SOUL HAS TO EXIST!
	/// </summary>
	/// <param name="p">Position P.</param>
	private void AddSpawnPoint(Vector3 p)
	{	
		if(m_bSnapToGrid)
		{
			p = SnapToGrid(p);
		}

		List<Vector3> points = new List<Vector3>();
		// The path always starts with the spawn position at z = -10, where spawn points sit.
		points.Add(new Vector3(p.x, p.y, -10));

		GameObject agent = CreateSpawnPoint(p, m_agentData, points);

		ComponentSpawnPoint pComponent = agent.GetComponent<ComponentSpawnPoint>();
		// A new spawn point gets a default trigger point 50 units below it.
		pComponent.agent.triggerPoint = p - new Vector3(0, 50, 0);

		SetCurrentAgent(agent);
	}

	/// <summary>
	/// For buttons. Copy the current spawnpoint to new desired location. 
	/// </summary>
	/// <param name="p">Position P.</param>
	private void CopySpawnPoint(Vector3 op)
	{
		if(m_currentAgent == null)
		{
			throw new System.NullReferenceException("LevelEditManager::CopySpawnPoint() m_currentAgent is null!");
		}
		
		if(m_bSnapToGrid)
		{
			op = SnapToGrid(op);
		}

		ComponentSpawnPoint oldAgentData = m_currentAgent.GetComponent<ComponentSpawnPoint>();
		List<Vector3> points = new List<Vector3>();
		
		// don't Flip
		if(!m_bCopyFlippedX && !m_bCopyFlippedZ)
		{
			// Without flipping, every path point is shifted by the offset from the current spawn
			// position to the new one. This keeps the path's shape, and since path[0] sits on the
			// spawn point it lands on op.
			Vector3 diff = op - m_currentAgent.transform.localPosition;
			foreach(Vector3 p in oldAgentData.agent.path)
			{
				points.Add(p + diff);
			}
		}
		else	// flip
		{
			foreach(Vector3 p in oldAgentData.agent.path)
			{
				// Each point is flipped around the source spawn point. For example, source at (0,
				// 0) with path point (10, 5), copied to (100, 100) with X flipped, gives (90, 105,
				// op.z - 10).
				Vector3 vOff = p - m_currentAgent.transform.position;
				points.Add(new Vector3(op.x + (m_bCopyFlippedX ? -vOff.x : vOff.x), 
				                       op.y + (m_bCopyFlippedZ ? -vOff.y : vOff.y), 
				                       op.z - 10));
			}
		}
		
		GameObject agent = CreateSpawnPoint(op, oldAgentData.agent, points);
		SetCurrentAgent(agent);
	}
	
	/// <summary>
	///  Spawns the agent prefabs with DIRECT sprite naming.
	/// </summary>
	/// <returns>GameObject with spawn point script and transforms.</returns>
	/// <param name="p">Position</param>
	/// <param name="data">Agent data</param>
	/// <param name="newPath">Patrol path if there is any, can be NULL.</param>
	private GameObject CreateSpawnPoint(Vector3 p, AgentStruct data, List<Vector3> newPath)
	{
		GameObject obj = Instantiate(Resources.Load("Prefabs/EditorSpawnPoint")) as GameObject;
		
		// set spawn point agent data
		obj.transform.localPosition = new Vector3(p.x, p.y, -10);
		m_agents.Add(obj);

		// set text and agent strenth
		ComponentSpawnPoint newAgentComponent = obj.GetComponent<ComponentSpawnPoint>();
		newAgentComponent.agent = data;

		// set text
		SetAgentStrength(obj, data.strength);

		// set trigger line
		LineRenderer[] rendererArray = obj.GetComponentsInChildren<LineRenderer>();
		foreach(LineRenderer line in rendererArray)
		{
			if(line.name == "TriggerLine")
			{
				UnityEngine.Transform tr = line.gameObject.transform;
				// The trigger line uses the inverse of the parent's scale, so its world
				// coordinates are not stretched by the spawn point sprite's scale. A parent scale
				// of 20 gives a child scale of 0.05.
				tr.localScale = new Vector3(1 / obj.transform.localScale.x,
				                            1 / obj.transform.localScale.y,
				                            1 / obj.transform.localScale.z);
				// The trigger line has two ends: the spawn position and the trigger point.
				line.SetVertexCount(2);
				break;
			}
		}
		
		// set layers
		obj.layer = 20;
		foreach(Transform childTransform in obj.transform)
		{
			childTransform.gameObject.layer = 20;
		}
		SetAgentTriggerLineVisible(obj, m_bShowAgentTriggerPoints);
		
		// set path points
		newAgentComponent.agent.path = newPath;
		SetAgentPathLineVisible(obj, m_bShowAgentPaths);

		// setup scripts
		if(data.scripts != null)
		{
			// The script list is copied, so editing the copy's scripts does not change the source
			// agent's scripts.
			newAgentComponent.agent.scripts = new List<EnemyScript>(data.scripts);
		}
		
		// Update sprite
		UpdateSprite(obj);

		return obj;
	}
 
	/// <summary>
	/// Updates the sprite to match agenttype of the desired gameobj 
	/// </summary>
	/// <param name="spawnPoint">Spawn point GameObject</param>
	private void UpdateSprite(GameObject spawnPoint)
	{
		// The current agent is deselected first so its tint is reverted. It is reselected
		// afterwards so the new sprite's colour is captured as the original. Otherwise the old
		// colour would be written back over the new sprite.
		bool bIsCurrent = (m_currentAgent == spawnPoint);
		
		// clear for update
		if(bIsCurrent)
		{
			SetCurrentAgent(null);
		}
		
		ComponentPlaneSpriteRenderer thisComponent = spawnPoint.GetComponent<ComponentPlaneSpriteRenderer>();
		GameObjectType agentType = spawnPoint.GetComponent<ComponentSpawnPoint>().agent.type;
		
		// update
		ComponentPlaneSpriteRenderer otherComponent = null;
		try
		{
			GameObject obstaclePrefab = DDAssetBundleManager.Instance.LoadAssetFromBundle<GameObject>(GameObjectManager.Instance.GetPrefabString(agentType));
			otherComponent = obstaclePrefab.GetComponent<ComponentPlaneSpriteRenderer>();
			
			thisComponent.transform.localScale = otherComponent.transform.localScale;

			spawnPoint.GetComponent<ComponentLayer>().Layer = obstaclePrefab.GetComponent<ComponentLayer>().Layer;
			spawnPoint.GetComponent<ComponentLayer>().Init();
		}
		catch(Exception e)
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log("Warning: " + agentType.ToString() + " does not have ComponentPlaneSpriteRenderer! " + e.ToString());
			}
			GameObject obj = (GameObject)Resources.Load("Prefabs/EditorSpawnPoint");
			otherComponent = obj.GetComponent<ComponentPlaneSpriteRenderer>();

			thisComponent.transform.localScale = Vector3.one;
		}
		
		thisComponent.Texture = otherComponent.Texture;
		thisComponent.PixelWidth = otherComponent.PixelWidth;
		thisComponent.PixelHeight = otherComponent.PixelHeight;
		thisComponent.LeftPixelX = otherComponent.LeftPixelX;
		thisComponent.BottomPixelY = otherComponent.BottomPixelY;
		thisComponent.UseTextureSize = otherComponent.UseTextureSize;
		thisComponent.InitRenderer();
		
		// return to select
		if(bIsCurrent)
		{
			SetCurrentAgent(spawnPoint);
		}
	}
	
	/// <summary>
	/// Control if path line should be visible for this agent — set linerenderer positions and set if visible
	/// </summary>
	/// <param name="agent">Agent.</param>
	/// <param name="bValue">If set to <c>true</c> b value.</param>
	private static void SetAgentPathLineVisible(GameObject agent, bool bValue)
	{
		LineRenderer[] rendererArray = agent.GetComponentsInChildren<LineRenderer>();
		ComponentSpawnPoint agentComponent = agent.GetComponent<ComponentSpawnPoint>();
		List<Vector3> path = agentComponent.agent.path;
		int count = path.Count;
		foreach(LineRenderer line in rendererArray)
		{
			if(line.name == "PathLine")
			{
				line.enabled = bValue;
				if(bValue)
				{
					line.SetVertexCount(count);
					for(int i = 0; i < count; i++)
					{
						line.SetPosition(i, path[i]);
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// set spawn point strength
	/// </summary>
	/// <param name="agent">Agent.</param>
	/// <param name="strength">Strength.</param>
	private static void SetAgentStrength(GameObject agent, int strength)
	{
		agent.GetComponent<ComponentSpawnPoint>().agent.strength = strength;
		agent.GetComponentInChildren<TextMesh>().text = strength.ToString();
		agent.GetComponentInChildren<TextMesh>().gameObject.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 1f);
	}

	/// <summary>
	/// Control if trigger line should be visible for this agent — set linerenderer positions and set if visible
	/// </summary>
	/// <param name="agent">Agent.</param>
	/// <param name="bValue">If set to <c>true</c> b value.</param>
	private static void SetAgentTriggerLineVisible(GameObject agent, bool bValue)
	{
		LineRenderer[] rendererArray = agent.GetComponentsInChildren<LineRenderer>();
		foreach(LineRenderer line in rendererArray)
		{
			if(line.name == "TriggerLine")
			{
				line.enabled = bValue;
				if(bValue)
				{
					line.SetPosition(0, agent.transform.position);
					line.SetPosition(1, agent.GetComponent<ComponentSpawnPoint>().agent.triggerPoint);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// For button use only. Add path point to current agent's path 
	/// </summary>
	/// <param name="p">Position P.</param>
	public void AddPathPoint(Vector3 p)
	{
		if(m_currentAgent == null)
		{
			throw new System.NullReferenceException("LevelEditManager::CopySpawnPoint() m_currentAgent is null!");
		}
		
		p.z = -10;
		m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.path.Add(p); 
		
		SetAgentPathLineVisible(m_currentAgent, true);
	}

	/// <summary>
	/// For button use only. Remove point form current agent's path
	/// </summary>
	/// <param name="p">Position P.</param>
	public void RemovePoint(Vector3 p)
	{
		int index = FindAgentUnderPoint(p);
		if(index != -1)
		{
			GameObject.Destroy(m_agents[index]);
			m_agents.RemoveAt(index);
			SetCurrentAgent(null);
		}
		else if(m_currentAgent != null)
		{
			List<Vector3> path = m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.path;
			for(int i = 0; i < path.Count; ++i)
			{
				// Hits use a 5-unit box on each axis, and the last matching point in the path wins
				// when points overlap.
				if(Mathf.Abs(path[i].x - p.x) < 5)
				{
					if(Mathf.Abs(path[i].y - p.y) < 5)
					{
						index = i;
					}
				}
			}
			// Path point 0 is the spawn position itself. FindAgentUnderPoint and MoveSpawnPoint
			// depend on it, so it is never removed here. index stays -1 when nothing matched, and
			// that case is skipped as well.
			if(index > 0)
			{	// not removing the first point — IMPORTANT
				path.RemoveAt(index);
			}
			SetAgentPathLineVisible(m_currentAgent, true);
		}
	}

	/// <summary>
	/// Find's the spawn point of agent under p position and return the index.
	/// </summary>
	/// <returns>-1 if cannot find agent, else index of agent under p.</returns>
	/// <param name="p">Current mouse position</param>
	private int FindAgentUnderPoint(Vector3 p)
	{
		for(int i = 0; i < m_agents.Count; ++i)
		{
			// Check if point is one of the spawn points
			Vector3 spawnPoint = m_agents[i].GetComponent<ComponentSpawnPoint>().agent.path[0];
			if(Mathf.Abs(p.x - spawnPoint.x) < 5)
			{
				if(Mathf.Abs(p.y - spawnPoint.y) < 5)
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Called once when mouse button gets pressed, then wait for drag
	/// </summary>
	/// <returns>
	/// The adjust point.
	/// </returns>
	/// <param name='p'>
	/// P.
	/// </param>
	public bool FindAdjustAgentPoint(Vector3 p)
	{
		//Reset adjus types
		m_adjustSpawnPointID = FindAgentUnderPoint(p);
		m_adjustPathPointID = -1;

		// found agent
		if(m_adjustSpawnPointID != -1)
		{
			SetCurrentAgent(m_agents[m_adjustSpawnPointID]);
			// The selection box is hidden while a single spawn point or path point is being
			// edited.
			m_bShowSelectPolygon = false;
			return true;
		}
		// have selected agent, check for path point
		else if(m_currentAgent != null)
		{	// check for path point
			List<Vector3> path = m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.path;
			for(int i = 0; i < path.Count; ++i)
			{
				if(Mathf.Abs(p.x - path[i].x) < 5)
				{
					if(Mathf.Abs(p.y - path[i].y) < 5)
					{
						m_adjustPathPointID = i;
						m_bShowSelectPolygon = false;
						return true;
					}
				}
			}

			// deselect
			SetCurrentAgent(null);
		}
		
		// Check for draggin & selecting
		if(IsInPolygon(p, m_selectPolygon))
		{	// move the found
			m_bDragPolygon = true;
			m_currentPoint = p;
			m_bShowSelectPolygon = true;
			return true;
		}
		
		// reselect the polyCollider
		for(int i = 0; i < m_selectPolygon.Length; ++i)
		{
			m_selectPolygon[i] = p;
		}
		m_bShowSelectPolygon = true;
		return true;
	}
	
	/// <summary>
	/// Called while mouse is down AFTER FindAdjustPoint
	/// </summary>
	/// <param name='p'>
	/// Position
	/// </param>
	public void SetAdjustPoint(Vector3 p)
	{	
		p.z = -10;
		if(m_bSnapToGrid)
		{
			p = SnapToGrid(p);
		}
		
		// we are adjusting agent spawn point
		if(m_adjustSpawnPointID != -1)
		{
			// The spawn point moves by the difference between its old and new positions, so
			// path[0] shifts by the same amount as the transform.
			Vector3 oldPos = m_currentAgent.transform.localPosition;
			MoveSpawnPoint(m_currentAgent, p - oldPos);
		}
		else if(m_adjustPathPointID != -1)
		{	
			// we are adjusting currently selected agent path point
			List<Vector3> path = m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.path;
			path[m_adjustPathPointID] = p;
			// Path point 0 is the spawn position, so editing it must move the visible spawn point
			// too, to keep the two equal.
			if(m_adjustPathPointID == 0)
			{	// move spawn point
				m_currentAgent.transform.localPosition = p;
			}
			SetAgentPathLineVisible(m_currentAgent, true);
		}
		else if(m_bDragPolygon)
		{	// we are moving the selected agents
			MoveSelectPoints(p);
		}
		else
		{		// we are dragging to reselect a select polygon
			m_selectPolygon[1] = new Vector3(p.x, m_selectPolygon[0].y, -10);
			m_selectPolygon[2] = p;
			m_selectPolygon[3] = new Vector3(m_selectPolygon[0].x, p.y, -10);
			SelectPoints();
		}
	}

	/// <summary>
	/// Moves the spawn point used for group moving.
	/// </summary>
	/// <returns>
	/// The spawn point.
	/// </returns>
	/// <param name='obj'>
	/// If set to <c>true</c> object.
	/// </param>
	/// <param name='delta'>
	/// If set to <c>true</c> delta of position.
	/// </param>
	private void MoveSpawnPoint(GameObject obj, Vector3 delta)
	{
		obj.transform.localPosition += delta;
		// Only path[0] moves with the spawn point. The other patrol points stay where they are, so
		// group moves do not drag patrol paths along.
		obj.GetComponent<ComponentSpawnPoint>().agent.path[0] += delta;
		SetAgentPathLineVisible(obj, true);
		SetAgentTriggerLineVisible(obj, true);
	}
	
	/// <summary>
	/// Selects the points within the polygon
	/// </summary>
	private void SelectPoints()
	{
		// reset
		m_selectedPoints.Clear();
		
		//check which agents are inside the polygon
		foreach(GameObject agent in m_agents)
		{
			if(IsInPolygon(agent.transform.localPosition, m_selectPolygon))
			{
				m_selectedPoints.Add(agent);
			}
		}
	}

	/// <summary>
	/// Moves the select points. For button use.
	/// </summary>
	/// <param name="p">Position P.</param>
	private void MoveSelectPoints(Vector3 p)
	{	
		// find delta
		Vector3 delta = p - m_currentPoint;
		m_currentPoint = p;
		
		// update select polygon
		for(int i  = 0; i < m_selectPolygon.Length; ++i)
		{
			// The whole vector is added, z included. The obstacle version changes only x and y.
			m_selectPolygon[i] += delta;
		}
		
		//move all the currently selected agend
		foreach(GameObject agent in m_selectedPoints)
		{
			MoveSpawnPoint(agent, delta);
		}
	}
	
	/// <summary>
	/// Reload the agents from XML. Button use only.
	/// </summary>
	private void ReloadAgents()
	{
		// The agents are reloaded from level data and then every editor spawn point is rebuilt,
		// which clears the current selection.
		LevelManager.Instance.LoadFlockFromXml(LevelManager.Instance.CurrentLevel);
		GenerateAgents();
	}
	
	/// <summary>
	/// Saves the agents to XML. Button use only.
	/// </summary>
	private void SaveAgents()
	{
		List<AgentStruct> agentStructs = new List<AgentStruct>();
		foreach(GameObject agent in m_agents)
		{
			// Only spawn points present in the editor are saved, since player agents were never
			// given one.
			agentStructs.Add(agent.GetComponent<ComponentSpawnPoint>().agent);
		}
		
		LevelManager.Instance.SaveFlock(agentStructs);
	}

	#endregion

	#region Components Editor

	/// <summary>
	/// Sets the current charger to desired gameobject and updates other variable to match the agent
	/// else if agent is set to null and prev agent exists, the variable not debendent on agent stay the same
	/// </summary>
	/// <param name="agent">Select GameObject</param>
	private void SetCurrentChargerGroup(ChargerGroupContainer group)
	{
		// Passing the group already selected leaves the selection unchanged. A null argument
		// clears it and keeps the charger type selector as it is.
		if(m_currChargerGroup == group)
		{
			return;
		}

		// Switching groups also switches the charger type selector to that group's type.
		if(group != null)
		{
			m_chargerType = (int)group.type;
		}
		m_currChargerGroup = group;
	}

	private void AddCharger(Vector3 p)
	{
		// The layers are at fixed depths: obstacles at 0, chargers at -1, spawn points and paths
		// at -10, and the grid at 99.
		p.z = -1;		// z = -1 is where the chargers are
		if(m_bSnapToGrid)
		{
			p = SnapToGrid(p);
		}
		ChargerGroupContainer group = ChargerManager.Instance.AddChargerGroup(p,
		                                                                      (ChargerType)m_chargerType);
		SetCurrentChargerGroup(group);
	}

	private void AddChargerNode(Vector3 mousePos)
	{
		mousePos.z = -1;		// z = -1 is where the chargers are
		ChargerManager.Instance.AddChargerNode(m_currChargerGroup, mousePos, (ChargerType)m_chargerType);
	}

	private void RemoveCharger(Vector3 mousePos)
	{
		SetCurrentChargerGroup(null);
		mousePos.z = -1;		// z = -1 is where the chargers are
		ChargerManager.Instance.RemoveCharger(mousePos);
	}

	private void CopyCharger(Vector3 mousePos)
	{
		mousePos.z = -1;		// z = -1 is where the chargers are
	}

	#endregion
	 
	#region Polygon Selector

	/// <summary>
	/// Determines whether this instance is in polygon selector the specified p.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is in polygon selector the specified p; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='p'>
	/// P.
	/// </param>
	private bool IsInSelectPolygon(Vector3 p)
	{
		if((p.x - m_selectPolygon[0].x) * (p.x - m_selectPolygon[3].x) < 0)
		{
			if((p.y - m_selectPolygon[0].y) * (p.y - m_selectPolygon[3].y) < 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Determines whether this point 'pt' is in the polygon 'pts'.  Either both must be Vector3 or Vector2s
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is in polygon the specified pt pts; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='pt'>
	/// Point.
	/// </param>
	/// <param name='pts'>
	/// List of points
	/// </param>
	private bool IsInPolygon(Vector3 pt, Vector3[] pts )
	{
		int ii, kk;
		// This works for any vertex count, but the selection code always passes the four-corner
		// m_selectPolygon.
		int polySides = pts.Length;
		int count = 0;

		for(kk = 0; kk < polySides; kk++)
		{
			ii = (kk + 1) % polySides;
			// Horizontal edges can never cross a horizontal ray, and skipping them also avoids
			// dividing by a zero y difference in the crossing formula below.
			if (pts[ii].y == pts[kk].y){
				continue;
			}

			// When a vertex lies exactly on the ray at or to the right of pt, the edge starting
			// there is skipped, so a vertex shared by two edges is not counted twice.
			if (pts[kk].y == pt.y && pts[kk].x >= pt.x) {
				continue;
			}
			
			// This is the even-odd ray test. For each non-horizontal edge, find where it crosses
			// the horizontal line through pt and count the crossings that lie to the right of pt.
			// An odd count means pt is inside.
			float x = pts[kk].x + ( pts[ii].x - pts[kk].x ) / (pts[ii].y - pts[kk].y) * (pt.y - pts[kk].y);
			if ((x > pt.x) && (pts[ii].x - x) * (pts[kk].x - x) <= 0)
			{
				// A vertical edge is only counted when pt lies strictly between its end y values.
				// This keeps touching a vertical edge's end from counting as a crossing.
				if(pts[ii].x != pts[kk].x)
				{
					++count;
				}
				else if((pt.y - pts[ii].y) * (pt.y - pts[kk].y) < 0)
				{
					++count;
				}
			}
		}
		// If every corner equals the same point, as happens right after a reselect click, all
		// edges are horizontal, the count stays 0, and the result is false.
		if ((count % 2) == 0) {
			return false;
		}
		else {
			return true;
		}
	}

	private void GetInformation(Vector3 p)
	{
		this.m_information = string.Empty;
		int obstacleIndex = ObstacleManager.Instance.FindObstacle(p);

		if(obstacleIndex != -1)
		{
			m_information += "The Obstacle ID is: " + obstacleIndex+"\n";
			// This is the reverse of the +201 mapping in AddObstacle. A type below 201 or past the
			// list would index out of range.
			m_information += "The Obstacle Type is: " + m_obstacleTypes[ObstacleManager.Instance.FindObstacleType(obstacleIndex) - 201]+"\n";
		}

		if(m_currentAgent != null)
		{
			AgentStruct ag = m_currentAgent.GetComponent<ComponentSpawnPoint>().agent;
			m_information += ag.type.ToString()+"\n";
			m_information += "move behave: "+m_agentMovementTypes[(int)ag.moveBehave]+"\n";
			m_information += "strength: "+ag.strength+"\n";
			m_information += "spawn delay: "+ ag.spawnDelay+"\n";
			m_information += "interval: "+ ag.interval+"\n";
		}
		else
		{
			int agentIndex = FindAgentUnderPoint(p);
			if(agentIndex != -1)
			{
				AgentStruct ag = m_agents[agentIndex].GetComponent<ComponentSpawnPoint>().agent;
				m_information += ag.type.ToString() + "\n";
				m_information += "move behave: "+m_agentMovementTypes[(int)ag.moveBehave]+"\n";
				m_information += "strength: "+ag.strength+"\n";
				m_information += "spawn delay: "+ ag.spawnDelay+"\n";
				m_information += "interval: "+ ag.interval+"\n";
			}
			else
			{
				m_information += "pos: "+p;
			}
		}
	}

	#endregion

	// GUI — General Layout (below)
	#region GUI Layout
	private void OnGUI()
	{	// Hide if not initialized
		if(!mIsInit)
		{
			return;
		}
		
		// The level-select view replaces the editor GUI entirely. Hiding the GUI stops drawing but
		// still lets DoUpdate take clicks.
		if(mGUIMode == UIMode.eNone)
		{
			return;
		}
		// Can show level select button when not initialized
		else if(mGUIMode == UIMode.eLevelSelectMode)
		{
			mLevelMapManager.OnGUI();
			return;
		}

		// Can always show level select button
		if(GUI.Button(new Rect(0f, 0f, 100f, 20f), "Select level"))
		{
			mGUIMode = UIMode.eLevelSelectMode;
			mLevelMapManager.NotifyStart();
		}

		if(m_editMode != EditMode.NONE)
		{
			// show information of point — ALL THE TIME
			GUILayout.BeginArea(m_screenRect);
			GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical();
				GUILayout.Box("Information : \n"+m_information);
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			
			Rect windowRectIn = new Rect(m_boxx, m_boxy, 200, Screen.height);
			Rect windowRect = GUI.Window((int)EditorWindowIndices.EDITOR_WINDOW, windowRectIn, m_guiWinFunc, "Editor");
			if(m_bShowObstacleTypesUI)
			{
				// create the window right below windowRect
				GUILayout.Window((int)EditorWindowIndices.SELECT_OBSTACLE_WINDOW, 
				                 m_tempWindowRect, 
				                 m_selectObstacleTypeWinFunc, 
				                 string.Empty);
				// This brings the pop-up to the front so it draws above the main Editor window it
				// overlaps.
				GUI.BringWindowToFront((int)EditorWindowIndices.SELECT_OBSTACLE_WINDOW);
			}
			if(m_bShowAgentTypesUI)	// custom wind agent selector
			{
				// create the window right below windowRect
				GUILayout.Window((int)EditorWindowIndices.SELECT_AGENT_TYPE_WINDOW, 
				                 m_tempWindowRect, 
				                 m_selectAgentTypeWinFunc, 
				                 string.Empty);
				GUI.BringWindowToFront((int)EditorWindowIndices.SELECT_AGENT_TYPE_WINDOW);
			}
			if(m_bShowAgentMovementUI) 	// behaviour selector
			{
				// create the window right below windowRect
				GUILayout.Window((int)EditorWindowIndices.SELECT_AGENT_MOVEMENT_WINDOW, 
				                 m_tempWindowRect, 
				                 m_selectAgentMovementWinFunc, 
				                 string.Empty);
				GUI.BringWindowToFront((int)EditorWindowIndices.SELECT_AGENT_MOVEMENT_WINDOW);
			}
			if(m_bShowFireDirectionUI)
			{	// create the window right below windowRect
				GUILayout.Window((int)EditorWindowIndices.SELECT_AGENT_FIRE_DIR_WINDOW, 
				                 m_tempWindowRect, 
				                 m_selectAgentFireDirWinFunc,
				                 string.Empty);
				GUI.BringWindowToFront((int)EditorWindowIndices.SELECT_AGENT_FIRE_DIR_WINDOW);
			}
			if(m_bShowChargerTypesUI)
			{
				// create the window right below windowRect
				GUILayout.Window((int)EditorWindowIndices.SELECT_CHARGER_WINDOW, 
				                 m_tempWindowRect, 
				                 m_selectChargerTypeWinFunc,
				                 string.Empty);
				GUI.BringWindowToFront((int)EditorWindowIndices.SELECT_CHARGER_WINDOW);
			}
		}
	}

	public void EnableEditor(bool toEnable)
	{
		if(toEnable)
		{
			m_editMode = EditMode.OBSTACLE_MODE;
			// The 200-pixel toolbar matches the editor panel width, and the camera shifts along
			// with it.
			CameraManager.Instance.ToolBar = 200f;	// also moves main camera
			ObstacleManager.Instance.SetObstacleVisiblity(true);
			ShowSpawnPoint(true);
		}
		else
		{
			m_editMode = EditMode.NONE;
			SetEditorFunction(EditorFunction.NONE);

			// hide obstacle outlines
			ObstacleManager.Instance.SetObstacleVisiblity(false);
			CameraManager.Instance.ToolBar = 0;
			ShowSpawnPoint(false);
		}
	}

	public void DoUpdate()
	{	// Hide if not initialized
		if(!mIsInit)
		{
			return;
		}
		
		// While level select is open, editing input is skipped so clicks on the map list do not
		// change the level.
		if(mGUIMode == UIMode.eLevelSelectMode)
		{
			mLevelMapManager.Update();
			return;
		}

		//active edit sub mode
		if(m_editMode == EditMode.OBSTACLE_MODE)
		{
			//Check which obstacle sub-function we are in
			if(m_obstacleEditType == 0 && m_editorFunction != EditorFunction.OBSTACLE_ADD)
			{
				//In obstacle adding mode
				SetEditorFunction(EditorFunction.OBSTACLE_ADD);
			}
			else if(m_obstacleEditType == 1 && m_editorFunction != EditorFunction.OBSTACLE_ADJUST)
			{
				//In obstacle adjust mode
				SetEditorFunction(EditorFunction.OBSTACLE_ADJUST);
			}
			else if(m_obstacleEditType == 2 && m_editorFunction != EditorFunction.OBSTACLE_DELETE)
			{
				//In obstacle removing
				SetEditorFunction(EditorFunction.OBSTACLE_DELETE);
			}
		}
		else if(m_editMode == EditMode.AGENTS_MODE)
		{
			//Check which agent sub-function we are in
			if(m_agentEditType == 0 && m_editorFunction != EditorFunction.SPAWN_POINT_ADD)
			{
				//Entering adding spawn point mode
				SetEditorFunction(EditorFunction.SPAWN_POINT_ADD);
			}
			else if(m_agentEditType == 1 && m_editorFunction != EditorFunction.SPAWN_POINT_ADJUST)
			{
				//Entering adjust point mode
				SetEditorFunction(EditorFunction.SPAWN_POINT_ADJUST);
			}
			else if(m_agentEditType == 2 && m_editorFunction != EditorFunction.SPAWN_POINT_DELETE)
			{
				// Enteirng removing point mode
				SetEditorFunction(EditorFunction.SPAWN_POINT_DELETE);
			}
			else if(m_agentEditType == 3 && m_editorFunction != EditorFunction.SPAWN_POINT_ADD_PATH)
			{
				// Dragging a path
				SetEditorFunction(EditorFunction.SPAWN_POINT_ADD_PATH);
			}
			else if(m_agentEditType == 4 && m_editorFunction != EditorFunction.SPAWN_POINT_SET_TRIGGER_POINT)
			{
				// setting trigger point
				SetEditorFunction(EditorFunction.SPAWN_POINT_SET_TRIGGER_POINT);
			}
			else if(m_agentEditType == 5 && m_editorFunction != EditorFunction.SPAWN_POINT_COPY)
			{	// copying spawn point
				SetEditorFunction(EditorFunction.SPAWN_POINT_COPY);
			}
		}
		else if(m_editMode == EditMode.CHARGERS_MODE)
		{
			//Check which charger sub-function we are in
			if(m_chargerEditType == 0 && 
			   m_editorFunction != EditorFunction.CHARGER_ADD)
			{
				//Entering adding mode
				SetEditorFunction(EditorFunction.CHARGER_ADD);
			}
			else if(m_chargerEditType == 1 && 
			        m_editorFunction != EditorFunction.CHARGER_ADJUST)
			{
				//Entering adjust mode
				SetEditorFunction(EditorFunction.CHARGER_ADJUST);
			}
			else if(m_chargerEditType == 2 && 
			        m_editorFunction != EditorFunction.CHARGER_DELETE)
			{
				// Enteirng removing mode
				SetEditorFunction(EditorFunction.CHARGER_DELETE);
			}
			else if(m_chargerEditType == 3 && 
			        m_editorFunction != EditorFunction.CHARGER_ADD_NODE)
			{	// adding charger node
				SetEditorFunction(EditorFunction.CHARGER_ADD_NODE);
			}
		}
		
		// continously update information of point under mouse
		Vector3 point = GetMousePosition(); 
		GetInformation(point);
		
		// update polygon
		if(mGUIMode == UIMode.eNone 
		   || Input.mousePosition.x < m_boxx)							             //Check if mouse is out of focus
		{	// can add, move agents & obstacles
			
			//add new items with left mouse
			if (Input.GetMouseButtonDown(0)) 
			{
				switch (m_editorFunction) 	// ADD
				{
					// AGENTS
				case EditorFunction.SPAWN_POINT_SET_TRIGGER_POINT:
					SetTriggerPoint(point);
					break;
				case EditorFunction.SPAWN_POINT_ADD:
					AddSpawnPoint(point);
					// The edit-type index changes along with the function, because DoUpdate
					// re-derives the function from that index every frame.
					SetEditorFunction(EditorFunction.SPAWN_POINT_ADD_PATH);
					m_agentEditType = 3;
					break;
				case EditorFunction.SPAWN_POINT_ADD_PATH:
					AddPathPoint (point);
					break;
				case EditorFunction.SPAWN_POINT_DELETE:
					RemovePoint (point);
					break;
				case EditorFunction.SPAWN_POINT_COPY:
					CopySpawnPoint (point);
					break;
					// OBSTACLES
				case EditorFunction.OBSTACLE_ADD:
					AddObstacle (point);
					break;
				case EditorFunction.OBSTACLE_DELETE:
					RemoveOneObstacle (point);
					break;
					// CHARGERS
				case EditorFunction.CHARGER_ADD:
					AddCharger(point);
					SetEditorFunction(EditorFunction.CHARGER_ADD_NODE);
					// Index 3 is the Add Node entry, so after placing a group, each click adds
					// nodes to it.
					m_chargerEditType = 3;
					break;
				case EditorFunction.CHARGER_ADD_NODE:
					AddChargerNode(point);
					break;
				case EditorFunction.CHARGER_DELETE:
					RemoveCharger(point);
					break;
				case EditorFunction.CHARGER_COPY:
					CopyCharger (point);
					break;
				}
			}
			
			// adjust item with left mouse drag. ADJUST
			if(m_editorFunction == EditorFunction.OBSTACLE_ADJUST)
			{		// Drag using Left Mouse Button to Edit Agent/Obstacle/or select agent&points
				// An adjust is a press that picks a target, then drag frames that apply it, then a
				// release that clears the target ids and drag flags.
				if(m_bChangeObstaclePoint)
				{
					//mouse is dragged
					if(InputManager.Instance.isDragging)
					{
						point.z = 0;
						SetAdjustObstacle(point);
					}
					
					// END OF LEFT MOUSE BUTTON
					if(Input.GetMouseButtonUp(0))
					{
						m_adjustObstacleID = m_adjustObstaclePointID = -1;
						m_bChangeObstaclePoint = false;
						m_bDragPolygon = false;
					}
				}
				else 
				{
					//mouse is clicked - find the objects
					if(Input.GetMouseButtonDown(0))
					{
						point.z = 0;
						bool result = FindAdjustObstacle(point);
						if(result)
						{
							m_bChangeObstaclePoint = true;
						}
					}
				}
			}
			if(m_editorFunction == EditorFunction.SPAWN_POINT_ADJUST)
			{
				if(m_bChangeSpawnPoint)
				{
					//move agents around
					if(InputManager.Instance.isDragging)
					{
						point.z = -10;
						SetAdjustPoint(point);
					}
					
					// END OF LEFT MOUSE BUTTON
					if(Input.GetMouseButtonUp(0))
					{
						m_adjustSpawnPointID = m_adjustPathPointID = -1;
						m_bChangeSpawnPoint = false;
						m_bDragPolygon = false;
					}
				}
				else
				{
					if(Input.GetMouseButtonDown(0))
					{
						point.z = -10;
						bool result = FindAdjustAgentPoint(point);
						
						//if we found an object
						if(result)
						{
							m_bChangeSpawnPoint = true;
						}
					}
				}
			}
			if(m_editorFunction == EditorFunction.CHARGER_ADJUST)
			{
				if(m_bChangeCharger)
				{
					//move chargers around
					if(InputManager.Instance.isDragging)
					{
						point.z = -1;
						ChargerManager.Instance.MoveCharger(m_chargerID, point);
					}
					
					// END OF LEFT MOUSE BUTTON
					if(Input.GetMouseButtonUp(0))
					{
						m_adjustSpawnPointID = m_adjustPathPointID = -1;
						m_bChangeCharger = false;
						m_bDragPolygon = false;
					}
				}
				else
				{
					if(Input.GetMouseButtonDown(0))
					{
						point.z = -1;
						// This finds a charger within 5 units of the click. When nothing is found,
						// the charger id is invalid and no drag starts.
						m_chargerID = ChargerManager.Instance.FindCharger(point, 5f);
						
						//if we found an object
						if(m_chargerID.IsValid())
						{
							m_bChangeCharger = true;
							SetCurrentChargerGroup(
								ChargerManager.Instance.GetChargerGroup(m_chargerID.groupID));
						}
						else
						{
							SetCurrentChargerGroup(null);
						}
					}
				}
			}
		}
		
		//draw the selecting rectangle
		if(m_editMode == EditMode.AGENTS_MODE)
		{
			// While a single agent is selected, the rectangle is drawn only when the last click
			// started a box selection.
			if(m_currentAgent == null || m_bShowSelectPolygon)
			{
				DrawSelectPolygon();
			}
		}
		else
		{
			DrawSelectPolygon();
		}
	}
	
	/// <summary>
	/// Sets the editor function.
	/// </summary>
	/// <param name="func">EditorFunction's function.</param>
	private void SetEditorFunction(EditorFunction func)
	{
		// The first switch runs the exit step of the function being left, and the second runs the
		// entry step of the new one. Order matters: m_editorFunction must still hold the old value
		// during the first switch.
		if(m_editorFunction == func)
		{	// no need to change
			return;
		}
		
		switch(m_editorFunction)
		{
		case EditorFunction.NONE: 
			break;
		case EditorFunction.SPAWN_POINT_ADD:
			break;
		case EditorFunction.SPAWN_POINT_ADD_PATH:
			break;
		case EditorFunction.SPAWN_POINT_ADJUST:
			// also deselects
			m_bChangeSpawnPoint = false;
			m_bShowSelectPolygon = false;
			break;
		case EditorFunction.SPAWN_POINT_DELETE:
			break;
		case EditorFunction.SPAWN_POINT_COPY:
			break;
		case EditorFunction.SPAWN_POINT_SET_TRIGGER_POINT:
			break;
		case EditorFunction.OBSTACLE_ADD:
			break;
		case EditorFunction.OBSTACLE_ADJUST:
			m_bChangeObstaclePoint = false;
			break;
		case EditorFunction.OBSTACLE_DELETE:
			break;
		case EditorFunction.CHARGER_ADD:
			break;
		case EditorFunction.CHARGER_ADD_NODE:
			break;
		case EditorFunction.CHARGER_ADJUST:
			m_bChangeCharger = false;
			break;
		case EditorFunction.CHARGER_DELETE:
			break;
		case EditorFunction.CHARGER_COPY:
			break;
		}
		
		m_editorFunction = func;
		switch(m_editorFunction)
		{
		// Entering NONE clears every selection and in-progress adjust across the agent, obstacle
		// and charger editors.
		case EditorFunction.NONE:		// deselect all stuffs
			m_currentObstacle = null;
			m_adjustObstacleID = -1;
			m_adjustObstaclePointID = -1;
			m_bChangeObstaclePoint = false;

			SetCurrentAgent(null);
			m_adjustSpawnPointID = -1;
			m_adjustPathPointID = -1;
			m_bChangeSpawnPoint = false;

			m_bChangeCharger = false;
			SetCurrentChargerGroup(null);
			m_chargerID = ChargerIndex.InvalidIndex;

			m_bDragPolygon = false;
			break;
		case EditorFunction.SPAWN_POINT_ADD:
			break;
		case EditorFunction.SPAWN_POINT_ADD_PATH:
			break;
		case EditorFunction.SPAWN_POINT_ADJUST:
			break;
		case EditorFunction.SPAWN_POINT_DELETE:
			break;
		case EditorFunction.SPAWN_POINT_COPY:
			break;
		case EditorFunction.SPAWN_POINT_SET_TRIGGER_POINT:
			break;
		case EditorFunction.OBSTACLE_ADD:
			break;
		case EditorFunction.OBSTACLE_ADJUST:
			break;
		case EditorFunction.OBSTACLE_DELETE:
			break;
		case EditorFunction.CHARGER_ADD:
			break;
		case EditorFunction.CHARGER_ADD_NODE:
			break;
		case EditorFunction.CHARGER_ADJUST:
			break;
		case EditorFunction.CHARGER_DELETE:
			break;
		case EditorFunction.CHARGER_COPY:
			break;
		}
	}

	/// <summary>
	/// Draws the select polygon and move around it.
	/// </summary>
	private void DrawSelectPolygon()
	{
		// Draw tile highlights and main polygon
		m_selectPolygonLineRenderer.SetVertexCount(5);
		// Five vertices are used, with the last one repeating corner 0 so the outline is closed.
		for(int i = 0; i < 4; ++i)
		{
			m_selectPolygonLineRenderer.SetPosition(i, m_selectPolygon[i]);
		}
		m_selectPolygonLineRenderer.SetPosition(4, m_selectPolygon[0]);
	}
	#endregion

	// GRID - Extra Stuff (below)
	#region Pixels
	private Vector3 SnapToGrid(Vector3 point)
	{
		// Each axis is divided by the snap size, truncated toward zero, then multiplied back. With
		// m_gridSnap = 5, x = 12 becomes 10 and x = -12 becomes -10. The z value is kept
		// unchanged. This assumes m_gridSnap is not zero.
		return new Vector3 ()
		{
			x = (int)(point.x / m_gridSnap) * m_gridSnap,
			y = (int)(point.y / m_gridSnap) * m_gridSnap,
			z = point.z
		};
	}

	/// <summary>
	/// Creates the grid pixel texture.
	/// </summary>
	private void CreateGridTexture()
	{
		// The texture is built only once, while m_gridTex is null. It is 100×100 with 10-pixel
		// cells. A cell whose row and column indices differ in parity is grey. A cell with
		// matching parity is clear in the lower-left and upper-right quadrants and white
		// elsewhere. For example, pixel (25, 3) is in cell (2, 0) and is clear, while pixel (65,
		// 3) is in cell (6, 0) and is white.
		if(m_gridTex == null)
		{
			m_gridTex = new Texture2D(100, 100);
			m_gridTex.filterMode = FilterMode.Bilinear;
			m_gridTex.wrapMode = TextureWrapMode.Repeat;
			Color clear = Color.clear;
			Color grey = new Color(.2f, .2f, .2f, .2f);
			Color white = new Color(.5f, .5f, .5f, .5f);
			for(int i = 0; i < 100; ++i)
			{
				for(int j = 0; j < 100; ++j)
				{
					int uX = i / 10;
					int uY = j / 10;
					if((uX & 1) == 0)		// i == 2k or 3k
					{
						if((uY & 1) == 0)	// j == 2k or 3k
						{	// (i : 2k, j : 2k) or (i : 3k, j : 3k)
							m_gridTex.SetPixel(i, j, (uX < 5 && uY < 5 || uX >= 5 && uY >= 5) ? 
							                   clear : white);
						}
						else
						{
							m_gridTex.SetPixel(i, j, grey);
						}
					}
					else 
					{
						if((uY & 1) == 0)	// j == 2k or 3k
						{
							m_gridTex.SetPixel(i, j, grey);	
						}
						else
						{	// (i : 1k, j : 1k) or (i : 0k, j : 0k)
							m_gridTex.SetPixel(i, j, (uX < 5 && uY < 5 || uX >= 5 && uY >= 5) ? 
							                   clear : white);
						}
					}
				}
			}
			m_gridTex.Apply();
			// The sprite's bottom pixel is set to the texture height before the renderer is
			// rebuilt.
			m_editorGridRenderer.BottomPixelY = m_gridTex.height;
			m_editorGridRenderer.InitRenderer();
		}
	}
	#endregion
	
	// Window (EditorWindowIndices.EDITOR_WINDOW) - GUI Functions (below)
	#region Editor Window GUI Function
	/// <summary>
	/// Gui Window Function Draw the editor window
	/// </summary>
	/// <param name="winId">EditorWindowIndices Window.EDITOR_WINDOW</param>
	private void GuiWinFunc(int winId)
	{
		//another level of vertical box
		GUILayout.BeginVertical();
		
		//Select base modes
		int modeIndex = (int)m_editMode;
		string[] editorModes = {"Agents", "Obstacles", "Chargers"};
		modeIndex = GUILayout.Toolbar (modeIndex, editorModes);
		// The toolbar button order must match EditMode's numeric values, because the clicked index
		// is cast straight to an EditMode.
		EditMode buttonMode = (EditMode)modeIndex;
		
		//If the button mode has changed
		if(m_editMode != buttonMode)
		{
			m_editMode = buttonMode;
			// The old function is left through NONE first, so its exit step and the full deselect
			// run before the new mode's default adjust function is set.
			SetEditorFunction(EditorFunction.NONE);
			
			switch(m_editMode)
			{
			case EditMode.AGENTS_MODE:
				SetEditorFunction(EditorFunction.SPAWN_POINT_ADJUST);
				break;
			case EditMode.OBSTACLE_MODE:
				//remove all the points
				SetEditorFunction(EditorFunction.OBSTACLE_ADJUST);
				break;
			case EditMode.CHARGERS_MODE:
				SetEditorFunction(EditorFunction.CHARGER_ADJUST);
				break;
			default:
				throw new System.Exception("Invalid edit mode: " + m_editMode.ToString());
			}
		}
		
		// grid blueprint
		m_bShowGrid = GUILayout.Toggle(m_bShowGrid, "Show Grid");
		m_editorGrid.GetComponent<Renderer>().enabled = m_bShowGrid;

		if(m_bShowGrid)
		{
			GUILayout.BeginHorizontal();
			// allow numbers only
			char c = Event.current.character;
			// Any non-digit keystroke is blanked out before the text field sees it, then restored
			// after the row so later controls get the real event.
			if((c >= '0' && c <= '9'))
			{}
			else
			{
				Event.current.character = '\0';
			}

			//Show the grid unit editor
			GUILayout.Label("Grid Unit: ");
			// Two characters limit the grid unit to 0–99.
			string temp = GUILayout.TextField(m_gridUnitString, 2);
			if(temp != m_gridUnitString)
			{
				m_gridUnitString = temp;
				try
				{
					// An empty field makes Convert.ToInt32 throw FormatException, and the value
					// then resets to 1. Only FormatException is handled here.
					m_gridUnit = Convert.ToInt32(m_gridUnitString);
				}
				catch(FormatException e1)
				{											// show this, cannot be white space
					m_gridUnit = 1;
					m_gridUnitString = m_gridUnit.ToString();
				}
				// update texture
				CreateGridTexture();
			}

			Event.current.character = c;
			GUILayout.EndHorizontal();
		}

		m_bSnapToGrid = GUILayout.Toggle(m_bSnapToGrid, "Snap to Grid");
		if(m_bSnapToGrid)
		{
			GUILayout.BeginHorizontal();
			// allow numbers only
			char c = Event.current.character;
			if((c >= '0' && c <= '9'))
			{}
			else
			{
				Event.current.character = '\0';
			}
			//Show the snap unit editor
			GUILayout.Label("Snap Unit: ");
			string temp = GUILayout.TextField(m_gridSnapStr, 2);
			if(temp != m_gridSnapStr)
			{
				m_gridSnapStr = temp;
				try
				{
					m_gridSnap = Convert.ToInt32(m_gridSnapStr);
				}
				catch(FormatException e1)
				{
					m_gridSnap = 1;
					m_gridSnapStr = m_gridSnap.ToString();
				}
			}

			Event.current.character = c;
			GUILayout.EndHorizontal();
		}

		if(m_editMode == EditMode.OBSTACLE_MODE)
		{	// Obstacles Editor
			bool bIsVisible = ObstacleManager.Instance.IsVisible;
			bIsVisible = GUILayout.Toggle(bIsVisible, "Show Outlines");
			if(ObstacleManager.Instance.IsVisible != bIsVisible)
			{
				ObstacleManager.Instance.SetObstacleVisiblity(bIsVisible);
			}
			
			//Show the obstacle type drop-down
			if(GUILayout.Button("Obstacle Type: \n" + m_obstacleTypes[m_obstacleType]))
			{
				m_bShowObstacleTypesUI = !m_bShowObstacleTypesUI;
			}
			if(m_bShowObstacleTypesUI)
			{
				UpdateTempWindowRect();
			}
			
			string[] functionTypes = {"Add Obstacles","Adjust Obstacles","Delete Obstacles"};
			m_obstacleEditType = GUILayout.SelectionGrid(m_obstacleEditType, functionTypes, 1);

			GUILayout.FlexibleSpace();
			GUILayout.Label(string.Empty);
			if(GUILayout.Button("Reload Obstacles & Chargers"))
			{
				ReloadObstacles();
			}

			if(GUILayout.Button("Play Level (Exit Editor)"))
			{
				PlayLevel();
			}

			if(GUILayout.Button("Save Obstacles & Chargers"))
			{
				SaveObstaclesAndChargers();
			}
			GUILayout.Space(270);
		}
		else if(m_editMode == EditMode.AGENTS_MODE)
		{	// Agents Editor
			bool bShowAgentPath = GUILayout.Toggle(m_bShowAgentPaths, "Show All Paths");
			if(m_bShowAgentPaths != bShowAgentPath)
			{
				m_bShowAgentPaths = bShowAgentPath;
				foreach(GameObject agent in m_agents)
				{
					SetAgentPathLineVisible(agent, m_bShowAgentPaths);
				}
				if(!m_bShowAgentPaths && m_currentAgent != null)
				{	// show for last selected again
					SetAgentPathLineVisible(m_currentAgent, true);
				}
			}

			bool bShowTriggerPoints = GUILayout.Toggle(m_bShowAgentTriggerPoints, "Show All Trigger Points");
			if(m_bShowAgentTriggerPoints != bShowTriggerPoints)
			{
				m_bShowAgentTriggerPoints = bShowTriggerPoints;
				foreach(GameObject agent in m_agents)
				{
					SetAgentTriggerLineVisible(agent, m_bShowAgentTriggerPoints);
				}
				if(!m_bShowAgentTriggerPoints && m_currentAgent != null)
				{	// show for last selected again
					SetAgentTriggerLineVisible(m_currentAgent, m_bShowAgentTriggerPoints);
				}
			}
			
			//Show the agent type drop-down
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			String type = m_agentData.type.ToString();
			// This uses the same 12-character prefix strip as Init, so the button shows the same
			// text as the type list.
			type = type.Substring(12);
			if(GUILayout.Button("Agent Type :\n" + type))
			{
				m_bShowAgentTypesUI = !m_bShowAgentTypesUI;
			}
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;

			if(m_bShowAgentTypesUI)
			{
				UpdateTempWindowRect();
			}

			// Show the agent's movement pattern drop down
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			if(GUILayout.Button("Behaviour :\n" + m_agentMovementTypes[(int)m_agentData.moveBehave]))
			{
				m_bShowAgentMovementUI = !m_bShowAgentMovementUI;
			}
			GUI.skin.button.alignment = TextAnchor.MiddleCenter;
			
			if(m_bShowAgentMovementUI)
			{
				UpdateTempWindowRect();
			}
			
			// Show the Strength number editor
			GUILayout.BeginHorizontal();
				// allow numbers only
				char c = Event.current.character;
				if((c >= '0' && c <= '9'))
				{}
				else
				{
					Event.current.character = '\0';
				}
				
				GUILayout.Label("Strength: ");
				m_agentStrengthStr = GUILayout.TextField(m_agentStrengthStr, 2);
				try
				{    //Check that the string data is an integer inside the string field
					m_agentData.strength = System.Convert.ToInt32(m_agentStrengthStr);
				}
				catch(FormatException e1)
				{                                      // strength
					m_agentData.strength = 1;
					m_agentStrengthStr = m_agentData.strength.ToString();
				}
				// The typed strength is applied to the selected spawn point every GUI pass, not
				// only when the text changes.
				if(m_currentAgent != null)
				{
					SetAgentStrength(m_currentAgent, m_agentData.strength);
				}

				Event.current.character = c;
			GUILayout.EndHorizontal();			
			
			//Show the agent's spawn delay number editor
			GUILayout.BeginHorizontal();
				// allow numbers and only one . only
				c = Event.current.character;
				if((c >= '0' && c <= '9') || c == '.')
				{}
				else
				{
					Event.current.character = '\0';
				}
				
				GUILayout.Label("Spawn Delay: ");
				m_agentSpawnDelayStr = GUILayout.TextField(m_agentSpawnDelayStr, 5);
				try
				{ //Check that the string data is a float inside the string field
					// Text such as "1.2.3" gets past the character filter but fails to parse,
					// which resets the delay to 0.
					m_agentData.spawnDelay = System.Convert.ToSingle(m_agentSpawnDelayStr);
				}
				catch(FormatException e1)
				{ // Catch the error and use the default spawnDelay value
					m_agentData.spawnDelay = 0.0f;
					m_agentSpawnDelayStr = m_agentData.spawnDelay.ToString();
				}
				if(m_currentAgent != null)	// set it for the spawn point too
				{
					m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.spawnDelay = m_agentData.spawnDelay;
				}
				
				Event.current.character = c;
			GUILayout.EndHorizontal();			
			
			//Show the agent's spawn interval number editor
			GUILayout.BeginHorizontal();
				// allow numbers and only one . only
				c = Event.current.character;
				if((c >= '0' && c <= '9') || c == '.')
				{}
				else
				{
					Event.current.character = '\0';
				}

				GUILayout.Label("Spawn Interval: ");
				m_agentSpawnIntervalStr = GUILayout.TextField(m_agentSpawnIntervalStr, 5);
				try
				{ //Check that the string data is a float inside the string field
					// When parsing fails, this falls back to the same 2.0 default used in Init.
					m_agentData.interval = System.Convert.ToSingle(m_agentSpawnIntervalStr);
				}
				catch(FormatException e1)
				{ // Catch the error and use the default interval value
					m_agentData.interval = 2.0f;
					m_agentSpawnIntervalStr = m_agentData.interval.ToString();
				}
				if(m_currentAgent != null)	// set it for the spawn point too
				{
					m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.interval = m_agentData.interval;
				}

				Event.current.character = c;
			GUILayout.EndHorizontal();	
			
			//Show the agents fire direction drop-down
			if(GUILayout.Button("Fire Direction :" + m_agentFireDirectionStrings[(int)m_agentData.fireDirection]))
			{
				m_bShowFireDirectionUI = !m_bShowFireDirectionUI;
			}
			
			if(m_bShowFireDirectionUI)
			{
				UpdateTempWindowRect();
			}
			
			string[] functionTypes;
			// A Unity object tests as false once it is null or destroyed. The path, trigger and
			// copy functions only appear while an agent is selected.
			if(m_currentAgent)
			{
				functionTypes = new string[] {"Add Spawn point", "Adjust Points", "Delete Points", "Add Path", "Set Trigger Point", "Copy Spawn Point"};
			}
			else
			{
				functionTypes = new string[] {"Add Spawn point", "Adjust Points", "Delete Points"};
			}
			m_agentEditType = GUILayout.SelectionGrid(m_agentEditType, functionTypes, 1);
			
			//set current agent's flip settings
			if(m_currentAgent)
			{
				m_bCopyFlippedX = GUILayout.Toggle(m_bCopyFlippedX, "Copy Flip Path Horizontal");
				m_bCopyFlippedZ = GUILayout.Toggle(m_bCopyFlippedZ, "Copy Flip Path Vertical");
			}
			
			GUILayout.FlexibleSpace();
			GUILayout.Label(string.Empty);
			if(GUILayout.Button("Reload Agents"))
			{
				ReloadAgents();
			}
			GUILayout.Label(string.Empty);
			if(GUILayout.Button("Save Agents"))
			{
				SaveAgents();
			}
			GUILayout.Space(270);
		}
		else if(m_editMode == EditMode.CHARGERS_MODE)
		{	// Chargers Editor
			bool bIsVisible = ChargerManager.Instance.IsVisible;
			bool bIsVisible1 = GUILayout.Toggle(bIsVisible, "Show All Links");
			if(bIsVisible1 != bIsVisible)
			{
				ChargerManager.Instance.SetChargerVisiblity(bIsVisible1);
			}
			if(bIsVisible1)
			{
				UpdateTempWindowRect();
			}
			
			//Show the charger type drop down
			if(GUILayout.Button("Charger Type: \n" + m_chargerTypes[m_chargerType]))
			{
				m_bShowChargerTypesUI = !m_bShowChargerTypesUI;
			}
			
			string[] functionTypes;
			if(m_currChargerGroup != null)
			{
				functionTypes = new string[]{"Add Chargers Group", "Adjust Chargers", "Delete Chargers", "Add Node"};
			}
			else
			{
				functionTypes = new string[]{"Add Chargers Group", "Adjust Chargers", "Delete Chargers"};
			}
			m_chargerEditType = GUILayout.SelectionGrid(m_chargerEditType, functionTypes, 1);
		
			GUILayout.FlexibleSpace();
			GUILayout.Label(string.Empty);
			if(GUILayout.Button("Reload Obstacles & Chargers"))
			{
				ReloadObstacles();
			}

			if(GUILayout.Button("Play Level (Exit Editor)"))
			{
				PlayLevel();
			}
			
			if(GUILayout.Button("Save Obstacles & Chargers"))
			{
				SaveObstaclesAndChargers();
			}
			GUILayout.Space(270);
		}
		
		GUILayout.EndVertical();
	}

	/// <summary>
	/// GetLastRect only holds real values during Repaint. It records the bottom of the last drawn
	/// button so a pop-up window opens right under it. The zero size lets GUILayout.Window fit the
	/// window to its content.
	/// </summary>
	private void UpdateTempWindowRect()
	{
		if(Event.current.type == EventType.Repaint)
		{
			Rect rect = GUILayoutUtility.GetLastRect();
			m_tempWindowRect = new Rect(m_boxx, 
			                            rect.y + rect.height,
			                            0, 
			                            0);
		}
	}
	#endregion
	
	// Window (EditorWindowIndices.SELECT_OBSTACLE_WINDOW) - GUI Functions (below)
	#region Obstacle Window
	/// <summary>
	/// Gui Window Function displaying what obstace we want  
	/// 
	/// Can refresh the window with m_guiWinFunc(EditorWindowIndices.SELECT_OBSTACLE_WINDOW)
	/// </summary>
	/// <param name="winId">Win identifier.</param>
	private void SelectObstacleTypeWinFunc(int winId)
	{
		obstaclePos = GUILayout.BeginScrollView(obstaclePos, GUILayout.Width(205), GUILayout.Height(300));
		m_obstacleType = GUILayout.SelectionGrid(m_obstacleType, m_obstacleTypes, 1);
		GUILayout.EndScrollView();
		
		// Any change inside this window means a type was picked, so the pop-up closes.
		if(GUI.changed)
		{
			m_bShowObstacleTypesUI = false;
		}
	}
	#endregion
	
	// Window (EditorWindowIndices.SELECT_CHARGER_WINDOW) - GUI Functions (below)
	#region Charger Window
	
	/// <summary>
	/// Gui Window Function displaying what charger we want with ID of EditorWindowIndices.SELECT_CHARGER_WINDOW 
	/// Can refresh the window with m_guiWinFunc(EditorWindowIndices.SELECT_CHARGER_WINDOW)
	/// </summary>
	/// <param name="winId">Window ID</param>
	private void SelectChargerTypeWinFunc(int winId)
	{
		chargerPos = GUILayout.BeginScrollView(chargerPos, GUILayout.Width(205), GUILayout.Height(300));
		
		// this is to get scroll
		m_chargerType = GUILayout.SelectionGrid(m_chargerType, m_chargerTypes, 1);
		
		GUILayout.EndScrollView();
		
		// is this button clicked? if yes, then close window
		if(GUI.changed)
		{
			m_bShowChargerTypesUI = false;
		}
	}
	#endregion

	// Window (EditorWindowIndices.SELECT_AGENT_TYPE_WINDOW) - GUI Functions (below)
	#region AgentTypeWindow
	/// <summary>
	/// Gui Window Function displaying what agent type we want with ID of EditorWindowIndices.SELECT_AGENT_TYPE_WINDOW 
	/// Can refresh the window with m_guiWinFunc(EditorWindowIndices.SELECT_AGENT_TYPE_WINDOW)
	/// </summary>
	/// <param name="winId">Window ID</param>
	private void SelectAgentTypeWinFunc(int winId)
	{
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		// move to new range
		int type = (int)m_agentData.type - 1011;
		
		agentPos = GUILayout.BeginScrollView(agentPos, GUILayout.Width(205), GUILayout.Height(300));
			type = GUILayout.SelectionGrid(type, m_agentTypes, 1, GUILayout.Width(180));
		GUILayout.EndScrollView();
		// back to original ranges
		
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		if(GUI.changed)
		{
			// respawn the spawn point
			if(type > 31)
			{
				m_agentData.type = (GameObjectType)System.Enum.Parse(typeof(GameObjectType), "AGENT_ENEMY_" + m_agentTypes[type]);
			}
			else
			{
				// For rows 0 to 31, this adds the same offset subtracted above. For example, row 3
				// becomes type 1014.
				m_agentData.type = (GameObjectType)(type + 1011);
			}

			if(m_currentAgent != null)
			{
				m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.type = m_agentData.type;
				UpdateSprite(m_currentAgent);
			}
		}
	}
	#endregion
	
	// Window (SELECT_AGENT_MOVEMENT_WINDOW) - GUI Functions (below)
	#region Agent Movement Window
	/// <summary>
	/// Gui Window Function displaying what agent movement (behaviour) we want with ID of EditorWindowIndices.SELECT_AGENT_MOVEMENT_WINDOW
	/// Can refresh the window with m_guiWinFunc(EditorWindowIndices.SELECT_AGENT_MOVEMENT_WINDOW)
	/// </summary>
	/// <param name="winId">Window ID</param>
	private void SelectAgentMovementWinFunc(int winId)
	{	
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		
		// The mode from before the change is kept, so a preset script can be generated to match
		// the behaviour being replaced.
		EnemyBehaviourMode previousMode = m_agentData.moveBehave;
		int moveBehaviourType = (int)m_agentData.moveBehave;
		
		moveBehaviourType = GUILayout.SelectionGrid(moveBehaviourType, m_agentMovementTypes, 1, GUILayout.Width(180));
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		
		if(GUI.changed)
		{
			// this is non script
			if(moveBehaviourType != (int)EnemyBehaviourMode.BEHAVE_SCRIPT)
			{
				// The window stays open when script behaviour is picked, because the script editor
				// is drawn inside it.
				m_bShowAgentMovementUI = false;
			}
			
			// CHANGE CURR AGENT behaviour if exists
			if(m_currentAgent != null)
			{
				m_agentData.moveBehave = (EnemyBehaviourMode)moveBehaviourType;
				m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.moveBehave = m_agentData.moveBehave;
			}
			else if(moveBehaviourType != (int)EnemyBehaviourMode.BEHAVE_SCRIPT)
			{
				m_agentData.moveBehave = (EnemyBehaviourMode)moveBehaviourType;
			}
		}
		
		if(m_agentData.moveBehave == EnemyBehaviourMode.BEHAVE_SCRIPT)
		{
			if(m_currentAgent == null)
			{
				throw new System.NullReferenceException("SelectAgentMovementWinFunc() m_currentAgent is null!");
			}
			
			// script view window
			m_agentBehaviourScroll = GUILayout.BeginScrollView(m_agentBehaviourScroll, GUILayout.MinHeight(200));

			// tempAgentBehaviour is reference to the current agent script
			// no copy is made
			ComponentSpawnPoint spawnPointComponent = m_currentAgent.GetComponent<ComponentSpawnPoint>();
			if(spawnPointComponent.agent.scripts == null)
			{
				// The preset is built only when the agent has no scripts yet. Existing scripts are
				// edited in place through the same list.
				spawnPointComponent.agent.scripts = EnemyManager.Instance.GeneratePresetScript(previousMode, 
				                                                                               spawnPointComponent.agent.path.Count);
			}

			List<EnemyScript> tempAgentBehaviour = spawnPointComponent.agent.scripts;

			int i = 0;
			foreach(EnemyScript sc in tempAgentBehaviour.ToArray())
			{
				// Edits go to c and are written back to slot i after the row, so the list entry is
				// updated even though foreach gives a read-only variable. The loop walks a copy,
				// which the write-back leaves valid.
				EnemyScript c = sc;
				GUILayout.BeginHorizontal(GUILayout.Width(160));
					// delete button
					if(GUILayout.Button("x", GUILayout.ExpandWidth(false)))
					{
						// The list's slots no longer match the rows, so the loop has to stop right
						// away. The horizontal group is closed first to keep layout calls balanced.
						tempAgentBehaviour.Remove(sc);
						GUILayout.EndHorizontal();
						break;
					}
					// draw enemy script button
					if(GUILayout.Button(sc.type.ToString(), GUILayout.ExpandWidth(false)))
					{	// toggle
						// This cycles to the next script type and wraps to the first after the
						// last. It assumes the enum values run from 0 without gaps.
						c.type = (EnemyScriptType)(((int)(sc.type) + 1) % 
						                           System.Enum.GetValues(typeof(EnemyScriptType)).Length);
					}

					switch(sc.type)
					{
					case EnemyScriptType.M_STOP:
						break;
					case EnemyScriptType.M_HOLD:
						GUILayout.Label("time:", GUILayout.ExpandWidth(false));
						// allow numbers
						char tempC = Event.current.character;
						if((tempC >= '0' && tempC <= '9') || tempC == '.')
						{}
						else
						{
							Event.current.character = '\0';
						}
						
						string tempStrHold = sc.waitTime.ToString();
						string tempStrHold1 = GUILayout.TextField(tempStrHold);
						if(tempStrHold1 != tempStrHold)
						{
							try
							{
								c.waitTime = Convert.ToSingle(tempStrHold1);
							}
							catch(FormatException e)
							{}
						}
						
						Event.current.character = tempC;
						break;
					case EnemyScriptType.M_WAYPT:
						GUILayout.Label("wpID:", GUILayout.ExpandWidth(false));
						// allow numbers
						char tempC2 = Event.current.character;
						if((tempC2 >= '0' && tempC2 <= '9'))
						{}
						else
						{
							Event.current.character = '\0';
						}
						
						string tempStrWp = sc.waypointID.ToString();
						string tempStrWp1 = GUILayout.TextField(tempStrWp, GUILayout.Width(25));
						if(tempStrWp1 != tempStrWp)
						{
							try
							{
								c.waypointID = Convert.ToInt32(tempStrWp1);
							}
							catch(FormatException e)
							{}
						}
						
						Event.current.character = tempC2;
						break;
					case EnemyScriptType.W_START:
						GUILayout.Label("eID:", GUILayout.ExpandWidth(false)); 
						// allow numbers
						char tempC3 = Event.current.character;
						if((tempC3 >= '0' && tempC3 <= '9'))
						{}
						else
						{
							Event.current.character = '\0';
						}
						
						string tempStrEnemyStart = sc.enemyID.ToString();
						string tempStrEnemyStart1 = GUILayout.TextField(tempStrEnemyStart, GUILayout.Width(25));
						if(tempStrEnemyStart1 != tempStrEnemyStart)
						{
							try
							{
								c.enemyID = Convert.ToInt32(tempStrEnemyStart1);
							}
							catch(FormatException e)
							{}
						}
						
						Event.current.character = tempC3;
						break;
					case EnemyScriptType.W_STOP:
						GUILayout.Label("eID:", GUILayout.ExpandWidth(false));
						// allow numbers
						tempC3 = Event.current.character;
						if((tempC3 >= '0' && tempC3 <= '9'))
						{}
						else
						{
							Event.current.character = '\0';
						}
						
						tempStrEnemyStart = sc.enemyID.ToString();
						tempStrEnemyStart1 = GUILayout.TextField(tempStrEnemyStart, GUILayout.Width(25));
						if(tempStrEnemyStart1 != tempStrEnemyStart)
						{
							try
							{
								c.enemyID = Convert.ToInt32(tempStrEnemyStart1);
							}
							catch(FormatException e)
							{}
						}
						
						Event.current.character = tempC3;
						break;
					case EnemyScriptType.LABEL:
						GUILayout.Label("label:", GUILayout.ExpandWidth(false));

						string tempStrLabel = sc.labelName == null ? string.Empty : sc.labelName;
						string tempStrLabel1 = GUILayout.TextField(tempStrLabel);
						// When labelName is null and the field is empty, the empty string differs
						// from null, so labelName becomes "" here.
						if(tempStrLabel1 != sc.labelName)
						{
							c.labelName = tempStrLabel1;
						}
						
						break;
					case EnemyScriptType.GOTO:
						GUILayout.Label("label:", GUILayout.ExpandWidth(false));
						string tempStrGotoLabel = sc.labelName == null ? string.Empty : sc.labelName;
						string tempStrGotoLabel1 = GUILayout.TextField(tempStrGotoLabel);
						if(tempStrGotoLabel1 != sc.labelName)
						{
							c.labelName = tempStrGotoLabel1;
						}
						
						break;
					}
				GUILayout.EndHorizontal();
				
				// modify point
				tempAgentBehaviour[i] = c;
				i += 1;
				
				// insert button
				if(GUILayout.Button("insert", GUILayout.Height(10)))
				{	// -- new list just like queue
					// The new entry goes right after the current row. The loop stops for the same
					// reason as the delete.
					tempAgentBehaviour.Insert(i, new EnemyScript());
					break;
				}
			}
			GUILayout.EndScrollView();
			// SPAWN POINT never uses the behaviour, only by manager for spawning		
		}
		else if(m_currentAgent != null)	// reset scripts to nill 
		{
			ComponentSpawnPoint comp = m_currentAgent.GetComponent<ComponentSpawnPoint>();
			comp.agent.scripts = null;
		}
	}
	
	private void PlayLevel()
	{	// set to none so game does not accept input
		// The level manager is set to NONE before the scene change so the game does not take
		// editor input.
		LevelManager.Instance.Mode = EditMode.NONE;
		LevelManager.Instance.StartMode = StartModeType.DRAW;
		SceneManager.Instance.GoToScene("SceneInGame", true, true);
	}
	#endregion
	
	// Window (SELECT_AGENT_FIRE_DIR_WINDOW) - GUI Functions (below)
	#region AgentFireDirWindow
	/// <summary>
	/// Gui Window Function displaying what agent firedir we want with ID of EditorWindowIndices.SELECT_AGENT_FIRE_DIR_WINDOW 
	/// Can refresh the window with m_guiWinFunc(EditorWindowIndices.SELECT_AGENT_FIRE_DIR_WINDOW)
	/// </summary>
	/// <param name="winId">Window ID</param>
	private void SelectAgentFireDirWinFunc(int winId)
	{
		m_agentData.fireDirection = 
			(ProjectileDirection)GUILayout.SelectionGrid((int)m_agentData.fireDirection, m_agentFireDirectionStrings, 1);
		
		if(GUI.changed)
		{	
			m_bShowFireDirectionUI = false;
			if(m_currentAgent != null)
			{
				m_currentAgent.GetComponent<ComponentSpawnPoint>().agent.fireDirection = m_agentData.fireDirection;
			}
		}
	}
	#endregion
}
