/*
 * Obstacle kinds; OBSTACLE_NONE is 0 and the others run explicitly from 15 to 19.
 */
using UnityEngine;

public enum ObstacleTypes
{
    OBSTACLE_NONE =0,
	OBSTACLE_TRAP = 15, 
	OBSTACLE_BUSH = 16, 
	OBSTACLE_TREE = 17, 
	OBSTACLE_ROCK = 18,
    OBSTACLE_CRYSTAL = 19
}
