/*
 * Destroys its game object when MessageToDestroy arrives.
 */
using UnityEngine;

public class ComponentUIDestructible : ComponentBase 
{
	public ComponentMessages MessageToDestroy;
	
	public override void Init()
    {
        CompMessenger.Listen(MessageToDestroy, DestroySelf);
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
