/*
 * Shakes an object about its resting local position by jumping each axis to the opposite side
 * every VibrationInterval seconds, with VibrationDirection giving the offset per axis. Updates run
 * through the update manager: OnEnable registers directly, and the start message queues a creation
 * job that ends in DoCreate. The stop message restores the resting position and queues a
 * destruction job that unregisters. The resting position is recaptured on enable and on each start
 * message.
 */
using UnityEngine;

/*
    This is to vibrate game object components
*/
public class ComponentVibrate : ComponentBase
{
    public float VibrationInterval = 0.1f;
    public Vector2 VibrationDirection = new Vector2(0f, 0f);
    public bool startEnabled;
    public ComponentMessages MessageToStart;
    public ComponentMessages MessageToStop;
    private bool m_bEnabled;
    private Vector3 m_origPos;
    private float m_timer;

    public void OnEnable()
    {
        Family = ComponentFamily.ANIMATION;
        m_bEnabled = startEnabled;
        m_timer = 0.0f;
        m_origPos = transform.localPosition;
        if (m_bEnabled)
        {
            EnableUpdates();
        }
    }

    public void OnDisable()
    {
        if (m_bEnabled)
        {
            DisableUpdates();
        }
    }

    public override void Init()
    {
        CompMessenger.Listen(MessageToStart, OnStartMessage);
        CompMessenger.Listen(MessageToStop, OnStopMessage);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(MessageToStart, OnStartMessage);
        CompMessenger.Remove(MessageToStop, OnStopMessage);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    private void OnStartMessage()
    {
        m_bEnabled = true;
        m_origPos = transform.localPosition;
        UpdateManager.Instance.AddCreationJob(this);
    }

    private void OnStopMessage()
    {
        m_bEnabled = true;
        transform.localPosition = m_origPos;
        UpdateManager.Instance.AddDestructionJob(this);
    }

    public override void DoUpdate(float deltaTime)
    {
        if (m_timer > VibrationInterval)
        {
            Vector3 newPos = transform.localPosition;
            // With an origin x of 5 and an offset of 0.5, x alternates 4.5, 5.5, 4.5 and so on. A
            // zero offset keeps that axis at its origin.
            if (newPos.x >= m_origPos.x)
            {
                newPos.x = m_origPos.x - VibrationDirection.x;
            }
            else
            {
                newPos.x = m_origPos.x + VibrationDirection.x;
            }

            if (newPos.y >= m_origPos.y)
            {
                newPos.y = m_origPos.y - VibrationDirection.y;
            }
            else
            {
                newPos.y = m_origPos.y + VibrationDirection.y;
            }
            transform.localPosition = newPos;
            // Subtracting the interval instead of zeroing the timer keeps leftover time, but at
            // most one step happens per call, and the timer grows only on calls that do not step.
            m_timer -= VibrationInterval;
        }
        else
        {
            m_timer += deltaTime;
        }
    }
    public override void DoCreate()
    {
        EnableUpdates();
    }

    public override void DoDestroy()
    {
        DisableUpdates();
    }

    public override void EnableUpdates()
    {
        // An INVALID family is replaced with ANIMATION before the base class registers updates.
        if (Family == ComponentFamily.INVALID)
        {
            Family = ComponentFamily.ANIMATION;
        }
        base.EnableUpdates();
    }
}
