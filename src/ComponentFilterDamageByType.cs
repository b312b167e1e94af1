/*
 * When messageToFilterDamage arrives, scales the DAMAGE_RECEIVED attribute by a factor chosen from
 * the damage source's type, then publishes messageOnFilteredDamage so the next stage reads the new
 * value. Messages switch the filter on and off, and SYS_ENABLE switches it back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentFilterDamageByType : ComponentBase {

	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
	public ComponentMessages messageToFilterDamage;
	public ComponentMessages messageOnFilteredDamage;

	[Tooltip("Types of GameObjects to filter")]
	public List<GameObjectType> filteredTypes;
	[Tooltip("Damage factor applied on to filtered type. Corresponds to filteredTypes. 1.0 if mismatch.")]
	public List<float> filteredFactor;
	[Tooltip("Controls if message is published when there is no damage")]
	public bool messageIfBlocked;
	[Tooltip("If checked, damage from all non-filtered types will be set to 0")]
	public bool blockAllOthers = true;
	
	public bool m_bEnabled = true;
	
	public override void Init() {
		Family = ComponentFamily.ATTRIBUTES;
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnFilterEnable);
		CompMessenger.Listen(messageToEnable, OnFilterEnable);
		CompMessenger.Listen(messageToDisable, OnFilterDisable);
		CompMessenger.Listen(messageToFilterDamage, OnIncomingDamage);
	}
	
	public override void CleanUp() {
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnFilterEnable);
		CompMessenger.Remove(messageToEnable, OnFilterEnable);
		CompMessenger.Remove(messageToDisable, OnFilterDisable);
		CompMessenger.Remove(messageToFilterDamage, OnIncomingDamage);
	}
	
	public void OnFilterEnable() {
		m_bEnabled = true;
	}
	
	public void OnFilterDisable() {
		m_bEnabled = false;
	}
	
	public void OnIncomingDamage() {
		// While the filter is disabled nothing is published, so downstream listeners get no damage
		// message at all.
		if(!m_bEnabled)
			return;
		
		float dmgReceived = this.GetAttribute<float>(AttributeKeys.DAMAGE_RECEIVED).Value;
		GameObjectType inflictor = this.GetAttribute<GameObjectType>(AttributeKeys.DAMAGE_SOURCE).Value;
		
		float factor = 1f;
		
		// filteredTypes and filteredFactor are parallel lists. IndexOf returns the first match, so
		// a duplicated type uses the factor at its first position.
		int indexType = filteredTypes.IndexOf(inflictor);
		
		// Example: with blockAllOthers set, a source missing from filteredTypes gets factor 0. A
		// listed type whose index has no entry in filteredFactor gets 1.
		if(indexType == -1) {
			if(blockAllOthers)
				factor = 0f;
			else
				factor = 1f;
		} else {
			if(indexType >= filteredFactor.Count)
				factor = 1f;
			else {
				factor = filteredFactor[indexType];
			}
		}
		
		// Fully blocked damage is dropped: the attribute is left unchanged and nothing is
		// published, unless messageIfBlocked asks for a zero-damage message.
		if(factor == 0 && !messageIfBlocked)
			return;
		
		float dmgFinal = dmgReceived * factor;
		
		this.SetAttribute<float>(AttributeKeys.DAMAGE_RECEIVED, dmgFinal);		
		
		CompMessenger.Publish(messageOnFilteredDamage);
	}
}
