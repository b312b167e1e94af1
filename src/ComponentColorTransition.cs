/*
 * Blends the renderer material's color linearly from colorFrom to colorTo over transitionTime
 * seconds once triggered. Init subscribes the trigger and enable/disable messages and turns
 * updates on; when startEnabled is set, a transition starts straight away. OnTrigger starts a
 * transition only while enabled and idle, and it can sample the current material color as the
 * start. DoUpdate advances the elapsed time and writes the blended color; at the end it snaps to
 * the target and clears the trigger so another transition can start. Alpha is blended only when
 * transitionAlpha is set; otherwise the start alpha is kept.
 */
using UnityEngine;

public class ComponentColorTransition : ComponentBase 
{
	public ComponentMessages messageTrigger;
	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
	
	public bool isEnabled = true;
	public bool startEnabled = true;
	public bool fromCurrent = true;
	
	public bool transitionAlpha;
	
	public Color colorFrom;
	public Color colorTo;
	
	public float transitionTime;
	
	/// <summary>
	/// This flag is true while a transition runs, and OnTrigger ignores calls during that time.
	/// </summary>
	bool isTriggered;
	
	/// <summary>
	/// Seconds elapsed in the current transition; it goes back to 0 when the transition ends.
	/// </summary>
	float m_elapseTime;
	
	public override void Init()
	{
		Family = ComponentFamily.ANIMATION;
		
		CompMessenger.Listen(messageTrigger,new ComponentMessenger.ReceiveMessageDelegate(OnTrigger));
		
		CompMessenger.Listen(messageToEnable, new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
		CompMessenger.Listen(messageToDisable, new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
		
		OnEnable();
		
		// This starts without OnTrigger, so colorFrom is used as configured and is not sampled
		// from the material.
		if ( startEnabled )
			isTriggered = true;
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(messageTrigger,new ComponentMessenger.ReceiveMessageDelegate(OnTrigger));
		CompMessenger.Remove(messageToEnable, new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
		CompMessenger.Remove(messageToDisable, new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
	}
	
	public void OnEnable()
	{
		isEnabled = true;
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		isEnabled = false;
		DisableUpdates();
	}
	
	public void OnTrigger()
	{
		if(!isEnabled || isTriggered) return;
		
		isTriggered = true;
			
		if ( fromCurrent )
			colorFrom = GetComponent<Renderer>().material.color;
	}
	
	public override void DoUpdate(float deltaTime)
	{
		if(!isEnabled) return;
		
		if(isTriggered)
		{
			// Time is added before dividing. With transitionTime 2 and deltaTime 0.5, the frames
			// write blends of 0.25, 0.5, 0.75 and 1.0, and the next frame snaps. A transitionTime
			// of 0 goes straight to the snap.
			if(m_elapseTime < transitionTime)
			{
				m_elapseTime += deltaTime;
					
				float transitValue = m_elapseTime / transitionTime;
				Color tempCol = new Color();
				
				tempCol.r = colorFrom.r + ((colorTo.r - colorFrom.r) * transitValue);
				tempCol.g = colorFrom.g + ((colorTo.g - colorFrom.g) * transitValue);
				tempCol.b = colorFrom.b + ((colorTo.b - colorFrom.b) * transitValue);
				
				if ( transitionAlpha )
					tempCol.a = colorFrom.a + ((colorTo.a - colorFrom.a) * transitValue);
				else
					tempCol.a = colorFrom.a;
				
				GetComponent<Renderer>().material.color = tempCol;
			}
			else
			{
				// The final frame writes the exact target so the last blended step cannot leave
				// the color short of it.
				if ( transitionAlpha )
				{
					GetComponent<Renderer>().material.color = colorTo;
				}
				else
				{
					Color newColor = colorTo;
					newColor.a = colorFrom.a;
					GetComponent<Renderer>().material.color = newColor;
				}
				
				// Clearing the flag lets OnTrigger start another transition.
				isTriggered = false;
				
				m_elapseTime = 0;
			}
		}
	}
}
