/*
 * Each time MessageTrigger arrives, creates a message-received object that carries that trigger
 * and the NULL object type.
 */
using UnityEngine;

public class ComponentUIGameMessageOnMessage : ComponentBase
{
    public ComponentMessages MessageTrigger;

    public override void Init()
    {
        CompMessenger.Listen(MessageTrigger, CreateMessage);
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(MessageTrigger, CreateMessage);
    }

    public void CreateMessage()
    {
        new MessageObjectMessageReceived(GameObjectType.NULL, MessageTrigger);
    }

}
