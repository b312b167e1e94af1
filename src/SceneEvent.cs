/*
 * Two scene events; READY has value zero, so it is the default.
 */
using UnityEngine;

public enum SceneEvent
{
	READY,
	EXIT,
}
