using UnityEngine;

/// <summary>
/// One layer of AudioManager's sound (GUI, SFX, BGM, ...): a child of the AudioManager object
/// with its own AudioSource and volume, found by its layerName.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioLayer : MonoBehaviour
{
    public string layerName;
    public bool bIs3D;
    public float volume = 1.0f;
}
