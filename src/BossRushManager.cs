/*
 * Builds an endless vertical boss-rush course by stacking terrain stages, each made of a connector
 * strip, a random pre-stage map and a boss map, and spawns the obstacles, chargers, enemy spawners
 * and player flock read from per-map XML in an asset bundle. Init waits for the bundle, loads the
 * first stages (extra ones when a start skip is set) and sets up the camera. After that, each
 * qualifying REMOVE_SELF message moves the camera up one stage and loads the next. Elements are
 * played in a shuffled order of eight, then Dark, then a fresh shuffle, and every shuffle raises
 * the boss map tier. All loaders share m_currHeight as the running y offset, and the terrain size
 * read from the last parsed obstacle file.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class BossRushManager 
{
    /// <summary>
    /// Created once by the static constructor and returned by Instance; Init must run before
    /// CleanUp or any stage loading, because the lists are only allocated there.
    /// </summary>
    private static BossRushManager m_instance;

    /// <summary>
    /// Queue of elements still to play; the head is the next stage's element, and LoadNextStage
    /// pops it or swaps in Dark or a new shuffle.
    /// </summary>
    private List<WorldElements> m_remainingElements;
    /// <summary>
    /// Total height of all terrain stacked so far; every parsed XML position has it added to its y
    /// so new content sits above earlier stages.
    /// </summary>
    private int m_currHeight;
    /// <summary>
    /// Picks the boss map in LoadBossStage; ResetElemList raises it, so it is 1 right after Init.
    /// </summary>
    private int m_currBossLevel;
    /// <summary>
    /// Lets only the first "player" flock parsed after Init create the flock; later player entries
    /// are skipped.
    /// </summary>
    private bool m_isFlockLoaded;
    private int m_nextLoadedLevel;
    public int LevelSkipNum { set { m_numLevelStartSkip = value; } }
    /// <summary>
    /// Number of stages skipped at the start; nonzero makes IsSkipping true, pauses boss-driven
    /// stage advance and old-stage removal, and triggers the dash in OnSceneReady.
    /// </summary>
    private int m_numLevelStartSkip;
    /// <summary>
    /// Camera distance to fast-forward on scene ready: the height of the skipped stages plus the
    /// camera's MaxOrthoSize.
    /// </summary>
    private float m_cameraFastForwardIncrement;
    public float FastForwardIIncrement { get { return m_cameraFastForwardIncrement; } }
    private float m_goldMultiplier;
    /// <summary>
    /// Setting false clears the skip count and publishes SWITCH_OFF; setting true changes nothing,
    /// because the skip count can only be set through LevelSkipNum.
    /// </summary>
    public bool IsSkipping { get { return m_numLevelStartSkip != 0; } set { if (!value) { m_numLevelStartSkip = 0; new MessagePublishObjectMessage(ComponentMessages.SWITCH_OFF); } } }
    public float GoldMultiplier { get { return m_goldMultiplier; } set { m_goldMultiplier = value; } }
    /// <summary>
    /// Half the terrain width from the most recently parsed map; the connector uses it for its
    /// centre and size, and Init uses it for the camera.
    /// </summary>
    private float m_halfWidth;
    private readonly WorldElements[] STARTING_ELEM_LIST = {  WorldElements.Earth , WorldElements.Fire, WorldElements.Ice, WorldElements.Lightning,
                                                              WorldElements.Magma, WorldElements.Mud, WorldElements.Water, WorldElements.Wind };
    /// <summary>
    /// False until the first pre-stage after Init is loaded, which forces map 17 for that stage.
    /// </summary>
    private bool m_isInitialized;

    private int m_numBossesDefeated;
    public int BossDefeatCount { get { return m_numBossesDefeated; } }

    /// <summary>
    /// Element of the last boss stage, used to pick the connector texture; World_Map marks that no
    /// stage has been loaded yet, so the first connector is skipped.
    /// </summary>
    private WorldElements m_lastLoadedElement;

    /// <summary>
    /// The three node lists hold the last obstacle XML parsed; LoadPreStage, LoadBossStage and Init
    /// read the terrain width and height from m_terrainNodeList right after LoadObstacle(int) fills
    /// it.
    /// </summary>
    private XmlNodeList m_obstacleNodeList;
    private XmlNodeList m_terrainNodeList;
    private XmlNodeList m_chargerList;
    private List<ObstacleStruct> m_obstaclesData;
    private List<AgentStruct> m_agentsData;
    private List<ChargerStruct> m_chargersData;
    /// <summary>
    /// One list of terrain objects per loaded stage, oldest first; LoadNextStage destroys the
    /// oldest ones once more than three are held.
    /// </summary>
    private List<List<GameObject>> m_gobLists;
    public List<GameObject> GobList { get { return m_currGobList; } }
    private List<GameObject> m_currGobList;
    /// <summary>
    /// One entry per loaded stage that the camera has not yet passed, each the pre-stage height
    /// plus the boss height; the front entry is the next camera step.
    /// </summary>
    private List<int> m_levelHeights;

	BossRushManager () 
    {
        // Awake is empty, so the instance holds no usable state until Init runs.
        Awake();
	}

    public static BossRushManager Instance
    {
        get { return m_instance; }
    }

    static BossRushManager()
    {
        m_instance = new BossRushManager();
    }

    public void Awake()
    {
    }

    /// <summary>
    /// Unsubscribes the two message handlers and resets the counters and the gold multiplier, then
    /// unloads the level bundle and cleans obstacles. The remaining lists are left as they are,
    /// because Init creates them again.
    /// </summary>
    public void CleanUp()
    {
        Messenger.Remove(typeof(MessageObjectMessageReceived), OnObjectMessageReceived);
        Messenger.Remove(typeof(MessageSceneEvent), OnSceneReady);

        m_remainingElements.Clear();
        m_currHeight = 0;
        m_currBossLevel = 0;
        m_nextLoadedLevel = 0;
        m_numLevelStartSkip = 0;
        m_goldMultiplier = 1f;

        DDAssetBundleManager.Instance.UnloadLevelDataBundle();

        ObstacleManager.Instance.CleanUp();
    }

    /// <summary>
    /// Coroutine that prepares a fresh run. It must be started after the game mode is a
    /// GameModeLevelDrawStart, because it casts the mode without checking.
    /// </summary>
    public IEnumerator Init()
    {
        // Every stage reads XML and textures from the asset bundle, so nothing may load before it
        // reports HasLoaded.
        yield return new WaitUntil(() => DDAssetBundleManager.Instance.HasLoaded);

        Messenger.Listen(typeof(MessageObjectMessageReceived), OnObjectMessageReceived);
        Messenger.Listen(typeof(MessageSceneEvent), OnSceneReady);

        m_agentsData = new List<AgentStruct>();
        m_obstaclesData = new List<ObstacleStruct>();
        m_chargersData = new List<ChargerStruct>();

        m_remainingElements = new List<WorldElements>();
        m_gobLists = new List<List<GameObject>>();
        m_levelHeights = new List<int>();
        m_currHeight = 0;
        m_currBossLevel = 0;
        m_nextLoadedLevel = 0;
        m_goldMultiplier = 1f;

        m_isInitialized = false;
        m_isFlockLoaded = false;
        // World_Map makes the first LoadTerrainConnector return early, because there is no
        // previous stage to join.
        m_lastLoadedElement = WorldElements.World_Map;

        // Shuffles the eight starting elements and raises m_currBossLevel from 0 to 1, so the
        // first round uses boss map 14.
        ResetElemList();

        if (m_remainingElements.Count != 8)
        {
            m_currBossLevel = 0;
            ResetElemList();
        }

        SceneManager.Instance.Canvas.worldCamera = Camera.main;

        // Loads the skipped stages plus two more: the one play starts on and one above it. With
        // skip 2, four stages load, and after the second (i = 1) the increment is the height of
        // those first two stages.
        for (int i = 0; i < m_numLevelStartSkip + 2; i++)
        {
            LoadNextStage();

            if (i + 1 == m_numLevelStartSkip)
            {
                m_cameraFastForwardIncrement = m_currHeight;
            }
        }

        m_numBossesDefeated = m_numLevelStartSkip;
        // Taken from the last parsed map, the final boss stage just loaded.
        m_halfWidth = Convert.ToInt32(m_terrainNodeList[0].ChildNodes[0].InnerText) / 2f;

        // Sums heights from entry 0 through entry skip, so with skip 0 it is just the first
        // stage's height.
        float topHeight = m_levelHeights[0];

        for (int i = 1; i <= m_numLevelStartSkip; i++)
        {
            topHeight += m_levelHeights[i];
        }

        GameModeLevelDrawStart gm = (GameModeLevelDrawStart)GameModeManager.Instance.GameMode;
        gm.InitLevelDraw();

        // The side limits and last value come from half the width plus or minus 35, scaled by the
        // screen aspect. For a half width of 50 on a 1080 x 1920 screen, (50 + 35) / 1080 * 1920
        // is about 151.1, which gives about -101.1 and 201.1.
        CameraManager.Instance.Init(new Vector3(m_halfWidth, 0f, 100f), topHeight, 0f, m_halfWidth - (m_halfWidth + 35) / Screen.width * Screen.height, m_halfWidth + (m_halfWidth + 35) / Screen.width * Screen.height, (m_halfWidth - 35) / Screen.width * Screen.height);

        // Drops the entries for the skipped stages and the starting stage, leaving only the stage
        // above as the next camera step.
        for (int i = 0; i <= m_numLevelStartSkip; i++)
        {
            m_levelHeights.RemoveAt(0);
        }

        DarkletTeamManager.Instance.NotifyLevelLoad();

        m_cameraFastForwardIncrement += CameraManager.Instance.MaxOrthoSize;
    }

    /// <summary>
    /// Loads one full stage for the element at the head of the queue, then advances the queue and
    /// trims old stages. The order connector, pre-stage, boss matters: each piece reads
    /// m_currHeight after the previous one has added its own height.
    /// </summary>
    private void LoadNextStage()
    {
        m_nextLoadedLevel++;
        ManagerSettings.World_CurrentElement = m_remainingElements[0];

        // A new list per stage, so the trimming below can destroy a whole stage's terrain at once.
        m_currGobList = new List<GameObject>();
        m_gobLists.Add(m_currGobList);

        LoadTerrainConnector();
        LoadPreStage();
        LoadBossStage();

        // Remove element from list
        if ( m_remainingElements.Count == 1 )
        {
            // Order of play: the eight shuffled elements, then Dark alone, then a new shuffle,
            // which also raises the boss tier.
            if ( m_remainingElements[0] == WorldElements.Dark )
            {
                ResetElemList();
            }
            else
            {
                m_remainingElements.Clear();
                m_remainingElements.Add(WorldElements.Dark);
            }
        }
        else
        {
            m_remainingElements.RemoveAt(0);
        }
		

        // Remove from memory if too old (2 levels)
        if (m_gobLists.Count > 3 && m_numLevelStartSkip == 0)
        {
            while (m_gobLists.Count > 3)
            {
                List<GameObject> gobs = m_gobLists[0];
                m_gobLists.RemoveAt(0);

                while (gobs.Count > 0)
                {
                    GameObject go = gobs[0];
                    UnityEngine.Object.Destroy(go);
                    gobs.RemoveAt(0);
                }
            }
        }
    }

    /// <summary>
    /// Places a joining strip at the top of the stack using the previous element's transition
    /// texture from the bundle. Its centre is 40 above the current height (32 + 8), and its scale
    /// (half width / 10 * 2) equals width / 10, the same as the stage terrain. It does not add to
    /// m_currHeight.
    /// </summary>
    private void LoadTerrainConnector()
    {
        if (m_lastLoadedElement == WorldElements.World_Map)
            return;

        GameObject terrain = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Terrain")) as GameObject;
        terrain.name = "Terrain Connector";

        // Change layer, instantiate new material, set main texture
        terrain.layer = 19;
        terrain.transform.localEulerAngles = new Vector3(90, 180, 0);

        MeshRenderer parentMesh = terrain.GetComponent<MeshRenderer>();
        parentMesh.material = new Material(Resources.Load<Material>("Materials/Tile/tile_grass"));
        parentMesh.material.mainTexture = (Texture)DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>("endless/bgtrans_" + m_lastLoadedElement.ToString());
        parentMesh.material.mainTextureScale = new Vector2(1, 1);

        terrain.transform.localPosition = new Vector3(m_halfWidth, 32 + m_currHeight + 8, 99);
        terrain.transform.localScale = new Vector3(m_halfWidth / 10 * 2, 1, m_halfWidth / 10 * 2);

        m_currGobList.Add(terrain);
    }

    /// <summary>
    /// Loads a random filler map, 11 or 12, since Random.Range with ints excludes the upper bound;
    /// the first stage after Init uses 17.
    /// </summary>
    private void LoadPreStage()
    {
        int map = UnityEngine.Random.Range(11,13);

        if ( !m_isInitialized )
        {
            map = 17;
            m_isInitialized = true;
        }

        // Set up terrain gameobject
        GameObject terrain = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Terrain")) as GameObject;
        terrain.name = "Terrain";

        // Change layer, instantiate new material, set main texture
        terrain.layer = 19;
        terrain.transform.localEulerAngles = new Vector3(90, 180, 0);

        // Must come before reading width and height, because parsing the obstacle XML is what
        // refreshes m_terrainNodeList for this map.
        LoadObstacle(map);
        LoadFlock(map);

        int width = Convert.ToInt32(m_terrainNodeList[0].ChildNodes[0].InnerText);
        int height = Convert.ToInt32(m_terrainNodeList[0].ChildNodes[1].InnerText);
        m_halfWidth = Convert.ToInt32(m_terrainNodeList[0].ChildNodes[0].InnerText) / 2f;

        MeshRenderer parentMesh = terrain.GetComponent<MeshRenderer>();
        parentMesh.material = new Material(Resources.Load<Material>("Materials/Tile/tile_grass"));

        string temp = ManagerSettings.World_CurrentElement.ToString();
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
            temp = WorldElements.Dark.ToString();
        // Tutorial has no texture lookup of its own here and uses Dark's tile texture.
        parentMesh.material.mainTexture = Resources.Load<Texture>("Textures/Levels/bgtile_" + temp.ToLower());
        // Makes the texture repeat in quarter steps along the height. For example, height 400 with
        // a 512-pixel texture gives 400 / 128 = 3.125, which rounds to 3, / 4 = 0.75, and the
        // scale is then 1.5.
        float yScale = Mathf.Round(height / (parentMesh.material.mainTexture.height / 4f)) / 4f;
        parentMesh.material.mainTextureScale = new Vector2(1, yScale * 2f);

        // Centres the terrain over its band from m_currHeight to m_currHeight + height; width / 2
        // is integer division.
        terrain.transform.localPosition = new Vector3(width / 2, height / 2 + m_currHeight, 100);
        terrain.transform.localScale = new Vector3(width / 10, 1, height / 10);

        m_currHeight += height;
        // Starts this stage's entry; LoadBossStage then adds its own height to this same entry, so
        // the pre-stage must load first.
        m_levelHeights.Add(height);

        m_currGobList.Add(terrain);
    }

    /// <summary>
    /// Loads the boss map for the current tier: tier 1 uses 14, tier 2 uses 15, and any other tier
    /// uses 16. It follows the same terrain steps as the pre-stage.
    /// </summary>
    private void LoadBossStage()
    {
        int i;
        switch (m_currBossLevel)
        {
            case 1:
                i = 14;
                break;

            case 2:
                i = 15;
                break;

            default:
                i = 16;
                break;
        }

        // Set up terrain gameobject
        GameObject terrain = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Terrain")) as GameObject;
        terrain.name = "Terrain";

        // Change layer, instantiate new material, set main texture
        terrain.layer = 19;
        terrain.transform.localEulerAngles = new Vector3(90, 180, 0);

        LoadObstacle(i);
        LoadFlock(i);

        int width = Convert.ToInt32(m_terrainNodeList[0].ChildNodes[0].InnerText);
        int height = Convert.ToInt32(m_terrainNodeList[0].ChildNodes[1].InnerText);

        MeshRenderer parentMesh = terrain.GetComponent<MeshRenderer>();
        parentMesh.material = new Material(Resources.Load<Material>("Materials/Tile/tile_grass"));

        string temp = ManagerSettings.World_CurrentElement.ToString();
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
            temp = WorldElements.Dark.ToString();
        parentMesh.material.mainTexture = Resources.Load<Texture>("Textures/Levels/bgtile_" + temp.ToLower());
        float yScale = Mathf.Round(height / (parentMesh.material.mainTexture.height / 4f)) / 4f;
        parentMesh.material.mainTextureScale = new Vector2(1, yScale * 2f);

        terrain.transform.localPosition = new Vector3(width / 2, height / 2 + m_currHeight, 100);
        terrain.transform.localScale = new Vector3(width / 10, 1, height / 10);

        m_currHeight += height;
        // Adds to the entry LoadPreStage just created, so the camera moves past the pre-stage and
        // boss together as one step.
        m_levelHeights[m_levelHeights.Count - 1] += height;

        m_currGobList.Add(terrain);

        // Recorded so the next stage's connector uses this element's transition texture.
        m_lastLoadedElement = ManagerSettings.World_CurrentElement;
    }

    /// <summary>
    /// Clears the previous map's agents before parsing, so each call spawns only this map's flock
    /// and spawners.
    /// </summary>
    private void LoadFlock(int map)
    {
        m_agentsData.Clear();
        LoadFlockFromXml(map);
        GenerateAgent();
    }

    /// <summary>
    /// Parses the obstacle file, which also refreshes the terrain and charger node lists, then
    /// spawns obstacles and any charger groups.
    /// </summary>
    private void LoadObstacle(int map)
    {
        m_chargersData.Clear();
        m_obstaclesData.Clear();

        ReadFromXML_obstacle(map);
        
        GenerateObstacle();

        if (m_chargersData.Count > 0)
        {
            GenerateChargers();
        }
    }

    /// <summary>
    /// Reads "Endless{map}_Agents_{element}" from the bundle's leveldata folder. Each flock node
    /// starts from fixed defaults, and matching child nodes override them. Node names are matched
    /// after trimming and lowercasing. Any missing required attribute or child, or any enum name
    /// that does not parse, throws.
    /// </summary>
    public void LoadFlockFromXml(int map)
    {
        string levelFile = "Endless" + Convert.ToString(map) + "_Agents_" + ManagerSettings.World_CurrentElement.ToString();

        ////Open Level File
        XmlDocument xmlDoc = null;

        TextAsset ta = DDAssetBundleManager.Instance.LoadAssetFromBundle<TextAsset>("leveldata/" + levelFile);
        xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(ta.text);

        ////parse the xml file to get all the nodes specified
        // Generate Flock
        XmlNodeList flockNodes = xmlDoc.GetElementsByTagName("flock");

        for (int i = 0; i < flockNodes.Count; i++)
        {
            AgentStruct tempAgent = new AgentStruct();
            tempAgent.strength = 10;
            tempAgent.type = GameObjectType.AGENT_ENEMY_WIND_SOUL;
            tempAgent.moveBehave = EnemyBehaviourMode.BEHAVE_CYCLE;
            tempAgent.spawnDelay = 0;
            tempAgent.interval = 2;
            tempAgent.fireDirection = ProjectileDirection.SOUTH;
            tempAgent.triggerPoint = Vector3.zero;
            tempAgent.path = new List<Vector3>();

            string type = flockNodes[i].Attributes.GetNamedItem("flocktype").InnerText.Trim().ToLower();
            switch (type)
            {
                case "player":
                    // The continue goes to the next flock node, so an extra player flock is not
                    // added at all.
                    if (!m_isFlockLoaded)
                    {
                        tempAgent.player = true;
                        m_isFlockLoaded = true;
                    }
                    else
                        continue;

                    break;

                case "enemy":
                    tempAgent.player = false;
                    break;

                // Any other flocktype keeps the player flag the new AgentStruct starts with.
                default:
                    break;
            }

            for (int j = 0; j < flockNodes[i].ChildNodes.Count; j++)
            {
                string nodeName = flockNodes[i].ChildNodes[j].Name.Trim().ToLower();
                XmlNode node = flockNodes[i].ChildNodes[j];
                switch (nodeName)
                {
                    case "agenttype":
                        tempAgent.type = (GameObjectType)Enum.Parse(typeof(GameObjectType), node.InnerText.Trim(), true);
                        break;

                    case "strength":
                        tempAgent.strength = Convert.ToInt32(node.InnerText.Trim());
                        break;

                    case "movebehave":
                        // With a type attribute the value is an enum name; without one, the legacy
                        // form below is used.
                        XmlNode attribute = node.Attributes.GetNamedItem("type");
                        if (attribute != null)
                        {
                            tempAgent.moveBehave = (EnemyBehaviourMode)Enum.Parse(typeof(EnemyBehaviourMode), attribute.InnerText.Trim(), true);

                            if (tempAgent.moveBehave == EnemyBehaviourMode.BEHAVE_SCRIPT)
                            {
                                // Check if it is the first
                                XmlNode container = node.FirstChild;
                                if (container.Name != "scripts")
                                    throw new Exception("behave_script reading error! scripts node not first node!");

                                tempAgent.scripts = new List<EnemyScript>();
                                foreach(XmlNode scripts in container.ChildNodes)
                                {
                                    EnemyScript script;
                                    // Unlike the other enum reads here, this parse uses no
                                    // ignoreCase, so script type names must match exactly.
                                    script.type = (EnemyScriptType)Enum.Parse(typeof(EnemyScriptType), scripts.Attributes.GetNamedItem("type").InnerText.Trim());
                                    script.enemyID = -1;
                                    script.waypointID = -1;
                                    script.waitTime = 0f;
                                    script.labelName = string.Empty;

                                    // Each script type that takes data expects it as its first
                                    // child with a fixed name and throws otherwise; -1, 0 and
                                    // empty mark fields the type does not use.
                                    switch (script.type)
                                    {
                                        case EnemyScriptType.M_STOP:
                                            break;

                                        case EnemyScriptType.M_HOLD:
                                            XmlNode scriptType = scripts.FirstChild;
                                            if (scriptType.Name != "waitTime")
                                                throw new Exception("behave_script reading error! waitTime not found!");
                                            script.waitTime = Convert.ToSingle(scriptType.InnerText);
                                            break;

                                        case EnemyScriptType.M_WAYPT:
                                            scriptType = scripts.FirstChild;
                                            if (scriptType.Name != "waypointID")
                                                throw new Exception("behave_script reading error! waypointID not found!");
                                            script.waypointID = Convert.ToInt32(scriptType.InnerText);
                                            break;

                                        case EnemyScriptType.W_START:        
                                            scriptType = scripts.FirstChild;
                                            if (scriptType.Name != "enemyID")
                                                throw new Exception("behave_script reading error! enemyID not found!");
                                            script.enemyID = Convert.ToInt32(scriptType.InnerText);
                                            break;

                                        case EnemyScriptType.W_STOP:
                                            scriptType = scripts.FirstChild;
                                            if (scriptType.Name != "enemyID")
                                                throw new Exception("behave_script reading error! enemyID not found!");
                                            script.enemyID = Convert.ToInt32(scriptType.InnerText);
                                            break;

                                        case EnemyScriptType.LABEL:
                                            scriptType = scripts.FirstChild;
                                            if (scriptType.Name != "labelName")
                                                throw new Exception("behave_script reading error! labelName not found!");
                                            script.labelName = scriptType.InnerText;
                                            break;

                                        case EnemyScriptType.GOTO:
                                            scriptType = scripts.FirstChild;
                                            if (scriptType.Name != "labelName")
                                                throw new Exception("behave_script reading error! labelName not found!");
                                            script.labelName = scriptType.InnerText;
                                            break;
                                    }

                                    tempAgent.scripts.Add(script);
                                }
                            }
                        }
                        else
                        {
                            /* Legacy */
                            try
                            {
                                // The legacy text can be a number, which is cast to the enum, or
                                // an enum name, which is used when the number fails to parse.
                                tempAgent.moveBehave = (EnemyBehaviourMode)Convert.ToInt32(node.InnerText.Trim());
                            }
                            catch (FormatException)
                            {
                                tempAgent.moveBehave = (EnemyBehaviourMode)Enum.Parse(typeof(EnemyBehaviourMode), node.InnerText.Trim(), true);
                            }
                        }
                        break;

                    case "spawndelay":
                        tempAgent.spawnDelay = Convert.ToSingle(node.InnerText.Trim());
                        break;

                    case "interval":
                        tempAgent.interval = Convert.ToSingle(node.InnerText.Trim());
                        break;

                    case "direction":
                        tempAgent.fireDirection = (ProjectileDirection)Enum.Parse(typeof(ProjectileDirection), node.InnerText.Trim(), true);
                        break;

                    case "triggerpoint":
                        // Each child overwrites the trigger point, so only the last one counts;
                        // its z becomes world y, shifted by the current height.
                        for (int k = 0; k < node.ChildNodes.Count; k++)
                        {
                            float x = Convert.ToSingle(node.ChildNodes[k].Attributes.GetNamedItem("x").InnerText);
                            float y = Convert.ToSingle(node.ChildNodes[k].Attributes.GetNamedItem("z").InnerText);
                            tempAgent.triggerPoint = new Vector3(x, y + m_currHeight, 0);
                        }
                        break;

                    case "path":
                        // XML x/z pairs become world x/y, offset by m_currHeight so the path lies
                        // within the stage being built.
                        for (int k = 0; k < node.ChildNodes.Count; k++)
                        {
                            float x = Convert.ToSingle(node.ChildNodes[k].Attributes.GetNamedItem("x").InnerText);
                            float z = Convert.ToSingle(node.ChildNodes[k].Attributes.GetNamedItem("z").InnerText);
                            tempAgent.path.Add(new Vector3(x, z + m_currHeight, 0));
                        }
                        break;

                    default:
                        break;
                }
            }
            m_agentsData.Add(tempAgent);
        }
    }

    /// <summary>
    /// A player entry creates the flock; every other entry becomes an enemy spawner that only gets
    /// the trigger point's y.
    /// </summary>
    private void GenerateAgent()
    {
        foreach (var agent in m_agentsData)
        {
            if (agent.player)
            {
                FlockManager.Instance.CreateFlock(agent.path, agent.type, agent.strength);
            }
            else
            {
                EnemyManager.Instance.CreateSpawner(agent.path, agent.interval, agent.strength, agent.type, agent.triggerPoint.y, agent.spawnDelay, agent.fireDirection, agent.moveBehave, agent.scripts );
            }
        }
    }

    /// <summary>
    /// Reads "Endless{map}_Obstacles_{element}" and stores its obstacles, terrain and chargers
    /// nodes in the shared fields; callers read the terrain size from those fields right after this
    /// call.
    /// </summary>
    public void ReadFromXML_obstacle(int map)
    {
        string levelFile = "Endless" + Convert.ToString(map) + "_Obstacles_" + ManagerSettings.World_CurrentElement.ToString();

        ////Open Level File
        XmlDocument xmlDoc = null;

        TextAsset ta = DDAssetBundleManager.Instance.LoadAssetFromBundle<TextAsset>("leveldata/" + levelFile);
        xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(ta.text);

        ////parse the xml file to get all the nodes specified
        // Parse obstacles
        m_obstacleNodeList = xmlDoc.GetElementsByTagName("obstacles");
        m_terrainNodeList = xmlDoc.GetElementsByTagName("terrain");
        m_chargerList = xmlDoc.GetElementsByTagName("chargers");

        // The overload without parameters parses m_obstacleNodeList, which was set just above;
        // only the first "obstacles" node is read.
        LoadObstacle();

        if (m_chargerList.Count > 0)
        {
            LoadChargerData();
        }
    }

    /// <summary>
    /// Reads only the first "chargers" node. In each group, child nodes with no type attribute are
    /// positions, and a node with a type attribute sets the group's type, so the last such node
    /// wins.
    /// </summary>
    private void LoadChargerData()
    {
        XmlNodeList chargerNodeList = m_chargerList[0].ChildNodes;

        foreach (XmlNode chargeNode in chargerNodeList)
        {
            ChargerStruct chargerData = new ChargerStruct();
            chargerData.pos = new List<Vector3>();

            foreach (XmlNode dotNode in chargeNode.ChildNodes)
            {
                if (dotNode.Attributes.GetNamedItem("type") == null)
                {
                    float x = Convert.ToSingle(dotNode.Attributes.GetNamedItem("x").InnerText);
                    float z = Convert.ToSingle(dotNode.Attributes.GetNamedItem("z").InnerText);
                    chargerData.pos.Add(new Vector3(x, z + m_currHeight, 0));
                }
                else
                {
                    chargerData.type = (ChargerType)Enum.Parse(typeof(ChargerType), dotNode.Attributes.GetNamedItem("type").InnerText);
                }
            }

            m_chargersData.Add(chargerData);
        }
    }

    private void GenerateChargers()
    {
        foreach (var charger in m_chargersData)
        {
            ChargerManager.Instance.AddChargerGroup(charger);
        }
    }

    /// <summary>
    /// Turns each child of the first "obstacles" node into an ObstacleStruct. The type starts as 1
    /// and the behaviour as NONE until the XML sets them.
    /// </summary>
    private void LoadObstacle()
    {
        ObstacleStruct o;
        o = new ObstacleStruct();
        o.type = 1;
        o.moveBehave = ObstacleMoveBehavior.NONE;

        XmlNodeList obsNodes = m_obstacleNodeList[0].ChildNodes;
        for (int i = 0; i < obsNodes.Count; i++)
        {
            for (int j = 0; j < obsNodes[i].ChildNodes.Count; j++)
            {
                XmlNode node = obsNodes[i].ChildNodes[j];
                string nodeName = node.Name.Trim().ToLower();
                switch (nodeName)
                {
                    case "obstacletype":
                        o.type = (int)Enum.Parse(typeof(GameObjectType), node.InnerText.Trim(), true);
                        break;

                    case "movebehave":
                        o.moveBehave = (ObstacleMoveBehavior)Enum.Parse(typeof(ObstacleMoveBehavior), node.InnerText.Trim(), true);
                        break;

                    case "trapwidth":
                        o.width = Convert.ToSingle(node.InnerText.Trim());
                        break;

                    case "trapheight":
                        o.height = Convert.ToSingle(node.InnerText.Trim());
                        break;

                    case "position":
                        // The XML's children are taken in x, z, y order: the third child becomes
                        // world y, plus the current height, and the second becomes world z.
                        o.position = new Vector3(Convert.ToSingle(node.ChildNodes[0].InnerText),
                                                 Convert.ToSingle(node.ChildNodes[2].InnerText) + m_currHeight,
                                                 Convert.ToSingle(node.ChildNodes[1].InnerText));
                        break;
                    case "waypoints":
                        o.path = new List<Vector3>();
                        foreach (XmlNode wayPts in node.ChildNodes)
                        {
                            float x = Convert.ToSingle(wayPts.Attributes.GetNamedItem("x").InnerText);
                            float z = Convert.ToSingle(wayPts.Attributes.GetNamedItem("z").InnerText);
                            o.path.Add(new Vector3(x, z + m_currHeight, 0));
                        }
                        break;

                    default:
                        break;
                }
            }
            m_obstaclesData.Add(o);
        }
    }

    /// <summary>
    /// Spawns each parsed obstacle through ObstacleManager; only moving obstacles get a behaviour
    /// and waypoints set on their controller.
    /// </summary>
    private void GenerateObstacle()
    {
        foreach(var o in m_obstaclesData)
        {
            GameObject obstacle = ObstacleManager.Instance.AddObstacle(o.position, (GameObjectType)o.type);
            ComponentObstacleController obsController = obstacle.GetComponent<ComponentObstacleController>();

            if (o.moveBehave != ObstacleMoveBehavior.NONE)
            {
                obsController.MoveBehave = o.moveBehave;
                obsController.Waypoints = o.path;
            }
        }
    }

    /// <summary>
    /// Draws the eight starting elements at random without replacement into the queue, then raises
    /// the boss tier; after Init's call the tier is 1, after the next call 2, and from then on 3 or
    /// more uses map 16.
    /// </summary>
    private void ResetElemList()
    {
        List<WorldElements> elementsList = new List<WorldElements>(STARTING_ELEM_LIST);

        m_remainingElements.Clear();
        while ( elementsList.Count > 0 )
        {
            int ind = UnityEngine.Random.Range(0, elementsList.Count);
            m_remainingElements.Add(elementsList[ind]);
            elementsList.RemoveAt(ind);
        }
        m_currBossLevel++;
    }

    /// <summary>
    /// Advances the course when an object of a type in 701–743 (other than crystal enemies) removes
    /// itself and no start skip is active. The camera steps by the front height before it is
    /// removed, and LoadNextStage then adds a new entry, so one pending entry always remains.
    /// </summary>
    public void OnObjectMessageReceived(Message m)
    {
        MessageObjectMessageReceived msg = (MessageObjectMessageReceived)m;
        if (msg.ComponentMessage == ComponentMessages.REMOVE_SELF)
        {
            int type = (int)msg.ObjectType;
            if (type >= 701 && type <= 743 && !msg.ObjectType.ToString().Contains("AGENT_ENEMY_CRYSTAL") && !IsSkipping) // If a boss was defeated
            {
                CameraManager.Instance.IncrementHeight(m_levelHeights[0]);
                m_levelHeights.RemoveAt(0);
                m_numBossesDefeated++;
                LoadNextStage();
            }
        }
    }

    /// <summary>
    /// Runs the start dash only when a skip was set: it moves the camera by the stored fast-forward
    /// distance, morphs the flock into the dash formation, and attaches a dash projectile to the
    /// flock.
    /// </summary>
    public void OnSceneReady(Message m)
    {
        MessageSceneEvent msg = (MessageSceneEvent)m;
        if (msg.Event == SceneEvent.READY && m_numLevelStartSkip != 0)
        {
            CameraManager.Instance.ForwardCamera(m_cameraFastForwardIncrement);

            FlockManager.Instance.MorphToFlock(GameModeSettings.BossRushDashFormation, 100);
            new MessagePublishObjectMessage(ComponentMessages.CHANGE_POWER);
            new MessageGameGUI(GameGUIEvents.BOSS_RUSH_DASH_START);

            GameObject dash = GameObjectManager.Instance.CreateGameObject(GameObjectType.PROJECTILE_BOSSRUSH_DASH, false);
            dash.transform.SetParent(FlockManager.Instance.GetFlock().transform);
            GameObjectManager.Instance.Publish(dash, ComponentMessages.TURN_ON);

            AudioManager.Instance.PlayOnce((int)SoundNames.SFX_GAME_DOT_DARK_BURST, SoundLibrary.GetSoundLayerString(SoundLayers.SFX));
        }
    }

    /// <summary>
    /// Sends a power charge of 100 times the amount, so 0.25 charges 25.
    /// </summary>
    public void IncrementDarknessGauge(float amount)
    {
        new MessagePowerCharge(-1, 100f * amount, 1f, 1);
    }

    public void IncrementShield(float increment)
    {
        // Rounds down, so 2.7 adds 2 and any negative fraction rounds toward lower numbers.
        DarkletTeamManager.Instance.IncrementShield(Mathf.FloorToInt(increment));
    }

    /// <summary>
    /// Applies the factor to every weapon-fire, multi-direction and single-shot component on each
    /// agent in the current flock; agents that join later are not affected.
    /// </summary>
    public void SetFlockWeaponCooldownFactor(float timeFactor)
    {
        foreach (int key in FlockManager.Instance.GetAgentIDList())
        {
            GameObject flockAgent = FlockManager.Instance.GetAgent(key);

            foreach (ComponentWeaponFire weapon in flockAgent.GetComponents<ComponentWeaponFire>())
			{
                weapon.TimeFactor = timeFactor;
			}

            foreach (ComponentWeaponMultiDirShot weapon in flockAgent.GetComponents<ComponentWeaponMultiDirShot>())
			{
                weapon.TimeFactor = timeFactor;
			}

            foreach (ComponentWeaponSingleShot weapon in flockAgent.GetComponents<ComponentWeaponSingleShot>())
			{
                weapon.TimeFactor = timeFactor;
			}
        }
    }
}
