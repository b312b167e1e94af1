/*
 * Resizes the object's 2D box collider, and optionally moves its offset, when the trigger message
 * arrives, unless the disable message has switched it off. The component never subscribes to
 * updates.
 */
using UnityEngine;

public class ComponentChangeCollisionBox : ComponentBase
{
    public bool isEnabled = true;

    public ComponentMessages MessageToTrigger;
    public ComponentMessages messageToEnable;
    public ComponentMessages messagetoDisable;

    public Vector2 targetDimensions;
    public Vector2 targetCenter;
    public bool moveCenter;

    private BoxCollider2D mCollider;
    
    //INITALIZE
    public override void Init()
    {
        Family = ComponentFamily.MOVEMENT;
        CompMessenger.Listen(MessageToTrigger, OnTrigger);
        CompMessenger.Listen(messageToEnable, OnComponentEnable);
        CompMessenger.Listen(messagetoDisable, OnComponentDisable);
        // This explicit cast throws InvalidCastException if the Collider2D found is not a
        // BoxCollider2D.
        mCollider = (BoxCollider2D) gameObject.GetComponent<Collider2D>();
    }
    public override void CleanUp()
    {
        CompMessenger.Remove(MessageToTrigger, OnTrigger);
        CompMessenger.Remove(messageToEnable, OnComponentEnable);
        CompMessenger.Remove(messagetoDisable, OnComponentDisable);
    }

    public void OnComponentEnable()
    {
        isEnabled = true;
    }

    public void OnComponentDisable()
    {
        isEnabled = false;
    }

    public void OnTrigger()
    {
        // isEnabled only gates this handler; while it is false, the collider keeps the last size
        // that was applied.
        if(!isEnabled) return;
        mCollider.size = targetDimensions;
        if (moveCenter)
        {
            mCollider.offset = targetCenter;
        }
    }
}
