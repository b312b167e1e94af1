/*
 * On each WEAPON_FIRING, points the PROJECTILE_VELOCITY attribute from this object towards the
 * flock's mean agent position in the XY plane while keeping its speed.
 */
using UnityEngine;

public class ComponentWeaponTrackFlock : ComponentBase
{

    private ComponentFlockController    m_controller;
    private Transform                   m_transform;
    private Attribute<Vector3>            m_projectileVelocity;
    private float                       m_projectileVelocityMagnitude;

	public override void Init()
	{
		Family = ComponentFamily.WEAPON;
        m_transform = transform;
        CompMessenger.Listen(ComponentMessages.WEAPON_FIRING, OnMessage);
	}

    public override void CleanUp()
    {
        CompMessenger.Remove(ComponentMessages.WEAPON_FIRING, OnMessage);
    }

    public void OnMessage()
    {
        // The attribute and its magnitude are read on the first shot only, so later shots keep the
        // speed the attribute held then. If the flock's mean position is this object's position,
        // Normalize leaves the velocity at zero.
        if (m_projectileVelocity == null)
        {
            m_projectileVelocity = GetAttribute<Vector3>(AttributeKeys.PROJECTILE_VELOCITY);
            m_projectileVelocityMagnitude = m_projectileVelocity.Value.magnitude;
        }
        if (m_controller == null)
        {
            m_controller = FlockManager.Instance.GetFlock().GetComponent<ComponentFlockController>();
        }

        m_projectileVelocity.Value = m_controller.GetMeanAgentsPosition() - m_transform.position;
        m_projectileVelocity.Value.z = 0;
        m_projectileVelocity.Value.Normalize();

        m_projectileVelocity.Value *= m_projectileVelocityMagnitude;
    }
}
