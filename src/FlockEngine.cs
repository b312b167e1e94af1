/*
 * A singleton that keeps the flock's outline polygon and one target point per agent body, and
 * moves each body toward its target on every Update. InitFlock and MorphFlock fill the targets by
 * spreading points over the polygon's minimum-area bounding box. MorphFlock then reorders them so
 * each agent is given a target by a distance-based assignment. MoveFlock, RotateFlock and
 * ScaleFlock transform the polygon and targets together, and Populate creates bodies whose index
 * matches their target index. m_agents, m_dotsPos and m_dotsPrevPos are parallel lists that
 * AddAgentBody and RemoveAgentBody keep in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FlockEngine
{
	/// <summary>
	/// Scales the random sidestep taken by a body that has not moved since its last normal step. A
	/// value of 1 makes the sidestep as long as a normal step.
	/// </summary>
	private const float Wiggle_Factor = 1.0f;

	/// <summary>
	/// One candidate agent-to-target pairing used by OptimiseDistances. dist first holds a distance
	/// and later a cost.
	/// </summary>
	private struct IndexDistancePair
	{
		public int fromIndex;
		public int toIndex;
		public float dist;

		public IndexDistancePair( int i, int j, float d )
		{
			fromIndex = i; toIndex = j; dist = d;
		}
		public override string ToString()
		{
			return "From: " +fromIndex+", To: "+toIndex+", Dist: "+dist;
		}
	}

	/// <summary>
	/// Created when the class loads. Init runs lazily on the first InitFlock.
	/// </summary>
	private static readonly FlockEngine instance = new FlockEngine();

	private List<AgentBody> m_agents;
    private GameObject draw;
    private LineRenderer m_lineRenderer;
	private List<Vector3> m_polygon;
	private List<Vector3> m_dotsPos;
	/// <summary>
	/// Each body's position before its last normal step. A vector of Single.MinValue means none, so
	/// a fresh target never looks stuck.
	/// </summary>
	private List<Vector3> m_dotsPrevPos;
	private float m_bossRushDelay = 0;
    private bool m_hasInited = false;
	private bool m_isInvis = false;

	private FlockEngine() {}

	public static FlockEngine Instance {
		get { return instance; }
	}
	
	public List<Vector3> PolygonPoints
	{ 
		get  {
			// Returns a copy, so callers cannot edit the internal polygon.
			return new List<Vector3>(m_polygon);
		}
	}

    private void Init()
    {
        m_polygon = new List<Vector3>();
        m_dotsPos = new List<Vector3>();
        m_dotsPrevPos = new List<Vector3>();
		m_isInvis = false;
        m_hasInited = true;
    }

    /// <summary>
    /// Unlike MorphFlock, this keeps the distribution order and does not run OptimiseDistances.
    /// </summary>
    public void InitFlock(List<Vector3> polygon, int strength)
	{
        if (!m_hasInited)
        {
            Init();
        }
		m_polygon = new List<Vector3>(polygon);
        
        // Drops a closing point that repeats the first, so the polygon is stored open.
        if (m_polygon[0] == m_polygon[m_polygon.Count - 1])
        {
            m_polygon.RemoveAt(m_polygon.Count - 1);
        }

		List<Vector3> rectangleBounds = Polygon.MinimumAreaBoundingBox(m_polygon);
		m_dotsPos = Polygon.RectanglePointDistribution( rectangleBounds, m_polygon, strength );
		// Every target gets a fresh "no previous position" entry, which keeps m_dotsPrevPos as
		// long as m_dotsPos.
		m_dotsPrevPos.Clear();
		for (int i=0; i<m_dotsPos.Count; i++)
		{
			m_dotsPrevPos.Add( new Vector3( Single.MinValue, Single.MinValue, Single.MinValue ) );
		}
	}

    /// <summary>
    /// Morph the current points into a user input polygon
    /// </summary>
    /// <returns>Returns true if the new polygon differs from the current one</returns>
    public bool MorphFlock(List<Vector3> polygon, int strength)
    {
        //Snapping check
        List<Vector3> rectangleBounds = Polygon.MinimumAreaBoundingBox(polygon);
        List<Vector3> repoints = Polygon.RectanglePointDistribution(rectangleBounds, polygon, strength);

		// A null distribution rejects the shape and leaves the current polygon and targets
		// untouched.
		if(repoints == null)
		{
			return false;
		}

        m_polygon = new List<Vector3>(polygon);

        m_dotsPos = repoints;
		m_dotsPrevPos.Clear();
		for (int i=0; i<m_dotsPos.Count; i++)
		{
			m_dotsPrevPos.Add( new Vector3( Single.MinValue, Single.MinValue, Single.MinValue ) );
		}

        OptimiseDistances();
        return true;
    }
    /// <summary>
    /// Reorders m_dotsPos so entry i becomes agent i's target. Each distance becomes a cost of
    /// |largestMinDist - dist|, where largestMinDist is the largest of the agents' nearest-target
    /// distances. For example, with largestMinDist 10, distances 4 and 12 cost 6 and 2. Agents then
    /// claim targets in cost order: a free target is taken, a taken one is stolen when the new cost
    /// is lower, and the agent that lost it is processed again.
    /// </summary>
    private void OptimiseDistances() {
        // The arrays are sized by FlockStrength but indexed by both agent and target index, so it
        // has to match m_agents.Count and m_dotsPos.Count.
        int nodeCount = FlockManager.Instance.FlockStrength;
		IndexDistancePair[] found = new IndexDistancePair[nodeCount];
		List <IndexDistancePair>[] db = new List<IndexDistancePair>[nodeCount];
		// initialise arrays.
		for (int i2 = 0; i2 < nodeCount; i2++) {
			found[i2] = new IndexDistancePair ( -1, -1, Single.MaxValue );
			db[i2] = new List<IndexDistancePair>();
		}

		float largestMinDist = Single.MinValue;
		// populate distance db
		for (int i = 0; i < m_agents.Count; i++) {
			AgentBody agent = m_agents[i];
			Vector3	agentPos = agent.Transform.position;
			// Distances are measured in the XY plane only.
			agentPos = new Vector3( agentPos.x, agentPos.y, 0.0f );
			List<IndexDistancePair> localDB = db[i];
			float currMinDist = Single.MaxValue;

			for (int j = 0; j < m_dotsPos.Count; j++) {
				Vector3 dotPos = m_dotsPos [j];
				dotPos = new Vector3 ( dotPos.x, dotPos.y, 0.0f );
				
				float dist = (dotPos - agentPos).magnitude;
				currMinDist = Mathf.Min( dist, currMinDist );
				localDB.Add( new IndexDistancePair( i, j, dist ) );
			}
			largestMinDist = Mathf.Max( largestMinDist, currMinDist );
		}
		
		for (int i = 0; i < db.Length; ++i) {
			List<IndexDistancePair> localDB = db[i];
			for (int j = 0; j < localDB.Count; ++j) {
				IndexDistancePair local = localDB[j];
				localDB[j] = new IndexDistancePair( local.fromIndex, local.toIndex, Mathf.Abs( largestMinDist - local.dist ) );
			}
			localDB.Sort(CompareIndexDistancePair);
		}
		
		int fromNode= 0;
		// spillOverToNode is the next agent not yet started. fromNode jumps back to a displaced
		// agent before the walk moves on.
		int spillOverToNode = 0;
		
		while (fromNode < nodeCount) {
			List<IndexDistancePair> localDB = db[fromNode];
			int spilledFromNode = -1;

			for (int k=0; k<localDB.Count; ++k) {
				IndexDistancePair local = localDB[k];
				if (found[local.toIndex].fromIndex == -1) {
					found[local.toIndex] = local;
					break;
				} else { // collision
					if (found[local.toIndex].dist > local.dist) {
						spilledFromNode = found[local.toIndex].fromIndex;
						found[local.toIndex] = local;
						break;
					}
				}
			}

			if (spilledFromNode != -1) {
				fromNode = spilledFromNode;
			}
			else {
				spillOverToNode++;
				fromNode = spillOverToNode;
			}
		}

		// found is indexed by target and holds the winning agent. Copying each target into its
		// agent's slot produces the reordered list.
		List<Vector3> oldDotsPos = new List <Vector3> (m_dotsPos);
		for (int i=0; i<found.Length; ++i) {
			IndexDistancePair nn = found[i];
			oldDotsPos[nn.fromIndex] = m_dotsPos[ nn.toIndex ];
		}
		m_dotsPos = new List<Vector3>( oldDotsPos );
	}
    //Custom comparator
    private int CompareIndexDistancePair(IndexDistancePair x, IndexDistancePair y)
    {
        if (x.dist > y.dist)
        {
            return 1;
        }
        else if (x.dist < y.dist)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

	public void MoveFlock(Vector3 delta) {
		// Ignores delta.z, so the polygon and targets keep their depth.
		Vector3 deltaXY = new Vector3 (delta.x, delta.y, 0.0f);
		// change polygon and dotpositions
		for (int i=0; i<m_polygon.Count; ++i) {
			m_polygon[i] = m_polygon[i] + deltaXY;
		}
		for (int i=0; i<m_dotsPos.Count; ++i) {
			m_dotsPos[i] = m_dotsPos[i] + deltaXY;
		}

    }

	public void RotateFlock(float angle, Vector3 origin) {
		m_polygon = Polygon.RotatePolygon (m_polygon, angle, origin);
		m_dotsPos = Polygon.RotatePolygon (m_dotsPos, angle, origin);
	}

    public void ScaleFlock(float scaleFactor, Vector3 origin)
    {
        m_polygon = Polygon.ScalePolygon(m_polygon, scaleFactor, origin);
        m_dotsPos = Polygon.ScalePolygon(m_dotsPos, scaleFactor, origin);
    }
	
	public void Update (float deltaTime)
	{
		for (int i=0; i<m_agents.Count; i++) {
			Vector3 agentPos = m_agents[i].Transform.position;
			Vector3 moveTowardsPos = m_dotsPos[ i ];
			// The target keeps the body's own z, so only x and y are chased.
			moveTowardsPos = new Vector3( moveTowardsPos.x, moveTowardsPos.y, agentPos.z );
			if (m_agents [i].IsFrozen)
				continue;

            // The base speed is 100 units per second, raised by 250 during a boss-rush skip and
            // scaled down near the target. For example, 10 units away gives 50, which covers 1
            // unit in a 0.02 s frame.
            float speed = 100.0f;

            if(BossRushManager.Instance.IsSkipping)
            {
                if(m_bossRushDelay < 25)
                {
                    speed += 250f;
                    // Grows once per moving body per frame, and after 25 bodies jump straight to
                    // their targets.
                    m_bossRushDelay += deltaTime;
                }
				else
				{
					m_agents[i].Transform.position = m_dotsPos[ i ];
					continue;
				}
            }


            if (moveTowardsPos.x != agentPos.x || moveTowardsPos.y != agentPos.y) {
				Vector3 moveTowardsVector = moveTowardsPos - agentPos;
				float moveTowardsDist = moveTowardsVector.magnitude;
				
				// slow down when close to the target
				if(moveTowardsDist < 5.0f)
				{
                    speed *= 0.25f;
				}
                else if (moveTowardsDist < 15.0f)
                {
                    speed *= 0.5f;
                }
                else if (moveTowardsDist < 30.0f)
                {
                    speed *= 0.75f;
                }

				float distanceThisFrame = speed * deltaTime;

				// A step that would reach or pass the target snaps to it and clears the previous
				// position.
				if (moveTowardsDist <= distanceThisFrame) {
					// snap end position
					m_agents[i].Transform.position = moveTowardsPos;
					m_dotsPrevPos[i] = new Vector3( Single.MinValue, Single.MinValue,Single.MinValue);
					// While invisible, a body that arrives hides its renderer, except the body at
					// index 12.
					if( m_isInvis && i<m_agents.Count)
					{
						if(m_agents[i].GameObject.GetComponent<Renderer>().enabled)
						{
							if(i==12)
							{
								continue;
							}
							m_agents[i].GameObject.GetComponent<Renderer>().enabled = false;
						}
					}
				}
				else {
					// get the travel vector and fit it into the moveTowardsDistance
					if( agentPos == m_dotsPrevPos[i] )
					{
						System.Random rnd = new System.Random ();
						
						float x = (float) rnd.NextDouble();
						float y = (float) rnd.NextDouble();
						Vector3 wiggleStep = new Vector3( x, y, 0.0f );
						
						Vector3 newWigglePos = agentPos + Wiggle_Factor * ( wiggleStep.normalized * distanceThisFrame );
						m_agents[i].Transform.position = newWigglePos;
					}
					else {
						// Records the position before stepping, which the stuck test above
						// compares against on the next frame.
						m_dotsPrevPos[i] = agentPos;
                        Vector3 newPos = agentPos + moveTowardsVector.normalized * distanceThisFrame;
                        m_agents[i].Transform.position = newPos;
						if( m_isInvis && i<m_agents.Count)
						{
							if(m_agents[i].GameObject.GetComponent<Renderer>().enabled)
							{
								// While invisible, bodies that come within 10 units of the polygon
								// centre hide their renderer, except the body at index 12.
								Vector3 centre = Polygon.CentreOfPolygon(m_polygon);
								if((newPos-centre).magnitude<10)
								{
									if(i==12)
									{
										continue;
									}
									m_agents[i].GameObject.GetComponent<Renderer>().enabled = false;
								}
							}
						}
					}
				}
			}
		}

	}

    /// <summary>
    /// Populate - create a list of body agents
    /// </summary>
    /// <returns>List of body agents</returns>
    public List<AgentBody> Populate() {
       // Populate an agent body
        List<AgentBody> bodyList = new List <AgentBody>();
		// Body i starts at target i and gets ID i, which the ID-based calls below use as the list
		// index.
		for (int i=0; i<m_dotsPos.Count; i++) {
			AgentBody body = new AgentBody();
			body.ID = i;
			body.StartPosition = m_dotsPos[i];
			bodyList.Add(body);
		}

	    m_agents = bodyList;
        return bodyList;
	}

    public Vector3 GetAgentPos(int id)
	{
        // IDs are checked against the target count, and an out-of-range ID returns Vector3.zero.
        if (id < 0 || id >= m_dotsPos.Count)
        {
            return new Vector3();
        }

        return m_agents[id].Transform.position;   
    }

	public void SetAgentPos(int id, Vector3 newPos) {
        if (id < 0 || id >= m_dotsPos.Count) {
            return;
        }

		m_agents [ id ].Transform.position = newPos;
	}

    public void ReplaceDotGob(int id, GameObject gob) {
        if(id < 0 || id >= m_dotsPos.Count) {
            if (Debug.isDebugBuild) {
                UnityEngine.Debug.LogError("Replacing invalid gob");
            }
            return;
        }

        GameObject old = m_agents[id].GameObject;
        // The new object is swapped in before the old one is handed to Destroy.
        m_agents[ id ].GameObject = gob;

        UnityEngine.Object.Destroy(old);
	}

    public void SetAgentFreezeState(int id, bool isFrozen) {
		m_agents[ id ].IsFrozen = isFrozen;
	}

	/// <summary>
	/// Appends to all three lists so their indices stay aligned. The new body's target is its
	/// current position.
	/// </summary>
	public void AddAgentBody( AgentBody agent ) {
		m_agents.Add( agent );
		m_dotsPos.Add( agent.GameObject.transform.position );
		m_dotsPrevPos.Add( new Vector3( Single.MinValue, Single.MinValue, Single.MinValue ) );
	}

	public void RemoveAgentBody( AgentBody agent ) {
		// Removes the same index from both position lists before removing the body, which keeps
		// the lists parallel.
		m_dotsPos.RemoveAt( m_agents.IndexOf( agent ) );
		m_dotsPrevPos.RemoveAt( m_agents.IndexOf( agent ) );
		m_agents.Remove( agent );
	}

	public void SetDarkletVisibility( bool isVisible )
	{
		// Hiding only sets the flag, and Update then hides bodies one by one. Showing re-enables
		// every renderer at once.
		m_isInvis = !isVisible;
		if(isVisible)
		{
			foreach( AgentBody agentBody in m_agents )
			{
				agentBody.GameObject.GetComponent<Renderer>().enabled = true;
			}	
		}
	}
}
