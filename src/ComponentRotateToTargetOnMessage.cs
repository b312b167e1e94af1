/*
 * On messageTrigger, turns the object about z over rotationDuration seconds to face
 * targetPosition, which is taken from the TARGET_POS attribute when that exists. messageToReset
 * turns the object back to the angle it started from on the previous turn. The listeners are added
 * in OnEnable and removed in OnDisable.
 */
using UnityEngine;

public class ComponentRotateToTargetOnMessage : ComponentBase {

	public Vector3 targetPosition = Vector3.zero;
	public ComponentMessages messageTrigger;
	public ComponentMessages messageToReset;
	public float rotationDuration = 2f;
	
	private float m_origAngle;
	private float m_targetAngle;
	private bool m_bIsEnabled;
	
	private float m_elapseTime;
	
	
	// Use this for initialization
	public override void Init () {
		base.Init();
	}
	
	public void OnEnable()
	{
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageTrigger, OnMessage);
		CompMessenger.Listen(messageToReset, OnReset);
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		CompMessenger.Remove(messageTrigger, OnMessage);
		CompMessenger.Remove(messageToReset, OnReset);
		DisableUpdates();
	}
	
	public void OnMessage()
	{
		m_bIsEnabled = true;
		
		Attribute<Vector3> attr = GetAttribute<Vector3>(AttributeKeys.TARGET_POS);
		if (attr != null)
		{
			targetPosition = attr.Value;
		}
		
		// targetPosition is used as a direction from the origin, not from this object. The angle
		// is measured from +x, and subtracting 90 lines up the object's up axis with it.
		m_targetAngle = Mathf.Atan2(targetPosition.y, targetPosition.x) * ComponentSettings.Transform180OverPI - 90f;
		m_origAngle = transform.localEulerAngles.z;
		m_elapseTime = 0f;
	}
	
	public void OnReset()
	{
		m_bIsEnabled = true;
		float tmp = transform.localEulerAngles.z;
		
		// Swaps the ends: the old start becomes the target, and the current angle becomes the new
		// start.
		m_targetAngle = m_origAngle;
		
		m_origAngle = tmp;
		m_elapseTime = 0f;
	}
	
	
	
	// Update is called once per frame
	public override void DoUpdate (float deltaTime) {
		base.DoUpdate(deltaTime);
		
		if (m_bIsEnabled)
		{
			// After the duration the angle snaps and the flag clears. The lerp below still runs
			// once more, but LerpAngle clamps t to 1, so it lands on the same angle.
			if (m_elapseTime > rotationDuration)
			{
				transform.localEulerAngles = new Vector3(0, 0, m_targetAngle);
				m_bIsEnabled = false;
			}
			
			// LerpAngle takes the shorter way around the 360-degree wrap.
			transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(m_origAngle,
								m_targetAngle, m_elapseTime / rotationDuration));
			
			m_elapseTime += deltaTime;
		}
	}
}
