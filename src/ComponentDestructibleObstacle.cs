using UnityEngine;

public class ComponentDestructibleObstacle : ComponentBase
{
    /// <summary>
    /// A component which calls Destory when at least one of the
    /// following messages are published. 
    /// </summary>
    public ComponentMessages MessageToDestroy = ComponentMessages.NONE;

    /// <summary>
    /// Holds the obstacle id attribute so DoDestroy can tell the obstacle manager which entry to
    /// remove.
    /// </summary>
    private Attribute<int> m_ID;

    /// <summary>
    /// Inits this component.
    /// </summary>
    public void OnEnable()
    {
        Family = ComponentFamily.DESTRUCTION;

        CompMessenger.Listen(MessageToDestroy, DestroySelf);
        // Starts at 0; it must be set elsewhere before destruction, or obstacle id 0 is what gets
        // removed.
        m_ID = AddAttribute<int>(AttributeKeys.OBSTACLE_ID, 0);




    }

 

    /// <summary>
    /// Frees any resources used by this component.
    /// </summary>
    public void OnDisable()
    {
        CompMessenger.Remove(MessageToDestroy, DestroySelf);

        // Removed on disable, so a pending destruction job that runs afterwards still reads the
        // cached m_ID.
        RemoveAttribute(AttributeKeys.OBSTACLE_ID);
    }

    /// <summary>
    /// Called whenever a destroy message is published.
    /// Times the queuing of the job to 1 job per component, in
    /// case multiple messages are published in the one frame.
    /// </summary>
    public void DestroySelf()
    {
        UpdateManager.Instance.AddDestructionJob(this);
    }

    /// <summary>
    /// Called at every update time this component is an
    /// update job.
    /// </summary>
    public override void DoDestroy()
    {
        // Only unregisters the obstacle; this component does not destroy the game object itself.
        ObstacleManager.Instance.RemoveObstacle(m_ID.Value);
    }
}
