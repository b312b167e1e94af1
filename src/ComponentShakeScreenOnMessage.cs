/*
 * Starts a camera shake when messageTrigger arrives and, if messageOnComplete is set, publishes
 * that message once the shake's duration has passed. OnTrigger arms a countdown that DoUpdate
 * decrements. The enable and disable messages gate both triggering and updates, and disabling
 * drops any pending completion.
 */
using GAMBIT;
using UnityEngine;

public class ComponentShakeScreenOnMessage : ComponentBase 
{
    public ComponentMessages messageTrigger;
    public float shakeDuration = 1.0f;
    public ComponentMessages messageToEnable;
    public ComponentMessages messageToDisable;
    public bool isEnabled = true;
    public ComponentMessages messageOnComplete;

    private float m_Timer = 0f;
    /// <summary>
    /// True means no completion is pending; starting true keeps DoUpdate from publishing before the
    /// first trigger.
    /// </summary>
    private bool messageFired = true;

    public override void Init()
    {
        Family = ComponentFamily.ANIMATION;
        CompMessenger.Listen(messageTrigger, OnTrigger);
        CompMessenger.Listen(messageToEnable, OnEnable);
        CompMessenger.Listen(messageToDisable, OnDisable);
    }

    public override void CleanUp()
    {
        Family = ComponentFamily.ANIMATION;
        CompMessenger.Remove(messageTrigger, OnTrigger);
        CompMessenger.Remove(messageToEnable, OnEnable);
        CompMessenger.Remove(messageToDisable, OnDisable);
    }

    public void OnEnable()
    {
        isEnabled = true;
        EnableUpdates();
    }

    public void OnDisable()
    {
        isEnabled = false;
        DisableUpdates();
        messageFired = true;
        m_Timer = 0.0f;
    }

    public void OnTrigger()
    {
        if(!isEnabled)
        {
            return;
        }

        CameraManager.Instance.ShakeCamera(shakeDuration);
        m_Timer = shakeDuration;
        messageFired = false;
    }

    public override void DoUpdate(float deltaTime) 
    {
        base.DoUpdate(deltaTime);

        if(isEnabled && messageOnComplete != ComponentMessages.NONE && !messageFired)
        {
            // The message goes out on the first update after the timer reaches zero: a duration of
            // 1 with steps of 0.4 gives 0.6, 0.2 and -0.2, then the publish on the fourth update.
            if(m_Timer > 0f)
            {
                m_Timer -= deltaTime;
            }
            else // Shake is complete
            {
                m_Timer = 0;
                CompMessenger.Publish(messageOnComplete);
                messageFired = true;
            }
        }
    }
}
