/*
 * Replaces the plane sprite renderer's texture with a preset one when a configured message
 * arrives.
 */
using UnityEngine;

public class ComponentChangeMaterial : ComponentBase
{
    public Texture2D TextureToChange;
    public ComponentMessages MessageToChange;
    private ComponentPlaneSpriteRenderer m_spriteRenderer;

    public override void Init()
    {
        m_spriteRenderer = GetComponent<ComponentPlaneSpriteRenderer>();
        base.Init();
    }

    public void OnEnable()
    {
        Family = ComponentFamily.ANIMATION;
        // Listening starts and stops with Unity's enable and disable, so messages sent while the
        // component is disabled are ignored.
        CompMessenger.Listen(MessageToChange, OnMessage);
    }

    public void OnDisable()
    {
        CompMessenger.Remove(MessageToChange, OnMessage);
    }

    public void OnMessage()
    {
        m_spriteRenderer.Texture = TextureToChange;
        m_spriteRenderer.InitRenderer();
    }
}
