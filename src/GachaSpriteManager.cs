/*
 * Scene singleton that serves Inspector-assigned sprites by index: GetIngameSprites returns a
 * whole set and GetPortrait a single portrait.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Wrapping the array in a serializable class lets Unity store an array of sprite arrays, which it
/// cannot serialize as a jagged array.
/// </summary>
[System.Serializable]
public class SpriteArrayList
{
	public Sprite[] Sprites;
}

public class GachaSpriteManager
    : SingletonBehavior<GachaSpriteManager>
{
	//--------------------------------------------------------------------------
	//  Fields
	//--------------------------------------------------------------------------
	
	[SerializeField] private SpriteArrayList[] mIngame;
	[SerializeField] private Sprite[] mPortraits;
	
	//--------------------------------------------------------------------------
	//  Methods
	//--------------------------------------------------------------------------
	
	public Sprite[] GetIngameSprites(int index)
	{
		return mIngame[index].Sprites;
	}
	
	public Sprite GetPortrait(int index)
	{
		return mPortraits[index];
	}
}
