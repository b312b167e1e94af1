using UnityEngine;

/// <summary>
/// The dialogue string now shown. Sent as soon as it is built.
/// </summary>
public class MessageTutorialString : Message
{
    private string m_message;

    public MessageTutorialString(string message)
    {
        m_message = message;
        Publish();
    }

    public string Message
    {
        get { return m_message; }
    }
}
