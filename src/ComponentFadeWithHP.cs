/*
 * Each time messageTrigger arrives, sets the renderer material's alpha to current HP divided by
 * the HP read at start. Start waits for the end of the first frame before it reads the HP
 * attribute and the full HP.
 */
using UnityEngine;
using System.Collections;

public class ComponentFadeWithHP : ComponentBase {
	
	public ComponentMessages messageTrigger;
	
	private float m_fullHP;
	private float m_currentAlpha;
	private Attribute<float> m_hpAttrib;
	
	private IEnumerator Start() {
		yield return new WaitForEndOfFrame();
		
		m_hpAttrib = this.GetAttribute<float>(AttributeKeys.HP);
		m_currentAlpha = GetComponent<Renderer>().material.color.a;
		m_fullHP = m_hpAttrib.Value;
	}
	
	public void OnEnable() {
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageTrigger, OnMessage);
	}

	public void OnDisable() {
		CompMessenger.Remove(messageTrigger, OnMessage);
	}
	
	public void OnMessage() {
		// Messages that arrive before Start has read the attribute are ignored.
		if(m_hpAttrib == null)
			return;
		
		m_currentAlpha = m_hpAttrib.Value / m_fullHP;
		
		Color newColor = GetComponent<Renderer>().material.color;
		newColor.a = m_currentAlpha;
		GetComponent<Renderer>().material.color = newColor;
	}
}
