using UnityEngine;

public enum EnemyBehaviourMode
{
	///STATIONARY(0) = Enemy stationary. All commands are ignored.
	BEHAVE_STATIONARY,
	
	///CYCLE(1) = Enemy cycles through defined waypoints non-stop.
	BEHAVE_CYCLE,
	
	///TO_AND_FRO(2) = Enemy moves back and forth between end points defined by waypoints non-stop.
	BEHAVE_TO_AND_FRO,

	///STOP_AT_END(3) = Enemy stops at the end of waypoints and will do nothing more. 
	BEHAVE_STOP_AT_END,

	///BEHAVE_SCRIPT(4) = Enemy can move around by script.
	BEHAVE_SCRIPT,
}
