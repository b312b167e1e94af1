/*
 * Fades a UI Image's alpha from startAlpha to endAlpha over duration after messageTrigger arrives,
 * or straight after Init when the trigger is NONE, then publishes messageOnFadeComplete once. The
 * colour's RGB is reread at each start, and only the alpha changes.
 */
using UnityEngine;
using GAMBIT;

public class ComponentUIFadeOnMessage : ComponentBase 
{
	public ComponentMessages messageTrigger;
	public float startAlpha = 1.0f;
	public float endAlpha;
	public float duration = 1.0f;
    public ComponentMessages messageOnFadeComplete;
	private bool m_bIsEnabled;
	private float m_elapseTime;
	private Color m_oriColor;
	
	public override void Init() 
	{
	    base.Init();
		CompMessenger.Listen(messageTrigger, OnMessage);
		m_bIsEnabled = false;
		m_elapseTime = 0;
		
		m_oriColor = GetComponent<UnityEngine.UI.Image>().color;
        m_oriColor.a = startAlpha;
        GetComponent<UnityEngine.UI.Image>().color = m_oriColor;

		if(messageTrigger == ComponentMessages.NONE)
		{
			OnMessage();
		}
	}	
	
	public void OnMessage()
	{
		m_bIsEnabled = true;
		m_elapseTime = 0;
		// A new trigger during a fade restarts it from startAlpha.
		m_oriColor = GetComponent<UnityEngine.UI.Image>().color;
		m_oriColor.a = startAlpha;
		GetComponent<UnityEngine.UI.Image>().color = m_oriColor;
	}

	void Update () 
	{
		if(m_bIsEnabled)
		{
			m_elapseTime += Time.deltaTime;

			float newAlpha = 0f;
			if(m_elapseTime < duration)
			{
				// The fade is linear in time: startAlpha 1, endAlpha 0 and duration 2 give an
				// alpha of 0.75 after half a second.
				newAlpha = Mathf.Lerp(startAlpha,endAlpha,m_elapseTime/duration);
			}
			else
			{
                newAlpha = endAlpha;
				CompMessenger.Publish(messageOnFadeComplete);
				m_bIsEnabled = false;
			}

			m_oriColor.a = newAlpha;
			GetComponent<UnityEngine.UI.Image>().color = m_oriColor;
        }
	}
}
