using UnityEngine;

/// <summary>
/// Base of every game message. A message publishes itself from its constructor by calling
/// Publish; Messenger keeps it until its Delay has run down and then hands it to the listeners of
/// its type.
/// </summary>
public abstract class Message
{
    private float m_delay;

    /// <summary>
    /// Seconds that Messenger.Update waits before delivering this message; 0 delivers it on the
    /// next update.
    /// </summary>
    public float Delay
    {
        get { return m_delay; }
        set { m_delay = value; }
    }

    protected void Publish()
    {
        Messenger.Publish(this);
    }
}
