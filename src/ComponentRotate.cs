/*
 * Spins the transform about z by rotationSpeedPerSec full turns per second while the toggle is on;
 * messageToEnable and messageToDisable flip the toggle. Init also adds a VELOCITY attribute of
 * zero, which CleanUp removes.
 */
using UnityEngine;

public class ComponentRotate : ComponentBase {
	public bool rotateEnabled = true;
	public float rotationSpeedPerSec = 1f; // num rotations per second
	
	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
	
	public Attribute<Vector3> m_velocity;
	
	private Transform m_transform;
	private Vector3 m_rotationVec;
	private bool m_bEnabled;
	
	public ComponentRotate()
	{
	}
	
	// Use this for initialization
	public override void Init () {
		base.Init();
		// 0.5 turns per second gives 180 degrees per second; this is worked out once here, so
		// later changes to rotationSpeedPerSec have no effect.
		m_rotationVec = new Vector3(0, 0, 360 * rotationSpeedPerSec);
		m_transform = transform;
		
		CompMessenger.Listen(messageToEnable, EnableMovement);
		CompMessenger.Listen(messageToDisable, DisableMovement);
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
		Family = ComponentFamily.RENDERING;
		
		m_velocity = AddAttribute(AttributeKeys.VELOCITY, Vector3.zero);
	}
	
		
	public void OnEnable()
	{
		// Each enable resets the toggle to the inspector's rotateEnabled, discarding any state set
		// by the messages.
		m_bEnabled = rotateEnabled;
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		DisableUpdates();
	}
	
	public override void CleanUp()
	{
		RemoveAttribute(AttributeKeys.VELOCITY);
		
		CompMessenger.Remove(messageToEnable, EnableMovement);
		CompMessenger.Remove(messageToDisable, DisableMovement);
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	
	
	private void EnableMovement()
	{
		m_bEnabled = true;
	}
	
	private void DisableMovement()
	{
		m_bEnabled = false;
	}
	
	
	
	public override void DoUpdate (float deltaTime)
	{
		// update only if the object is enabled
		if (!m_bEnabled)
		{
			return;
		}
		
		// perform rotation
		m_transform.Rotate(m_rotationVec * deltaTime);
	}
}
