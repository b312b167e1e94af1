/*
 * Adds progress to an achievement each time the trigger message arrives, listening only while
 * enabled. With specifiedAchievementTier left at -1 the overload without a tier is called; any
 * other value is passed as the tier to the overload that takes one.
 */
using UnityEngine;

public class ComponentIncrementAchievementOnMessage : ComponentBase 
{
    public ComponentMessages messageTrigger;
    public AchievementTypes achievementType;
    public int achievementID;
    /// <summary>
    /// Amount added per trigger.
    /// </summary>
    public int achivementIncrementAmount;
    public int specifiedAchievementTier = -1; // For achievements with only one stage, use only achievementID and leave this variable at -1

	public void OnEnable()
    {
        CompMessenger.Listen(messageTrigger, OnMessage);
    }

    public void OnDisable()
    {
        CompMessenger.Remove(messageTrigger, OnMessage);
    }  

    public void OnMessage()
    {
        if (specifiedAchievementTier == -1)
        {
            AchievementsManager.Instance.IncrementAchievementProgress(achievementType, achievementID, achivementIncrementAmount, false);
        }
        else
        {
            AchievementsManager.Instance.IncrementAchievementProgress(achievementType, achievementID, specifiedAchievementTier, achivementIncrementAmount, false);
        }
    }
}
