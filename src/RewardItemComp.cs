/*
 * Fills one row of an achievement rewards list: a numbered title, active stars, a description,
 * small reward icons and, while the reward is unclaimed, a progress line and claim button. All
 * values are read from AchievementsManager for the given type and zero-based reward index. A
 * claimed reward gets a tick on each icon, and its progress line and button are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardItemComp : MonoBehaviour
{
    [SerializeField]
    private GUILiteText mTitle;
    [SerializeField]
    private GameObject[] mStars;
    [SerializeField]
    private GUILiteText mDesc;
    [SerializeField]
    private GUILiteText mProgress;
    [SerializeField]
    private GUILiteDynamicButton mClaimButton;

    public GameObject TickTemplate;

    /// <summary>
    /// rewardNum is zero-based and the title shows it plus one, so index 0 reads as reward 1.
    /// </summary>
    public void Init(AchievementTypes type, int rewardNum)
    {
        mTitle.SetText(SceneText.Localized.Rewards_RewardNum + (rewardNum + 1));
        for (int i = 0; i < mStars.Length; ++i)
        {
            // Stars fill from the start of the array. Example: a count of 2 shows the first two
            // and hides the rest; a count at or above the array length shows them all.
            mStars[i].SetActive(i < SingletonBehavior<AchievementsManager>.Instance.GetStarCount(type, rewardNum, 0));
        }
        mDesc.SetText(SingletonBehavior<AchievementsManager>.Instance.GetDesc(type, rewardNum, SceneText.CurrLocale));

        List<int[]> rewards = SingletonBehavior<AchievementsManager>.Instance.GetReward(type, rewardNum);
        for (int i = 0; i < rewards.Count; ++i)
        {
            // Icons run from x = 100 in 80-unit steps toward the left, so three rewards sit at
            // 100, 20 and -60. Each is then scaled to 0.55.
            GameObject panel = SingletonBehavior<SceneManager>.Instance.CreateItemPanel("GUI-Panel-RewardIcon-" + i, new Vector2(100f - 80f * i, 2.5f), (ResourceType)rewards[i][0], GUIAnchorPoint.MIDDLE_MIDDLE, transform, rewards[i][1], false, false, false, GUIShopState.None);
            if (SingletonBehavior<AchievementsManager>.Instance.IsAchievementRewardClaimed(type, rewardNum))
            {
                GameObject tick = Instantiate(TickTemplate, panel.transform);
                tick.transform.localScale = new Vector3(2f, 2f, 2f);
                tick.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                tick.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                tick.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                tick.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }

            panel.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
        }

        // The ID ends in the reward index, so each row's button in a list gets a different ID.
        mClaimButton.ID = "GUI-Button-ClaimReward-" + rewardNum;
        if (!SingletonBehavior<AchievementsManager>.Instance.IsAchievementRewardClaimed(type, rewardNum))
        {
            mProgress.gameObject.SetActive(true);
            mClaimButton.gameObject.SetActive(true);
            mProgress.SetText(SceneText.Localized.Rewards_Progress + SingletonBehavior<AchievementsManager>.Instance.GetAchievementProgress(type, rewardNum) + "/" + SingletonBehavior<AchievementsManager>.Instance.GetReqAmount(type, rewardNum));

            // The button stays visible but disabled while progress is below the required amount,
            // and is enabled once progress meets or exceeds it.
            if (SingletonBehavior<AchievementsManager>.Instance.GetAchievementProgress(type, rewardNum) < SingletonBehavior<AchievementsManager>.Instance.GetReqAmount(type, rewardNum))
            {
                mClaimButton.Disable(false);
            }
            else
            {
                mClaimButton.Enable(false);
            }
        }
        else
        {
            mProgress.gameObject.SetActive(false);
            mClaimButton.gameObject.SetActive(false);
        }
    }
}
