using UnityEngine;

/// <summary>
/// Use this component when it is placed on a GameObject
/// to publish messages to certain GameObjects. This component
/// is mostly used by triggers and is not recommended to any
/// other GameObjects.
/// </summary>
/// <remarks>
/// CAUTION! DO NOT CHANGE THIS WITHOUT PERMISSION.
/// </remarks>
public class ComponentMessageOnGameMessage : ComponentBase
{
	/// <summary>
	/// Initialize the message component.
	/// </summary>
	public override void Init()
	{
		Family = ComponentFamily.MESSAGING;
		// Enable and disable arrive as component messages, so the global listener below follows
		// the component's own on/off state.
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
	}

	public void OnEnable()
	{
		// Listens on the global messenger, so every enabled instance reacts to every
		// MessagePublishObjectMessage, whatever object it names.
		Messenger.Listen( typeof(MessagePublishObjectMessage), OnPublishMessage );
	}

	public void OnDisable()
	{
		Messenger.Remove( typeof(MessagePublishObjectMessage), OnPublishMessage );
	}
	
	/// <summary>
	/// Cleaning up of class.
	/// </summary>
	public override void CleanUp()
	{
		// The global listener is not removed here; it is only dropped through OnDisable.
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	/// <summary>
	/// On publish event, publish the custom messages.
	/// </summary>
	public void OnPublishMessage( Message m )
	{
        // The handler is registered only for this message type, so the cast matches what it
        // receives.
        MessagePublishObjectMessage publishMessage = (MessagePublishObjectMessage)m;
		CompMessenger.Publish(publishMessage.ComponentMessageToPublish);
	}
}
