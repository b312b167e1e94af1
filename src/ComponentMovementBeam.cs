/*
 * Moves a beam head along the velocity it was given and leaves a trail of body segments behind it.
 * Start turns the VELOCITY attribute into a speed, a direction and a z rotation. It then spawns
 * one body object as a child of the head to measure the segment height, and lays the first
 * segment. Each DoUpdate moves the head and, for every segment height covered, queues a creation
 * job whose DoCreate lays the next segment under the head's parent, so laid segments stay put
 * while the head moves on. VELOCITY must already hold its value when Start runs.
 */
using System;
using UnityEngine;

public class ComponentMovementBeam : ComponentBase {
    public GameObjectType bodyType;
    public BodySpawnAnchor anchor = BodySpawnAnchor.CENTER;
    public ComponentMessages messageToEnd;
    /// <summary>
    /// Remaining range. DoUpdate reduces it at each segment step and stops moving the head once it
    /// is zero or below.
    /// </summary>
    public float maxRange = 1000.0f;

    private Attribute<Vector3> m_velocity;
    private Vector3 m_direction;
    private float m_speed;
    private int m_bodyCount;
    private float m_distanceTravelled;
    private Transform m_transform;
    /// <summary>
    /// Segment spacing, taken from the body's rendered height minus one. It stays zero when
    /// bodyType is NULL, which turns off segment laying in DoUpdate.
    /// </summary>
    private float m_height;
    private GameObject m_body;
    private ComponentPlaneSpriteAnimator m_bodyAnimator;
    private Transform m_bodyTransform;
    /// <summary>
    /// Stays zero for CENTER. It is half a segment up for BOTTOM and half a segment down for TOP.
    /// </summary>
    private Vector3 m_bodySpawnOffset;

    public enum BodySpawnAnchor {
        TOP,
        CENTER,
        BOTTOM
    }

    public void OnEnable() {
        Family = ComponentFamily.MOVEMENT;
        m_transform = transform;
        m_bodyCount = 0;
        m_velocity = AddAttribute<Vector3>(AttributeKeys.VELOCITY, Vector3.zero);
        m_distanceTravelled = 0;

        CompMessenger.Listen(messageToEnd, OnEnd);

        EnableUpdates();
    }

    public void OnDisable() {
        RemoveAttribute(AttributeKeys.VELOCITY);

        CompMessenger.Remove(messageToEnd, OnEnd);

        DisableUpdates();
    }

    private void Start() {
        m_speed = m_velocity.Value.magnitude;
        m_direction = m_velocity.Value.normalized;
        // Adding 90 degrees maps a downward velocity (0,-1), whose Atan2 angle is -90, to a
        // rotation of zero; a velocity of (1,0) gives 90.
        float rotationAngle = Mathf.Atan2(
            m_velocity.Value.y,
            m_velocity.Value.x) * Mathf.Rad2Deg + 90f;
        m_transform.localEulerAngles = new Vector3(0, 0, rotationAngle);

        // InitBody must run first, because CreatePart returns early until m_bodyTransform is set
        // and it also needs m_height and the body animator.
        InitBody();
        CreatePart(bodyType);
    }

    private void OnEnd() {
    }

    public override void DoUpdate(float deltaTime) {
        if(maxRange<=0) return;

        m_distanceTravelled += m_speed * deltaTime;
        m_transform.position += m_velocity.Value * deltaTime;

        // A while loop rather than an if, so one long frame can queue several segments; with
        // m_height of zero or less it is skipped.
        while(m_height > 0 && m_distanceTravelled >= m_height) {
            maxRange -= m_distanceTravelled;
            UpdateManager.Instance.AddCreationJob(this);
            m_distanceTravelled -= m_height;
        }
    }

    public override void DoCreate() {
        CreatePart(bodyType);
    }

    private void InitBody() {
        if(bodyType == GameObjectType.NULL) return;
        m_body = GameObjectManager.Instance.CreateGameObject(bodyType);
        m_bodyAnimator = m_body.GetComponent<ComponentPlaneSpriteAnimator>();
        if(!m_bodyAnimator.isInit) {
            m_bodyAnimator.InitAnimator();
        }
        m_height = m_body.GetComponent<Renderer>().bounds.size.y - 1.0f;

        switch(anchor) {
            case BodySpawnAnchor.BOTTOM:
                m_bodySpawnOffset = Vector3.up * m_height / 2.0f;
                // Translate works in local space after Start's rotation, so the head moves a full
                // segment height along its own y while the body goes half a segment the other way.
                // With height 20 the offset is (0,10,0) and the head moves -20 along local y.
                transform.Translate(-2*m_bodySpawnOffset);
                break;
            case BodySpawnAnchor.TOP:
                m_bodySpawnOffset = Vector3.up * -m_height / 2.0f;
                transform.Translate(2*m_bodySpawnOffset);
                break;
        }

        m_bodyTransform = m_body.transform;
        m_bodyTransform.position = m_transform.position - m_bodySpawnOffset;
        m_bodyTransform.rotation = m_transform.rotation;
        GameObjectManager.Instance.Publish(m_body, ComponentMessages.POSITION_UPDATED);
        // The body is parented after it is positioned, so it rides along with the head from then
        // on.
        m_bodyTransform.parent = m_transform;
    }

    private void CreatePart(GameObjectType type) {
        // Segments are only laid once InitBody has produced a body and the head sits under a
        // parent.
        if(type == GameObjectType.NULL || m_transform.parent == null || m_bodyTransform == null) return;

        GameObject go = GameObjectManager.Instance.CreateGameObject(type);
        // The n-th segment sits n heights from the parent along the travel direction. With height
        // 20 and direction (0,-1,0), the segment at count 2 lands 40 units below the parent, plus
        // the anchor offset.
        go.transform.position = m_transform.parent.position + m_direction * m_bodyCount * m_height + m_bodySpawnOffset;
        go.transform.rotation = m_bodyTransform.rotation;
        GameObjectManager.Instance.Publish(go, ComponentMessages.POSITION_UPDATED);

        m_bodyCount++;
        go.transform.parent = m_transform.parent;

        ComponentPlaneSpriteAnimator pa = go.GetComponent<ComponentPlaneSpriteAnimator>();
        pa.resetOnPlay = false;
        // Copying the body's elapsed time and frame keeps each new segment animating in step with
        // the body.
        pa.SetTimeFrame(m_bodyAnimator.ElapsedTime, m_bodyAnimator.CurrentFrame);
    }
}
