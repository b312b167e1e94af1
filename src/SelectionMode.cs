/*
 * Four modes numbered from zero; eDone is last, with value three.
 */
using UnityEngine;

public enum SelectionMode
{
	eSelectionMode,
	eNewLevelMode,
	eLevelEditorMode,
	eDone
}
