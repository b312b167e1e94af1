/*
 * Editing modes numbered 0 to 2, with NONE = 3 as the last value.
 */
using UnityEngine;

public enum EditMode
{
	AGENTS_MODE,
	OBSTACLE_MODE,
	CHARGERS_MODE,
	NONE
}
