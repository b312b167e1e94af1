using UnityEngine;

// The collision body is an ordered collection of polygon points
// that is made as an actionable game object with assigned type
public class ObstacleBody {
	private int m_obstacleID;
	private int m_type;
	private bool m_bvisible;
	
	public ObstacleBody()
	{
		m_obstacleID = 0;
		m_type = 0;
		m_bvisible = false;
	}
	
	public int ID
	{
		get {
			return m_obstacleID;
		}
		set {
			m_obstacleID = value;
		}
	}
	
	public int Type
	{
		get {
			return m_type;
		}
		set {
			m_type = value;
		}
	}

	public bool IsVisible
	{
		get {
			return m_bvisible;
		}
		set {
			m_bvisible = value;
		}
	}
}
