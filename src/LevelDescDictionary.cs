using System;
using UnityEngine;


/// <summary>
/// Concrete closed generic type so that Unity can serialise it.
/// </summary>
[Serializable]
public class LevelDescDictionary : SerializableDictionary<int, string>
{
	//if you have custom type of TKey or TValue
	//you should declare custom SerializableDictionary class
	//otherwise Unity can't serialize it
}
