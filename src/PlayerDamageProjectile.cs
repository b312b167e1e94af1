/*
 * Maps damage projectile elements to fixed, non-consecutive integer values.
 */
using UnityEngine;

public enum PlayerDamageProjectile
{
	Dark = 1003,
	Fire = 1006,
	Air = 1005,
	Earth = 1045,
	Water = 1044,
	Magma = 1050,
	Lightning = 1046,
	Mud = 1051,
	Ice = 1047,
}
