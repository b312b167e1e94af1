/*
 * Holds a tap position with a timeout value and an enabled flag that starts false.
 */
using UnityEngine;

public class InputTouchTimeOut
{
	public Vector2 m_tapPosition;
	public float m_timeOut;
	public bool m_enabled;
	public InputTouchTimeOut(Vector2 pos,float timeout)
	{
		m_enabled = false;
		m_tapPosition = pos;
		m_timeOut = timeout;
	}
}
