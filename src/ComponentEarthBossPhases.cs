/*
 * Runs a boss through numbered phases, each with its own weapon cooldown. A phase message advances
 * the phase, or announces there are no phases left; a pause of phaseIntervals seconds follows,
 * during which HP is disabled. Once the pause ends, messageOnNewPhaseStart is published, and
 * messageToFire repeats on the current phase's cooldown. A separate reposition message moves the
 * boss next to a randomly chosen player. OnEnable resets all phase state and must run before
 * updates, and Start announces the starting phase.
 */
using UnityEngine;

public class ComponentEarthBossPhases : ComponentBossPhases
{
    public ComponentMessages messageNextPhase = ComponentMessages.NONE;
    public ComponentMessages messageToFire = ComponentMessages.NONE;
    public ComponentMessages messageToReposition = ComponentMessages.NONE;
    public ComponentMessages messageOnNoMorePhases = ComponentMessages.NONE;
    public ComponentMessages messageOnNewPhaseStart = ComponentMessages.NONE;
    
    public float[] phaseCooldowns;
    public float phaseIntervals;
    public Vector3 attackOffset;
    public int startAtPhase = 1;
  
    private Vector3 attackTargetPosition;
    private bool m_bIsInPhase = true;
    private int m_noOfPhase;
    private int m_currentPhase;
    private float m_weaponTimer;
    private float m_phaseCoolDownTimer;
	private int m_activeParts;
	private GameObject m_hpBar;
    private bool m_bEnabled;

    public override void Init()
    {
        Family = ComponentFamily.ATTRIBUTES;

        CompMessenger.Listen(messageNextPhase, OnMessage);
        CompMessenger.Listen(messageToReposition, OnReposition);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);

    }

    public void OnEnable() {

        // Removing before listening keeps a repeated enable from registering OnMessage twice.
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Listen(messageNextPhase, OnMessage);

        // Phases are 1-based and phaseCooldowns holds one entry per phase, so startAtPhase is
        // clamped to the last phase: with 3 cooldowns and startAtPhase 5, the boss starts in phase
        // 3.
        m_noOfPhase = phaseCooldowns.Length;
        m_currentPhase = (startAtPhase <= m_noOfPhase) ? startAtPhase : m_noOfPhase;
        m_weaponTimer = 0.0f;
        m_phaseCoolDownTimer = phaseIntervals;
        m_bEnabled = true;


        EnableUpdates();
    }
	
	void Start() {
		// Phase numbers are 1-based but messageOnPhaseReady is indexed from zero, hence the minus
		// one.
		PublishPhaseChange(m_currentPhase-1);
	}

    public void OnDisable()
    {
        CompMessenger.Remove(messageNextPhase, OnMessage);

        // Only messageNextPhase is dropped here; OnEnable listens to it again.
        DisableUpdates();
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Remove(messageToReposition, OnReposition);
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    private void PublishPhaseChange(int phase) {
        // Phases beyond the end of messageOnPhaseReady publish nothing, to this object or its
        // children.
        if (phase < messageOnPhaseReady.Length)
        {
            CompMessenger.Publish(messageOnPhaseReady[phase]);

            //Publish to all children
            Transform parent = transform;
            int childrenCount = parent.childCount;

            for (int iChild = 0; iChild < childrenCount; ++iChild)
            {

                // Only direct children get the message; grandchildren are not visited.
                GameObjectManager.Instance.Publish(parent.GetChild(iChild).gameObject, messageOnPhaseReady[phase]);
            }
        }
    }

    private void OnMessage()
    {

        // At the last phase, the boss publishes messageOnNoMorePhases and stops updating, rather
        // than advancing past the end of phaseCooldowns.
        if (m_currentPhase >= m_noOfPhase)
        {
            CompMessenger.Publish(messageOnNoMorePhases);
            m_bEnabled = false;
        }
        else
        {
            ++m_currentPhase;
            PublishPhaseChange(m_currentPhase-1);
            m_phaseCoolDownTimer = phaseIntervals;
        }

        // Both branches leave the phase, so the weapon stops firing until DoUpdate starts a new
        // phase.
        m_bIsInPhase = false;
        
    }

	public override void DoUpdate(float deltaTime){	

        //Do not update this component if the phase is over, until
        //publish OnEnable again
        if (!m_bEnabled)
            return;

        //Make sure there's a time between phases	
		if (m_phaseCoolDownTimer <= 0)
		{
			// This flag makes messageOnNewPhaseStart publish once per phase, not on every frame
			// after the pause ends.
			if (!m_bIsInPhase)
			{
				CompMessenger.Publish(messageOnNewPhaseStart);
				m_bIsInPhase = true;
			}
		}else
		{
			m_phaseCoolDownTimer -= deltaTime;
           
            // Disable HP while we are transitioning
            GetComponent<ComponentHP>().OnHPDisable();
		}		

        //Do the weapons
        if (m_bIsInPhase) {
            UpdatePhase(deltaTime);
        }
    }

    private void UpdatePhase(float deltaTime) {

          m_weaponTimer += deltaTime;
          // Subtracting the cooldown, rather than resetting to zero, carries the overshoot
          // forward: with a 2 second cooldown and a timer at 2.3, the boss fires and keeps 0.3.
          if (m_weaponTimer >= phaseCooldowns[m_currentPhase - 1])
          {
              CompMessenger.Publish(messageToFire);
              // HP disabled during the pause comes back with the first shot of the phase.
              GetComponent<ComponentHP>().OnHPEnable();
              m_weaponTimer -= phaseCooldowns[m_currentPhase - 1];
          }
    }

    private void OnReposition()
    {
        // Get an array of all the players and target one of them at random
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        // With no tagged players there is nothing to target, so the boss stays where it is.
        if (players.Length == 0)
            return;
        // The integer overload of Random.Range excludes its upper bound, so the index stays within
        // the array.
        int playerToTarget = Random.Range(0, players.Length);

        attackTargetPosition = players[playerToTarget].transform.position;
        
        // Maintain z
        Vector3 pos = transform.position;
        pos.x = attackTargetPosition.x + attackOffset.x;
        pos.y = attackTargetPosition.y + attackOffset.y;
        transform.position = pos;
    }
}
