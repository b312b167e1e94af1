/*
 * Runs a sequence of timeouts and publishes a message as each one elapses. TimeOut, Variance and
 * MessageOnTimeOut are read in parallel at m_timeOutIndex. ResetTimer loads that entry's message,
 * adds its duration (plus random jitter when randomVariance is set) and then advances the index
 * with wrap-around. SYS_ENABLE restarts the sequence from index 0. The enable and disable messages
 * pause and resume the countdown, and they restart it when resetOnEnable is set.
 */
using UnityEngine;

public class ComponentCountDownTimer : ComponentBase
{
	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
	
	public bool timerEnabled = true;
	
	/// <summary>
	/// MessageOnTimeOut needs at least TimeOut.Length entries, and so does Variance when
	/// randomVariance is set.
	/// </summary>
	public float[] TimeOut;
	public float[] Variance;
	public ComponentMessages[] MessageOnTimeOut;
	public bool Looping;
	public bool randomVariance;
	
	public bool resetOnEnable = true;
	/// <summary>
	/// The first timeout fires on the next update: m_timer is zeroed after ResetTimer, but the
	/// loaded message and the index advance remain.
	/// </summary>
	public bool startTimedOut;
	
	float m_timer;
	
	ComponentMessages m_messageToPublish;
	
	bool m_bEnabled;
	
	int m_timeOutIndex;
	
	public override void Init()
	{
		base.Init();
		
		Family = ComponentFamily.TIME;
		
		CompMessenger.Listen(messageToEnable, new ComponentMessenger.ReceiveMessageDelegate(OnEnableTimer));
		CompMessenger.Listen(messageToDisable, new ComponentMessenger.ReceiveMessageDelegate(OnDisableTimer));
		
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE,new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE,new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
	}
	
	public void OnEnable()
	{
		m_timeOutIndex = 0;
		
		m_bEnabled = timerEnabled;
		
		// Zeroed first because ResetTimer adds to m_timer instead of assigning it.
		m_timer = 0;
		
		ResetTimer();
		
		if ( startTimedOut )
			m_timer = 0;
		
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		DisableUpdates();
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(messageToEnable,new ComponentMessenger.ReceiveMessageDelegate(OnEnableTimer));
		CompMessenger.Remove(messageToDisable,new ComponentMessenger.ReceiveMessageDelegate(OnDisableTimer));
		
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE,new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE,new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
	}
	
	public override void DoUpdate(float deltaTime)
	{
		if(!m_bEnabled) return;
		
		// Overshoot carries forward: a remainder of -0.02 followed by a next duration of 1.0 gives
		// 0.98.
		m_timer -= deltaTime;
		
		if(m_timer <= 0.0f)
		{
			CompMessenger.Publish(m_messageToPublish);
			
			// Index 0 here means the last entry was just used. Take TimeOut {1,2} without Looping:
			// the message at 1 s loads entry 1, and the message at 3 s stops the timer. A single
			// entry fires once.
			if(Looping || m_timeOutIndex != 0)
				ResetTimer();
			else
				m_bEnabled = false;
		}
	}
	
	void OnEnableTimer()
	{
		m_bEnabled = true;
		
		if ( resetOnEnable )
		{
			m_timer = 0;
			ResetTimer();
			
			if ( startTimedOut )
				m_timer = 0;
		}
	}
	
	void OnDisableTimer()
	{
		m_bEnabled = false;
	}
	
	void ResetTimer()
	{
		m_messageToPublish = MessageOnTimeOut[m_timeOutIndex];
		
		m_timer += TimeOut[m_timeOutIndex];
		
		if ( randomVariance )
		{
			// The jitter is drawn between -v and v. A negative total is clamped to 0, which fires
			// on the next update.
			m_timer += Random.Range(-Variance[m_timeOutIndex],Variance[m_timeOutIndex]);
			
			if ( m_timer <= 0 )
				m_timer = 0;
		}
		
		// The pre-increment and modulo store the wrapped index, for example 1 becoming 0 when
		// TimeOut.Length is 2.
		m_timeOutIndex = (++m_timeOutIndex) % TimeOut.Length;
	}
}
