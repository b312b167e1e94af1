/*
 * Grows or shrinks the object's uniform scale from startScale to endScale over scaleDuration,
 * using a circular ease-out, a cubic ease-in or a linear curve, and can counter that scale on a
 * CircleCollider2D so its radius or offset keeps its world size. Init captures the collider's
 * original values and registers the handlers. SYS_ENABLE resets the scale and timer. The trigger
 * message queues a creation job with the update manager, and DoCreate then enables per-frame
 * DoUpdate calls. Once the timer passes the duration, DoUpdate snaps to endScale, publishes the
 * completion message and queues a destruction job, and DoDestroy turns updates off.
 */
using GAMBIT;
using GAMBIT.Framework;
using UnityEngine;

public class ComponentScale : ComponentBase
{
    public bool startPrescaled = true;
    public float startScale = 0.1f;
    public float endScale  = 1.0f;
    public float scaleDuration = 1.0f;
    public ComponentMessages messageTrigger;

    public bool startEnabled;
    public bool enableEaseOut;
    public bool enableEaseIn;
    public bool stopCollisionScale; // This only affect the collision radius
    public bool stopCollisionMoving; // This mvoes the collision relative to the rescale
    public ComponentMessages messageOnScaleComplete;

    /// <summary>
    /// Seconds since the scale started; reset to zero on SYS_ENABLE and again on completion.
    /// </summary>
    private float m_timer;
    /// <summary>
    /// Collider radius and offset are read once in Init, before this component scales anything, and
    /// every later collider value is derived from them, so Init must run before OnEnable or
    /// DoUpdate.
    /// </summary>
    private float m_originalCollisionWidth;
    private Vector3 m_originalCollisionOffset;
    private bool m_bEnabled;

    public override void Init() 
    {
        Family = ComponentFamily.ANIMATION;

        CompMessenger.Listen(messageTrigger, OnMessage);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);


        if(stopCollisionScale)
        {
            m_originalCollisionWidth = GetComponent<CircleCollider2D>().radius;
        }

        if(stopCollisionMoving)
        {
            m_originalCollisionOffset = GetComponent<CircleCollider2D>().offset;
        }
    }    

    public void OnEnable()
    {
        if(startPrescaled)
        {
            // This only happens when startPrescaled is set; otherwise the object keeps its current
            // scale, while the collider below is still divided by startScale.
            transform.localScale = Vector3.one * startScale;
        }
        
        m_bEnabled = startEnabled;
        m_timer = 0f;

        if(stopCollisionScale)
        {
            // Dividing by the scale cancels the transform scale: an original radius of 0.5 at
            // startScale 0.1 gives a local radius of 5, which is 0.5 in world space. startScale
            // must be nonzero for this to work.
            GetComponent<CircleCollider2D>().radius = m_originalCollisionWidth * (1.0f / startScale);
        }

        if(stopCollisionMoving)
        {
            GetComponent<CircleCollider2D>().offset = m_originalCollisionOffset * (1.0f / startScale);
        }

        // startEnabled lets the scale run without waiting for messageTrigger.
        if(m_bEnabled)
        {
            EnableUpdates();
        }
    }

    public void OnDisable()
    {
        // Updates are only turned on while m_bEnabled is set, so only then are they turned off
        // here.
        if(m_bEnabled)
        {
            DisableUpdates();
        }
    }

    public override void CleanUp()
    {
       CompMessenger.Remove(messageTrigger, OnMessage);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public override void DoUpdate(float deltaTime) 
    {
        // The timer advances before the tween is evaluated, so the last tweened frame may sample
        // slightly past scaleDuration; the next call then takes the completion branch.
        if(m_timer < scaleDuration)
        {
            m_timer += deltaTime;

            // With both eases on, nothing is scaled, but the timer has already advanced, so after
            // scaleDuration the completion branch still sets endScale.
            if(enableEaseIn && enableEaseOut)
            {
                if(Debug.isDebugBuild)
                {
                    Debug.LogError("Ease and Ease Out both enabled for" + gameObject.name);
                }
                return;
            }
            else if(enableEaseOut)
            {
                float newScale = MotionTweener.EaseOutCirc(m_timer, startScale, endScale, scaleDuration);

                transform.localScale = Vector3.one * newScale;

                if(stopCollisionScale)
                {
                    // Same compensation as in OnEnable, applied to the current tweened scale;
                    // every tweened value must be nonzero.
                    GetComponent<CircleCollider2D>().radius = m_originalCollisionWidth * (1.0f / newScale);
                }

                if(stopCollisionMoving)
                {
                    GetComponent<CircleCollider2D>().offset = m_originalCollisionOffset * (1.0f / newScale);
                }
            }
            else if(enableEaseIn)
            {
                float newScale = MotionTweener.EaseInCubic(m_timer, startScale, endScale, scaleDuration);

                transform.localScale = Vector3.one * newScale;

                if(stopCollisionScale)
                {
                    GetComponent<CircleCollider2D>().radius = m_originalCollisionWidth * (1.0f / newScale);
                }

                if(stopCollisionMoving)
                {
                    GetComponent<CircleCollider2D>().offset = m_originalCollisionOffset * (1.0f / newScale);
                }
            }
            else
            {
                float newScale = MotionTweener.LinearTween(m_timer, startScale, endScale, scaleDuration);

                transform.localScale = Vector3.one * newScale;

                if(stopCollisionScale)
                {
                    GetComponent<CircleCollider2D>().radius = m_originalCollisionWidth * (1.0f / newScale);
                }

                if(stopCollisionMoving)
                {
                    GetComponent<CircleCollider2D>().offset = m_originalCollisionOffset * (1.0f / newScale);
                }
            }
        }
        else
        {
            // The end state is endScale, so the final scale is kept
            // after completion.
            transform.localScale = Vector3.one * endScale;
            CompMessenger.Publish(messageOnScaleComplete);
            // Clearing the flag and the timer lets a later trigger replay the whole scale from the
            // start.
            m_bEnabled = false;
            m_timer = 0;

            if(stopCollisionScale)
            {
                GetComponent<CircleCollider2D>().radius = m_originalCollisionWidth * (1.0f / endScale);
            }

            if(stopCollisionMoving)
            {
                GetComponent<CircleCollider2D>().offset = m_originalCollisionOffset * (1.0f / endScale);
            }

            // Remove from update manager
            UpdateManager.Instance.AddDestructionJob(this);
        }
    }

    /// <summary>
    /// Runs on messageTrigger and hands the component to the update manager as a creation job,
    /// after which DoCreate enables updates. A trigger during a running scale does not reset
    /// m_timer.
    /// </summary>
    private void OnMessage()
    {
        m_bEnabled = true;
        UpdateManager.Instance.AddCreationJob(this);
    }

    public override void DoCreate()
    {
        EnableUpdates();
    }

    public override void DoDestroy()
    {
        DisableUpdates();
    }
}
