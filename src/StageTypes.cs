/*
 * Stage types where None is an explicit zero and Boss is four.
 */
using UnityEngine;

public enum StageTypes
{
	None = 0,
	Small,
	Medium,
	Elemental,
	Boss
}
