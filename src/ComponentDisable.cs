using UnityEngine;


public class ComponentDisable : ComponentBase
{
    /// <summary>
    /// Whether to disable children
    /// </summary>
    public bool disableChildren = true;
	
    /// <summary>
    /// A component which calls SetActive(false) when at least one of the
    /// following messages are published. This component works exactly like
    /// Destructible Component, except that this one sets active to false
    /// instead of destroying an object
    /// </summary>
    public ComponentMessages MessageToDisable = ComponentMessages.NONE;
    public ComponentMessages MessageToChildrenOnDisable = ComponentMessages.NONE;

    private bool m_bAlive;

    public void OnEnable()
    {
        // Re-armed on every enable, so an object can be disabled again after reactivation.
        m_bAlive = true;

        Family = ComponentFamily.DESTRUCTION;

        CompMessenger.Listen(MessageToDisable, OnDisableSelf);
    }
    public void OnDisable()
    {   
        CompMessenger.Remove(MessageToDisable , OnDisableSelf);
    }

    /// <summary>
    /// Called whenever a destroy message is published.
    /// Times the queuing of the job to 1 job per component, in
    /// case multiple messages are published in the one frame.
    /// </summary>
    public void OnDisableSelf()
    {
        // One disable job per enable cycle even if several messages arrive in the same frame.
        if (m_bAlive)
        {
            UpdateManager.Instance.AddDestructionJob(this);
            m_bAlive = false;
        }
    }

    /// <summary>
    /// Called at every update time this component is an
    /// update job.
    /// </summary>
    public override void DoDestroy()
    {
        if (MessageToChildrenOnDisable != ComponentMessages.NONE)
        {
            Transform parent = gameObject.transform;
            int childrenCount = parent.childCount;

            // Child count is read before publishing; handlers that add or remove children can
            // break the indexing.
            for (int iChild = 0; iChild < childrenCount; ++iChild)
            {

                GameObjectManager.Instance.Publish(parent.GetChild(iChild).gameObject, MessageToChildrenOnDisable);
            }

        }

        // When children should stay active they are detached, because deactivating the parent
        // would also hide them.
        if(!disableChildren)
            this.transform.DetachChildren();

        this.gameObject.SetActive(false);
    }
}
