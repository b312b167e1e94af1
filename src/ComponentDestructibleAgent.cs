using UnityEngine;

/// <summary>
/// destructible component specialized in destroying agents
/// Separated the agent destruction into another destructible
/// because different objects have different attributes attached to them
/// which need to be managed at destruction time...
/// for eg. the "AGENT_ID" for the agent with "AGENT_BODY", and "SHIP_ID" for "SHIP_BODY"
/// </summary>
public class ComponentDestructibleAgent : ComponentBase
{
    /// <summary>
    /// A component which calls Destory when at least one of the
    /// following messages are published. 
    /// </summary>
    public ComponentMessages MessageToDestroy = ComponentMessages.NONE;

    /// <summary>
    /// Inits this component.
    /// </summary>
    public void OnEnable()
    {
        // This class has no alive guard, so each published destroy message queues another
        // destruction job.
        Family = ComponentFamily.DESTRUCTION;

        CompMessenger.Listen(MessageToDestroy, DestroySelf);



    }
    /// <summary>
    /// Frees any resources used by this component.
    /// </summary>
    public void OnDisable()
    {
        CompMessenger.Remove(MessageToDestroy, DestroySelf);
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
        // Destroys only this object; children are not handled separately here.
        GameObjectManager.Instance.DestroyGameObject(this.gameObject);
    }
}
