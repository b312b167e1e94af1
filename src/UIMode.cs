/*
 * Three UI modes; eNone is last with value two, not zero.
 */
using UnityEngine;

public enum UIMode
{
	eLevelSelectMode,
	eLevelEditorMode,
	eNone
}
