/*
 * Builds and controls a flock: a controller object loaded from the "Prefabs/AgentFlock" resource
 * plus one agent GameObject for each AgentBody that FlockEngine produces. Move, rotate, scale and
 * morph are each applied both to the controller's outline points and to FlockEngine, so the two
 * must stay in step. Agents are registered under their body ID, and key 12 also holds the extra
 * object made by CreateWaterBurstDarklet. SaveDotFormation stores the outline relative to the
 * camera height, and LoadDotFormation morphs back to it at the current height.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class FlockManager
{
    /// <summary>
    /// Incremented once per agent created; nothing in this class resets it.
    /// </summary>
    public int flockCounter;
    private static readonly FlockManager instance = new FlockManager();
    
    private GameObject m_flock = null;
    private Dictionary<int, GameObject> m_agentRegistry = new Dictionary<int, GameObject>();
    private int m_strength;
    private List<Vector3> m_savedFormation = null;
    
    private FlockManager()
    {}

    //=================================================================================
    public static FlockManager Instance
    {
        get 
        {   
            return instance;    
        }
    }

    public int FlockStrength
    {
        get { return m_strength; }
    }

	public GameObject GetFlock()
	{
		return m_flock;
	}  

    public int[] GetAgentIDList()
    {
        // Assumes agent IDs run from 0 to m_strength-1, which DestroyFlock relies on.
        int[] agentIDList = new int[m_strength];

        for (int i = 0; i < m_strength; i++)
        {
            agentIDList[i] = i;
        }

        return agentIDList;	
	}   
    
    public GameObject GetAgent(int agentID)
    {
        // Throws KeyNotFoundException for an unregistered ID, so check isAgentValid first.
        return m_agentRegistry[agentID];
    }
    
    public Vector3 GetAgentPosition(int agentID)
    {
        return FlockEngine.Instance.GetAgentPos(agentID);
    }
    
    public void SetAgentPosition(int agentID, Vector3 pos)
    {
        FlockEngine.Instance.SetAgentPos(agentID, pos);
    }
	
	public GameObjectType GetTypeOfFlock()
	{
		return m_flock.GetComponent<ComponentFlockController>().Type;
	}
	
	public bool isAgentValid(int agentID)
	{
		return m_agentRegistry.ContainsKey(agentID);
	}
	
	public Vector3[] GetFlockPointList()
	{
		return FlockEngine.Instance.PolygonPoints.ToArray();
	}
    //=================================================================================
	public void CreateFlock(List<Vector3> points, GameObjectType type, int numOfAgents)
	{
        m_strength = numOfAgents;
        // The engine must be initialised before Populate. m_flock must also exist before any agent
        // is created, because CreateAgentPrefab parents each agent under it.
        FlockEngine.Instance.InitFlock(points, numOfAgents);     // Set agent bodies in the flock engine

		m_flock = CreateFlockObject(type);
		ComponentFlockController controller = m_flock.GetComponent<ComponentFlockController>();
		controller.NumOfAgents = numOfAgents;						  // Create the Flock game object into the scene

		List<AgentBody> agentBodyCollection = FlockEngine.Instance.Populate();   // Create list of agent bodies from flock engine
		foreach(AgentBody agentBody in agentBodyCollection)
		{
			CreateAgentPrefab(type, agentBody);					          // Create the agent game object into the scene
		}

		controller.SetPoints(points);
    }
	
	public void DestroyFlock()
	{
        int[] agentIDList = GetAgentIDList();
		foreach(int agentID in agentIDList)
        {
			if(m_agentRegistry.ContainsKey(agentID))
			{
				Object.Destroy(m_agentRegistry[agentID]);
				m_agentRegistry.Remove(agentID);
			}
			else
			{
				// Stops at the first missing ID, so IDs after a gap stay registered.
				break;
			}
        }

		// With more than 12 agents, key 12 is an ordinary agent and the loop above has already
		// removed it. Only a smaller flock can hold the separate object under that key.
		if (m_strength <= 12 && m_agentRegistry.ContainsKey(12))
		{
			DestroyWaterBurstDarklet();
		}

		if (m_flock != null)
		{
			Object.Destroy(m_flock);
			// MessageFlockDead is raised only when a flock object existed.
			new MessageFlockDead();
		}
	}
    //=================================================================================
	public void CleanUp() {
		 DestroyFlock();
    }
    //=================================================================================
	public void MoveFlock(Vector3 delta)
	{
		m_flock.GetComponent<ComponentFlockController>().Move(delta);
		FlockEngine.Instance.MoveFlock(delta);
	}

	public bool MorphToFlock(List<Vector3> points, int lineFill = 0)
	{
		List<Vector3> morphPoints = Polygon.LineFillPolygon(points, lineFill);

		// The controller outline is updated only when the engine accepts the morph; on false it is
		// left as it was.
		if( FlockEngine.Instance.MorphFlock(morphPoints, m_strength) == true )
		{
			m_flock.GetComponent<ComponentFlockController>().SetPoints(Polygon.LineFillFinalLine(morphPoints));
			return true;
		}
		
		return false;
	}

    void RotateFlock(float angle, Vector3 origin) // Rotate around an external origin
    {
        ComponentFlockController controller = m_flock.GetComponent<ComponentFlockController>();
        List<Vector3> points = Polygon.RotatePolygon(controller.PointsList, angle, origin);
        controller.SetPoints(points);
        FlockEngine.Instance.RotateFlock(angle, origin);
    }

    public void RotateFlock(float angle)
    {
        ComponentFlockController controller = m_flock.GetComponent<ComponentFlockController>();
        Vector3 centre = Polygon.CentreOfPolygon(controller.PointsList);    // Obtain the shape centroid
        RotateFlock(angle, centre);
    }

    void ScaleFlock(float scaleFactor, Vector3 origin) // Scale around an external origin
    {
        ComponentFlockController controller = m_flock.GetComponent<ComponentFlockController>();
        List<Vector3> points = Polygon.ScalePolygon(controller.PointsList, scaleFactor, origin);
		
        // A shape below 1900 area is rescaled so it reaches the minimum, e.g. area 950 with factor
        // 0.5 retries with factor 0.5 * sqrt(2).
        float area = Polygon.AreaOfPolygon(points);
        float minArea = 1900f;
        if (area < minArea)
        {
            ScaleFlock(scaleFactor * Mathf.Sqrt(minArea / area), origin);
            return;
        }
        controller.SetPoints(points);

        // The engine receives only the final factor, after any rescaling above has finished.
        FlockEngine.Instance.ScaleFlock(scaleFactor, origin);
    }
    //=================================================================================
    public void ScaleFlock(float scaleFactor)
    {
        ComponentFlockController controller = m_flock.GetComponent<ComponentFlockController>();
        Vector3 centre = Polygon.CentreOfPolygon(controller.PointsList);
        ScaleFlock(scaleFactor, centre);
    }

    // Save formation
    public void SaveDotFormation()
    {
        List<Vector3> shape = new List<Vector3>(m_flock.GetComponent<ComponentFlockController>().PointsList);

        for (int i = 0; i < shape.Count; i++)
        {
            // Stores the shape relative to the camera so it reappears at the same screen height. A
            // point at y 1200 with the camera at 1000 is stored as 200, and loading it with the
            // camera at 1500 puts it at 1700.
            shape[i] -= new Vector3(0, CameraManager.Instance.CameraPosition.y, 0);
        }

        m_savedFormation = shape;
    }

    // Reset formation
    public void LoadDotFormation()
    {
        // Fewer than three points cannot form a polygon, so nothing is morphed.
        if (m_savedFormation == null || m_savedFormation.Count <= 2)
        {
            if (Debug.isDebugBuild)
                Debug.LogError("No Saved Dot Formation");
            return;
        }
        List<Vector3> shape = new List<Vector3>(m_savedFormation);

        for (int i = 0; i < shape.Count; i++)
        {
            shape[i] += new Vector3(0, CameraManager.Instance.CameraPosition.y, 0);
        }

        MorphToFlock(shape, 0);
    }

	//=================================================================================
	private void CreateAgentPrefab(GameObjectType agentType, AgentBody agentBody)
	{
		GameObject goAgent = GameObjectManager.Instance.CreateGameObject(agentType,false);
        AssignAgentParent(goAgent);
        flockCounter++;

        Vector3 startPos = agentBody.StartPosition;
        Vector3 eAngles = new Vector3(0, 0, 0);
        ComponentAttributes comAgent = goAgent.GetComponent<ComponentAttributes>();

        //transform
        Utility.SetPosition(goAgent.transform, startPos);
        goAgent.transform.rotation = Quaternion.Euler(eAngles);
        GameObjectManager.Instance.Publish(goAgent, ComponentMessages.POSITION_UPDATED);

        //body
        comAgent.SetAttribute<AgentBody>(AttributeKeys.AGENT_BODY, agentBody);

        SetAgentName(goAgent, agentBody.ID);
        FlockEngine.Instance.ReplaceDotGob(agentBody.ID, goAgent);
        // Add throws ArgumentException if the ID is already registered, so an earlier flock has to
        // be destroyed first.
        m_agentRegistry.Add(agentBody.ID, goAgent);
	}
    
    private GameObject CreateFlockObject(GameObjectType type)
    {
        GameObject goFlock = Object.Instantiate(Resources.Load<GameObject>("Prefabs/AgentFlock"));
        goFlock.name = "Flock";
        
        //add new custom components here
        ComponentFlockController comFlock = goFlock.GetComponent<ComponentFlockController>();
		comFlock.Type = type;
        
        return goFlock;
    }
    
    private void AssignAgentParent(GameObject agent)
    {
        agent.transform.SetParent(m_flock.transform);
    }

    private void SetAgentName(GameObject agent, int agentID)
    {
        agent.name = "Agent " + string.Format("{0}", agentID);
    }

    public void CreateWaterBurstDarklet()
    {
        // Only one such object can exist at a time.
        if (m_agentRegistry.ContainsKey(12))
            return;

        // Darklet instantiation
        GameObject goAgent = GameObjectManager.Instance.CreateGameObject(GameObjectType.AGENT_PLAYER_WATER_BREAK_DARKLET, false);
        AssignAgentParent(goAgent);

        Vector3 eAngles = new Vector3(0, 0, 0);
        goAgent.transform.rotation = Quaternion.Euler(eAngles);
        m_agentRegistry.Add(12, goAgent);

        // Hide the line
        FlockEngine.Instance.SetDarkletVisibility(false);
        m_flock.GetComponent<ComponentFlockController>().Line.enabled = false;
    }
    
    public void DestroyWaterBurstDarklet()
    {
        if (!m_agentRegistry.ContainsKey(12))
            return;

        Object.Destroy(m_agentRegistry[12]);
        m_agentRegistry.Remove(12);

        FlockEngine.Instance.SetDarkletVisibility(true);
        m_flock.GetComponent<ComponentFlockController>().Line.enabled = true;
    }
}
