using UnityEngine;

/// <summary>
/// The final tally of a finished level. Sent as soon as it is built.
/// </summary>
public class MessageGameCompleteScore : Message
{
    private int m_darkDotsAlive;
    private int m_chargersCleared;
    private ulong m_finalScore;
    private int m_gold;

    public MessageGameCompleteScore(int darkDotsAlive, int chargersCleared, ulong finalScore, int gold)
    {
        m_darkDotsAlive = darkDotsAlive;
        m_chargersCleared = chargersCleared;
        m_finalScore = finalScore;
        m_gold = gold;
        Publish();
    }

    public int DarkDotsAlive
    {
        get { return m_darkDotsAlive; }
    }

    public int ChargersCleared
    {
        get { return m_chargersCleared; }
    }

    public ulong FinalScore
    {
        get { return m_finalScore; }
    }

    public int Gold
    {
        get { return m_gold; }
    }
}
