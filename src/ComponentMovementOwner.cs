/*
 * Pins this object to an owner every frame. It is placed at the owner's position plus the VELOCITY
 * attribute, used here as a fixed offset, and one unit lower on y.
 */
using System;
using UnityEngine;

public class ComponentMovementOwner : ComponentBase {
    private Attribute<Vector3> m_velocity;
    public Attribute<GameObject> m_owner;

    public void OnEnable() {
        Family = ComponentFamily.MOVEMENT;
        m_velocity = AddAttribute<Vector3>(AttributeKeys.VELOCITY, Vector3.zero);
        m_owner = AddAttribute<GameObject>(AttributeKeys.OWNER, null);
        EnableUpdates();
    }

    public void OnDisable() {
        RemoveAttribute(AttributeKeys.VELOCITY);
        RemoveAttribute(AttributeKeys.OWNER);
        DisableUpdates();
    }

    public override void DoUpdate(float deltaTime) {
        // While the owner is null, this publishes DESTROY_SELF every frame and does not move the
        // object.
        if(m_owner.Value == null) {
            CompMessenger.Publish(ComponentMessages.DESTROY_SELF);
        }else {
            transform.position = m_velocity.Value + m_owner.Value.transform.position - new Vector3(0,1,0);            
        }
    }
}
