using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Obstacle whose outline points and game object move together, optionally walking a waypoint list
/// each update while enabled.
/// </summary>
public class ComponentObstacleController : ComponentBase
{
	private List<Vector3> m_obstaclePoints = new List<Vector3>();
	
	private ObstacleBody m_obstacleBody;
	private float m_obstacleRadius;
	private float m_obstacleWidth;
	private float m_obstacleHeight;
	private List<Vector3> m_obstacleOffSets = new List<Vector3>();

	// Move behavior support
	private int m_currWaypoint;
	private ObstacleMoveBehavior m_moveBehavior;
	private float m_speed = 100;
	private List<Vector3> m_waypoints = new List<Vector3>();
	private bool m_isReturning;
	
	public float Radius
	{
		get {
			return m_obstacleRadius;
		}
		set {
			m_obstacleRadius = value;
		}
	}

	public int ObstacleID
	{
		get {
			return m_obstacleBody.ID;
		}
		set {
			m_obstacleBody.ID = value;
		}
	}

	public float Width
	{
		get {
			return m_obstacleWidth;
		}
		set {
			m_obstacleWidth = value;
		}
	}
	
	public float Height
	{
		get {
			return m_obstacleHeight;
		}
		set {
			m_obstacleHeight = value;
		}
	}
	
	public ObstacleBody Body
	{
		get {
			return m_obstacleBody;
		}
		set {
			m_obstacleBody = value;
		}
	}

	public List<Vector3> OffSets
	{
		get {
			return m_obstacleOffSets;
		}
	}

	public ObstacleMoveBehavior MoveBehave {
		get {
			return m_moveBehavior;
		}
		set {
			m_moveBehavior = value;
		}
	}
	
	public List<Vector3> Waypoints {
		get {
			return m_waypoints;
		}
		set {
			m_waypoints = value;
		}
	}

	public Vector3 Position {
		get {
			return gameObject.transform.position;
		}
	}
	
	public override void Init () {
		// Set base components
		Family = ComponentFamily.MOVEMENT;
		
		// Set local components
		m_obstacleBody = new ObstacleBody();
		m_moveBehavior = ObstacleMoveBehavior.NONE;
		m_currWaypoint = 0;
	}

	/// <summary>
	/// Copies the given points, so later changes to the caller's list do not reach the outline.
	/// </summary>
	public void SetPoints(List<Vector3> points)
	{
		m_obstaclePoints.Clear();

		foreach(Vector3 v in points)
		{
			m_obstaclePoints.Add(v);
		}
	}

	public void SetOffSets(List<Vector3> points)
	{
		m_obstacleOffSets.Clear();
		
		foreach(Vector3 v in points)
		{
			m_obstacleOffSets.Add(v);
		}
	}

	/// <summary>
	/// Returns a fresh array; editing it leaves the stored outline unchanged.
	/// </summary>
	public Vector3[] GetPoints()
	{
		Vector3[] points = new Vector3[m_obstaclePoints.Count];

		for(int i = 0; i < m_obstaclePoints.Count; ++i)
		{
			points[i].x = m_obstaclePoints[i].x;
			points[i].y = m_obstaclePoints[i].y;
			points[i].z = m_obstaclePoints[i].z;
		}
		
		return points;
	}

	// Linear search the position, allowing a tolerance of 1 for check
	public int FindPoint(Vector3 p)
	{
		for(int i = 0; i < m_obstaclePoints.Count; ++i)
		{
			// The int cast truncates toward zero, so any difference strictly between -1 and 1
			// matches; z is ignored and the first match wins.
			if(Mathf.Abs((int)(m_obstaclePoints[i].x - p.x)) < 1)
			{
				if(Mathf.Abs((int)(m_obstaclePoints[i].y - p.y)) < 1)
				{
					return i;
				}
			}
		}
		
		// Returns -1 when no point lies within tolerance; callers must check before passing it to
		// ModifyPoint.
		return -1;
	}

