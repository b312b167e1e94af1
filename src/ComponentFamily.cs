/*
 * Component categories, numbered implicitly from INVALID = 0 through DAMAGE = 12.
 */
using UnityEngine;

public enum ComponentFamily
{
    INVALID,
    TIME,
    MESSAGING,
    MOVEMENT,
    COLLISION,
    ATTRIBUTES,
    WEAPON,
    ANIMATION,
    DESTRUCTION,
    RENDERING,
	POST_RENDERING,
	SOUND,
    DAMAGE,
}
