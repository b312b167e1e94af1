/*
 * Spins the object about its z axis at a configurable rate, starting or stopping on two messages.
 */
using UnityEngine;

public class ComponentUIRotate: ComponentBase 
{
	public bool rotateEnabled = true;
	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
    public float rotationSpeedPerSec = 1;

	private Transform m_transform;
	private Vector3 m_rotationVec;
	private bool m_bEnabled;

	public override void Init() 
	{
		base.Init();
		// rotationSpeedPerSec is in whole turns per second, so 0.5 gives 180 degrees per second.
		// The vector is built once, so later changes to the speed have no effect.
		m_rotationVec = new Vector3(0f,0f,360*rotationSpeedPerSec);
		m_transform = transform;
		CompMessenger.Listen(messageToEnable,EnableMovement);
		CompMessenger.Listen(messageToDisable, DisableMovement);
		m_bEnabled = rotateEnabled;
	}

	public override void CleanUp()
	{
		CompMessenger.Remove(messageToEnable, EnableMovement);
		CompMessenger.Remove(messageToDisable, DisableMovement);
	}

	void EnableMovement()
	{
		m_bEnabled = true;
    }

	void DisableMovement()
	{
		m_bEnabled = false;
	}

	void Update () 
	{
		if(!m_bEnabled)
		{    return; }
		// Scaled by frame time so the rate does not depend on frame rate.
		m_transform.Rotate(m_rotationVec*Time.deltaTime);
	}
}
