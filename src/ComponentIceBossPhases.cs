/*
 * Runs an ice boss through a list of phases, each with its own cooldown, cycling between
 * shattering and reforming. Init registers listeners and instantiates three snow particle systems
 * (ambient, left and right); OnEnable resets timers and starts updates, and Start announces the
 * first phase. DoUpdate waits out the gap after each phase change, then UpdatePhase alternates
 * every cooldown: a shatter queues ice shard creation jobs, which DoCreate turns into shards, and
 * blows snow to one side; a reform restores ambient snow and flips the side. OnDamage rewrites
 * incoming damage, and OnMessage advances or ends the phases.
 */
using UnityEngine;

/// <summary>
/// Ice Boss Phases.
/// Alternates between shattering into ice shards, sending a snow storm to one side,
/// and reforming, which switches the side for the next shatter.
/// </summary>
public class ComponentIceBossPhases : ComponentBossPhases
{ 
    /// <summary>
    /// One-based; OnEnable clamps it to the number of phases, and ComponentHP.OverrideBossPhase may
    /// set it before that.
    /// </summary>
    public int startAtPhase = 1;
    /// <summary>
    /// One entry per phase; the length sets the phase count and each entry is the seconds between
    /// shatter and reform steps in that phase.
    /// </summary>
    public float[] phaseCooldowns;
    public float phaseIntervals;
    public ComponentMessages messageNextPhase;
    public ComponentMessages messageOnFire;
    public ComponentMessages messageOnReform;
    public ComponentMessages messageOnNoMorePhases;
    public ComponentMessages messageOnNewPhaseStart;
    public GameObject snowPrefab;
    public GameObject snowPrefabLeft;
    public GameObject snowPrefabRight;
    
    int m_noOfPhase;
    int m_currentPhase;
    Transform m_transform;
    float m_weaponTimer;
    float m_phaseCoolDownTimer;
    GameObject m_hpBar;
    bool m_bEnabled;
    GameObject snowSystem;
    GameObject snowSystemLeft;
    GameObject snowSystemRight;
    bool hasSetSnowPosition = false;
    /// <summary>
    /// Starts true, so the first phase runs with no pause; OnMessage clears it to begin the gap.
    /// </summary>
    bool m_bIsInPhase = true;
    /// <summary>
    /// True while the boss is whole and the next step is a shatter; false once shattered and
    /// waiting to reform.
    /// </summary>
    bool m_Shatter = true;
    /// <summary>
    /// Side the next shatter's storm blows to; flipped on each reform.
    /// </summary>
    bool isDirectionRight = true;

    public override void Init()
    {
        m_transform = transform;
        Family = ComponentFamily.ATTRIBUTES;
        CompMessenger.Listen(messageNextPhase, OnMessage);
        CompMessenger.Listen(ComponentMessages.DAMAGE_RECEIVED, OnDamage);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);

