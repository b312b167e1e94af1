/*
 * Fills a daily-login popup from a list of reward pairs, each holding a resource type index
 * followed by an amount. Init shows the current day's reward on its own in a separate container
 * under a looping spinning glow. It then lays every reward out in a grid, greying out days after
 * the current one and ticking days before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyLoginPopup : MonoBehaviour
{
    [SerializeField]
    private RectTransform mTodayLootContainer;
    [SerializeField]
    private GUILitePanel mRewardGlow;
    [SerializeField]
    private RectTransform mDailyLootContainer;
    [SerializeField]
    private SpriteListComp[] mHeaders;

    public GameObject GetRewardButton;
    public GameObject TickTemplate;

    /// <summary>
    /// rewards[currReward] must exist, and mHeaders needs an entry for every index other than
    /// currReward, because the loop indexes it with i.
    /// </summary>
    public void Init(List<int[]> rewards, int currReward)
    {
        SingletonBehavior<SceneManager>.Instance.CreateItemPanel("GUI-Panel-TodayLoot", Vector2.zero, (ResourceType)rewards[currReward][0], GUIAnchorPoint.MIDDLE_MIDDLE, mTodayLootContainer, rewards[currReward][1], true, false, false, GUIShopState.None);
        mRewardGlow.AddRotation(0f, -360f, 4f, Easing.TYPE.LERP);
        mRewardGlow.RotationMode = WrapMode.Loop;

        // The first row holds three rewards and every later row holds four. Each row is centred on
        // x in 150-unit steps and drops 160 units. Example: row 0 puts its columns at -150, 0 and
        // 150; row 1 starts at -225 with y at -190.
        int numRewardsPerRow = 3;
        int currCol = 0;
        int currRow = 0;

        for (int i=0; i<rewards.Count; ++i)
        {
            GameObject panel = SingletonBehavior<SceneManager>.Instance.CreateItemPanel("GUI-Panel-Loot-" + i, new Vector2(-((numRewardsPerRow - 1) / 2f) * 150f + 150f * currCol, -30f - 160f * currRow), (ResourceType)rewards[i][0], GUIAnchorPoint.MIDDLE_MIDDLE, mDailyLootContainer, rewards[i][1], true, false, false, GUIShopState.None);

            // Later days get header sprite 0 and a grey tint on both header and panel. Earlier
            // days get header sprite 1 and a centred tick at double scale. The current day keeps
            // its default look.
            if (i > currReward)
            {
                mHeaders[i].SetSprite(0);
                mHeaders[i].GetComponent<GUILitePanel>().SetColorOfSelfAndChildren(new Color(0.5f, 0.5f, 0.5f), false);
                panel.GetComponent<GUILiteButton>().SetColorOfSelfAndChildren(new Color(0.5f, 0.5f, 0.5f), false);
            }
            else if (i < currReward)
            {
                mHeaders[i].SetSprite(1);
                GameObject tick = Instantiate(TickTemplate, panel.transform);
                tick.transform.localScale = new Vector3(2f, 2f, 2f);
                tick.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                tick.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                tick.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                tick.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }

            ++currCol;
            if (currCol >= numRewardsPerRow)
            {
                currCol = 0;
                ++currRow;
                // This is set only after the first row fills, so the widening to four applies from
                // the second row onward.
                numRewardsPerRow = 4;
            }
        }
    }
}
