/*
 * Moves the object once to the mean position of the flock's agents after it is enabled, then stays
 * idle until it is disabled, which rearms the move.
 */
using UnityEngine;
using GAMBIT;

public class ComponentSpawnOnFlock : ComponentBase 
{
	// Use this for initialization
	public override void Init() 
    {
       base.Init();
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
        Family = ComponentFamily.MOVEMENT;
	}

    public override void CleanUp()
    {
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public void OnEnable()
    {
        EnableUpdates();
    }

    public void OnDisable()
    {
        m_hasMoved = false;
        DisableUpdates();
    }

    private bool m_hasMoved;

    public override void DoUpdate(float deltaTime)
    {
        if(!m_hasMoved)
        {
            // Looked up on each update until the move happens; if the object already sits at the
            // mean position, no move is recorded and the check repeats next frame.
            Vector3 position = FlockManager.Instance.GetFlock().GetComponent<ComponentFlockController>().GetMeanAgentsPosition();
            if(transform.localPosition != position)
            {
                transform.localPosition = position;
                m_hasMoved = true;
            }
        }
    }
}
