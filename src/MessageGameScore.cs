using UnityEngine;

/// <summary>
/// Points scored by an object that was hit or destroyed. Sent as soon as it is built.
/// </summary>
public class MessageGameScore : Message
{
    private int m_scoreMultiplier;
    private int m_scorePoints;

    public MessageGameScore(int scoreMultiplier, int scorePoints)
    {
        m_scoreMultiplier = scoreMultiplier;
        m_scorePoints = scorePoints;
        Publish();
    }

    public int ScoreMultiplier
    {
        get { return m_scoreMultiplier; }
    }

    public int ScorePoints
    {
        get { return m_scorePoints; }
    }
}
