using UnityEngine;

/// <summary>
/// The score shown in a level changed. Sent as soon as it is built.
/// </summary>
public class MessageScoreUpdate : Message
{
    private int m_scoreMultiplier;
    private ulong m_scorePoints;

    public MessageScoreUpdate(int scoreMultiplier, ulong scorePoints)
    {
        m_scoreMultiplier = scoreMultiplier;
        m_scorePoints = scorePoints;
        Publish();
    }

    public int ScoreMultiplier
    {
        get { return m_scoreMultiplier; }
    }

    public ulong ScorePoints
    {
        get { return m_scorePoints; }
    }
}
