/*
 * Spawns a beam object when the start message arrives, hands it this object's velocity, and relays
 * the end message to its children. The start message only queues a creation job; DoCreate does the
 * spawning later. The beam is placed at this transform's position and rotation as a child, so it
 * sees this transform as its parent.
 */
using System;
using System.Collections.Generic;

public class ComponentMovementBeamStarter : ComponentBase {
    public GameObjectType beamType;
    public ComponentMessages messageToStart, messageToEnd;

    private Attribute<UnityEngine.Vector3> m_velocity;
    private UnityEngine.Transform m_transform;

    public override void Init() {
        // The transform is cached before base.Init, so it is ready for DoCreate and OnEndBeam.
        m_transform = transform;
        base.Init();
    }

    public void OnEnable() {
        Family = ComponentFamily.MOVEMENT;
        CompMessenger.Listen(messageToStart, OnStartBeam);
        CompMessenger.Listen(messageToEnd, OnEndBeam);
        m_velocity = AddAttribute<UnityEngine.Vector3>(AttributeKeys.VELOCITY, UnityEngine.Vector3.zero);
    }

    public void OnDisable() {
        CompMessenger.Remove(messageToStart, OnStartBeam);
        CompMessenger.Remove(messageToEnd, OnEndBeam);
        RemoveAttribute(AttributeKeys.VELOCITY);
    }

    private void OnStartBeam() {
        UpdateManager.Instance.AddCreationJob(this);
    }

    public override void DoCreate() {
        UnityEngine.GameObject go = GameObjectManager.Instance.CreateGameObject(beamType);
        go.transform.rotation = m_transform.rotation;
        go.transform.position = m_transform.position;
        go.transform.parent = m_transform;
        GameObjectManager.Instance.Publish(go, ComponentMessages.POSITION_UPDATED);
        // A beam component reads VELOCITY in its Start to set its speed, direction and rotation,
        // so the value is copied right after creation.
        GameObjectManager.Instance.SetAttribute(go, AttributeKeys.VELOCITY, m_velocity.Value);
    }

    private void OnEndBeam() {
        int childCount = m_transform.childCount;
        // Only direct children receive the message, and childCount is read once before the loop.
        for(int i = 0; i < childCount; i++) {
            GameObjectManager.Instance.Publish(m_transform.GetChild(i).gameObject, messageToEnd);
        }
    }
}
