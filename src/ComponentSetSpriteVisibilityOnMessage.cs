/*
 * Shows or hides a sprite by setting its renderer colour's alpha to 1 or 0 in response to two
 * configurable messages, and can start hidden.
 */
using UnityEngine;


[RequireComponent(typeof(SpriteRenderer))]
public class ComponentSetSpriteVisibilityOnMessage : ComponentBase
{
    public ComponentMessages messegeForVisible;
    public ComponentMessages messageForInvisible;
    public bool IsVisibleOnStart = true;

    private SpriteRenderer m_renderer;
    /// <summary>
    /// Holds the renderer's colour as read in Init. Only its alpha changes afterwards, so the RGB
    /// stays as first read, and any original partial alpha is replaced by 0 or 1.
    /// </summary>
    private Color m_defaultColor;

    public override void Init()
    {
        m_renderer = GetComponent<SpriteRenderer>();
        m_defaultColor = m_renderer.color;

        base.Init();
        Family = ComponentFamily.ANIMATION;

        if(!IsVisibleOnStart)
        {
            m_defaultColor.a = 0;
            m_renderer.color = m_defaultColor;
        }

        CompMessenger.Listen(messegeForVisible, SetVisible);
        CompMessenger.Listen(messageForInvisible, SetInvisible);
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(messegeForVisible, SetVisible);
        CompMessenger.Remove(messageForInvisible, SetInvisible);
    }

    public void SetVisible()
    {
        m_defaultColor.a = 1f;
        m_renderer.color = m_defaultColor;
    }

    public void SetInvisible()
    {
        m_defaultColor.a = 0;
        m_renderer.color = m_defaultColor;
    }

}
