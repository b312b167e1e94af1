/*
 * Five sound layers numbered zero to four; GUI is the default.
 */
using UnityEngine;

public enum SoundLayers
{
	GUI,
	SFX,
	BGM,
    SFX_LASER,
    SFX_BOSS_HIT,
}
