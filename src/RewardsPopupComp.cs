/*
 * Lists the achievements of one selected tab in a scroll view. Rows are sorted into claimable,
 * then pending, then claimed, each group keeping index order. PopulateAchievements sorts the
 * indices, and InitList rebuilds the scroll content with one RewardItemComp per entry. Claim All
 * is enabled only when some listed reward can be claimed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardsPopupComp : MonoBehaviour
{
    [SerializeField]
    private GUILiteScrollRect mScrollRect;
    [SerializeField]
    private GameObject mDailyProgressContainer;
    [SerializeField]
    private Image mProgressBar;
    [SerializeField]
    private GUILiteText[] mStarCounts;
    [SerializeField]
    private RectTransform[] mStarDividers;
    [SerializeField]
    private GUILiteDynamicButton mClaimAllButton;

    public GameObject RewardItemTabTemplate;
    public GameObject TickTemplate;

    /// <summary>
    /// This is the tab read by PopulateAchievements; it holds the enum's default value until
    /// SelectRewardsTab sets it.
    /// </summary>
    private AchievementTypes m_currentRewardsTab;

    public void SelectRewardsTab(AchievementTypes tab)
    {
        m_currentRewardsTab = tab;

        // Switching tabs resets the scroll position, while a plain PopulateAchievements call keeps
        // it by default.
        PopulateAchievements(true);
    }

    public void PopulateAchievements(bool resetPos = false)
    {
        List<int> claimableRewards = new List<int>();
        List<int> pendingRewards = new List<int>();
        List<int> claimedRewards = new List<int>();

        // The rules match RewardItemComp: claimed first, then progress below the required amount
        // counts as pending, and anything else is claimable. Example: index 0 claimed, 1 pending
        // and 2 claimable are listed as 2, 1, 0.
        for (int i = 0; i < SingletonBehavior<AchievementsManager>.Instance.GetNumOfAchievements(m_currentRewardsTab); ++i)
        {
            if (SingletonBehavior<AchievementsManager>.Instance.IsAchievementRewardClaimed(m_currentRewardsTab, i))
            {
                claimedRewards.Add(i);
            }
            else if (SingletonBehavior<AchievementsManager>.Instance.GetAchievementProgress(m_currentRewardsTab, i) < SingletonBehavior<AchievementsManager>.Instance.GetReqAmount(m_currentRewardsTab, i))
            {
                pendingRewards.Add(i);
            }
            else
            {
                claimableRewards.Add(i);
            }
        }

        List<int> indexedRewards = new List<int>();
        indexedRewards.AddRange(claimableRewards);
        indexedRewards.AddRange(pendingRewards);
        indexedRewards.AddRange(claimedRewards);

        InitList(m_currentRewardsTab, indexedRewards, resetPos);
    }

    private void InitList(AchievementTypes type, List<int> rewardsList, bool resetPos)
    {
        // The old rows are cleared before the new ones are cloned.
        mScrollRect.ClearScrollView(resetPos);

        bool isClaimable = false;
        int i2 = 0;
        foreach (int rewardIndex in rewardsList)
        {
            GameObject reward = mScrollRect.CloneAsChild(RewardItemTabTemplate);
            // Rows are 115 units apart, starting 10 below the top, so the third row (i2 = 2) sits
            // at y = -240.
            reward.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -10f - 115f * i2);
            reward.GetComponent<RewardItemComp>().Init(type, rewardIndex);
            // This repeats the claimable test per row instead of keeping the group sizes from
            // PopulateAchievements.
            if (!SingletonBehavior<AchievementsManager>.Instance.IsAchievementRewardClaimed(type, rewardIndex) && SingletonBehavior<AchievementsManager>.Instance.GetAchievementProgress(type, rewardIndex) >= SingletonBehavior<AchievementsManager>.Instance.GetReqAmount(type, rewardIndex))
            {
                isClaimable = true;
            }
            i2++;
        }

        // The container is resized only after every row exists, so its size covers all of them.
        mScrollRect.ResetContainerSize();
        mScrollRect.AdjustScrollViewHeight(-25f);

        if (isClaimable)
        {
            mClaimAllButton.Enable(false);
        }
        else
        {
            mClaimAllButton.Disable(false);
        }
    }
}
