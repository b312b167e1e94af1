/*
 * Loads a level's terrain size, obstacles, charger groups and agent flocks from XML text, either
 * from the level data asset bundle or, in edit mode, from the XML file under the project's data
 * path. It turns that data into scene objects through the obstacle, charger, flock and enemy
 * managers, and can write an edited level back to XML. Load is the entry coroutine: it rebuilds
 * state with Awake, reads obstacles before flocks, and then sizes the terrain and sets the camera
 * bounds from the size it read. Every resource name comes from the start mode, daily-dungeon mode,
 * level number and current element, so these must be set before loading or saving.
 * UpdateObstacleXML reuses the obstacle XmlDocument kept from the last read.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;
using StringSplitOptions = System.StringSplitOptions;
using Convert = System.Convert;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton holding the level state shared by loading, spawning and saving; it is a plain class,
/// so Awake runs only when called, from the constructor and from Load.
/// </summary>
public class LevelManager {
  /// <summary>
  /// Created by this field initializer, so the constructor, and with it the Terrain prefab
  /// instantiation in Awake, runs the first time the class is used.
  /// </summary>
  private static LevelManager m_instance = new LevelManager();
  private int m_currentLevel;
  private WorldElements m_currentLevelElement;
  private GameObject m_terrain;
  /// <summary>
  /// Defaults of 1 until SetUpTerrain reads whole-number values from the obstacle XML's terrain
  /// element.
  /// </summary>
  private float m_terrainWidth = 1f;
  private float m_terrainHeight = 1f;
  private XmlDocument m_flockXML;
  /// <summary>
  /// Holds every "flock" element of the last agent XML; each element becomes one AgentStruct.
  /// </summary>
  private XmlNodeList m_flockNodeList;
  private XmlDocument m_obstacleXML;
  /// <summary>
  /// Holds the "obstacles" elements; only the first one is read by LoadObstacle().
  /// </summary>
  private XmlNodeList m_obstacleNodeList;
  /// <summary>
  /// Only the first "terrain" element is read, and its children are taken by position: width first,
  /// then height.
  /// </summary>
  private XmlNodeList m_terrainNodeList;
  /// <summary>
  /// Holds the "chargers" elements; their count is reported, but only the first element's groups
  /// are read.
  /// </summary>
  private XmlNodeList m_chargerList;
  private List<ObstacleStruct> m_obstaclesData;
  private List<AgentStruct> m_agentsData;
  private List<ChargerStruct> m_chargersData;
  /// <summary>
  /// NONE means normal play; any other value makes reads come from the XML file on disk and makes
  /// Load start the editor game mode instead of level drawing.
  /// </summary>
  private EditMode m_editMode = EditMode.NONE;
  private StartModeType m_startMode;
  private DailyDungeonMode m_dailyDungeonMode = DailyDungeonMode.NONE;
  public bool IsGodMode;
  public bool IsMaxDarknessBreak;

  LevelManager()
  {
    Awake();
  }  

  /// <summary>
  /// An explicit static constructor, even an empty one, makes the C# runtime run the static field
  /// initializer at first use of the class rather than at an earlier, unspecified time.
  /// </summary>
  static LevelManager()
  {
  }

  public static LevelManager Instance
  {
    get { return m_instance; }
  }

  /// <summary>
  /// Extra margin added to half the terrain width when Load computes the camera's horizontal
  /// bounds.
  /// </summary>
  public float WORLD_BORDER
  {
    get
    {
      return 35;
    }
  }

  public int PIXEL_TO_COORDS
  {
    get
    {
      return 10;
    }
  }

  public float TerrainWidth
  {
    get
    {
      return m_terrainWidth;
    }
  }

  public float TerrainHeight
  {
    get
    {
      return m_terrainHeight;
    }
  }

  /// <summary>
  /// StartMode, DailyDungeonMode and CurrentLevel together choose the XML resource names in every
  /// load and save method, so set them before Load or any save.
  /// </summary>
  public StartModeType StartMode
  {
    get
    {
      return m_startMode;
    }
    set
    {
      m_startMode = value;
    }
  }

  public DailyDungeonMode DailyDungeonMode
  {
    get
    {
      return m_dailyDungeonMode;
    }
    set
    {
      m_dailyDungeonMode = value;
    }
  }

  public EditMode Mode
  {
    get
    {
      return m_editMode; 
    }
    set
    {
      m_editMode = value; 
    }
  }

  /// <summary>
  /// The level number that Load passes to both loaders and that the two save methods put into file
  /// names.
  /// </summary>
  public int CurrentLevel
  {
    get
    {
      return m_currentLevel; 
    }
    set
    {
      m_currentLevel = value; 
    }
  }

  /// <summary>
  /// Read-only, and assigned only in Awake from ManagerSettings, so a change of element takes
  /// effect on the next Load.
  /// </summary>
  public WorldElements CurrentLevelElement
  {
    get
    {
      return m_currentLevelElement;
    } 
  }

  /// <summary>
  /// Rebuilds the base state: a new hidden terrain object, new empty data lists, and the current
  /// element. The terrain stays inactive until Load has sized and textured it.
  /// </summary>
  void Awake()
  {
    //Instantiate Terrain
    m_terrain =  GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Terrain"));
    m_terrain.name = "Terrain";
    m_terrain.layer = 19;
    m_terrain.transform.localPosition = new Vector3(0, 0, 100);
    m_terrain.transform.localEulerAngles = new Vector3(90, 180, 0);
    m_terrain.SetActive(false);

    m_obstaclesData = new List<ObstacleStruct>();
    m_agentsData = new List<AgentStruct>();
    m_chargersData = new List<ChargerStruct>();

    // World_Map is replaced by Dark before being copied, because the element indexes World_Elems
    // in every resource name.
    if(ManagerSettings.World_CurrentElement == WorldElements.World_Map)
    {
      ManagerSettings.World_CurrentElement = WorldElements.Dark;
    }
    m_currentLevelElement = ManagerSettings.World_CurrentElement;
  }

  /// <summary>
  /// Coroutine that waits for the asset bundle manager, then loads the level numbered by
  /// CurrentLevel. Obstacles are read first because that read also sets the terrain size used for
  /// scaling and camera bounds below.
  /// </summary>
  public IEnumerator Load()
  {
    yield return new WaitUntil(() => DDAssetBundleManager.Instance.HasLoaded);

    // Calling Awake again replaces the Agents, Obstacles and Chargers lists with new objects, so
    // lists fetched from those properties before Load are no longer the ones being filled.
    Awake();
    SceneManager.Instance.Canvas.worldCamera = Camera.main;
    LoadObstacle(m_currentLevel);
    LoadFlock(m_currentLevel);

    // In play mode the level data bundle is unloaded once both XML texts have been read; edit mode
    // keeps it loaded.
    if (Mode == EditMode.NONE)
      DDAssetBundleManager.Instance.UnloadLevelDataBundle();
    DarkletTeamManager.Instance.NotifyLevelLoad();

    m_terrain.SetActive(true);
    MeshRenderer mr = m_terrain.GetComponent<MeshRenderer>();
    mr.material = new Material(Resources.Load<Material>("Materials/Tile/tile_grass"));
    string currElem = ManagerSettings.World_CurrentElement.ToString();
    // The tutorial has no tile texture of its own and uses the Dark one.
    if(ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
    {
      currElem = WorldElements.Dark.ToString();
    }
    mr.material.mainTexture = Resources.Load<Texture>("Textures/Levels/bgtile_" + currElem.ToLower());
    // Vertical tiling is the terrain height divided by the texture's pixel height, times 2; for
    // example, height 1024 with a 512-pixel texture repeats the tile 4 times vertically and once
    // horizontally.
    mr.material.mainTextureScale =
      new Vector2(1, m_terrainHeight / mr.material.mainTexture.height * 2);
    // Centres the terrain at half its width and height, at depth 100; the scale is the size
    // divided by 10, so a width of 720 gives an x scale of 72.
    m_terrain.transform.localPosition = 
      new Vector3(m_terrainWidth / 2f, m_terrainHeight / 2f, 100);
    m_terrain.transform.localScale = 
      new Vector3(m_terrainWidth / 10f, 1, m_terrainHeight / 10f);

    // Each cast expects the active game mode to match the edit mode; a mismatch throws
    // InvalidCastException.
    if (m_editMode == EditMode.NONE)
    {
      GameModeLevelDrawStart gm = (GameModeLevelDrawStart)GameModeManager.Instance.GameMode;
      gm.InitLevelDraw();
    }
    else
    {
      GameModeEditor gm = (GameModeEditor)GameModeManager.Instance.GameMode;
      gm.InitEditManager();
    }

    float halfWidth = m_terrainWidth / 2f;
    float halfHeight = m_terrainHeight / 2f;
    float px = m_terrain.transform.position.x;
    float py = m_terrain.transform.position.y;
    // Passes the bottom-edge centre, the top and bottom y, and horizontal limits made from half
    // the width plus or minus the border, scaled by screen height over width. For example, width
    // 720 on a 1080x1920 screen gives (360+35)*1920/1080 ≈ 702.2 on each side of px, and
    // (360-35)*1920/1080 ≈ 577.8 for the last argument.
    CameraManager.Instance.Init(
      m_terrain.transform.position - new Vector3(0f, halfHeight, 0f),
      py + halfHeight,
      py - halfHeight,
      px - (halfWidth + WORLD_BORDER) / Screen.width * Screen.height,
      px + (halfWidth + WORLD_BORDER) / Screen.width * Screen.height,
      (halfWidth - WORLD_BORDER) / Screen.width * Screen.height);
  }

  /// <summary>
  /// Returns the live list, not a copy; LoadFlockFromXml clears and refills this same list, and the
  /// setter replaces it for later loads and for GenerateAgent.
  /// </summary>
  public List<AgentStruct> Agents
  {
    get
    {
      return m_agentsData;
    }
    set
    {
      m_agentsData = value;
    }
  }

  public List<ObstacleStruct> Obstacles
  {
    get
    {
      return m_obstaclesData;
    }
    set
    {
      m_obstaclesData = value;
    }
  }

  public List<ChargerStruct> Chargers
  {
    get
    {
      return m_chargersData;
    }
    set
    {
      m_chargersData = value;
    }
  }

  /// <summary>
  /// Parsed with Convert.ToInt32, so the width and height text must be whole numbers; fractional
  /// text throws FormatException.
  /// </summary>
  void SetUpTerrain()
  {
    m_terrainWidth = Convert.ToInt32(
      m_terrainNodeList[0].ChildNodes[0].InnerText);
    m_terrainHeight = Convert.ToInt32(
      m_terrainNodeList[0].ChildNodes[1].InnerText);
  }

  /// <summary>
  /// Parses the agent XML into the Agents list, then destroys the old flock and spawners and
  /// rebuilds them from that list.
  /// </summary>
  public void LoadFlock(int map)
  {
    LoadFlockFromXml(map);
    GenerateAgent();
  }

  /// <summary>
  /// Clears the existing obstacles, then reads the obstacle XML; that read also sets the terrain
  /// size and, when the file has a chargers element, the charger data. It then spawns the
  /// obstacles, and the chargers if there are any.
  /// </summary>
  public void LoadObstacle(int map)
  {
    ObstacleManager.Instance.CleanUp();
    m_obstaclesData.Clear();
    ReadFromXML_obstacle(map);
    GenerateObstacle();

    if(m_chargersData.Count > 0)
    {
      GenerateChargers();
    }
  }

  public void SaveFlock(List<AgentStruct> enemies)
  {
    SaveFlockToXml(enemies);
  }

  /// <summary>
  /// Builds the agent resource name and parses each flock element into an AgentStruct. For normal
  /// play, map 3 gives "Level3_Agents_" followed by World_Elems at the current element's index. A
  /// daily dungeon with mode NONE keeps the "Level" prefix, and power boss and prologue use a fixed
  /// name that ignores the map.
  /// </summary>
  public void LoadFlockFromXml(int map)
  {
    string stageResource = "Level";
    if(m_startMode == StartModeType.PROLOGUE)
    {
      stageResource = "Prologue";
    }
    else if(m_startMode == StartModeType.DAILY_DUNGEON)
    {
      switch(m_dailyDungeonMode)
      {
        case DailyDungeonMode.CORE:
          stageResource = "Core";
          break;
        case DailyDungeonMode.ORB:
          stageResource = "Orb";
          break;
        case DailyDungeonMode.XP:
          stageResource = "XP";
          break;
      }
    }
    else if(m_startMode == StartModeType.BOSSRUSH)
    {
      stageResource = "Endless";
    }

    string resource = 
      stageResource + map.ToString() + "_Agents_" + ManagerSettings.World_Elems[(int)m_currentLevelElement];
    if (m_startMode == StartModeType.POWERBOSS)
    {
      resource = "PBoss_Agents";
    }
    else if (m_startMode == StartModeType.PROLOGUE)
    {
      resource = "Prologue_Agents";
    }
    // The bundle asset is loaded even in edit mode, so it must exist there too before the disk
    // file replaces its text.
    TextAsset txtAsset = DDAssetBundleManager.Instance.LoadAssetFromBundle<TextAsset>(("leveldata/" + resource));
    string xmlData = txtAsset.text;
    if(Mode != EditMode.NONE)
    {
      string xmlFilePath = Application.dataPath + "/AssetBundleAssets/LevelData/" 
      + resource + ".xml";
      xmlData = File.ReadAllText(xmlFilePath);
    }

    m_flockXML = new XmlDocument();
    // With no resolver, XmlDocument does not fetch external DTDs or entities referenced by the
    // level text.
    m_flockXML.XmlResolver = null;
    m_flockXML.LoadXml(xmlData);
    m_flockNodeList = m_flockXML.GetElementsByTagName("flock");
    // The list is cleared only after the XML has parsed, so a parse error leaves the previous
    // agents in place.
    m_agentsData.Clear();

    AgentStruct agent;
    for (int i = 0; i < m_flockNodeList.Count; i++)
    {
      // Defaults used for any child element a flock omits; unknown child names are ignored by the
      // switch.
      agent = new AgentStruct();
      agent.strength = 10;
      agent.type = GameObjectType.AGENT_ENEMY_WIND_SOUL;
      agent.moveBehave = EnemyBehaviourMode.BEHAVE_CYCLE;
      agent.spawnDelay = 0;
      agent.interval = 2.0f;
      agent.fireDirection = ProjectileDirection.SOUTH;
      agent.triggerPoint = Vector3.zero;
      agent.path = new List<Vector3>();

      for (int j = 0; j < m_flockNodeList[i].ChildNodes.Count; j++)
      {
        string node =
          m_flockNodeList[i].ChildNodes[j].Name.Trim().ToLower();
        XmlNode child = m_flockNodeList[i].ChildNodes[j];
        switch (node)
        {
          case "agenttype":
            agent.type = (GameObjectType)(int)Enum.Parse(
              typeof(GameObjectType),
              child.InnerText.Trim(), true);
            // In power boss mode every non-player agent becomes the current element's boss, with a
            // phase chosen by the saved power boss level for that element: below 4 gives _Phase1,
            // 4 to 6 gives _Phase2, and 7 or more gives no suffix. For example, element Dark at
            // level 5 gives AGENT_ENEMY_DARK_BOSS_Phase2, parsed ignoring case.
            if ((StartMode == StartModeType.POWERBOSS) && (agent.type != GameObjectType.AGENT_PLAYER_WIND)) {
              string elementString = CurrentLevelElement.ToString();
              string name = "AGENT_ENEMY_" + elementString.ToUpper() + "_BOSS";
              SaveGame save = SaveGameManager.Instance.SaveGame;
              int phaseKey = save.PowerBossLevel[(int)CurrentLevelElement];
              if (phaseKey < 4) {
                name = name + "_Phase1";
              }
              else if (phaseKey < 7) {
                name = name + "_Phase2";
              }
              agent.type = (GameObjectType)(int)Enum.Parse(
                typeof(GameObjectType),
                name, true);
            }
            break;
          case "strength":
            agent.strength = Convert.ToInt32(child.InnerText.Trim());
            break;
          case "movebehave":
            // Two formats are accepted. With a type attribute the mode is parsed by name, and
            // BEHAVE_SCRIPT then needs a scripts element as the first child. Without it, the
            // element text is the mode, either as a number or as a name.
            XmlNode moveNode = child.Attributes.GetNamedItem("type");
            if (moveNode != null)
            {
              agent.moveBehave = (EnemyBehaviourMode)(int)Enum.Parse(
                typeof(EnemyBehaviourMode),
                moveNode.InnerText.Trim(), true);

              if (agent.moveBehave == EnemyBehaviourMode.BEHAVE_SCRIPT)
              {
                XmlNode scriptsNode = child.FirstChild;
                if (scriptsNode.Name != "scripts")
                {
                  throw new Exception("behave_script reading error! scripts node not first node!");
                }
                else
                {
                  agent.scripts = new List<EnemyScript>();
                  // Declared once and reused; all four parameter fields are reset on each pass so
                  // values from the previous script do not carry over, and Add stores a copy of
                  // the struct.
                  EnemyScript script;
                  //each behavior node
                  foreach (XmlNode scriptNode in scriptsNode.ChildNodes)
                  {
                    // Each script element needs a type attribute, parsed here with case-sensitive
                    // names, unlike the other enum reads in this method.
                    script.type = (EnemyScriptType)(int)System.Enum.Parse(
                      typeof(EnemyScriptType),
                      scriptNode.Attributes.GetNamedItem("type").InnerText.Trim());
                    script.enemyID = -1;
                    script.waypointID = -1;
                    script.waitTime = 0;
                    script.labelName = string.Empty;
                    // Each parameterised type expects its value as the script element's first
                    // child with an exact name; any other first child throws. Types not listed
                    // keep the -1, 0 and empty defaults.
                    switch (script.type)
                    {
                      case EnemyScriptType.M_STOP:
                        //do nothing
                        break;
                      case EnemyScriptType.M_HOLD:
                        XmlNode waitTimeNode = scriptNode.FirstChild;
                        if (waitTimeNode.Name != "waitTime")
                        {
                          throw new Exception("behave_script reading error! waitTime not found!");
                        }
                        else
                        {
                          script.waitTime = Convert.ToSingle(waitTimeNode.InnerText);
                        }
                        break;
                      case EnemyScriptType.M_WAYPT:
                        XmlNode waypointIDNode = scriptNode.FirstChild;
                        if (waypointIDNode.Name != "waypointID")
                        {
                          throw new Exception("behave_script reading error! waypointID not found!");
                        }
                        else
                        {
                          script.waypointID = Convert.ToInt32(waypointIDNode.InnerText);
                        }
                        break;
                      case EnemyScriptType.W_START:
                        XmlNode startEnemyIDNode = scriptNode.FirstChild;
                        if (startEnemyIDNode.Name != "enemyID")
                        {
                          throw new Exception("behave_script reading error! enemyID not found!");
                        }
                        else
                        {
                          script.enemyID = Convert.ToInt32(startEnemyIDNode.InnerText);
                        }
                        break;
                      case EnemyScriptType.W_STOP:
                        XmlNode stopEnemyIDNode = scriptNode.FirstChild;
                        if (stopEnemyIDNode.Name != "enemyID")
                        {
                          throw new Exception("behave_script reading error! enemyID not found!");
                        }
                        else
                        {
                          script.enemyID = Convert.ToInt32(stopEnemyIDNode.InnerText);
                        }
                        break;
                      case EnemyScriptType.LABEL:
                        XmlNode labelNameNode = scriptNode.FirstChild;
                        if (labelNameNode.Name != "labelName")
                        {
                          throw new Exception("behave_script reading error! labelName not found!");
                        }
                        else
                        {
                          script.labelName = labelNameNode.InnerText;
                        }
                        break;
                      case EnemyScriptType.GOTO:
                        XmlNode jump2LabelNode = scriptNode.FirstChild;
                        if (jump2LabelNode.Name != "labelName")
                        {
                          throw new Exception("behave_script reading error! labelName not found!");
                        }
                        else
                        {
                          script.labelName = jump2LabelNode.InnerText;
                        }
                        break;
                    }
                    agent.scripts.Add(script);
                  }
                }
              }
            }
            else
            {
              // Numeric text such as "2" is cast straight to the enum; text that is not a number
              // throws FormatException and is parsed as a name, ignoring case.
              try
              {
                agent.moveBehave = (EnemyBehaviourMode)Convert.ToInt32(
                  child.InnerText.Trim());
              }
              catch (FormatException)
              {
                agent.moveBehave = (EnemyBehaviourMode)(int)Enum.Parse(
                  typeof(EnemyBehaviourMode),
                  child.InnerText.Trim(), true);
              }
            }
            break;
          case "spawndelay":
            agent.spawnDelay = Convert.ToSingle(child.InnerText.Trim());
            break;
          case "interval":
            agent.interval = Convert.ToSingle(child.InnerText.Trim());
            break;
          case "direction":
            agent.fireDirection = (ProjectileDirection)(int)Enum.Parse(
              typeof(ProjectileDirection),
              child.InnerText.Trim(), true);
            break;
          case "triggerpoint":
            // Each point overwrites the previous one, so only the last point counts; the "z"
            // attribute goes into the vector's y.
            for (int k = 0; k < child.ChildNodes.Count; k++)
            {
              float xPos = Convert.ToSingle(
                child.ChildNodes[k].Attributes.GetNamedItem("x").InnerText);
              float yPos = Convert.ToSingle(
                child.ChildNodes[k].Attributes.GetNamedItem("z").InnerText);
              agent.triggerPoint = new Vector3(xPos, yPos, 0f);
            }
            break;
          case "path":
            // Points are appended in file order, with "z" mapped to y, to match how the save
            // methods write y under "z".
            for (int k = 0; k < child.ChildNodes.Count; k++)
            {
              float xPos = Convert.ToSingle(
                child.ChildNodes[k].Attributes.GetNamedItem("x").InnerText);
              float yPos = Convert.ToSingle(
                child.ChildNodes[k].Attributes.GetNamedItem("z").InnerText);

              agent.path.Add(new Vector3(xPos, yPos, 0f));
            }
            break;
        }
      }

      // Every flock needs a flocktype attribute; a value other than player or enemy leaves player
      // at its default of false, so the agent becomes an enemy spawner.
      string flockType =
        m_flockNodeList[i].Attributes.GetNamedItem("flocktype").InnerText.Trim().ToLower();
      switch (flockType)
      {
        case "player":
          agent.player = true;
          break;
        case "enemy":
          agent.player = false;
          break;
      }

      m_agentsData.Add(agent);
    }
  }

  /// <summary>
  /// Player entries become flocks and all others become enemy spawners; only the trigger point's y
  /// reaches the spawner, and scripts are null unless the XML gave BEHAVE_SCRIPT.
  /// </summary>
  void GenerateAgent()
  {
    FlockManager.Instance.DestroyFlock();
    EnemyManager.Instance.ClearSpawners();

    AgentStruct agent;
    for (int i = 0; i < m_agentsData.Count; i++) {
      agent = m_agentsData[i];
      if (agent.player)
      {
        FlockManager.Instance.CreateFlock(agent.path, 
          agent.type, agent.strength);
      }
      else
      {
        EnemyManager.Instance.CreateSpawner(
          agent.path, agent.interval, 
          agent.strength, agent.type, 
          agent.triggerPoint.y, agent.spawnDelay, 
          agent.fireDirection, agent.moveBehave,
          agent.scripts);
      }
    }
  }

  /// <summary>
  /// Writes the level's agent XML under the same name rules as LoadFlockFromXml, plus ".xml", to
  /// the data path. The player flock is taken from FlockManager's live state, while enemies
  /// supplies every following flock, and player entries in it are written as player flocks too.
  /// </summary>
  private void SaveFlockToXml(List<AgentStruct> enemies)
  {
    string levelDataPath = "Level";
    if(m_startMode == StartModeType.PROLOGUE)
    {
      levelDataPath = "Prologue";
    }
    else if(m_startMode == StartModeType.DAILY_DUNGEON)
    {
      switch(m_dailyDungeonMode)
      {
        case DailyDungeonMode.CORE:
          levelDataPath = "Core";
          break;
        case DailyDungeonMode.ORB:
          levelDataPath = "Orb";
          break;
        case DailyDungeonMode.XP:
          levelDataPath = "XP";
          break;
      }
    }
    else if(m_startMode == StartModeType.BOSSRUSH)
    {
      levelDataPath = "Endless";
    }

    string agentXmlName = 
      levelDataPath + m_currentLevel.ToString() + "_Agents_" + ManagerSettings.World_Elems[(int)m_currentLevelElement] + ".xml";
    if (m_startMode == StartModeType.POWERBOSS)
    {
      agentXmlName = "PBoss_Agents.xml";
    }
    else if (m_startMode == StartModeType.PROLOGUE)
    {
      agentXmlName = "Prologue_Agents.xml";
    }
    string xmlFilePath = Application.dataPath + "/AssetBundleAssets/LevelData/" 
      + agentXmlName;

    XmlWriterSettings settings = new XmlWriterSettings();
    settings.Indent = true;
    settings.IndentChars = "\t";
    // UTF-8 without a byte-order mark, tab-indented.
    settings.Encoding = new UTF8Encoding(false);
    using (XmlWriter writer = XmlWriter.Create(xmlFilePath, settings))
    {
      writer.WriteStartDocument();
      writer.WriteStartElement("agent");

      // Only the length of the ID list is used, as the player flock's strength.
      int[] list = FlockManager.Instance.GetAgentIDList();
      Vector3[] path = FlockManager.Instance.GetFlockPointList();
      writer.WriteStartElement("flock");
      writer.WriteAttributeString("flocktype", "player");
      writer.WriteStartElement("agenttype"); 
      writer.WriteValue(FlockManager.Instance.GetTypeOfFlock().ToString()); 
      writer.WriteEndElement();
      writer.WriteStartElement("strength"); writer.WriteValue(list.Length); writer.WriteEndElement();
      writer.WriteStartElement("path");
      for (int j = 0; j < path.Length; j++)
      {
        writer.WriteStartElement("point");
        // x and z attributes use float.ToString with the current culture, which matches
        // Convert.ToSingle on read, since it also uses the current culture.
        writer.WriteAttributeString("x", path[j].x.ToString());
        writer.WriteAttributeString("z", path[j].y.ToString());
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      writer.WriteEndElement();

      foreach (AgentStruct agent in enemies)
      {
        writer.WriteStartElement("flock");
        writer.WriteAttributeString("flocktype", (agent.player ? "player" : "enemy"));
        writer.WriteStartElement("agenttype"); 
        writer.WriteValue(agent.type.ToString()); 
        writer.WriteEndElement();
        writer.WriteStartElement("strength"); 
        writer.WriteValue(agent.strength); 
        writer.WriteEndElement();
        writer.WriteStartElement("movebehave"); 
        // The type attribute is always written, so the loader takes the by-name branch; for
        // scripted agents the scripts element is nested inside movebehave because the loader
        // requires it as movebehave's first child.
        writer.WriteAttributeString("type", agent.moveBehave.ToString()); 
        if(agent.moveBehave == EnemyBehaviourMode.BEHAVE_SCRIPT)
        {
          writer.WriteStartElement("scripts");
          // Scripted agents must carry a scripts list; GenerateAgent passes the same list to the
          // spawner.
          foreach (EnemyScript eScript in agent.scripts)
          {
            writer.WriteStartElement("script");
            writer.WriteAttributeString("type", eScript.type.ToString());
            switch (eScript.type)
            {
              case EnemyScriptType.M_STOP:
                //do nothing
                break;
              case EnemyScriptType.M_HOLD:
                writer.WriteStartElement("waitTime"); 
                writer.WriteValue(eScript.waitTime); 
                writer.WriteEndElement();
                break;
              case EnemyScriptType.M_WAYPT:
                writer.WriteStartElement("waypointID"); 
                writer.WriteValue(eScript.waypointID ); 
                writer.WriteEndElement();
                break;
              case EnemyScriptType.W_START:
                writer.WriteStartElement("enemyID"); 
                writer.WriteValue(eScript.enemyID); 
                writer.WriteEndElement();
                break;
              case EnemyScriptType.W_STOP:
                writer.WriteStartElement("enemyID"); 
                writer.WriteValue(eScript.enemyID); 
                writer.WriteEndElement();
                break;
              case EnemyScriptType.LABEL:
                writer.WriteStartElement("labelName");
                writer.WriteValue(eScript.labelName);
                writer.WriteEndElement();
                break;
              case EnemyScriptType.GOTO:
                writer.WriteStartElement("labelName"); 
                writer.WriteValue(eScript.labelName); 
                writer.WriteEndElement();
                break;
            }
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteStartElement("spawndelay"); 
        writer.WriteValue(agent.spawnDelay); 
        writer.WriteEndElement();
        writer.WriteStartElement("interval"); 
        writer.WriteValue(agent.interval); 
        writer.WriteEndElement();
        writer.WriteStartElement("direction"); 
        writer.WriteValue(agent.fireDirection.ToString()); 
        writer.WriteEndElement();
        // A single point is written, which is all the loader keeps anyway.
        writer.WriteStartElement("triggerpoint");
        writer.WriteStartElement("point");
        writer.WriteAttributeString(
          "x", 
          agent.triggerPoint.x.ToString());
        writer.WriteAttributeString(
          "z", 
          agent.triggerPoint.y.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement("path");
        for (int i = 0; i < agent.path.Count; i++)
        {
          writer.WriteStartElement("point");
          writer.WriteAttributeString(
            "x", 
            agent.path[i].x.ToString());
          writer.WriteAttributeString(
            "z", 
            agent.path[i].y.ToString());
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
      writer.WriteEndDocument();
      writer.Flush();
      // The completion log appears only in development builds.
      if (Debug.isDebugBuild)
      {
        Debug.Log("Save Agents Complete!");
      }
    }
  }

  /// <summary>
  /// Reads the obstacle XML under the same prefix rules as the agent loader, except that prologue
  /// keeps its map number and only power boss uses a fixed name. It keeps the parsed document and
  /// node lists, then sets the terrain size, parses obstacles and, when present, charger groups.
  /// </summary>
  public void ReadFromXML_obstacle (int map)
  {
    string levelDataPath = "Level";
    if(m_startMode == StartModeType.PROLOGUE)
    {
      levelDataPath = "Prologue";
    }
    else if(m_startMode == StartModeType.DAILY_DUNGEON)
    {
      switch(m_dailyDungeonMode)
      {
        case DailyDungeonMode.CORE:
          levelDataPath = "Core";
          break;
        case DailyDungeonMode.ORB:
          levelDataPath = "Orb";
          break;
        case DailyDungeonMode.XP:
          levelDataPath = "XP";
          break;
      }
    }
    else if(m_startMode == StartModeType.BOSSRUSH)
    {
      levelDataPath = "Endless";
    }

    string resource =
      levelDataPath + map.ToString() + "_Obstacles_" + ManagerSettings.World_Elems[(int)m_currentLevelElement];
    if (m_startMode == StartModeType.POWERBOSS)
    {
      resource = "PBoss_Obstacles";
    }
    TextAsset txtAsset =
      DDAssetBundleManager.Instance.LoadAssetFromBundle<TextAsset>(("leveldata/" + resource));
    string xmlData = txtAsset.text;
    if(Mode != EditMode.NONE)
    {
      string xmlFilePath = 
        Application.dataPath + "/AssetBundleAssets/LevelData/" 
        + resource + ".xml";
      xmlData = File.ReadAllText(xmlFilePath);
    }

    m_obstacleXML = new XmlDocument(); 
    m_obstacleXML.XmlResolver = null;
    m_obstacleXML.LoadXml(xmlData);
    m_obstacleNodeList = m_obstacleXML.GetElementsByTagName("obstacles");
    m_terrainNodeList = m_obstacleXML.GetElementsByTagName("terrain");
    m_chargerList = m_obstacleXML.GetElementsByTagName("chargers");

    SetUpTerrain();
    LoadObstacle();

    if(m_chargerList.Count > 0)
    {
      // Constructs a MessageTotalCharger with the number of chargers elements before the groups
      // are read.
      new MessageTotalCharger(m_chargerList.Count);
      LoadChargerData();
    }
  }

  /// <summary>
  /// Each child of the first chargers element is one group that defaults to POWER. Within it, a
  /// child with a type attribute sets the group type, parsed with case-sensitive names, and every
  /// other child is a point whose "z" becomes y. A group with no points is still added.
  /// </summary>
  void LoadChargerData()
  {
    m_chargersData.Clear();

    XmlNodeList chargersList = m_chargerList[0].ChildNodes;
    foreach(XmlNode chargerGroup in chargersList)
    {
      ChargerStruct charger;
      charger = new ChargerStruct();
      charger.pos = new List<Vector3>();
      charger.type = ChargerType.POWER;
      foreach(XmlNode chargerNode in chargerGroup.ChildNodes)
      {
        //Check for type node
        if(chargerNode.Attributes.GetNamedItem("type") == null)
        {
          float xPos = System.Convert.ToSingle(
            chargerNode.Attributes.GetNamedItem("x").InnerText);
          float yPos = System.Convert.ToSingle(
            chargerNode.Attributes.GetNamedItem("z").InnerText);
          charger.pos.Add(new Vector3(xPos, yPos, 0f));
        }
        else
        {
          charger.type = (ChargerType)(int)Enum.Parse(
            typeof(ChargerType),
            chargerNode.Attributes.GetNamedItem("type").InnerText);
        }
      }
      m_chargersData.Add(charger);
    }
  }

  /// <summary>
  /// Clears the charger manager before adding, so calling this again does not duplicate groups.
  /// </summary>
  void GenerateChargers()
  {
    ChargerManager.Instance.CleanUp();

    foreach(ChargerStruct charger in m_chargersData)
    {
      ChargerManager.Instance.AddChargerGroup(charger);
    }
  }

  /// <summary>
  /// Parses the children of the first obstacles element, so the file must contain one. Each
  /// obstacle starts with type 1 and no movement and is appended to m_obstaclesData, which
  /// LoadObstacle(int) clears beforehand.
  /// </summary>
  void LoadObstacle ()
  {
    ObstacleStruct obstacle;

    XmlNodeList obstacleNodeList = m_obstacleNodeList[0].ChildNodes;
    for (int i = 0; i < obstacleNodeList.Count; i++)
    {
      obstacle = new ObstacleStruct();
      obstacle.type = 1;
      obstacle.moveBehave = ObstacleMoveBehavior.NONE;
      for (int j = 0; j < obstacleNodeList[i].ChildNodes.Count; j++)
      {
        XmlNode child = obstacleNodeList[i].ChildNodes[j];
        string node = child.Name.Trim().ToLower();
        switch (node)
        {
          case "obstacletype":
            // Stored as the enum's integer value; GenerateObstacle casts it back to
            // GameObjectType.
            obstacle.type = (int)Enum.Parse(
              typeof(GameObjectType), 
              child.InnerText.Trim(), true);
            break;
          case "movebehave":
            obstacle.moveBehave = (ObstacleMoveBehavior)(int)Enum.Parse(
              typeof(ObstacleMoveBehavior), 
              child.InnerText.Trim(), true);
            break;
          case "trapwidth":
            obstacle.width = Convert.ToSingle(
              child.InnerText.Trim());
            break;
          case "trapheight":
            obstacle.height = Convert.ToSingle(
              child.InnerText.Trim());
            break;
          case "position":
            // Children are read by position, not name: the first gives x, the third gives y and
            // the second gives z.
            obstacle.position = new Vector3(
              Convert.ToSingle(child.ChildNodes[0].InnerText), // x
              Convert.ToSingle(child.ChildNodes[2].InnerText), // y
              Convert.ToSingle(child.ChildNodes[1].InnerText)); // z
            break;
          case "waypoints":
            // A new list per obstacle; an obstacle without waypoints leaves path unset.
            obstacle.path = new List<Vector3>();
            foreach(XmlNode waypointNode in child.ChildNodes)
            {
              float xPos = System.Convert.ToSingle(
                waypointNode.Attributes.GetNamedItem("x").InnerText);
              float yPos = System.Convert.ToSingle(
                waypointNode.Attributes.GetNamedItem("z").InnerText);
              obstacle.path.Add(new Vector3(xPos, yPos, 0f));
            }
            break;
        }
      }
      m_obstaclesData.Add(obstacle);
    }
  }

  /// <summary>
  /// Spawns each obstacle through the manager; movement and waypoints are applied only when
  /// movement is not NONE, and each spawned object must have a ComponentObstacleController.
  /// </summary>
  void GenerateObstacle()
  {
    foreach (ObstacleStruct obs in m_obstaclesData)
    {
      GameObject obsObj = ObstacleManager.Instance.AddObstacle(obs.position, (GameObjectType)obs.type);
      ComponentObstacleController co = obsObj.GetComponent<ComponentObstacleController>();
      if(obs.moveBehave != ObstacleMoveBehavior.NONE)
      {
        co.MoveBehave = obs.moveBehave;
        co.Waypoints = obs.path;
      }
    }
  }

  /// <summary>
  /// Rebuilds the obstacle document kept from the last read out of the live charger and obstacle
  /// managers, then saves it over the level's obstacle file. The name follows the reader's rules,
  /// so the start mode, element and level must match that read.
  /// </summary>
  public void UpdateObstacleXML()
  {
    string levelDataPath = "Level";
    if(m_startMode == StartModeType.PROLOGUE)
    {
      levelDataPath = "Prologue";
    }
    else if(m_startMode == StartModeType.DAILY_DUNGEON)
    {
      switch(m_dailyDungeonMode)
      {
        case DailyDungeonMode.CORE:
          levelDataPath = "Core";
          break;
        case DailyDungeonMode.ORB:
          levelDataPath = "Orb";
          break;
        case DailyDungeonMode.XP:
          levelDataPath = "XP";
          break;
      }
    }
    else if(m_startMode == StartModeType.BOSSRUSH)
    {
      levelDataPath = "Endless";
    }

    string obsXmlName = 
      levelDataPath + m_currentLevel.ToString() 
      + "_Obstacles_" + ManagerSettings.World_Elems[(int)m_currentLevelElement] + ".xml";
    if (m_startMode == StartModeType.POWERBOSS)
    {
      obsXmlName = "PBoss_Obstacles.xml";
    }
    string xmlFilePath = Application.dataPath + "/AssetBundleAssets/LevelData/" 
      + obsXmlName;
    // RemoveAll on each top-level node empties the root element of its children and attributes.
    // This runs before the existence check, so when the file is missing the in-memory document is
    // left empty and nothing is written.
    foreach (XmlNode node in m_obstacleXML)
    {
      node.RemoveAll();
    }

    if(File.Exists(xmlFilePath))
    {
      XmlElement terrain = m_obstacleXML.CreateElement("terrain");
      terrain.InnerXml = "<width>" + m_terrainWidth + "</width>";
      terrain.InnerXml = terrain.InnerXml + "<height>" + m_terrainHeight + "</height>";
      // The root is empty at this point, so FirstChild is null, and InsertAfter with a null
      // reference node inserts at the start, which makes terrain the first child.
      m_obstacleXML.DocumentElement.InsertAfter(terrain, m_obstacleXML.DocumentElement.FirstChild);

      //Chargers
      XmlNode chargerNode = m_obstacleXML.  CreateElement("chargers");
      // Null groups and groups with no chargers are skipped. Each written group gets a "type"
      // element carrying a type attribute, which is how LoadChargerData tells it apart from the
      // points.
      IEnumerator chargerGroups = ChargerManager.Instance.ChargersEnumerator;
      while(chargerGroups.MoveNext())
      {
        var charger = (ChargerGroupContainer) chargerGroups.Current;
        if(charger == null)
          continue;
        if(charger.m_chargers.Count == 0)
        {
          continue;
        }

        XmlNode group = m_obstacleXML.CreateElement("charger_group");
        //Add type node
        XmlNode typeNode = m_obstacleXML.CreateElement("type");
        XmlAttribute typeAttri = m_obstacleXML.CreateAttribute("type");
        typeAttri.Value = charger.type.ToString();
        typeNode.Attributes.Append(typeAttri);
        group.AppendChild(typeNode);

        foreach(GameObject go in charger.m_chargers)
        {
          // Unity's bool conversion skips destroyed charger objects; each remaining position's y
          // is saved under "z", as the reader expects.
          if(go)
          {
            XmlNode point = m_obstacleXML.CreateElement("point");
            XmlAttribute xPoint = m_obstacleXML.CreateAttribute("x");
            xPoint.Value = go.transform.position.x.ToString();
            XmlAttribute zPoint = m_obstacleXML.CreateAttribute("z");
            zPoint.Value = go.transform.position.y.ToString();
            point.Attributes.Append(xPoint);
            point.Attributes.Append(zPoint);
            group.AppendChild(point);
          }
        }

        if(group.ChildNodes.Count != 0)
        {
          chargerNode.AppendChild(group);
        }
      }
      // The chargers element is added only when some group was written, so ReadFromXML_obstacle
      // then finds none and skips the charger count.
      if(chargerNode.ChildNodes.Count != 0)
      {
        m_obstacleXML.DocumentElement.AppendChild(chargerNode);
      }

      //Obstacles
      XmlNode obstaclesNode = m_obstacleXML.CreateElement("obstacles");
      // One obstacle element per entry in the obstacle manager, whose values are GameObjects
      // carrying a ComponentObstacleController.
      var obstacleEntries = ObstacleManager.Instance.ObstacleEnumerator;
      while(obstacleEntries.MoveNext())
      {
        var entry = obstacleEntries.Current;
        var obstacle = entry.Value.GetComponent<ComponentObstacleController>();

        XmlElement obs = m_obstacleXML.CreateElement("obstacle");
        obs.InnerXml = "<obstacletype>" + ((GameObjectType)obstacle.Body.Type).ToString() + "</obstacletype>";
        // Writes x as local x, y as the negated local z, and z as local y, in the child order x,
        // y, z that the reader indexes by position.
        obs.InnerXml = 
          obs.InnerXml + "<position><x>" + 
          entry.Value.transform.localPosition.x.ToString() + "</x><y>" + 
          (-entry.Value.transform.localPosition.z).ToString() + 
          "</y><z>" + entry.Value.transform.localPosition.y.ToString() + "</z></position>";
        // movebehave is always written, NONE included; on reload GenerateObstacle leaves such
        // obstacles without movement.
        obs.InnerXml = obs.InnerXml + "<movebehave>" + obstacle.MoveBehave.ToString() + "</movebehave>";

        // Waypoints must be non-null; the element is omitted when the list is empty, and each
        // point's y goes under "z".
        if(obstacle.Waypoints.Count > 0)
        {
          XmlNode waypointsNode = m_obstacleXML.CreateElement("waypoints");
          foreach(var vert in obstacle.Waypoints)
          {
            XmlNode point = m_obstacleXML.CreateElement("point");
            XmlAttribute xPoint = m_obstacleXML.CreateAttribute("x");
            xPoint.Value = vert.x.ToString();
            XmlAttribute zPoint = m_obstacleXML.CreateAttribute("z");
            zPoint.Value = vert.y.ToString();
            point.Attributes.Append(xPoint);
            point.Attributes.Append(zPoint);
            waypointsNode.AppendChild(point);
          }
          obs.AppendChild(waypointsNode);
        }

        obstaclesNode.AppendChild(obs);
      }
      m_obstacleXML.DocumentElement.AppendChild(obstaclesNode);

      // Overwrites the existing file; the terrain, chargers and obstacles elements are found again
      // by tag name on reload, so their order in the file does not matter.
      m_obstacleXML.Save(xmlFilePath);
      if (Debug.isDebugBuild)
      {
        Debug.Log(
          "Obstacles and Chargers Saved into:" + xmlFilePath);
      }
    }
  }
}
