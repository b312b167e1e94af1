/*
 * Carries a position; the constructor stores it and then calls Publish.
 */
using UnityEngine;

public class MessageChargerFullClear : Message
{
    public MessageChargerFullClear(Vector3 pos)
    {
        m_position = pos;
        Publish();
    }

	public Vector3 Position
	{
		get { return m_position; }
	}

    Vector3 m_position;
}
