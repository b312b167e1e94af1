using UnityEngine;

/// <summary>
/// Shows or hides the element buttons. Sent as soon as it is built.
/// </summary>
public class MessageShowElemButtons : Message
{
    private bool m_isActive;

    public MessageShowElemButtons(bool isActive)
    {
        m_isActive = isActive;
        Publish();
    }

    public bool IsActive
    {
        get { return m_isActive; }
    }
}
