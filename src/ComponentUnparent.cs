/*
 * On messageToUnparent, detaches this object from its parent, its children, or both, as the flags
 * choose. It then publishes POSITION_UPDATED so that listeners can react to the changed hierarchy.
 */
using UnityEngine;

public class ComponentUnparent : ComponentBase
{

    public bool disownChildren;
    public bool disownParent = true;
    public ComponentMessages messageToUnparent;

    public override void Init()
    {
        this.Family = ComponentFamily.ATTRIBUTES;
        CompMessenger.Listen(messageToUnparent, OnUnparent);
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(messageToUnparent, OnUnparent);
    }

    private void OnUnparent()
    {
        if (disownParent)
        {
            this.transform.parent = null;
        }
        if (disownChildren)
        {
            this.transform.DetachChildren();
        }
        CompMessenger.Publish(ComponentMessages.POSITION_UPDATED);
    }


}
