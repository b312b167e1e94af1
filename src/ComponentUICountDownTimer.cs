/*
 * Counts down through a list of timeouts and publishes the matching message as each one expires.
 * TimeOut, Variance and MessageOnTimeOut are parallel arrays read at the same index. ResetTimer
 * loads one entry and advances the index. Unity's Update runs the countdown, and MessageToEnable
 * starts it if it has stopped.
 */
using UnityEngine;
using GAMBIT;

public class ComponentUICountDownTimer : ComponentBase
{
    public ComponentMessages MessageToEnable;
    public float[] TimeOut;
    public float[] Variance;
    public ComponentMessages[] MessageOnTimeOut;
    public bool timerEnabled = true;
    public bool resetOnEnable = true;
    public bool Looping = false;
    public bool randomVariance = false;
    public bool startTimedOut = false;

    private float m_timer;
    private bool m_bEnabled;
    /// <summary>
    /// Index of the next entry to load, not of the running one; it wraps modulo TimeOut.Length.
    /// </summary>
    private int m_timeOutIndex;
    private ComponentMessages m_messageToPublish;

    public override void Init()
    {
        base.Init();
        CompMessenger.Listen(MessageToEnable, OnEnableTimer);
        m_timeOutIndex = 0;
        m_bEnabled = timerEnabled;

        ResetTimer();
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(MessageToEnable, OnEnableTimer);
    }

    void Update()
    {
        if (!m_bEnabled)
        {
            return;
        }

        m_timer -= Time.deltaTime;

        if (m_timer <= 0f)
        {
            CompMessenger.Publish(m_messageToPublish);

            // Without Looping, the run stops after the message whose load wrapped the index to 0:
            // with three entries, entries 0, 1 and 2 each fire once.
            if (Looping || m_timeOutIndex != 0)
            {
                ResetTimer();
            }
            else
            {
                m_bEnabled = false;
            }
        }
    }

    private void OnEnableTimer()
    {
        m_bEnabled = true;
        if (resetOnEnable)
        {
            // The timer is zeroed first because ResetTimer adds to it. The index is not rewound,
            // so the next entry in sequence is loaded. startTimedOut then zeroes the timer again,
            // so the message fires on the next Update.
            m_timer = 0.0f;
			ResetTimer ();
			if(startTimedOut)
			{ m_timer = 0.0f; }
        }
    }



    private void ResetTimer()
    {
        m_messageToPublish = MessageOnTimeOut[m_timeOutIndex];

        // Added rather than assigned, so an overshoot carries over: a timer at -0.02 plus a
        // 2-second timeout gives 1.98.
        m_timer += TimeOut[m_timeOutIndex];

        if(randomVariance)
        {
            // A negative result is clamped to zero, which fires on the next update.
            m_timer += Random.Range(-Variance[m_timeOutIndex], Variance[m_timeOutIndex]);

            if(m_timer <= 0.0f)
            {
                m_timer = 0.0f;
            }
        }

        m_timeOutIndex = (m_timeOutIndex += 1) % TimeOut.Length;
    }
}
