/*
 * Sends a score message with a multiplier and points when ScoreTrigger arrives, either once or
 * every time depending on Recurring. Init snapshots the configured values so that SYS_ENABLE can
 * restore them after a one-shot trigger has zeroed them.
 */
using UnityEngine;
using GAMBIT;

public class ComponentScore : ComponentBase
{
    public ComponentMessages ScoreTrigger;
    public bool Recurring;
    public int ScoreMultiplier;
    public int ScorePoints;

    private int m_multiplier;
    private int m_points;

    public override void Init()
    {
        Family = ComponentFamily.MESSAGING;
        CompMessenger.Listen(ScoreTrigger, OnScoreTrigger);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);

        m_multiplier = ScoreMultiplier;
        m_points = ScorePoints;
    }

    public void OnEnable()
    {
        ScoreMultiplier = m_multiplier;
        ScorePoints = m_points;
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(ScoreTrigger, OnScoreTrigger);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
    }

    private void OnScoreTrigger()
    {
        // Nothing is sent when both values are zero or below, which is also how a spent one-shot
        // is skipped.
        if(ScorePoints > 0 || ScoreMultiplier > 0)
        {
            new MessageGameScore(ScoreMultiplier, ScorePoints);

            // Only want to trigger once
            if(!Recurring)
            {
                ScorePoints = 0;
                ScoreMultiplier = 0;
            }
        }
    }
}
