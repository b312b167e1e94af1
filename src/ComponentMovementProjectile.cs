/*
 * Moves an object in a straight line by its VELOCITY attribute each frame, with an optional
 * constant spin about z. Listeners and the attribute are set up in Init and removed in CleanUp.
 * SYS_ENABLE and SYS_DISABLE are routed to OnEnable and OnDisable, and two configurable messages
 * turn movement on and off without stopping updates.
 */
using System;
using UnityEngine;

public class ComponentMovementProjectile : ComponentBase {
    public bool movementEnabled = true, AutoRotate = false;
    private Vector3 m_rotationVec;
    public float rotationSpeed = 1000;

    private Attribute<Vector3> m_velocity;
    public ComponentMessages messageToEnable, messageToDisable;

    private Transform m_transform;
    private bool m_bEnabled;

    public override void Init() {	
		base.Init();
        // Built once here, so later changes to rotationSpeed have no effect. At 1000 degrees per
        // second and a 0.016 s frame, the object turns 16 degrees.
        m_rotationVec = new Vector3(0, 0, rotationSpeed);
        m_transform = base.transform;
        CompMessenger.Listen(messageToEnable,EnableMovement);
        CompMessenger.Listen(messageToDisable,DisableMovement);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE,OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE,OnDisable);
        Family = ComponentFamily.MOVEMENT;
        m_velocity = AddAttribute<Vector3>(AttributeKeys.VELOCITY, Vector3.zero);
    }

    public void OnEnable() {
        // Each enable resets the flag to the inspector value, dropping the effect of any earlier
        // enable or disable message.
        m_bEnabled = movementEnabled;
        EnableUpdates();
    }
    
    public void OnDisable() {
        DisableUpdates();
    }

    public override void CleanUp() {
        RemoveAttribute(AttributeKeys.VELOCITY);
        CompMessenger.Remove(messageToEnable,EnableMovement);
        CompMessenger.Remove(messageToDisable,DisableMovement);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE,OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE,OnDisable);
    }

    private void EnableMovement() {
        m_bEnabled = true;
    }

    private void DisableMovement() {
        m_bEnabled = false;
    }

    public override void DoUpdate(float deltaTime) {
        if(!m_bEnabled) return;
        // The attribute is fetched again each frame, so a replaced VELOCITY attribute is picked
        // up.
        m_velocity = GetAttribute<Vector3>(AttributeKeys.VELOCITY);
        m_transform.position += m_velocity.Value * deltaTime;
        if (AutoRotate)
            m_transform.Rotate(m_rotationVec * deltaTime);
    }
}
