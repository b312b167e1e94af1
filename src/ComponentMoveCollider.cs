/*
 * Moves this object's circle collider each time MessageToMove arrives, by adding the x and y of
 * Movement to the collider offset. Init caches the collider only if it is a CircleCollider2D;
 * otherwise each move does nothing.
 */
using UnityEngine;

/// <summary>
/// Experimental: Changes the position of the collider.
/// </summary>
public class ComponentMoveCollider : ComponentBase
{
    public ComponentMessages MessageToMove;
    public Vector3 Movement;

    private CircleCollider2D m_collider;

    public override void Init()
    {
        Collider2D collider = GetComponent<Collider2D>();
        if (collider.GetType() == typeof(CircleCollider2D))
        {
            m_collider = (CircleCollider2D)collider;
        }
        base.Init();
    }

    public void OnEnable()
    {
        Family = ComponentFamily.MOVEMENT;
        CompMessenger.Listen(MessageToMove, OnMove);
    }

    public void OnDisable()
    {
        CompMessenger.Remove(MessageToMove, OnMove);
    }

    public void OnMove()
    {
        // Movement.z is dropped because the 2D offset has only x and y.
        Vector2 movement = new Vector2(Movement.x, Movement.y);
        if (m_collider == null)
        {
            return;
        }
        // Offsets add up: with Movement (1, 0, 5), two messages shift the offset by (2, 0).
        m_collider.offset = m_collider.offset + movement;
        
    }

    
}
