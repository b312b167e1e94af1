/*
 * Drives a boss through numbered phases, publishing messageToFire on a per-phase cooldown from
 * phaseCooldowns, whose length sets the phase count. OnEnable clamps the start phase, re-registers
 * the next-phase listener and starts updates, and Start announces the opening phase. Each
 * messageNextPhase either reports messageOnNoMorePhases and stops acting, or advances and
 * announces the next phase. After an advance, the component waits phaseIntervals seconds, then
 * publishes messageOnNewPhaseStart and resumes firing. Phases are counted from 1, while the arrays
 * are read from 0.
 */
using UnityEngine;

public class ComponentWaterBossPhases : ComponentBossPhases
{
    public ComponentMessages messageNextPhase;
    public ComponentMessages messageToFire;
    public ComponentMessages messageOnNoMorePhases;
    public ComponentMessages messageOnNewPhaseStart;
    public float[] phaseCooldowns;
    public int startAtPhase = 1;

    public float phaseIntervals;

    private int m_noOfPhase;
    private int m_currentPhase;
    private float m_phaseCoolDownTimer;
    private GameObject m_hpBar;
    private bool m_bEnabled;
    private bool m_bIsInPhase = true;

    public override void Init()
    {
        m_currentPhase = startAtPhase;
        Family = ComponentFamily.ATTRIBUTES;
        CompMessenger.Listen(messageNextPhase, OnMessage);

        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    }


    public void OnEnable()
    {
        m_noOfPhase = phaseCooldowns.Length;
        // The value is clamped only from above, so startAtPhase 5 with three cooldowns starts at
        // phase 3. It must be at least 1 for the zero-based array reads.
        m_currentPhase = startAtPhase <= m_noOfPhase ? startAtPhase : m_noOfPhase;
        m_phaseCoolDownTimer = 0.0f;
        m_bEnabled = true;
        // Removing before listening keeps repeated enables from registering OnMessage twice.
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Listen(messageNextPhase, OnMessage);
        GetComponent<ComponentHP>().OnHPDisable();

        EnableUpdates();


    }

    void Start()
    {
        PublishPhaseChange(m_currentPhase - 1);
    }

    public void OnDisable()
    {
        // OnDisable also drops the next-phase listener; OnEnable adds it back.
        CompMessenger.Remove(messageNextPhase, OnMessage); DisableUpdates();
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    /*
     * To handle clearing when done -- phase start triggers a chain to clear effects of previous messages
     */
    private void PublishPhaseChange(int phase)
    {
        // A phase beyond messageOnPhaseReady is skipped. Otherwise, the ready message is published
        // on this object and forwarded to each direct child.
        if (phase < messageOnPhaseReady.Length)
        {

            CompMessenger.Publish(messageOnPhaseReady[phase]);
            // This is just to cater for animation prefab
            Transform tf = transform;
            int count = tf.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObjectManager.Instance.Publish(tf.GetChild(i).gameObject, messageOnPhaseReady[phase]);
            }
        }
    }
    private void OnMessage()
    {
        // With three cooldowns and m_currentPhase at 3, the last phase is already running, so
        // no-more-phases is reported and DoUpdate stops acting.
        if (m_currentPhase >= m_noOfPhase)
        {
            CompMessenger.Publish(messageOnNoMorePhases);
            m_bEnabled = false; ;
        }
        else
        {
            m_currentPhase++;


            PublishPhaseChange(m_currentPhase - 1);
            m_phaseCoolDownTimer = phaseIntervals;
            GetComponent<ComponentHP>().OnHPDisable();
        }
        m_bIsInPhase = false;
    }


    public override void DoUpdate(float deltaTime)
    {
        if (!m_bEnabled)
        {
            return;
        }
        if (!m_bIsInPhase)
        {
            if (m_phaseCoolDownTimer <= 0.0f)
            {
                CompMessenger.Publish(messageOnNewPhaseStart);
                m_bIsInPhase = true;
            }
            else
            {
                
                m_phaseCoolDownTimer -= deltaTime;
            }

        }
        else
        {
            UpdatePhase(deltaTime);
        }
    }

    private void UpdatePhase(float deltaTime)
    {
        if (m_phaseCoolDownTimer <= 0.0f)
        {
      
            CompMessenger.Publish(messageToFire);

            // Phase 2 reloads from phaseCooldowns[1]. Because the timer is already at or below
            // zero when the phase starts, the first shot comes on the update after
            // messageOnNewPhaseStart.
            m_phaseCoolDownTimer = phaseCooldowns[m_currentPhase - 1];
        }
        else
        {
            m_phaseCoolDownTimer -= deltaTime;
        }
    }


}
