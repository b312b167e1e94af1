using UnityEngine;

public enum ObstacleFlag
{
	/// <summary>
	/// Order fixes the numbers. ObstacleParams.flag holds these as int.
	/// </summary>
	FLAG_OBSTACLE_NONE,		// no obstacle flags - occupiable - immovable
	FLAG_OBSTACLE_WATER,	// water area - unusable / can be attacked
	FLAG_OBSTACLE_BUSHES,	// bushes area - movable - can be attacked
	FLAG_OBSTACLE_HOLE,		// no ground - unusable - movable
	FLAG_OBSTACLE_TREE,		// unusable - need to be attacked for critical
	FLAG_OBSTACLE_STONE 	// unusable - need to be attacked for critical
}