        if(snowPrefab)
        {
            snowSystem = Instantiate(snowPrefab);
            snowSystemLeft = Instantiate(snowPrefabLeft);
            snowSystemRight = Instantiate(snowPrefabRight);

            // sharedMaterial changes the material asset itself, so every renderer using it is
            // affected.
            snowPrefab.GetComponent<ParticleSystemRenderer>().sharedMaterial.shader = Shader.Find("Particles/Alpha Blended Premultiply");
            snowSystemLeft.GetComponent<ParticleSystemRenderer>().sharedMaterial.shader = Shader.Find("Particles/Alpha Blended Premultiply");
            snowSystemRight.GetComponent<ParticleSystemRenderer>().sharedMaterial.shader = Shader.Find("Particles/Alpha Blended Premultiply");
        }
    }

    public void OnEnable()
    {
        m_noOfPhase = phaseCooldowns.Length;
        // Clamps only the upper end: startAtPhase 5 with three cooldowns starts at phase 3.
        m_currentPhase = (startAtPhase <= m_noOfPhase) ? startAtPhase : m_noOfPhase;
        m_weaponTimer = 0f;
        m_phaseCoolDownTimer = phaseIntervals;
        m_bEnabled = true;
        if(snowSystem)
            snowSystem.GetComponent<ParticleSystem>().Play();
        // Removing before listening keeps repeated enables from registering OnMessage twice;
        // OnDisable removes it too.
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Listen(messageNextPhase, OnMessage);
        EnableUpdates();
    }

    void Start()
    {
        PublishPhaseChange(m_currentPhase - 1);
    }

    public void OnDisable()
    {
        CompMessenger.Remove(messageNextPhase, OnMessage);
        DisableUpdates();
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Remove(ComponentMessages.DAMAGE_RECEIVED, OnDamage);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);

        if(snowSystem)
            Destroy(snowSystem);
        if(snowSystemLeft)
            Destroy(snowSystemLeft);
        if(snowSystemRight)
            Destroy(snowSystemRight);
    }

    private void PublishPhaseChange(int phase)
    {
        // Phases beyond the base class's messageOnPhaseReady array publish nothing.
        if (phase < messageOnPhaseReady.Length)
        {
            CompMessenger.Publish(messageOnPhaseReady[phase]);
            Transform parent=transform;

            int childCount=parent.childCount;
            // Forwarded to each direct child, which includes the shards parented in
            // CreateIceShard.
            for (int i = 0; i < childCount; i++)
            {
                GameObjectManager.Instance.Publish(parent.GetChild(i).gameObject, messageOnPhaseReady[phase]);
            }
        }
    }
    
    void OnMessage()
	{
        // Past the last phase: announce the end, make DoUpdate return early from then on and
        // silence all snow.
        if (m_currentPhase >= m_noOfPhase)
        {
            CompMessenger.Publish(messageOnNoMorePhases);
            m_bEnabled = false;
            if (snowSystem)
                snowSystem.GetComponent<ParticleSystem>().Stop();
            if (snowSystemLeft)
                snowSystemLeft.GetComponent<ParticleSystem>().Stop();
            if (snowSystemRight)
                snowSystemRight.GetComponent<ParticleSystem>().Stop();
        }
        else
        {
            m_currentPhase++;
            PublishPhaseChange(m_currentPhase - 1);
            m_phaseCoolDownTimer = phaseIntervals;
            m_weaponTimer = 0f;
            // Each new phase begins whole, with the shatter as its first step.
            m_Shatter = true;
        }

        // Starts the phaseIntervals gap in DoUpdate before the new phase runs; the end branch
        // clears it too.
        m_bIsInPhase = false;
	}

    public override void DoUpdate(float deltaTime)
    {
        if (!m_bEnabled)
        {
            return;
        }

        if (m_phaseCoolDownTimer <= 0f)
        {
            if (!m_bIsInPhase)
            {
                CompMessenger.Publish(messageOnNewPhaseStart);
                m_bIsInPhase = true;
            }
        }
        else
        {
            m_phaseCoolDownTimer -= deltaTime;
        }

        if (m_bIsInPhase)
        {
            UpdatePhase(deltaTime);
        }

        // Snow systems are placed at the boss once, on the first enabled update, and do not follow
        // later moves.
        if (snowSystem && !hasSetSnowPosition)
        {
            snowSystem.transform.position = m_transform.position;
            snowSystemLeft.transform.position = m_transform.position;
            snowSystemRight.transform.position = m_transform.position;
            hasSetSnowPosition = true;
        }
    }

    private void UpdatePhase(float deltaTime)
    {
        m_weaponTimer += deltaTime;
        if (m_weaponTimer >= phaseCooldowns[m_currentPhase - 1])
        {
            if (m_Shatter)
            {
                CompMessenger.Publish(messageOnFire);
                // One creation job per shard, with the count per phase taken from
                // ComponentSettings.IceBoss_ShardCount; DoCreate builds one shard at a time.
                for (int i = 0; i < ComponentSettings.IceBoss_ShardCount[m_currentPhase - 1]; ++i)
                {
                    UpdateManager.Instance.AddCreationJob(this);
                }

                if (snowSystem)
                {
                    if (isDirectionRight)
                    {
                        snowSystem.GetComponent<ParticleSystem>().Stop();
                        snowSystemLeft.GetComponent<ParticleSystem>().Stop();

                        // Simulate(0) resets the chosen side's storm before emission is enabled
                        // and it plays; the ambient and opposite storms stop.
                        snowSystemRight.GetComponent<ParticleSystem>().Simulate(0.0f);
                        ParticleSystem.EmissionModule module = snowSystemRight.GetComponent<ParticleSystem>().emission;
                        module.enabled = true;
                        snowSystemRight.GetComponent<ParticleSystem>().Play();
                    }
                    else
                    {
                        snowSystem.GetComponent<ParticleSystem>().Stop();
                        snowSystemRight.GetComponent<ParticleSystem>().Stop();

                        snowSystemLeft.GetComponent<ParticleSystem>().Simulate(0.0f);
                        ParticleSystem.EmissionModule module = snowSystemLeft.GetComponent<ParticleSystem>().emission;
                        module.enabled = true;
                        snowSystemLeft.GetComponent<ParticleSystem>().Play();
                    }
                }
                m_Shatter = false;
            }
            else
            {
                // Reform: ambient snow restarts, both side storms stop, and the next shatter will
                // blow the other way.
                snowSystem.GetComponent<ParticleSystem>().Simulate(0.0f);
                ParticleSystem.EmissionModule module = snowSystem.GetComponent<ParticleSystem>().emission;
                module.enabled = true;
                snowSystem.GetComponent<ParticleSystem>().Play();
                snowSystemRight.GetComponent<ParticleSystem>().Stop();
                snowSystemLeft.GetComponent<ParticleSystem>().Stop();

                CompMessenger.Publish(messageOnReform);
                m_Shatter = true;
                isDirectionRight = !isDirectionRight;
            }
            // Subtracting keeps the overshoot: with a 4 second cooldown and a timer of 4.1, the
            // next step comes 3.9 seconds later.
            m_weaponTimer -= phaseCooldowns[m_currentPhase - 1];
        }
        else if(!m_Shatter && m_weaponTimer >= 7f)
        {
            snowSystemRight.GetComponent<ParticleSystem>().startSpeed = 80.0f;
            snowSystemLeft.GetComponent<ParticleSystem>().startSpeed = 80.0f;
        }
        else
        {
            snowSystemRight.GetComponent<ParticleSystem>().startSpeed = 20.0f;
            snowSystemLeft.GetComponent<ParticleSystem>().startSpeed = 20.0f;
        }
    }

    public override void DoCreate()
    {
        Vector2 circlePos = UnityEngine.Random.insideUnitCircle * 3.0f;
        Vector3 shardPos = transform.position + new Vector3(circlePos.x, circlePos.y, transform.position.z);
        CreateIceShard(shardPos);
    }

    public void CreateIceShard(Vector3 pos)
    {
        GameObject go = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_ICESHARD, false);
        Transform goTransform = go.transform;
        Transform parentTransform=transform;
        Utility.SetPosition(goTransform, pos);
        GameObjectManager.Instance.Publish(go, ComponentMessages.POSITION_UPDATED);
        goTransform.rotation = parentTransform.rotation;
        GameObjectManager.Instance.SetAttribute(go, AttributeKeys.VELOCITY, new Vector3((UnityEngine.Random.value * 2.0f - 1.0f) * 100.0f, (UnityEngine.Random.value * 2.0f - 1.0f) * 100.0f, 0f));

        // set it to be child of this
        goTransform.parent = parentTransform;

        // set target to a spot at the bottom of the screen, angled towards the current storm direction
        Vector3 targetPos = new Vector3(0.0f, -300.0f, 0.0f);
        // The point 300 units below is swung 30 degrees about z toward the storm side: right gives
        // about (150, -259.8, 0), left about (-150, -259.8, 0).
        float angle = -30.0f;
        if (isDirectionRight)
        {
            angle = 30.0f;
        }
        targetPos = Quaternion.AngleAxis(angle, new Vector3(0.0f, 0.0f, 1.0f)) * targetPos;
        GameObjectManager.Instance.SetAttribute(go, AttributeKeys.TARGET_POS, targetPos);
    }

    public void OnDamage()
    {
        float damage = GetAttribute<float>(AttributeKeys.DAMAGE_RECEIVED).Value;
        // Whole boss takes full damage; shattered, it takes a tenth with a floor of 5, so 30
        // becomes 5 and 80 becomes 8.
        if (m_Shatter)
        {
            damage *= 1f;
        }
        else
        {
            damage *= 0.1f;
            if (damage < 5f)
            {
                damage = 5f;
            }
        }

        SetAttribute(AttributeKeys.DAMAGE_RECEIVED, damage);

        GameObjectType source = GetAttribute<GameObjectType>(AttributeKeys.DAMAGE_SOURCE).Value;
        // Magma projectiles double the already adjusted value, floor included: a shattered hit of
        // 30 ends at 10.
        if (source == GameObjectType.PROJECTILE_PLAYER_MAGMA || source == GameObjectType.PROJECTILE_PLAYER_MAGMA_BREAK)
        {
            damage *= 2f;
            SetAttribute(AttributeKeys.DAMAGE_RECEIVED, damage);
        }

        CompMessenger.Publish(ComponentMessages.DARK_BURST_ON);
    }
}
