/*
 * Tints the renderer's material for a brief burst when a configured message arrives, then restores
 * the remembered colour and publishes an end message. Start records the starting colour, and the
 * update manager drives DoUpdate, which counts the burst down and, when flashing is set, toggles
 * between the tinted and original colours. Triggers only take effect after OnEnable has subscribed
 * the component to updates.
 */
using UnityEngine;

public class ComponentBlink : ComponentBase
{
    /// <summary>
    /// Fallback grey, used until OnUpdateOriginal captures the real material colour.
    /// </summary>
    private Color m_original = new Color(0.5f, 0.5f, 0.5f, 1f);
    private bool m_hasOriginal;
    public Color blinkColor = ComponentSettings.Blink_HurtColor;
    
    public ComponentMessages MessageToBlink;
    public ComponentMessages MessageToEnd;
    public ComponentMessages messageOnEnd;
    public ComponentMessages messageToEnable;
    public ComponentMessages messageToDisable;
    public ComponentMessages messageUpdateOriginal;
    public bool flashing;
    public float flashInterval;

    private float m_timer;
    private float m_flashTimer;
    private bool m_flashFlag;
    
    //INITALIZE
    public override void Init()
    {
        Family = ComponentFamily.ANIMATION;
        CompMessenger.Listen(MessageToBlink, OnTrigger);
        CompMessenger.Listen(MessageToEnd, OnTriggerOff);
        CompMessenger.Listen(messageUpdateOriginal, OnUpdateOriginal);
        CompMessenger.Listen(messageToEnable, OnEnable);
        CompMessenger.Listen(messageToDisable, OnDisable);
        
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    }
    public override void CleanUp()
    {
        CompMessenger.Remove(MessageToBlink, OnTrigger);
        CompMessenger.Remove(MessageToEnd, OnTriggerOff);
        CompMessenger.Remove(messageUpdateOriginal, OnUpdateOriginal);
        CompMessenger.Remove(messageToEnable, OnEnable);
        CompMessenger.Remove(messageToDisable, OnDisable);
        
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }
    public void OnEnable()
    {
        m_timer = 0.0f; //Ensure that blink will end.
        // Restores the untinted colour in case the object was disabled mid-blink; this is skipped
        // until a colour has been captured.
        if(m_hasOriginal) GetComponent<Renderer>().material.color = m_original;
        EnableUpdates();
    }
    public void OnDisable()
    {
        DisableUpdates();
    }
    private void Start()
    {
        OnUpdateOriginal();
    }
    public override void DoUpdate(float deltaTime)
    {
        //Handles triggered time. Resets once timer runs out.
        if(m_timer > 0)
        {
            m_timer -= deltaTime;
            if(flashing) FlashUpdate(deltaTime);
            if(m_timer <= 0) 
            {
                // The colour is restored before the end message goes out, so listeners see the
                // original colour.
                OnTriggerOff();
                CompMessenger.Publish(messageOnEnd);
            }
        }
    }
    //Trigger object to display blink effect.
    public void OnTrigger()
    {
        // AutoUpdate is true only after EnableUpdates; without this check, a tint applied while
        // disabled would never be cleared, because DoUpdate would not run.
        if(!AutoUpdate) return;
        // The burst lasts 0.1 seconds, so at a deltaTime of 0.025 it ends after about four
        // updates.
        m_timer = 0.1f;
        m_flashTimer = flashInterval;
        // Colours add channel by channel, so a grey of 0.5 plus a blink of (0.5, 0, 0) gives (1,
        // 0.5, 0.5).
        ApplyColour(m_original + blinkColor);
    }
    //Stops displaying blink effect.
    private void OnTriggerOff()
    {      
        ApplyColour(m_original);
        m_timer = 0.0f;
        m_flashTimer = 0.0f;
        m_flashFlag = false;    
    }
    private void FlashUpdate(float deltaTime)
    {
        m_flashTimer -= deltaTime;
        // The flag is false after a trigger, so the first toggle reapplies the tint, and the
        // toggle after that shows the original.
        if(m_flashTimer <= 0.0f)
        {
            if(m_flashFlag)
            {
                ApplyColour(m_original);
            }
            else
            {
                ApplyColour(m_original + blinkColor);
            }
            m_flashFlag = !m_flashFlag;
            m_flashTimer = flashInterval;
        }
    }
    private void ApplyColour(Color color)
    {
        // The alpha comes from the current material, so only RGB changes.
        color.a = GetComponent<Renderer>().material.color.a;
        GetComponent<Renderer>().material.color = color;
    }
    /**
     * \brief Adjusts the original colour of the object after processing all
     * other components.
     */
    public void OnUpdateOriginal()
    {
        // Call this again after other components change the material colour, otherwise the blink
        // restores an older colour.
        m_original = GetComponent<Renderer>().material.color;
        m_hasOriginal = true;
    }
}
