/*
 * Grows or shrinks a UI object's uniform local scale from startScale to endScale over
 * scaleDuration seconds once messageTrigger arrives. Init subscribes to the trigger and can snap
 * the object to startScale up front. OnMessage only sets the enabled flag. Update then drives the
 * tween from the accumulated timer, using an ease-out, ease-in or linear curve. When the timer
 * passes the duration, Update publishes messageOnScaleComplete, disables itself and zeroes the
 * timer, so a later trigger replays the scale from the start.
 */
using UnityEngine;
using GAMBIT.Framework;

/*
 * This component is for scaling a user interface object
 */

public class ComponentUIScale : ComponentBase
{

    public ComponentMessages messageTrigger;
    public bool startEnabled;
	public bool enableEaseOut;
	public bool enableEaseIn;
	public ComponentMessages messageOnScaleComplete;
    public bool startPrescaled = true;
    public float startScale = 0.1f;
    public float endScale = 1.0f;
	
	public float scaleDuration = 1.0f;
    private float m_timer;
    private bool m_bEnabled;
    private float m_originalCollisionWidth;
    private Vector3 m_originalCollisionOffset;
	
    public override void Init()
	{
		CompMessenger.Listen(messageTrigger, OnMessage);
		if (startPrescaled) {
            this.transform.localScale = Vector3.one * startScale;
        }
        m_bEnabled = startEnabled;

        m_timer = 0.0f;
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(messageTrigger, OnMessage);
    }

    void Update()
    {
        if (!m_bEnabled)
        {
            return;
        }
        if (m_timer < scaleDuration)
        {
            m_timer += Time.deltaTime;
			// When both easing flags are set, each frame returns before any scaling while the
			// timer keeps advancing, so the completion message is still published once the
			// duration passes.
			if (enableEaseIn && enableEaseOut) {
				if (Debug.isDebugBuild) {
					Debug.LogError("Ease and Ease Out both enabled for" + this.gameObject.name);
				}
				return;
			}

			if (enableEaseOut) {
				float scaleAmount = MotionTweener.EaseOutCirc(m_timer, startScale, endScale, scaleDuration);
				this.transform.localScale = Vector3.one * scaleAmount;
			}
			else if (enableEaseIn) {
				float scaleAmount = MotionTweener.EaseInCubic(m_timer, startScale, endScale, scaleDuration);
				this.transform.localScale = Vector3.one * scaleAmount;
			}
			else {
				float scaleAmount = MotionTweener.LinearTween(m_timer, startScale, endScale, scaleDuration);
				this.transform.localScale = Vector3.one * scaleAmount;
			}			
        }
        else
        {

	        CompMessenger.Publish(messageOnScaleComplete);
            m_bEnabled = false;
            m_timer = 0.0f;
        }
    }

    private void OnMessage()
    {
        m_bEnabled = true;

    }
}
