using UnityEngine;

/// <summary>
/// One agent of the flock as FlockEngine moves it: its ID, its GameObject, the dot it started on
/// and whether it is frozen.
/// </summary>
public class AgentBody
{
    public int ID;
    public GameObject GameObject;
    public Vector3 StartPosition;
    public bool IsFrozen;

    public Transform Transform
    {
        get { return GameObject.transform; }
    }
}
