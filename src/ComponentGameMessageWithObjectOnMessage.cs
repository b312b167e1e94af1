using UnityEngine;

/// <summary>
/// Upon receiving the trigger message, publishes a game message that carries this game object.
/// </summary>
public class ComponentGameMessageWithObjectOnMessage : ComponentBase 
{
    public ComponentMessages MessageTrigger;

	public void OnEnable()
	{
		// make sure to set family
		Family = ComponentFamily.MESSAGING;

		// Subscribing here and removing in OnDisable keeps exactly one listener per enable cycle;
		// enabling twice without a disable would register the handler twice.
		CompMessenger.Listen(MessageTrigger, CreateMessage);
	}
	
	public void OnDisable()
	{
		CompMessenger.Remove(MessageTrigger, CreateMessage);
	}

	public void CreateMessage()
	{
        // Constructing the message is enough to send it; the instance itself is not kept.
        new MessageGameObjectMessageReceived(this.gameObject, MessageTrigger);
	}
}
