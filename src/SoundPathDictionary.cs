using UnityEngine;


/// <summary>
/// An extention of SerializableDictionary specifically for keyvaluepairs relating SoundNames and Sound Paths.
/// </summary>
[System.Serializable]
public class SoundPathDictionary : SerializableDictionary<SoundNames, AudioClip>
{

}
