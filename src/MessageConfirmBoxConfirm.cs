using UnityEngine;

/// <summary>
/// The answer of a confirmation box: the ID of the button pressed. Sent as soon as it is built.
/// </summary>
public class MessageConfirmBoxConfirm : Message
{
    private string m_id;

    public MessageConfirmBoxConfirm(string id)
    {
        m_id = id;
        Publish();
    }

    public string ID
    {
        get { return m_id; }
    }
}
