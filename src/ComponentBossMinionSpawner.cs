/*
 * Spawns a single minion enemy for a boss when any configured trigger message arrives, and places
 * the minion and its path relative to the boss's spawn position read from the BOSS_SPAWN_POS
 * attribute. Enable and disable messages gate the triggers. A new trigger can first send the
 * current minion off along a path far below, rather than destroying it. The boss's LASER_FIRED
 * message is passed on to the live minion as FIRE_WEAPON, which the minion's single-shot weapon is
 * rewired to answer. Minions are set up to give no score and no gold drops, and the minion
 * reference is dropped once it leaves its enemies parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentBossMinionSpawner : ComponentBase
{
    public GameObjectType enemyType = GameObjectType.AGENT_ENEMY_WIND_TYPE3;

    /// <summary>
    /// These messages set isEnabled and switch per-frame updates on or off; Init registers them.
    /// </summary>
    public ComponentMessages messageToEnable, messageToDisable;
    public ComponentMessages[] spawnTriggers;

    public Vector2 spawnPosition;    // given relative to boss's spawn position
    public Vector2[] wayPoints;               // given relative to boss's spawn position

    public EnemyBehaviourMode behaviour = EnemyBehaviourMode.BEHAVE_CYCLE;
    public float enemyMovementSpeed = 5f;

    public bool fireWeapon;
    public bool removeMinionOnNewSpawn = true;
    public bool changeFireTrigger = true;
    /// <summary>
    /// When true, the minion is placed relative to this object's local position instead of the boss
    /// spawn position; the waypoints stay relative to the boss spawn position either way.
    /// </summary>
    public bool isRelativeToCurrentPos = false;

    /// <summary>
    /// This gates only OnSpawnTrigger; it starts true and Init does not reset it.
    /// </summary>
    public bool isEnabled = true;
    /// <summary>
    /// This is the one minion this spawner tracks; each trigger overwrites it and DoUpdate can
    /// clear it.
    /// </summary>
    GameObject m_enemyGameObject;
    Spawner m_spawner;

    void OnEnableSpawner()
    {
        isEnabled = true;
        EnableUpdates();
    }

    void OnDisableSpawner()
    {
        isEnabled = false;
        DisableUpdates();
    }

    public override void Init()
    {
        this.Family = ComponentFamily.WEAPON;

        CompMessenger.Listen(ComponentMessages.LASER_FIRED, OnFireWeapon);
        CompMessenger.Listen(messageToEnable, OnEnableSpawner);
        CompMessenger.Listen(messageToDisable, OnDisableSpawner);

        // Every entry in spawnTriggers calls the same handler, so any one of them spawns a minion.
        foreach (ComponentMessages message in spawnTriggers)
        {
            CompMessenger.Listen(message, OnSpawnTrigger);
        }

        CompMessenger.Listen(ComponentMessages.LASER_FIRED, OnFireWeapon);
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(ComponentMessages.LASER_FIRED, OnFireWeapon);
        CompMessenger.Remove(messageToEnable, OnEnableSpawner);
        CompMessenger.Remove(messageToDisable, OnDisableSpawner);

        // spawnTriggers must hold the same entries it held at Init so that each Remove matches an
        // earlier Listen.
        foreach (ComponentMessages message in spawnTriggers)
        {
            CompMessenger.Remove(message, OnSpawnTrigger);
        }
    }

    void OnFireWeapon()
    {
        // Pass along to minion
        if (m_enemyGameObject != null)
        {
            GameObjectManager.Instance.Publish(m_enemyGameObject, ComponentMessages.FIRE_WEAPON);
        }
    }

    public void OnSpawnTrigger()
    {
        if (!isEnabled)
            return;

        // When this is off, the previous minion keeps following its path and only this component's
        // reference to it is replaced.
        if (removeMinionOnNewSpawn)
        {
            RemoveExisting();
        }

        // Example: with spawnPosition (3, 4) and a boss spawn position of (10, 20, 1), the minion
        // is placed at (13, 24, 1); the z value comes from the offset alone.
        Vector3 offset = GetAttribute<Vector3>(AttributeKeys.BOSS_SPAWN_POS).Value;
        if (isRelativeToCurrentPos)
        {
            offset = transform.localPosition;
        }

        // The minion is created on the waypoint path that ArrayToList makes absolute, and is then
        // moved to its start point below.
        m_enemyGameObject = EnemyManager.Instance.SpawnEnemy(
            ArrayToList(wayPoints),
            enemyType,
            0,
            ProjectileDirection.NORTH
        );

        // Get into Position
        Utility.SetPosition(
            m_enemyGameObject.transform,
            new Vector3(spawnPosition.x, spawnPosition.y, 0) + offset
        );

        // Shoot at start position
        ComponentWeaponSingleShot weapon = m_enemyGameObject.GetComponent<ComponentWeaponSingleShot>();

        // This switches the minion's weapon to fire on FIRE_WEAPON, the message OnFireWeapon
        // sends. The disable and enable calls run after the change, so whatever they set up uses
        // the new message.
        if (changeFireTrigger && weapon != null)
        {
            weapon.messageToFire = ComponentMessages.FIRE_WEAPON;
            weapon.OnDisable();
            weapon.OnEnable();
        }

        if (fireWeapon && weapon != null)
        {
            // Publishes the weapon's own enable message on the minion's messenger so the weapon
            // starts active.
            m_enemyGameObject.GetComponent<ComponentMessenger>().Publish(weapon.messageToEnable);
        }

        // This Spawner only carries the path and behaviour into ComponentEnemyController.SetUp;
        // its type is NULL and its numeric arguments are zero.
        m_spawner = new Spawner(
            0,
            0,
            0,
            ArrayToList(wayPoints),
            GameObjectType.NULL,
            0,
            0,
            ProjectileDirection.NORTH,
            behaviour
        );

        (m_enemyGameObject).GetComponent<ComponentEnemyController>().SetUp(
            m_spawner
        );

        // Do not allow any scoring from the minions
        ComponentScore score = m_enemyGameObject.GetComponent<ComponentScore>();
        if (score != null)
            score.ScorePoints = 0;

        ComponentDropObject[] dropComponents = m_enemyGameObject.GetComponents<ComponentDropObject>();

        foreach (ComponentDropObject drop in dropComponents)
        {
            // Only the three gold sizes are suppressed; drops of any other type still happen.
            if (drop.ItemDrop == GameObjectType.COLLECTIBLE_GOLD_SMALL || 
                drop.ItemDrop == GameObjectType.COLLECTIBLE_GOLD_MED || 
                drop.ItemDrop == GameObjectType.COLLECTIBLE_GOLD_LARGE)
            {
                    drop.drop = false;
            }
        }
    }

    /// <summary>
    /// Points the old minion at a single waypoint 1000 units below spawnPosition instead of
    /// destroying it. Example: spawnPosition (2, 5) with a boss spawn of (10, 20, 0) gives the
    /// waypoint (12, -975, 0). Does nothing when no minion is tracked.
    /// </summary>
    void RemoveExisting()
    {
        if (m_enemyGameObject != null)
        {
            Vector2[] temp = new Vector2[1];
            temp.SetValue(spawnPosition - new Vector2(0, 1000), 0);

            Spawner newSpawner = new Spawner(
                0,
                0,
                0,
                ArrayToList(temp),
                GameObjectType.NULL,
                0,
                0,
                ProjectileDirection.NORTH,
                behaviour
            );
            (m_enemyGameObject).GetComponent<ComponentEnemyController>().SetUp(
                newSpawner
            );
        }
    }

    /// <summary>
    /// Turns boss-relative 2D points into world points by adding BOSS_SPAWN_POS and taking its z
    /// value; an empty array gives an empty list.
    /// </summary>
    List<Vector3> ArrayToList(Vector2[] wpts)
    {
        List<Vector3> controlPoints = new List<Vector3>();
        Vector3 pos = GetAttribute<Vector3>(AttributeKeys.BOSS_SPAWN_POS).Value;
        foreach (Vector2 point in wpts)
        {
            controlPoints.Add(new Vector3(point.x + pos.x, point.y + pos.y, pos.z));
        }
        return controlPoints;
    }

    public override void DoUpdate(float deltaTime)
    {
        if (m_enemyGameObject == null)
        {
            return;
        }
        // Once the minion is no longer under a parent whose name contains "Enemies", the reference
        // is dropped, so later triggers and passed-on fire messages stop reaching it.
        if (m_enemyGameObject.transform.parent.name.Contains("Enemies") == false)
        {
            m_enemyGameObject = null;
        }
    }
}
