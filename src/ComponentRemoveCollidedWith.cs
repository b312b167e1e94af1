/*
 * On MessageToRemove, sends REMOVE_SELF to the object stored in the COLLIDED_WITH attribute, so
 * that object removes itself; the listener follows Unity's enable and disable.
 */
using UnityEngine;

public class ComponentRemoveCollidedWith : ComponentBase {
	public ComponentMessages MessageToRemove;
	
	public ComponentRemoveCollidedWith()
	{
	}
	
	public void OnEnable()
	{
		Family = ComponentFamily.COLLISION;
		CompMessenger.Listen(MessageToRemove, OnCollision);
	}
	
	public void OnDisable()
	{
		CompMessenger.Remove(MessageToRemove, OnCollision);
	}
	
	public void OnCollision()
	{
		GameObject obj = GetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH).Value;
		
		GameObjectManager.Instance.Publish(obj, ComponentMessages.REMOVE_SELF);
	}
}
