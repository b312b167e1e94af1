/*
 * Builds the lucky wheel popup from the save game: a subtitle that prompts a roll, a looping glow,
 * and twelve reward panels around the edge of a 4x4 grid. Each panel's rarity comes from its grid
 * slot and the saved rare indices. Obtained rewards are greyed and ticked. The roll button shows
 * only while rewards remain and regular rolls are left.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LuckyWheelPopup : MonoBehaviour
{
    [SerializeField]
    private GUILitePanel mGlow;
    [SerializeField]
    private RectTransform mRewardsContainer;

    public GUILiteText mSubtitle;
    public GameObject[] mRewards;
    public GameObject mRollButton;
    public GameObject mRewardGlow;
    public GameObject TickTemplate;

    public void Init()
    {
        SaveGame saveGame = Singleton<SaveGameManager>.Instance.SaveGame;

        // The roll prompt shows only while regular rolls remain; otherwise the subtitle is set to
        // an empty string.
        string subtitle = saveGame.LuckyWheelNumRegularRollsTaken < ItemSettings.LuckyWheelNumRegularRolls ? SceneText.Localized.LuckyWheel_TapToRoll.ToUpper() : string.Empty;
        mSubtitle.SetText(subtitle);

        mGlow.AddRotation(0f, -360f, 5f, Easing.TYPE.LERP);
        mGlow.RotationMode = WrapMode.Loop;

        // This replaces any inspector-assigned array. The four centre slots stay null, so code
        // reading mRewards must allow for them.
        mRewards = new GameObject[16];
        int currCol = 0;
        int currRow = 0;
        int numRewardsPerRow = 4;
        for (int i = 0; i < 16; ++i)
        {
            // Slots 5, 6, 9 and 10 form the centre of the grid and get no panel, but the column
            // counter below still advances for them.
            if (i != 5 && i != 6 && i != 9 && i != 10)
            {
                GUIShopState state = GUIShopState.None;
                // Slots 0, 3, 12, 14 and 15 are Rare if they are listed in
                // LuckyWheelRareRewardIndices and Uncommon otherwise; every other edge slot is
                // Common.
                if (i != 0 && i != 3 && i != 12 && i != 14 && i != 15)
                {
                    state = GUIShopState.Common;
                }
                else if (saveGame.LuckyWheelRareRewardIndices.Contains(i))
                {
                    state = GUIShopState.Rare;
                }
                else
                {
                    state = GUIShopState.Uncommon;
                }
                // Cells are 145 units apart and centred, giving offsets of -217.5, -72.5, 72.5 and
                // 217.5. Example: slot 7 is column 3, row 1, so it sits at (217.5, -72.5). Y grows
                // with the row, so row 0 is lowest. ItemSettings.LuckyWheelRewards needs an entry
                // for each edge slot.
                mRewards[i] = SingletonBehavior<SceneManager>.Instance.CreateItemPanel("GUI-Panel-Reward-" + i, new Vector2(-((145f * (numRewardsPerRow - 1)) / 2) + (currCol * 145f), -((145f * (numRewardsPerRow - 1)) / 2) + (currRow * 145f)), (ResourceType)ItemSettings.LuckyWheelRewards[i][0], GUIAnchorPoint.MIDDLE_MIDDLE, mRewardsContainer, ItemSettings.LuckyWheelRewards[i][1], true, false, false, state);
                mRewards[i].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

                if (saveGame.IsLuckyWheelRewardObtained(i))
                {
                    mRewards[i].GetComponent<GUILiteImage>().SetColorOfSelfAndChildren(new Color(0.7f, 0.7f, 0.7f), false);
                    GameObject tick = Instantiate(TickTemplate, mRewards[i].transform);
                    tick.transform.localScale = new Vector3(2f, 2f, 2f);
                    tick.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                    tick.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                    tick.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                    tick.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                }
            }

            ++currCol;
            if (currCol >= numRewardsPerRow)
            {
                currCol = 0;
                ++currRow;
            }
        }

        // The button needs both at least one available reward and a regular roll left.
        mRollButton.SetActive(saveGame.GetLuckyWheelNumAvailableRewards() > 0 && saveGame.LuckyWheelNumRegularRollsTaken < ItemSettings.LuckyWheelNumRegularRolls);
    }
}
