/*
 * The colliders are gathered once in Init, so colliders added later are not affected. OnEnable and
 * OnDisable also carry Unity's callback names, so Unity enabling or disabling this component runs
 * the same loops.
 */
using UnityEngine;

/*
 * Enables or disables every BoxCollider2D and CircleCollider2D attached to the gameobject
 * when the matching message is received.
 */
[RequireComponent (typeof(ComponentCollision))]
public class ComponentRemoveCollision : ComponentBase {
	public ComponentMessages messageToEnable, messageToDisable;
	
	private BoxCollider2D[] boxColliders;
	private CircleCollider2D[] circleColliders;
	
	public ComponentRemoveCollision()
	{
	}
	
	// Use this for initialization
	public override void Init () {
		Family = ComponentFamily.COLLISION;
		
		// GetComponents looks only at this object, not its children.
		boxColliders = GetComponents<BoxCollider2D>();
		circleColliders = GetComponents<CircleCollider2D>();
		
		CompMessenger.Listen(messageToEnable, OnEnable);
		CompMessenger.Listen(messageToDisable, OnDisable);
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(messageToEnable, OnEnable);
		CompMessenger.Remove(messageToDisable, OnDisable);
	}
	
	public void OnEnable()
	{
		for (int i = 0; i < boxColliders.Length; ++i)
		{
			boxColliders[i].enabled = true;
		}
		
		for (int i = 0; i < circleColliders.Length; ++i)
		{
			circleColliders[i].enabled = true;
		}
	}
	
	public void OnDisable()
	{
		for (int i = 0; i < boxColliders.Length; ++i)
		{
			boxColliders[i].enabled = false;
		}
		
		for (int i = 0; i < circleColliders.Length; ++i)
		{
			circleColliders[i].enabled = false;
		}
	}
}
