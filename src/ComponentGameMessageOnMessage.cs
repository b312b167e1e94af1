/*
 * When MessageTrigger arrives, queues this component as a creation job. DoCreate later builds a
 * MessageObjectMessageReceived from the object's type and that trigger.
 */
using UnityEngine;

public class ComponentGameMessageOnMessage : ComponentBase {

	public ComponentMessages MessageTrigger;
	
	public override void Init() {
		Family = ComponentFamily.MESSAGING;
		CompMessenger.Listen(MessageTrigger, this.CreateMessage);
	}
	
	public override void CleanUp() {
		CompMessenger.Remove(MessageTrigger, this.CreateMessage);
	}

	public void CreateMessage() {
		UpdateManager.Instance.AddCreationJob(this);
	}
	
	public override void DoCreate() {
		new MessageObjectMessageReceived(GetAttribute<GameObjectType>(AttributeKeys.OBJECT_TYPE).Value, this.MessageTrigger);
	}
}
