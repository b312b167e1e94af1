using UnityEngine;
using System.Collections.Generic;  // Needed for Lists

public struct ObstacleParams
{
	/// <summary>
	/// type is ObstacleTypes, while flag is a plain int.
	/// </summary>
	public ObstacleTypes type;
	public int flag; // <- Obstacle effect (e.g. water, bushes, hide, etc.)
	public int hp;
	public float radius;
	public string resource;
	/// <summary>
	/// Holds a reference, so copies of the struct share one list.
	/// </summary>
	public List<Vector3> offset;
}
