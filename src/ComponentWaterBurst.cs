/*
 * Turns the flock into a burst weapon. On Init, it saves the flock outline, morphs the flock into
 * a 10-unit square around its centre, adds an agent body for this object and builds a three-way
 * projectile spread. DoCreate fires one water projectile per call, sweeping its direction back and
 * forth across the three angles. On destroy, it removes the agent body and morphs the flock back
 * to the saved outline, shifted by however far the flock centre moved in the meantime.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentWaterBurst : ComponentWeaponFire
{
    private List<Vector3> m_flockPointStore;
    private Vector3 m_prevFlockCentre;
    private int m_shotAngle;
    private bool m_isShiftingLeft;
    private AgentBody burstAgentBody;

    public override void Init()
    {
        base.Init();
        // A new list holds copied Vector3 values, so the saved outline is unaffected by later
        // changes to the engine's points.
        m_flockPointStore = new List<Vector3>(FlockEngine.Instance.PolygonPoints);
        Vector3 centre = Polygon.CentreOfPolygon(m_flockPointStore);
        m_prevFlockCentre = centre;
        float length = 10;

        List<Vector3> positionList = new List<Vector3>()
        {   new Vector3(-length/2f,-length/2f,0)+centre,
            new Vector3(-length/2f,length/2f,0)+centre,
            new Vector3(length/2f,length/2f,0)+centre,
            new Vector3(length/2f,-length/2f,0)+centre,
        };

        burstAgentBody = new AgentBody();
        burstAgentBody.ID = 12;
        burstAgentBody.StartPosition = centre;
        burstAgentBody.GameObject = this.gameObject;

        burstAgentBody.Transform.position = centre;
        GameObjectManager.Instance.Publish(this.gameObject, ComponentMessages.POSITION_UPDATED);
        GameObjectManager.Instance.SetAttribute(this.gameObject, AttributeKeys.AGENT_BODY, burstAgentBody);

        FlockManager.Instance.MorphToFlock(positionList, 0);
        FlockEngine.Instance.AddAgentBody(burstAgentBody);

        InitBulletParams();
        OnWeaponEnable();
        CompMessenger.Listen(ComponentMessages.LAYER_UPDATED,OnLayerUpdate);
    }

    void OnDestroy()
    {
        OnWeaponDisable();
        FlockEngine.Instance.RemoveAgentBody(burstAgentBody);
        Vector3 newCentre = Polygon.CentreOfPolygon(FlockEngine.Instance.PolygonPoints);
        Vector3 diff = newCentre - m_prevFlockCentre;
        for (int i = 0; i < m_flockPointStore.Count; i++)
        {
            m_flockPointStore[i] += diff;
        }
        FlockManager.Instance.MorphToFlock(m_flockPointStore,0);
        m_flockPointStore.Clear();
        CompMessenger.Remove(ComponentMessages.LAYER_UPDATED,OnLayerUpdate);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    private void InitBulletParams()
    {
        ProjectileNumber = 1;
        CoolDown = 0.3f;
        ProjectileType = GameObjectType.PROJECTILE_PLAYER_WATER_BREAK;
        projectileSpawnPoint = new Vector3(0.0f, 10.0f, 0.0f);

        // With a 25° step and a 50° spread, i = 0, 1 and 2 rotate the base velocity by -25°, 0°
        // and +25°.
        float projectileAngle = 25f * Mathf.Deg2Rad;
        float spreadAngle = projectileAngle * 2.0f;
        m_projectileVectors = new Vector3[3];
        Vector2 originalDirection = new Vector2(ProjectileVelocity.x, ProjectileVelocity.y);

        for (int i = 0; i < m_projectileVectors.Length; i++)
        {
            Vector2 newVel = Polygon.RotatePoint(originalDirection, Vector2.zero, -spreadAngle * 0.5f + i * projectileAngle);
            m_projectileVectors[i] = new Vector3(newVel.x, newVel.y, 0f);
        }
        m_shotAngle = 0;
        m_isShiftingLeft = true;
    }

    public override void DoCreate()
    {
        GameObject newProjectile = GameObjectManager.Instance.CreateGameObject(ProjectileType, false);

        Transform newProjectileTransform = newProjectile.transform;
        Utility.SetPosition(newProjectileTransform, this.m_transform.position + projectileSpawnPoint);

        //Added to allow for main character rotation...
        //Gets the angle
        float angle = Mathf.Atan2(m_projectileVectors[m_shotAngle].y, m_projectileVectors[m_shotAngle].x);
        angle *= Mathf.Rad2Deg;
        angle += 90f;
        newProjectileTransform.localEulerAngles = new Vector3(0f, 0f, angle);
        ComponentAttributes atts = GameObjectManager.Instance.GetAttributes(newProjectile);
        atts.SetAttribute<Vector3>(AttributeKeys.VELOCITY, m_projectileVectors[m_shotAngle]);

        // Parenting to this object makes each projectile move with the shooter.
        newProjectileTransform.parent = this.m_transform;

        // The index ping-pongs without repeating its ends: 0, 1, 2, 1, 0, 1, 2, and so on.
        if (m_isShiftingLeft)
        {
            if (m_shotAngle == 2)
            {
                m_shotAngle = 1;
                m_isShiftingLeft = false;
            }
            else
            {
                m_shotAngle++;
            }
        }
        else
        {
            if (m_shotAngle == 0)
            {
                m_shotAngle = 1;
                m_isShiftingLeft = true;
            }
            else
            {
                m_shotAngle--;
            }
        }
    }

    private void OnLayerUpdate()
    {
        Vector3 currentPos = this.transform.localPosition;
        // Each LAYER_UPDATED message moves the object another 4 units along negative Z, so
        // repeated messages accumulate.
        currentPos.z -= 4f;
        this.transform.localPosition = currentPos;
    }
}
