/*
 * Scene singleton holding Inspector-assigned sprites for obstacles and terrain.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrapping the array lets a list of sprite arrays be serialized, since Unity can't serialize
/// nested arrays directly.
/// </summary>
[System.Serializable]
public class SpriteArray
{
	public Sprite[] Sprites;
}

public class InGameSpriteManager : SingletonBehavior<InGameSpriteManager>
{
	public List<SpriteArray> ObstacleSprites;
	public Sprite[] TerrainSprites;
	public Sprite[] TerrainConnectorSprites;
}
