/*
 * On MessageTrigger, moves this object's flock agent, found by the ID in its AGENT_BODY attribute,
 * to the centre of FlockEngine's polygon; the listener follows Unity's enable and disable.
 */
using UnityEngine;

public class ComponentRegroupAgentWithFlock : ComponentBase {
	public ComponentMessages MessageTrigger;
	
	public ComponentRegroupAgentWithFlock()
	{
	}
	
	public void OnEnable()
	{
		Family = ComponentFamily.MOVEMENT;
		CompMessenger.Listen(MessageTrigger, OnMessage);
	}
	
	public void OnDisable()
	{
		CompMessenger.Remove(MessageTrigger, OnMessage);
	}
	
	public void OnMessage()
	{
		FlockManager.Instance.SetAgentPosition(GetAttribute<AgentBody>(AttributeKeys.AGENT_BODY).Value.ID,
			Polygon.CentreOfPolygon(FlockEngine.Instance.PolygonPoints));
	}
}
