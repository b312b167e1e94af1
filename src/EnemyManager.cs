/*
 * Keeps a list of Spawners and creates enemy GameObjects with their position, projectile heading
 * and weapon timer set. CreateSpawner queues a Spawner and records a boss height for types in the
 * boss range. DoUpdate activates each idle Spawner once the camera comes within MaxOrthoSize of
 * its trigger line, updates the active ones and removes one that is Marked. SpawnEnemy places a
 * new object at its first waypoint, parents it under an "Enemies" container and raises
 * MessageEnemySpawned. Setting IsFrozen to true halts every spawner update.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class EnemyManager
{

    private static readonly EnemyManager m_instance = new EnemyManager();
    public static EnemyManager Instance
    {
        get { return EnemyManager.m_instance; }
    }

    private EnemyManager() {}

    private GameObject  m_container = null;

    private List<Spawner>	m_spawnList = new List<Spawner>();
    /// <summary>
    /// Overwritten on every SpawnEnemy with the magnitude of that enemy's PROJECTILE_VELOCITY, so
    /// it holds the most recent enemy's speed, or 0 when that enemy has no such attribute.
    /// </summary>
    private float       m_projectileSpeed = 50; //store the speed of the first projectile for use in generating trajectories

	private float m_bossHeight = 0; // check where is the boss start
	public float BossHeight
	{
		get { return m_bossHeight;}
		set{ m_bossHeight = value;}
	}

    public void Init()
    {
        m_container = new GameObject("Enemies");
        // Resets the freeze so one from an earlier session does not carry over.
        m_isFrozen = false;
    }

    private bool m_isFrozen = false;
    public bool IsFrozen
    {
        set { m_isFrozen = value; }
    }

    //This version only spawns enemies based on a set of way points for mvmt path.
    public void CreateSpawner(List<Vector3> wayPoints, float interval, int quantity, GameObjectType type, float triggerZ, float delay, ProjectileDirection direction, EnemyBehaviourMode mode, List<EnemyScript> scriptList)
    {
        Spawner newSpawner = new Spawner(interval, 0, quantity, wayPoints, type, triggerZ, delay, direction, mode, scriptList );

		// Types whose numeric value lies in 701..743 set the boss height to their trigger minus
		// 50; a trigger of 1200 gives 1150.
		if( (int)type >= 701 && (int)type <= 743)
			m_bossHeight = triggerZ - 50; // just for boss kill note for boss < 50 will cause problem
        m_spawnList.Add(newSpawner);
    }

    public void ClearSpawners()
    {
       for(int i=0;i<m_spawnList.Count;++i)
	   {
		    m_spawnList[i] = null;
	   }
	   m_spawnList.Clear();
    }

    public GameObject SpawnEnemy(List<Vector3> wayPoints, GameObjectType agentType, float weaponCooldown, ProjectileDirection direction)
    {
        GameObject go = GameObjectManager.Instance.CreateGameObject(agentType, false);
		Transform t   = go.transform;

		Utility.SetPosition(t, wayPoints[0]);
        GameObjectManager.Instance.Publish(go, ComponentMessages.POSITION_UPDATED);

        Attribute<Vector3> vel = GameObjectManager.Instance.GetAttribute<Vector3>(go, AttributeKeys.PROJECTILE_VELOCITY);
        Vector3 vector = new Vector3(0f, 0f, 0f);
        if (vel != null)
        {
            vector = vel.Value;
        }

        // The direction chosen below sets only the heading, and the speed comes from the object's
        // existing velocity. Speed 50 with NORTHEAST gives about (35.36, 35.36, 0). A direction
        // not listed leaves the velocity as it was.
        m_projectileSpeed = vector.magnitude;

        switch (direction)
        {
            case ProjectileDirection.NORTH:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.up * m_projectileSpeed);
            break;
            case ProjectileDirection.SOUTH:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.down * m_projectileSpeed);
            break;
            case ProjectileDirection.EAST:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.right * m_projectileSpeed);
            break;
            case ProjectileDirection.WEST:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.left * m_projectileSpeed);
            break;
            case ProjectileDirection.NORTHEAST:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.Normalize(Vector3.right + Vector3.up) * m_projectileSpeed);
            break;
            case ProjectileDirection.NORTHWEST:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.Normalize(Vector3.left + Vector3.up) * m_projectileSpeed);
            break;
            case ProjectileDirection.SOUTHEAST:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.Normalize(Vector3.right + Vector3.down) * m_projectileSpeed);
            break;
            case ProjectileDirection.SOUTHWEST:
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.PROJECTILE_VELOCITY, Vector3.Normalize(Vector3.left + Vector3.down) * m_projectileSpeed);
            break;
        }
		
		Vector3 eAngles = new Vector3(0,0,0);
		t.rotation = Quaternion.Euler(eAngles);

		// The container is created here if needed, because SpawnEnemy can run before Init or after
		// CleanUp has destroyed the container.
		if(m_container == null)
		{
			m_container = new GameObject("Enemies");
		}
		
		t.parent = m_container.transform;
		
		// A cooldown of zero leaves the object's own WEAPON_TIMER untouched.
		if(weaponCooldown != 0)
		{
			GameObjectManager.Instance.SetAttribute(go, AttributeKeys.WEAPON_TIMER, weaponCooldown);
		}
		
		// The message is created and not stored, so any dispatch happens in its constructor.
		new MessageEnemySpawned(agentType, go);

		return go;
	}
	
	public void CleanUp() 
	{
		m_spawnList.Clear();
		Object.Destroy(m_container);
    }
	
	public void DoUpdate(float deltaTime)
	{
        if (m_isFrozen)
            return;

        if (m_spawnList.Count > 0)
        {
            // Removing from the list inside foreach would invalidate the enumerator, so the loop
            // breaks right after a removal and at most one spawner is removed per call.
            foreach (Spawner s in m_spawnList)
            {
                if (s.Active)
                {
                    s.DoUpdate((float)deltaTime);

                    if (s.Marked)
                    {
                        m_spawnList.Remove(s);
                        break;
                    }
                }
                else if (s.TriggerLine - CameraManager.Instance.CameraPosition.y < CameraManager.Instance.MaxOrthoSize)
                {
                    s.Active = true;
                }
            }
        }
	}

    /// <summary>
    /// Returns a script list for the given mode. STATIONARY is just a stop. STOP_AT_END visits each
    /// waypoint in order and then stops. CYCLE visits the waypoints between a "start" label and a
    /// goto back to that label. Any other mode gives an empty list.
    /// </summary>
    public List<EnemyScript> GeneratePresetScript(EnemyBehaviourMode mode, int wayPointCount)
    {
        List<EnemyScript> script = new List<EnemyScript>();
        
        EnemyScript moveToWayPt = new EnemyScript();
        moveToWayPt.type = EnemyScriptType.M_WAYPT;

        EnemyScript label = new EnemyScript();
        label.type = EnemyScriptType.LABEL;

        EnemyScript gotoScript = new EnemyScript();
        gotoScript.type = EnemyScriptType.GOTO;

        EnemyScript m_hold = new EnemyScript();
        m_hold.type = EnemyScriptType.M_HOLD;

        EnemyScript m_stop = new EnemyScript();
        m_stop.type = EnemyScriptType.M_STOP;

        EnemyScript w_start = new EnemyScript();
        w_start.type = EnemyScriptType.W_START;

        EnemyScript w_stop = new EnemyScript();
        w_stop.type = EnemyScriptType.W_STOP;

        switch(mode)
        {
            case EnemyBehaviourMode.BEHAVE_STATIONARY:
                script.Add(m_stop);
            break;
            case EnemyBehaviourMode.BEHAVE_STOP_AT_END:
                for (int i = 0; i < wayPointCount; i++)
                {
                    moveToWayPt.waypointID = i;
                    script.Add(moveToWayPt);
                }
                script.Add(m_stop);
            break;
            case EnemyBehaviourMode.BEHAVE_CYCLE:
                label.labelName = "start";
                script.Add(label);
                for(int i=0;i<wayPointCount;i++)
                {
                    moveToWayPt.waypointID = i;
                    script.Add(moveToWayPt);
                }
                gotoScript.labelName = "start";
                script.Add(gotoScript);
            break;
            case EnemyBehaviourMode.BEHAVE_TO_AND_FRO:
                label.labelName = "start";
                script.Add(label);
                for (int i = 0; i < wayPointCount; i++)
                {
                    moveToWayPt.waypointID = i;
                    script.Add(moveToWayPt);
                }
                // With 3 waypoints the order is 0,1,2,2,1,0, so each end waypoint appears twice in
                // a row.
                for (int i = wayPointCount - 1; i >= 0; i--)
                {
                    moveToWayPt.waypointID = i;
                    script.Add(moveToWayPt);
                }
                gotoScript.labelName = "start";
                script.Add(gotoScript);
            break;
        }

        return script;
    }
}
