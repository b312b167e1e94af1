/*
 * Asset holding a list of string arrays, with each array wrapped for Unity serialization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class WorldPointArray
{
	public string[] Data;
}

[CreateAssetMenu]
public class WorldMapStats : ScriptableObject
{
	public List<WorldPointArray> WorldPoints;
}
