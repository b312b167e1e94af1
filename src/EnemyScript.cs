using UnityEngine;

/// <summary>
/// One scripted command. Which fields matter depends on type, as described on EnemyScriptType.
/// </summary>
public struct EnemyScript
{
	public EnemyScriptType type;
	/// <summary>
	/// For M_HOLD, -1 means an indefinite hold.
	/// </summary>
	public float waitTime;
	public int enemyID;
	public int waypointID;
	/// <summary>
	/// Used by LABEL and GOTO to pair a jump with its target line.
	/// </summary>
	public string labelName;
}

/// <summary>
/// Order fixes the numbers, M_STOP being 0 and GOTO being 6.
/// </summary>
public enum EnemyScriptType
{
	M_STOP,  /// <summary>Stops enemy for designated time</summary>
	M_HOLD,  /// <summary>Enemy stops motion until enemy with enemyID receives enemy with enemyID;hold time in secs or -1 for indefinite</summary> 
	M_WAYPT, /// <summary>Movement order - move from current to waypoint by wait time(time elapses in middle of movement - hold </summary>
	W_START, /// <summary>Waypoint starts playing for enemy with enemyID</summary>
	W_STOP,  /// <summary>Stops enemy from playing waypoint</summary>
	LABEL,   /// <summary>moves the script counter to the line containing the label string specified.</summary>
	GOTO     /// <summary>moves the script counter to the label specified and continues execution.</summary>
}