	/// <summary>
	/// Only x and y are replaced; z keeps its stored value. The id must be a valid index or the
	/// list throws.
	/// </summary>
	public void ModifyPoint(Vector3 p, int id)
	{
		Vector3 point = m_obstaclePoints[id];
		point.x = p.x;
		point.y = p.y;
		m_obstaclePoints[id] = point;
	}
	
	/// <summary>
	/// Flags accumulate with bitwise OR and are never cleared here, e.g. 1 then 4 gives a Type of
	/// 5.
	/// </summary>
	public void SetFlags(int flag)
	{
		m_obstacleBody.Type |= flag;
	}

	public void Move(Vector3 delta)
	{	
		// Move obstacle geometry
		for(int i = 0; i < m_obstaclePoints.Count; ++i)
		{
			m_obstaclePoints[i] += delta;
		}

		// Also Update the obstacle game object, as a place holder
		Vector3 pos = this.gameObject.transform.localPosition;
		// The game object keeps its own z, so only the planar part of delta moves it.
		gameObject.transform.localPosition = new Vector3(pos.x + delta.x, pos.y + delta.y, pos.z);
	}
	
	public void OnEnable() {
		EnableUpdates();
	}
	
	public void OnDisable() {
		DisableUpdates();
	}
	
	/// <summary>
	/// Points are required before any waypoint motion; an empty outline keeps the object still.
	/// </summary>
	public override void DoUpdate(float deltaTime) {
		
		// If polygon is empty, no need to update
		if(m_obstaclePoints.Count == 0)
			return;

		// A moving behavior needs at least one waypoint, or indexing the list throws.
		if(m_moveBehavior != ObstacleMoveBehavior.NONE)
		{
			// Get next way point
			Vector3 target = m_waypoints[m_currWaypoint];
		
			// Check if obstacle reached the way point, try reach it with frame rate adjustment
			bool reachedWayPoint = SeekTarget(target, deltaTime);
		
			// If reached, get the next way point
			if(reachedWayPoint)
			{
				// Get next way point
				if(m_moveBehavior == ObstacleMoveBehavior.MOVE_CYCLE)
				{
					// For circular loop, waypoints is just incremental
					m_currWaypoint++;
				
					if(m_currWaypoint == m_waypoints.Count)
					{
						m_currWaypoint = 0;
					}
				}
				else if(m_moveBehavior == ObstacleMoveBehavior.MOVE_TO_AND_FRO)
				{
					// For MOTF loop, way points can descend
					if(m_isReturning)
					{
						m_currWaypoint--;
			
						// After returning to waypoint 0 the walk turns and heads for waypoint 1,
						// so the ends are not visited twice in a row.
						if(m_currWaypoint == -1)
						{
							m_currWaypoint = 1;
							m_isReturning = false;
						}
					}
					else // Advancing
					{
						m_currWaypoint++;
			
						if(m_currWaypoint == m_waypoints.Count)
						{
							// After the last waypoint the walk turns back toward the one before
							// it, e.g. with 4 waypoints it goes 0,1,2,3,2,1,0,1. This needs at
							// least 2 waypoints.
							m_currWaypoint = m_waypoints.Count - 2;
							m_isReturning = true;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true once the object sits on the target this frame. Speed is in units per second,
	/// e.g. 100 * 0.02 s moves at most 2 units.
	/// </summary>
	private bool SeekTarget(Vector3 target, float deltaTime)
	{
		// Get distance for which mobject is allowed to travel
		float dist = (float)(m_speed * deltaTime);
		
		// Get current position
		Vector3 pos = this.Position;

		// Create destination vector keeping the current Z
		Vector3 destination = new Vector3(target.x, target.y, pos.z);
		
		// Get heading
		Vector3 heading = destination - pos;
		
		// Get magnitude
		float magni = heading.magnitude;
		
		// If scalar magnitude is less or equal to allowed distance to travel
		// within a frame, reach the target allowing for overshoot
		if(magni <= dist)
		{
			// Moving by the full heading lands exactly on the target instead of passing it.
			this.Move(heading.normalized * magni);
			return true;
		}
		else
		{
			// Too far away, travel the fixed distance instead
			this.Move(heading.normalized * dist);
			return false;
		}
	}
}
