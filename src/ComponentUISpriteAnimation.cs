/*
 * Waits for MessageToActivate, then copies its own frame range, wrap mode and end message into the
 * required sibling animator and rewinds it. This lets the shared sprite animator be reconfigured
 * and restarted by a message.
 */
using UnityEngine;

/*
 * This visual animator is to animate the object through the sheet
 */
[RequireComponent(typeof(ComponentUISpriteAnimator))]
public class ComponentUISpriteAnimation : ComponentBase
{
    public ComponentMessages MessageToActivate;
    public ComponentMessages MessageOnEnd;

    public int StartFrame;
    public int EndFrame;
    public WrapMode PlayMode;

    private ComponentUISpriteAnimator m_animator;
    public override void Init()
    {
        base.Init();
        m_animator = GetComponent<ComponentUISpriteAnimator>();
		CompMessenger.Listen(MessageToActivate, InitAnimation);
    }
    
    private void InitAnimation() 
    {
        m_animator.StartFrame = StartFrame;
        m_animator.EndFrame = EndFrame;
        m_animator.PlayMode = PlayMode;
        m_animator.MessageOnEnd = MessageOnEnd;
        m_animator.ResetAnimation();
    }
}
