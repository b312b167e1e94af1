/*
 * Mirrors the object by setting localScale x or y to -1 on the REFLECT messages and back to 1 on
 * the UNREFLECT messages.
 */
using UnityEngine;

public class ComponentReflect : ComponentBase {
	
	// Use this for initialization
	public override void Init () {
		base.Init();
		
		CompMessenger.Listen(ComponentMessages.REFLECT_HORIZONTAL, ReflectHorizontal);
		CompMessenger.Listen(ComponentMessages.UNREFLECT_HORIZONTAL, UnreflectHorizontal);
		CompMessenger.Listen(ComponentMessages.REFLECT_VERTICAL, ReflectVertical);
		CompMessenger.Listen(ComponentMessages.UNREFLECT_VERTICAL, UnreflectVertical);
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
		Family = ComponentFamily.RENDERING;
	}
	
	public void OnEnable()
	{
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		DisableUpdates();
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	private void ReflectHorizontal()
	{
		// The sign is set outright rather than negated, so repeated reflect messages do not flip
		// the object back. Any other scale size on that axis is replaced by a magnitude of 1.
		Vector3 scale = transform.localScale;
		scale.x = -1f;
		transform.localScale = scale;
	}
	
	private void UnreflectHorizontal()
	{
		Vector3 scale = transform.localScale;
		scale.x = 1f;
		transform.localScale = scale;
	}
	
	private void ReflectVertical()
	{
		Vector3 scale = transform.localScale;
		scale.y = -1f;
		transform.localScale = scale;
	}
	
	private void UnreflectVertical()
	{
		Vector3 scale = transform.localScale;
		scale.y = 1f;
		transform.localScale = scale;
	}
}
