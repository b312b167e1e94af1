/*
 * Tracks which flock agents are active or disabled, draws the flock outline with a LineRenderer,
 * and brings disabled agents back. Message handlers registered in Init move agent IDs between the
 * active and disabled dictionaries and queue creation jobs, and each DoCreate call then re-enables
 * the most recently disabled agent. SetPoints and Move change the outline points and set a dirty
 * flag. On a dirty frame, DoUpdate rebuilds the line and recomputes the mean agent position.
 * DoUpdate also runs a timed invulnerability window after a respawn and restores one agent per
 * frame while healing. Init must run before any other member, because it creates the dictionaries
 * and the line renderer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ComponentFlockController : ComponentBase
{
	/// <summary>
	/// Number of leading outline points appended again at the end of the line so the drawn loop
	/// closes over its start. For example, 30 points give 40 vertices and 4 points give 8.
	/// </summary>
	private const int NUM_REPEATED_POINTS = 10;

	private bool m_isRespawning = false;
    private GameObjectType m_agentType;
    private LineRenderer m_lineRenderer;
    private List<Vector3> m_flockPoints = new List<Vector3>();
    private int m_numOfAgents;
    private float m_minDist;
    private Rect m_boundingRect;

    /// <summary>
    /// Maps agent ID to object for living agents. It is seeded on the first OnDestroySelf and then
    /// kept current by OnAgentEnabled and OnAgentDisabled.
    /// </summary>
    private Dictionary< int, GameObject > m_activeAgents;
    private Dictionary< int, GameObject > m_disabledAgents;
    /// <summary>
    /// Disabled IDs in the order they died. DoCreate takes from the end, so the latest casualty is
    /// re-enabled first.
    /// </summary>
    private List< int > m_disabledAgentID;
    /// <summary>
    /// Set once the active dictionary has been seeded from FlockManager. A later OnDestroySelf then
    /// does not Add the same IDs again, which would make Dictionary.Add throw on the duplicates.
    /// </summary>
    private bool m_bInitEnabled = false;
    private Vector3 m_meanAgentPosition = Vector3.zero;
	/// <summary>
	/// Set whenever the outline changes. DoUpdate then redraws the line, recomputes
	/// m_meanAgentPosition and clears the flag.
	/// </summary>
	private bool m_bAgentMeansPosDirty = false;
	private int m_agentIDToDisable = 0;

	private bool mIsHealing = false;
	private int mDotsLeftToHeal = 0;
	/// <summary>
	/// Seconds left of post-respawn invulnerability. It only counts down in DoUpdate while no agent
	/// is disabled.
	/// </summary>
	private float mRespawnInvulnElasped = 0;
	
    #region Interface methods
    public ComponentFlockController() {}

    public GameObjectType Type
    {
        get { return m_agentType; }
        set { m_agentType = value;}
    }

    public List<Vector3> PointsList
    {
        get{ return m_flockPoints;}
    }

    public Rect BoundingRect
    {
        get { return m_boundingRect; }
    }

    public int NumOfAgents
    {
        get { return m_numOfAgents; }
        set { m_numOfAgents = value; }
    }

    public float MinDist
    {
        get { return m_minDist; }
    }

    public int NumOfActiveAgents
    {
        // Counts from NumOfAgents, which callers set, and not from the size of m_activeAgents.
        get { return NumOfAgents - m_disabledAgents.Count; }
    }

    public LineRenderer Line
    {
        get { return m_lineRenderer; }
    }

	public override void Init()
    {
        Family = ComponentFamily.POST_RENDERING;
        m_lineRenderer = gameObject.AddComponent<LineRenderer>();
        m_lineRenderer.SetWidth(4, 4);
        m_lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        m_lineRenderer.receiveShadows = false;
        // Wraps the loaded asset in a new Material instance so changes to this line's material do
        // not alter the shared asset.
        m_lineRenderer.material = new Material(Resources.Load<Material>("Materials/Misc/mat_line"));
        // Stays an empty rect until SetPoints computes bounds from real points.
        m_boundingRect = Rect.MinMaxRect(0, 0, 0, 0);
        m_numOfAgents = 0;
        m_minDist = 0;

        m_activeAgents = new Dictionary<int, GameObject>();
        m_disabledAgents = new Dictionary<int, GameObject>();
        m_disabledAgentID = new List< int >();
        m_bInitEnabled = false;
		m_isRespawning = false;

        m_meanAgentPosition = Vector3.zero;
        // Starts dirty so the first DoUpdate that has points draws the line and computes the mean.
        m_bAgentMeansPosDirty = true;

		// CleanUp removes exactly these six handlers, so any listener added here needs a matching
		// Remove there.
		Messenger.Listen( typeof(MessageGameObjectMessageReceived), OnDestroySelf );
		Messenger.Listen( typeof(MessageObjectMessageReceived), OnObjectMessage );
		Messenger.Listen( typeof(MessageAgentEnabled), OnAgentEnabled );
		Messenger.Listen( typeof(MessageAgentDead), OnAgentDisabled );
        Messenger.Listen(typeof(MessageHealing), OnAgentHealingReceived);
		Messenger.Listen( typeof(MessageFlockRespawn), OnFlockRespawnReceived );

        mDotsLeftToHeal = 0;
        mIsHealing = false;
		mRespawnInvulnElasped = 0.0f;
	}

	public void OnEnable()
	{
		// Ties update registration to Unity's OnEnable and OnDisable callbacks for this component.
		EnableUpdates();
	}

	public void OnDisable()
	{
		DisableUpdates();
	}
	
	public override void CleanUp()
	{
		Messenger.Remove( typeof(MessageGameObjectMessageReceived), OnDestroySelf );
		Messenger.Remove( typeof(MessageObjectMessageReceived), OnObjectMessage );
		Messenger.Remove( typeof(MessageAgentEnabled), OnAgentEnabled );
		Messenger.Remove( typeof(MessageAgentDead), OnAgentDisabled );
        Messenger.Remove(typeof(MessageHealing), OnAgentHealingReceived);
		Messenger.Remove( typeof(MessageFlockRespawn), OnFlockRespawnReceived );
	}

    /// <summary>
    /// The message itself is never inspected. The first MessageGameObjectMessageReceived copies
    /// every agent from FlockManager into the active set, and later ones do nothing.
    /// </summary>
    public void OnDestroySelf(Message msg)
    {
        if(!m_bInitEnabled)
        {
            int[] agents = FlockManager.Instance.GetAgentIDList();

            foreach (var ID in agents)
            {
                m_activeAgents.Add(ID, FlockManager.Instance.GetAgent(ID));
            }

            m_bInitEnabled = true;
            // Drops any revival order queued before seeding. m_disabledAgents is left as it is.
            m_disabledAgentID.Clear();
        }
    }

    public void OnAgentHealingReceived(Message msg)
    {
        MessageHealing healingMsg = (MessageHealing)msg;

        mIsHealing = true;
        // Replaces any remaining count rather than adding to it. DoUpdate then spends the count
        // one agent per frame.
        mDotsLeftToHeal = healingMsg.mHealAmount;
    }

	public void OnFlockRespawnReceived(Message msg)
	{
		GetComponent<Renderer>().enabled = true;
		// Acted on in the next DoUpdate, which disables collisions and starts the invulnerability
		// window.
		m_isRespawning = true;
	}

	public void OnObjectMessage(Message msg)
    {
		MessageObjectMessageReceived cInterpreted = (MessageObjectMessageReceived) msg;
        if(cInterpreted.ComponentMessage == ComponentMessages.COLLISION_DETECTED)
        {
			// Only a collision with a soul collectible counts. If an agent is missing, a creation
			// job restores one agent through DoCreate. Otherwise only the sound plays.
			if(cInterpreted.ObjectType == GameObjectType.COLLECTIBLE_SOUL)
			{
                new MessageDialogueTrigger("HEARTCOLLECTED");

				if(m_disabledAgents.Count > 0)
                {
					UpdateManager.Instance.AddCreationJob(this);
				}
				else
				{
					AudioManager.Instance.PlayOnce(203, SoundLibrary.GetSoundLayerString(SoundLayers.SFX));
				}
			}
        }
    }

    /// <summary>
    /// Run by UpdateManager for each queued creation job. It publishes ENABLE_AGENT for the last
    /// disabled ID and pops that ID. The dictionaries only change later, when MessageAgentEnabled
    /// reaches OnAgentEnabled. The sound plays even when nothing was waiting to be enabled.
    /// </summary>
    public override void DoCreate()
    {
        if(m_disabledAgentID.Count > 0)
        {
            GameObjectManager.Instance.Publish(m_disabledAgents[m_disabledAgentID[m_disabledAgentID.Count - 1]]
            , ComponentMessages.ENABLE_AGENT);

            m_disabledAgentID.RemoveAt(m_disabledAgentID.Count - 1);
        }

        AudioManager.Instance.PlayOnce(203, SoundLibrary.GetSoundLayerString(SoundLayers.SFX));
    }

    private void OnAgentEnabled(Message msg)
    {
        MessageAgentEnabled cInterpreted = (MessageAgentEnabled)msg;
        GameObject agent = FlockManager.Instance.GetAgent(cInterpreted.AgentEnabled);

        // Moves the ID from disabled to active. Add throws if the ID is already in the active set.
        m_disabledAgents.Remove(cInterpreted.AgentEnabled);     
        m_activeAgents.Add(cInterpreted.AgentEnabled, agent);

        // Must run after the Add above, because SyncWeaponTime reads m_activeAgents and needs at
        // least one entry there.
        SyncWeaponTime(agent);
    }
    private void OnAgentDisabled(Message msg)
    {
        MessageAgentDead cInterpreted = (MessageAgentDead)msg;
        GameObject agent = FlockManager.Instance.GetAgent(cInterpreted.DeadAgentID);

        // A repeated death message for an agent that is already disabled is ignored, so its ID is
        // not queued twice.
        if(!m_disabledAgents.ContainsKey(cInterpreted.DeadAgentID))
        {
            m_disabledAgents.Add(cInterpreted.DeadAgentID, agent);
			m_disabledAgentID.Add(cInterpreted.DeadAgentID);
			m_activeAgents.Remove(cInterpreted.DeadAgentID);        
        }

		// With the resurrection leader skill, leaderSkillPower is a percent chance of queuing an
		// immediate revival. For example, power 30 revives when Range(0,100) returns 0 through 29.
		// The flock is hidden and MessageFlockDead is sent only when no revival was queued and no
		// agent remains.
		if(DarkletTeamManager.Instance.activeLeaderSkill == global::ComponentSettings.EnumLeaderSkill.RESURRECTIONBONUS)
		{
			int bonusChance = DarkletTeamManager.Instance.leaderSkillPower;
			if(UnityEngine.Random.Range(0, 100) < bonusChance)
			{
				UpdateManager.Instance.AddCreationJob(this);
			}
			else if(m_activeAgents.Count == 0)
			{
				GetComponent<Renderer>().enabled = false;
				new MessageFlockDead();
			}
		}
		else if(m_activeAgents.Count == 0)
		{
			GetComponent<Renderer>().enabled = false;
			new MessageFlockDead();
		}
		
		// God mode queues a revival for every death, in addition to any revival from the skill.
		if(LevelManager.Instance.IsGodMode)
		{
			UpdateManager.Instance.AddCreationJob(this);
		}
	}

    //To properly synchronise the weapon timer for resurrected agents
    private void SyncWeaponTime(GameObject agent)
    {
        // Takes the first active agent whose name differs from the revived one as the timer
        // source. When the revived agent is the only active one, it copies its own timer.
        List<GameObject> list = m_activeAgents.Values.ToList();
        int i = 0;
        GameObject randomObj = list[i];

        if (list.Count > 1)
        {
            while (randomObj.name == agent.name)
            {
                randomObj = list[++i];
            }
        }

        Attribute<float> attr = GameObjectManager.Instance.GetAttribute<float>(randomObj, AttributeKeys.WEAPON_TIMER);
        GameObjectManager.Instance.SetAttribute<float>(agent, AttributeKeys.WEAPON_TIMER, attr.Value);
    }

    public void SetMinPoints(List<Vector3> points)
    {
        // Stores the squared distance between the first two points, so callers compare it against
        // squared lengths. For example, (0,0) and (3,4) give 25. The list needs at least two
        // points.
        m_minDist = (points[0] - points[1]).sqrMagnitude;    
    }

    /// <summary>
    /// Copies each point with z forced to 10 and tracks the min and max of x and y along the way.
    /// </summary>
    public void SetPoints(List<Vector3> points)
    {
        if(points.Count > 0)
        {
            m_flockPoints.Clear();
            Vector3 min = points[0];
            Vector3 max = points[0];
            foreach (var p in points)
            {
                Vector3 flockPoints = new Vector3(p.x, p.y, 10);
                m_flockPoints.Add(flockPoints);

                // min and max both start at the first point, so a value can pass only one of them
                // and else-if is enough.
                if (flockPoints.x < min.x)
                {
                    min.x = flockPoints.x;
                }
                else if (flockPoints.x > max.x)
                {
                    max.x = flockPoints.x;
                }

                if (flockPoints.y < min.y)
                {
                    min.y = flockPoints.y;
                }
                else if (flockPoints.y > max.y)
                {
                    max.y = flockPoints.y;
                }
            }

            // The arguments are (minX, maxY, maxX, minY), so the rect's y holds the largest y and
            // its height is min minus max. For example, a y range of 2..8 gives y 8 and height -6.
            m_boundingRect = Rect.MinMaxRect(min.x, max.y, max.x, min.y);
        }

        

        // The line and the dirty flag are refreshed only for more than five points. With five or
        // fewer, the stored points and bounds change but the drawn line and mean position stay as
        // they were.
        if(points.Count > 5)
        {
            int numOfPointsToRepeat = Mathf.Min(m_flockPoints.Count, NUM_REPEATED_POINTS);
            m_lineRenderer.SetVertexCount(m_flockPoints.Count + numOfPointsToRepeat);
			for (int i = 0; i < m_flockPoints.Count; ++i)
            {
                Vector3 flockPoints = m_flockPoints[i];
                m_lineRenderer.SetPosition(i, flockPoints);
            }
			for (int i = 0; i < numOfPointsToRepeat; ++i)
            {
				Vector3 flockPoints = m_flockPoints[i];
				m_lineRenderer.SetPosition(m_flockPoints.Count + i, flockPoints);
            }
            m_bAgentMeansPosDirty = true;
        }
    }

    /// <summary>
    /// Shifts the points, including their z, and the rect position by delta. The rect's width and
    /// height are unchanged, and the dirty flag makes the next DoUpdate redraw.
    /// </summary>
    public void Move(Vector3 delta)
    {
        for (int i = 0; i < m_flockPoints.Count; ++i)
        {
            m_flockPoints[i] += delta;
        }
        m_boundingRect.x += delta.x;
        m_boundingRect.y += delta.y;
        m_bAgentMeansPosDirty = true;
    }

    /// <summary>
    /// Returns the value computed by the last dirty DoUpdate, so it lags any change until that
    /// update runs.
    /// </summary>
    public Vector3 GetMeanAgentsPosition() { return m_meanAgentPosition; }
    #endregion

    #region Main update
    public override void DoUpdate(float deltaTime)
    {
		// A respawn turns off every agent's collider and ENABLED attribute and starts a 3-second
		// window.
		if(m_isRespawning)
		{
            m_isRespawning = false;
			int[] agents = FlockManager.Instance.GetAgentIDList();
			foreach (var id in agents)
			{
				GameObject agent = FlockManager.Instance.GetAgent(id);
				agent.GetComponent<Collider2D>().enabled = false;
				agent.GetComponent<ComponentDisableAgent>().SetAttribute<bool>(AttributeKeys.ENABLED, false);
			}
			mRespawnInvulnElasped = 3.0f;
		}
		if(mRespawnInvulnElasped > 0.0f)
		{
			// While any agent is still disabled, the timer holds and one revival is queued per
			// frame. The countdown runs only once the flock is full.
			if(m_disabledAgents.Count > 0)
			{
				UpdateManager.Instance.AddCreationJob(this);
			}
			else
			{
				mRespawnInvulnElasped -= deltaTime;
			}

			// When the window runs out, colliders and ENABLED are restored on all agents.
			if(mRespawnInvulnElasped <= 0.0f)
			{
				int[] agents = FlockManager.Instance.GetAgentIDList();
				foreach (var id in agents)
				{
					GameObject agent = FlockManager.Instance.GetAgent(id);
					agent.GetComponent<Collider2D>().enabled = true;
					agent.GetComponent<ComponentDisableAgent>().SetAttribute<bool>(AttributeKeys.ENABLED, true);
				}
			}
		}

		// Nothing below runs until SetPoints has stored points.
		if (m_flockPoints.Count == 0)
        {
            return;
        }

        //Restore one dot per frame while healing
        if (mIsHealing)
        {
            // Post-decrement tests the count before it drops. A heal of 3 therefore queues at most
            // three revivals over three frames, and stops early once no agent is disabled.
            if (mDotsLeftToHeal-- > 0)
            {
                if (m_disabledAgents.Count > 0)
                {
                    new MessageDialogueTrigger("HEARTCOLLECTED");
                    UpdateManager.Instance.AddCreationJob(this);
                }
                else
                {
                    mDotsLeftToHeal = 0;
                    mIsHealing = false;
                }

             }
            else
            {
                mDotsLeftToHeal = 0;
                mIsHealing = false;
            }
        }

        // Redraws the line from m_flockPoints, which also covers Move, since Move changes the
        // points without touching the renderer. It then averages FlockManager's agent positions.
        if (m_bAgentMeansPosDirty)
        {
            int numOfPointsToRepeat = Mathf.Min(m_flockPoints.Count, NUM_REPEATED_POINTS);
            m_lineRenderer.SetVertexCount(m_flockPoints.Count + numOfPointsToRepeat);
			for (int i = 0; i < m_flockPoints.Count; ++i)
            {
                Vector3 flockPoints = m_flockPoints[i];
                m_lineRenderer.SetPosition(i, flockPoints);
            }
			for (int i = 0; i < numOfPointsToRepeat; ++i)
            {
				Vector3 flockPoints = m_flockPoints[i];
				m_lineRenderer.SetPosition(m_flockPoints.Count + i, flockPoints);
            }

            int[] agents = FlockManager.Instance.GetAgentIDList();

            m_meanAgentPosition = Vector3.zero;
            foreach (var id in agents)
            {
                m_meanAgentPosition += FlockManager.Instance.GetAgentPosition(id);
            }
            m_meanAgentPosition /= (float)agents.Length;
            m_bAgentMeansPosDirty = false;
        }
    }
    #endregion
}
