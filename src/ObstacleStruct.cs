using UnityEngine;
using System.Collections.Generic;  // Needed for Lists

/// <summary>
/// A value type, but points and path are references. A copy shares them.
/// </summary>
public struct ObstacleStruct
{
	public List<Vector3> points; // Might be useful for different shapes. Perhaps not.
	public Vector3 position;
	/// <summary>
	/// A plain int, not one of the obstacle enums shown.
	/// </summary>
	public int type;
    public float width;
    public float height;
    public ObstacleMoveBehavior moveBehave;
    public List<Vector3> path; //Movement path for obstacle
}
