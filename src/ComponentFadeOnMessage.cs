/*
 * Fades the renderer material's alpha from startAlpha to endAlpha over duration seconds after
 * messageTrigger arrives, then publishes messageOnFadeComplete; DoUpdate advances the fade only
 * while m_bIsEnabled is set.
 */
using UnityEngine;

public class ComponentFadeOnMessage : ComponentBase {

	public ComponentMessages messageTrigger;

	public float duration = 1f;
	public float startAlpha = 1f;
	public float endAlpha;

	public ComponentMessages messageOnFadeComplete;

	private bool m_bIsEnabled = false;
	private float m_elapseTime;
	private Color m_oriColor;

	public override void Init() {
		base.Init();
	}

	public void OnEnable() {
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageTrigger, OnMessage);

		EnableUpdates();

		m_bIsEnabled = false;
		m_elapseTime = 0;
		m_oriColor = new Color(0.5f, 0.5f, 0.5f, startAlpha);
		GetComponent<Renderer>().material.color = m_oriColor;
	
		// With messageTrigger set to NONE the fade starts at once on enable.
		if(messageTrigger == ComponentMessages.NONE) {
			OnMessage();
		}
	}

	public void OnDisable() {
		CompMessenger.Remove(messageTrigger, OnMessage);

		DisableUpdates();
	}

	public void OnMessage() {
		m_bIsEnabled = true;
		m_elapseTime = 0f;
		m_oriColor = new Color(0.5f, 0.5f, 0.5f, startAlpha);
		GetComponent<Renderer>().material.color = m_oriColor;
	}

	public override void DoUpdate(float deltaTime) {
		base.DoUpdate(deltaTime);
		if(m_bIsEnabled) {
			m_elapseTime += deltaTime;

			float newAlpha;
			// Example: duration 1 and alpha going from 1 to 0 give 0.75 at elapsed 0.25. At or
			// past duration, alpha snaps to endAlpha and the completion message is published once,
			// because the flag is cleared.
			if(m_elapseTime < duration) {
				newAlpha = Mathf.Lerp(startAlpha, endAlpha, m_elapseTime / duration);
			} else {
				newAlpha = endAlpha;
				CompMessenger.Publish(messageOnFadeComplete);
				m_bIsEnabled = false;
			}

			m_oriColor.a = newAlpha;
			GetComponent<Renderer>().material.color = m_oriColor;
		}
	}
}
