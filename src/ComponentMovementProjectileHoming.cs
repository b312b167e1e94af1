/*
 * Steers a projectile toward the nearest active object tagged as enemy or boss. It then moves the
 * projectile by its VELOCITY attribute and turns it to face along that velocity. Setup, teardown
 * and the enable and disable messages follow the same Init, CleanUp and message pattern as the
 * straight projectile. Each DoUpdate scans every tagged object and blends the current heading
 * toward the target by steeringSpeed times deltaTime. The result is scaled by movementSpeed and
 * stored back as VELOCITY.
 */
using System;
using UnityEngine;

public class ComponentMovementProjectileHoming : ComponentBase {
    public bool movementEnabled = true, AutoRotate = false;
    public float steeringSpeed = 0.1f, rotationSpeed = 1000;
    public string enemyTag = "Enemy", bossTag = "Boss";
    private Vector3 m_rotationVec;

    private Attribute<Vector3> m_velocity;
    public ComponentMessages messageToEnable, messageToDisable;
    public float movementSpeed = 100;

    private Transform m_transform;
    private bool m_bEnabled;

    public override void Init() {	
		base.Init();	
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

        GameObject [] enemyGameObjects = GameObject.FindGameObjectsWithTag(enemyTag);
        GameObject [] bossGameObjects = GameObject.FindGameObjectsWithTag(bossTag);
        // Enemies fill the front of the combined array and bosses follow them, so both tags are
        // scanned in one loop.
        GameObject [] allGameObjects = new GameObject[enemyGameObjects.Length+bossGameObjects.Length];
        enemyGameObjects.CopyTo(allGameObjects,0);
        bossGameObjects.CopyTo(allGameObjects,enemyGameObjects.Length);
        float distanceSqr = float.MaxValue;
        // If no active target is found, the current velocity stays the heading, so the projectile
        // keeps its course.
        Vector3 direction = GetAttribute<Vector3>(AttributeKeys.VELOCITY).Value;
        GameObject target = null;
        for(int i=0; i < allGameObjects.Length; ++i) {
            // Inactive objects are skipped. Squared distances are compared, which keeps the same
            // order as real distances without taking a square root.
            if(!allGameObjects[i].activeSelf) continue;
            Vector3 vec = allGameObjects[i].transform.position - m_transform.position;
            float distSqr = vec.sqrMagnitude;
            if(target == null) {
                target = allGameObjects[i];
                distanceSqr = distSqr;
                direction = vec;
            }else if(distSqr < distanceSqr) {
                distanceSqr = distSqr;
                target = allGameObjects[i];
                direction = vec;
            }
        }
        // Zeroing z keeps steering within the xy plane.
        direction.z = 0;
        direction.Normalize();
        
        // projectile velocity
        m_velocity = GetAttribute<Vector3>(AttributeKeys.VELOCITY);
        Vector3 currentVelocity = new Vector3 (
            m_velocity.Value.x,
            m_velocity.Value.y,
            m_velocity.Value.z);
        currentVelocity.Normalize();
        // Lerp takes a fraction, not an angle. With steeringSpeed 0.1 and a 0.02 s frame it moves
        // only 0.002 of the way from the current heading to the target heading. The blend of two
        // unit vectors is not renormalized, so when the headings differ the resulting speed is at
        // most movementSpeed.
        Vector3 steerVelocity = 
            Vector3.Lerp (currentVelocity, direction, steeringSpeed * deltaTime) * movementSpeed;

        SetAttribute(AttributeKeys.VELOCITY, steerVelocity);
        m_transform.position += m_velocity.Value * deltaTime;
        
        float rotationAngle = Mathf.Atan2(
                                m_velocity.Value.y,
                                m_velocity.Value.x) * Mathf.Rad2Deg - 90f;
        m_transform.localEulerAngles = new Vector3(0, 0, rotationAngle);
        if (AutoRotate)
            m_transform.Rotate(m_rotationVec * deltaTime);
    }
}
