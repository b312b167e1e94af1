using System;
using UnityEngine;

/// <summary>
/// The component is a standard way to destroy a game Object and optionally all it's children.
/// As this component implements IUpdateable, it will destroy it's objects at the beginning
/// of next frame. 
/// </summary>
public class ComponentDestructible : ComponentBase
{

    /// <summary>
    /// A component which calls Destory when at least one of the
    /// following messages are published. 
    /// </summary>
    public ComponentMessages MessageToDestroy = ComponentMessages.NONE;

    /// <summary>
    /// Whether this destructible will destroy the gameobject it's attached to
    /// only use if child only object
    /// </summary>
    public bool destroySelf = true;

    /// <summary>
    /// Whether to destroy all the children of gameObject
    /// This is a default to if the gameobject is using its own children,
    /// and wants to destroy them all
    /// </summary>
    public bool destroyChildren = true;

    // The message to publish on all the children through the entire tree
    public ComponentMessages MessagesToChildrenOnDestroy = ComponentMessages.NONE;

    /// <summary>
    /// Guards against queueing more than one destruction job per enable cycle; reset only in
    /// OnEnable.
    /// </summary>
    private bool m_bAlive;
    
    /// <summary>
    /// Inits this component.
    /// </summary>
    public override void Init()
    {
        // Unlike ComponentDealDamage, this Init does not call base.Init first.
        Family = ComponentFamily.DESTRUCTION; 
	 	
		CompMessenger.Listen(MessageToDestroy, DestroySelf);
	 	CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    

    }

    /// <summary>
    /// Re-arms the component so a pooled or re-enabled object can be destroyed again.
    /// </summary>
    public void OnEnable() {
        m_bAlive = true;
        EnableUpdates();
    }
    public void OnDisable() {
        DisableUpdates();
    }
    
    /// <summary>
    /// Frees any resources used by this component.
    /// </summary>
    public override void CleanUp()
    {
        CompMessenger.Remove(MessageToDestroy, DestroySelf);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    /// <summary>
    /// Called whenever a destroy message is published.
    /// Times the queuing of the job to 1 job per component, in
    /// case multiple messages are published in the one frame.
    /// </summary>
    public void DestroySelf()
    {
        // Repeated destroy messages in the same frame queue only one job.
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
        // Children are told first, while the hierarchy is still intact, so they can react before
        // being destroyed.
        if (MessagesToChildrenOnDestroy != ComponentMessages.NONE) {
            Transform parent = gameObject.transform;
            int childrenCount = parent.childCount;
		
            for (int iChild = 0; iChild < childrenCount; ++iChild) {
                
                GameObjectManager.Instance.Publish(parent.GetChild (iChild).gameObject, MessagesToChildrenOnDestroy);
            }
        }

		// Destroy Everything and Detach them
		if(destroyChildren) {
            // destroySelf is passed down so only the root may survive; every descendant is always
            // destroyed.
            DestroyChildren(this.gameObject, destroySelf);
		}else if (destroySelf){
			// Children are detached first so destroying this object leaves them alive and
			// unparented.
			transform.DetachChildren();
			GameObjectManager.Instance.DestroyGameObject(this.gameObject);
		}
    }
    /// <summary>
    /// Recrursively destroys the children given an object with children.
    /// Detaches parent-child relations as it goes while making sure
    /// to go child to grandparent,which means we won't be destroying
    /// child before we reach parent (nasty faults)
    /// </summary>
    /// <param name='objectWithChildren'>
    /// GameObject with children.
    /// </param>
    private void DestroyChildren(GameObject objectWithChildren, bool bDestroySelf) 
    {
        
        //child to grandparent
        Transform parent = objectWithChildren.transform;

        // Recurse throught the gameobject, by finding all the children,
        // BEFORE destroying the parent
        int numChildren = parent.childCount;

        // Iterates backwards so children removed during recursion do not shift the indexes still
        // to visit.
        for (int iChild = numChildren - 1; iChild >= 0; --iChild)
        {
            // Depth first: each subtree is emptied before its own root is destroyed.
            DestroyChildren(parent.GetChild(iChild).gameObject, true);
        }

        // Destruct itself only after we're sure there are no more children,
        // else we would start destruct bottom up from grand parent to child
        // not a very good idea, results in D1 children pointing to child, etc
        if (bDestroySelf)
            GameObjectManager.Instance.DestroyGameObject(objectWithChildren);
    }
}
