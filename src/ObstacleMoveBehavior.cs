using UnityEngine;

public enum ObstacleMoveBehavior
{
	///MOVE_CYCLE = Obj cycles through defined waypoints non-stop.
	MOVE_CYCLE = 0,                      
	///MOVE_TO_AND_FRO = Obj moves back and forth between end points defined by waypoints non-stop.
	MOVE_TO_AND_FRO = 1,
	///NONE = Obj movement is off, it will always stay at ins starting position
	NONE = 2
}
