/*
 * Records the end of a stage and drives the results screen and some in-play HUD parts of the
 * in-game scene. OnFinalScore stores the final score, gold and counts from the game-complete
 * message. SaveLevelData then uses them to update the save game: gold and orbs, first-clear and
 * unlock flags, crowns, memories, energy, analytics and tutorial flags. It ends with a single
 * save. In the DRAW path SaveLevelData also stores the crowns held before this run in savedCrowns,
 * and CheckHighScore's crown animation compares against them, so it must run after the save. The
 * other methods handle the boss-rush side tab, the power-boss countdown, pausing on app suspend,
 * double-tap input and background music.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using Facebook.Unity;

public partial class SceneInGame : SceneMenuHUD
{
    /// <summary>
    /// Gold and orbs are always credited. Crowns, memories, energy and analytics run only once the
    /// tutorial is complete, or on Wind level 1. Tutorial-world stages only get progress flags.
    /// </summary>
    private void SaveLevelData()
    {
        // Reported in the analytics event and required for the download prompt further down.
        var didPlayerFirstClear = false;

        // A clear counts as a first clear only when the level is past the highest one already
        // cleared. Example: with LastClearedLevel 5, clearing level 6 sets it to 6, while
        // replaying level 3 leaves this whole block skipped.
        if (m_saveGame.LastClearedLevel < LevelManager.Instance.CurrentLevel)
        {
            m_saveGame.LastClearedLevel = LevelManager.Instance.CurrentLevel;
            m_saveGame.HasFirstClearReward = true;

            didPlayerFirstClear = true;

            // Each of these levels sets at most one unlock flag, and only on a first clear after
            // the tutorial is done.
            if (m_saveGame.TutorialComplete)
            {
                if (LevelManager.Instance.CurrentLevel == 4)
                {
                    m_saveGame.IsPoweredBossNowAvailable = true;
                }
                else if (LevelManager.Instance.CurrentLevel == 7)
                {
                    m_saveGame.IsCoreLootRunNowAvailable = true;
                }
                else if (LevelManager.Instance.CurrentLevel == 5)
                {
                    m_saveGame.IsOrbLootRunNowAvailable = true;
                }
                else if (LevelManager.Instance.CurrentLevel == 3)
                {
                    m_saveGame.IsXPDarkletLootRunNowAvailable = true;
                }
            }
        }

        // Gold is kept as a float during play and floored when credited, so 12.9 adds 12.
        m_saveGame.AddGold(Mathf.FloorToInt(m_gold));
        // The index is cast to ItemSettings.ElementOrbs for the first four orb kinds, so m_orbs
        // needs at least four entries.
        for (var i = 0; i < 4; i++)
        {
            m_saveGame.AddOrbs((ItemSettings.ElementOrbs)i, m_orbs[i]);
        }

        //Calculate memories and achievement crowns correctly without exception for the Tutorial Complete state
        //Also Prevention: If not tutorial complete, do not award any rewards nor stars at all
        if (m_saveGame.TutorialComplete || (m_saveGame.CurrWorld == WorldElements.Wind && LevelManager.Instance.CurrentLevel == 1))
        {
            // Only DRAW and DAILY_DUNGEON get crowns, costs or rewards here; other start modes
            // just keep the gold and orbs and are saved below.
            if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // On Android store builds where the ratings prompt hasn't been shown,
                // LastBossFought is set to this level on a boss stage beyond LastBossDefeated, and
                // reset to 0 on any other clear.
                if (Settings.IsDownloadedFromAndroidStore() && !m_saveGame.HasRatingsPromptShown)
                { //If this is an Android app, and the player has not got a prompt, set it as so
                    if (ManagerSettings.World_CurrentStageType == StageTypes.Boss && m_saveGame.LastBossDefeated < LevelManager.Instance.CurrentLevel)
                    { //Check: game is a boss stage, player has never won this stage (level) or any boss in their game save history
                        m_saveGame.LastBossFought = LevelManager.Instance.CurrentLevel;
                    }
                    else
                    {
                        m_saveGame.LastBossFought = 0;
                    }
                }
                else if (!m_saveGame.IsLoadFromServer && ManagerSettings.World_CurrentStageType == StageTypes.Boss && didPlayerFirstClear && LevelManager.Instance.CurrentLevel >= 8)
                {
                    // This else-if only runs when the Android prompt branch above was not taken.
                    // It also needs a non-server save, a boss stage, a first clear and a level of
                    // 8 or more.
                    m_saveGame.RequiresDownloadPrompt = true;
                }

                //Award Star Achievement crowns for this stage
                var newCrowns = new bool[3];
                // savedCrowns is a field, not a local. It keeps the crowns held before this run so
                // ShowAchievementCrowns can animate only the new ones, so it must be read before
                // SetAchievementCrowns overwrites them.
                savedCrowns = m_saveGame.GetAchievementCrowns(LevelManager.Instance.CurrentLevel);
                var numNewCrowns = 0;
                var numTotalCrowns = 0;
                // Crowns are merged with the saved ones, so a crown once earned is never lost.
                // Example: saved {true,false,false} and this run {false,true,true} give merged
                // {true,true,true}, with 2 new and 3 in total.
                for (var i = 0; i < 3; i++)
                {
                    newCrowns[i] = CheckCrownConditionSuccess(i);
                    if (newCrowns[i] && !savedCrowns[i])
                    {
                        ++numNewCrowns;
                    }
                    newCrowns[i] = newCrowns[i] || savedCrowns[i];
                    if (newCrowns[i])
                    {
                        ++numTotalCrowns;
                    }
                }
                m_saveGame.NewCrownIncrement = numNewCrowns;
                // The all-crown reward needs the full set and at least one crown from this run, so
                // replaying a stage that already has all three crowns doesn't grant it again.
                if (numTotalCrowns == 3 && numNewCrowns > 0)
                {
                    m_saveGame.HasAllCrownClearReward = true;
                }

                m_saveGame.SetAchievementCrowns(LevelManager.Instance.CurrentLevel, newCrowns);
                m_saveGame.CorrectAchievementCrownAchievement();

                //Award Core Memory achievements for this stage
                int totalMemoryCount = 0;
                // There are 11 memory rows. Rows 0 to 2 are Dark, with i cast to DarkMemoryType.
                // Rows 3 to 10 cast i minus 2 to WorldElements, so i = 3 gives (WorldElements)1
                // with type NONE.
                for (int i = 0; i < 11; i++)
                {
                    var element = WorldElements.World_Map;
                    var type = DarkMemoryType.NONE;
                    if (i <= 2)
                    {
                        element = WorldElements.Dark;
                        type = (DarkMemoryType)i;
                    }
                    else //i is shifted by 2 for the elemental type value
                    {
                        element = (WorldElements)(i - 2);
                    }
                    for (int j = 0; j < 3; j++)
                    {
                        // MemoryLevelUnlock[i][j] is the level that unlocks tier j+1 of row i.
                        // UnlockMemory is always called on a match, but the results flag is only
                        // raised when the stored tier was lower.
                        if (LevelManager.Instance.CurrentLevel == SceneSettings.MemoryLevelUnlock[i][j])
                        {
                            if (m_saveGame.GetMemoryUnlocked(element, type) < j + 1) //If this list above has a memory, and we didn't have it before
                            {
                                //Set data to be honoured in results screen UI
                                m_saveGame.IsNewMemoryNowAvailable = true;
                            }
                            m_saveGame.UnlockMemory(element, j + 1, type);
                        }
                    }
                    // The achievement's last unlocked tier sets how progress is counted. Tier 0
                    // sums the unlocked tiers of all rows except Dark INTRO. Tier 1 keeps the
                    // highest tier of any row. Tier 2 counts rows at tier 3. Example: three
                    // non-intro rows at tiers 3, 1 and 0 give 4, 3 and 1 for tiers 0, 1 and 2.
                    var nextMemoryAchievementTier = AchievementsManager.Instance.GetLastUnlockedTier(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_Memory);
                    if (nextMemoryAchievementTier == 0)
                    {
                        if (element != WorldElements.Dark || type != DarkMemoryType.INTRO)
                        {
                            totalMemoryCount += m_saveGame.GetMemoryUnlocked(element, type);
                        }
                    }
                    else if (nextMemoryAchievementTier == 1)
                    {
                        totalMemoryCount = Mathf.Max(totalMemoryCount, m_saveGame.GetMemoryUnlocked(element, type));
                    }
                    else if (nextMemoryAchievementTier == 2 && m_saveGame.GetMemoryUnlocked(element, type) == 3)
                    {
                        ++totalMemoryCount;
                    }
                }
                // Progress is written once, after every row has been counted.
                AchievementsManager.Instance.SetAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_Memory, totalMemoryCount);

                // Each living darklet and each cleared charger adds 1000. Example: 50000 +
                // (20*1000 + 3*1000) = 73000. This value is only used in the analytics below.
                var multiplierPonts = m_finalScore + (ulong)(m_darkDotsAlive * 1000 + m_chargersCleared * 1000);

                //Costs
                int energyCost = 0;
                // The King bundle makes every stage cost 1. Otherwise the cost depends on the
                // stage type, and any type not listed costs 0.
                if (m_saveGame.IsKingBundleRedeemed)
                {
                    energyCost = 1;
                }
                else
                {
                    switch (ManagerSettings.World_CurrentStageType)
                    {
                        case StageTypes.Small:
                            energyCost = 3;
                            break;
                        case StageTypes.Medium:
                            energyCost = 6;
                            break;
                        case StageTypes.Elemental:
                            energyCost = 9;
                            break;
                        case StageTypes.Boss:
                            energyCost = 12;
                            break;
                    }
                }
                m_saveGame.SpendEnergy(energyCost);

                //Gather endgame game analytics data
                var highestDamageByArea = 0f; var highestDamageByElement = ComponentSettings.EnumElements.Dark;
                // The All and Num_Elems enum members are skipped because they are not real
                // elements. The strict comparison keeps the earlier element on a tie. If no damage
                // was dealt, the result stays Dark with 0.
                foreach (ComponentSettings.EnumElements element in Enum.GetValues(typeof(ComponentSettings.EnumElements)))
                {
                    if (element != ComponentSettings.EnumElements.All && element != ComponentSettings.EnumElements.Num_Elems)
                    {
                        var damageByArea = DarkletTeamManager.Instance.GetTotalDamage(element);
                        if (highestDamageByArea < damageByArea)
                        {
                            highestDamageByArea = damageByArea;
                            highestDamageByElement = element;
                        }
                    }
                }

                //Write analytics events
                var scoreParams = new Dictionary<string, string>();
                // The same completion is sent twice: here as string parameters, and below as a
                // custom event with typed values.
                scoreParams.Add("af_level", LevelManager.Instance.CurrentLevel.ToString());
                scoreParams.Add("af_score", multiplierPonts.ToString());
                AnalyticsManager.Instance.EventDictionary(AnalyticsSettings.Event.level_complete, scoreParams);

                string activeLevel = "Level:";
                // Pads the level to three digits: 7 becomes "Level:007", 42 becomes "Level:042",
                // and 100 or more is not padded.
                if (LevelManager.Instance.CurrentLevel < 100)
                {
                    activeLevel += "0";
                    if (LevelManager.Instance.CurrentLevel < 10)
                    {
                        activeLevel += "0";
                    }
                }
                activeLevel += LevelManager.Instance.CurrentLevel.ToString();

                var analyticsEvents = new Dictionary<string, object>();
                analyticsEvents.Add("First Clear", didPlayerFirstClear);
                analyticsEvents.Add("Element", highestDamageByElement.ToString());
                analyticsEvents.Add("Damage", highestDamageByArea);
                analyticsEvents.Add("Continues", m_continueCount);
                analyticsEvents.Add("Level", activeLevel);
                AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.level_complete, analyticsEvents);

                //Tutorial prep for the next game launch
                if (m_saveGame.StageOneTutorialAvailable)
                {
                    PlayerSettings.GachaTutorialState = PlayerSettings.GUIGachaTutorialState.Disabled;
                    AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_complete, "true");
                    AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.tutorial_complete,
                        new Dictionary<string, object>() {
                        { "complete", "true" }});
                    m_saveGame.StageOneTutorialAvailable = false;
                    m_saveGame.TutorialCompleting = true;
                }
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON)
            {
                // Daily dungeon cost depends on the level, from 1 to 3. Any other level costs 0,
                // and the King bundle again makes it cost 1.
                int energyCost = 0;

                if (m_saveGame.IsKingBundleRedeemed)
                {
                    energyCost = 1;
                }
                else
                {
                    switch (LevelManager.Instance.CurrentLevel)
                    {
                        case 1:
                            energyCost = 10;
                            break;
                        case 2:
                            energyCost = 20;
                            break;
                        case 3:
                            energyCost = 40;
                            break;
                    }
                }

                m_saveGame.SpendEnergy(energyCost);

                // The table is indexed by dungeon mode, current element and level minus 1, so
                // CurrentLevel must be at least 1 and within the table.
                List<int[]> rewards = ItemSettings.DailyDungeonRewards[(int)LevelManager.Instance.DailyDungeonMode][(int)ManagerSettings.World_CurrentElement][LevelManager.Instance.CurrentLevel - 1];
                // CORE grants the whole reward list. Other modes pick one entry with Random.Range,
                // whose upper bound is exclusive, giving an index from 0 to Count-1, so the list
                // must not be empty.
                if (LevelManager.Instance.DailyDungeonMode == DailyDungeonMode.CORE)
                {
                    ItemSettings.ProcessReward(rewards);
                    m_saveGame.RewardsToCollect = rewards;
                }
                else
                {
                    int RNG = UnityEngine.Random.Range(0, rewards.Count);
                    int[] finalReward = rewards[RNG];
                    ItemSettings.ProcessReward(finalReward, false);
                    m_saveGame.RewardsToCollect = new List<int[]>() { finalReward };
                }
            }
        }
        else if (m_saveGame.CurrWorld == WorldElements.Tutorial)
        {
            // In the tutorial world each cleared level is logged, and levels 1 to 3 each turn on
            // the next menu tutorial.
            AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.tutorial_progress, "Level: " + LevelManager.Instance.CurrentLevel);
            AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.tutorial_progress,
                new Dictionary<string, object>() { { "level", "level:" + LevelManager.Instance.CurrentLevel } });

            if (LevelManager.Instance.CurrentLevel == 1)
            {
                m_saveGame.GachaTutorialAvailable = true;
            }
            else if (LevelManager.Instance.CurrentLevel == 2)
            {
                m_saveGame.LevelUpTutorialAvailable = true;
            }
            else if (LevelManager.Instance.CurrentLevel == 3)
            {
                m_saveGame.EvolveTutorialAvailable = true;
            }
        }

        // A single save at the end writes every change above together, including the gold and orb
        // credits made on every path.
        m_saveGame.Save(true);
    }

    /// <summary>
    /// Crowns animate only in DRAW and PROLOGUE. The bottom panel is shown right away and does not
    /// wait for the crown chain to finish.
    /// </summary>
    public void CheckHighScore()
    {
        //Stars achievement
        if (LevelManager.Instance.StartMode == StartModeType.DRAW || LevelManager.Instance.StartMode == StartModeType.PROLOGUE)
        {
            ShowAchievementCrowns(0);
        }

        ShowVictoryBottomPanel();
    }

    /// <summary>
    /// Walks crown indexes 0 to 2 recursively and stops at 3. A crown that is met now but was not
    /// in savedCrowns gets a crown and fireworks, and the next index waits for its fade to end, so
    /// new crowns appear one after another. Other indexes move on at once.
    /// </summary>
    public void ShowAchievementCrowns(int index)
    {
        if (index >= 3)
        {
            return;
        }

        if (CheckCrownConditionSuccess(index) && !savedCrowns[index])
        {
            GameObject crown = SceneManager.Instance.CreatePanel("GUI-Panel-Star", new Vector2(0f, 0f), "Textures/GUI/InGame/Results/crown", 8, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            guiPanelVictoryCrowns[index].GetComponent<GUILite>().AddChild(crown);
            crown.transform.localScale = Vector3.one;
            crown.GetComponent<GUILite>().AddScaling(1.25f, 1f, 0.66f);
            crown.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
            crown.GetComponent<GUILitePanel>().FadeIn(1.5f);
            // index is this call's parameter, so the callback increments its own captured copy
            // before continuing the chain.
            crown.GetComponent<GUILitePanel>().OnFadeEnd(() =>
            {
                ++index;
                ShowAchievementCrowns(index);
            });
            GameObject fireWorks = SceneManager.Instance.CreatePanel("GUI-Panel-Fireworks", new Vector2(0f, 0f), "Textures/GUI/InGame/Results/sparkles_many", 8, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            // The fireworks are a child of the crown. They grow from 0.1, fade after scaling ends
            // and are destroyed when that fade ends.
            crown.GetComponent<GUILite>().AddChild(fireWorks);
            fireWorks.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            fireWorks.GetComponent<GUILitePanel>().AnimationMode = WrapMode.Once;
            fireWorks.GetComponent<GUILitePanel>().AddScaling(1f, 6.5f, TIMER_FLICKER_INTERVAL_SUPER_FAST);
            fireWorks.GetComponent<GUILitePanel>().FadeOut(2.4f, -1);
            fireWorks.GetComponent<GUILitePanel>().OnScaleEnd(() => { fireWorks.GetComponent<GUILitePanel>().FadeOut(0.5f); });
            fireWorks.GetComponent<GUILitePanel>().OnFadeEnd(() => { UnityEngine.Object.Destroy(fireWorks); });
            AudioManager.Instance.PlayOnce(110, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
        }
        else
        {
            ShowAchievementCrowns(++index);
        }
    }

    /// <summary>
    /// The conditions use values stored by OnFinalScore. Crown 0 needs every charger cleared, crown
    /// 1 needs no dark burst used, and crown 2 needs every flock darklet alive. Any other index
    /// returns false.
    /// </summary>
    public bool CheckCrownConditionSuccess(int index)
    {
        switch (index)
        {
            case 0:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Charger count: " + LevelManager.Instance.Chargers.Count + ", Num chargers activated: " + m_chargersCleared);
                }
                return m_chargersCleared == LevelManager.Instance.Chargers.Count;

            case 1:
                return !m_dBurstUsed;

            case 2:
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Total flock strength: " + FlockManager.Instance.FlockStrength + ", Darklets alive: " + m_darkDotsAlive);
                }
                return m_darkDotsAlive == FlockManager.Instance.FlockStrength;
        }
        return false;
    }

    /// <summary>
    /// The share button is optional and may be missing.
    /// </summary>
    private void ShowVictoryBottomPanel()
    {
        victoryConfirmButton.SetActive(true);
        if (shareButton != null)
        {
            shareButton.SetActive(true);
        }
    }

    /// <summary>
    /// A transparent container holds a sliding banner. It enters from x -768 to -10 in 0.15 s,
    /// drifts to 10 over 1.15 s and leaves to 768 in 0.15 s. After those 1.45 s the container and
    /// its children are destroyed. The label shows the multiplier plus one, so 2 shows "X3".
    /// </summary>
    private void CreateMultiplierText(Vector2 position)
    {
        var canvasPosY = position.y;
        GameObject container = SceneManager.Instance.CreatePanel("GUI-Panel-MultiplierContainer", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_transparent", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE, false, false);
        GameObject multiplier = SceneManager.Instance.CreatePanel("GUI-Panel-Multiplier", Vector2.zero, "Textures/GUI/InGame/Results/gradient_win", 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        container.GetComponent<GUILite>().AddChild(multiplier);
        string text = "X" + (m_scoreMultiplierTemp + 1).ToString() + " " + SceneText.Localized.InGame_Multiplier;
        text = text.Remove(text.Length - 1);
        GameObject multiplierText = SceneManager.Instance.CreateText("GUI-Text-Multiplier", text, Vector2.zero, SceneText.DefaultFont, 2, 32, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        multiplier.GetComponent<GUILite>().AddChild(multiplierText);
        multiplierText.GetComponent<GUILiteText>().SetOutline(new Color(0.42f, 0.0f, 0.97f), new Vector2(2f, 2f));
        multiplier.GetComponent<GUILitePanel>().AnimationMode = WrapMode.Once;
        multiplier.GetComponent<GUILitePanel>().AddAnimation(new Vector2(-768, canvasPosY), new Vector2(-10, canvasPosY), 0.15f);
        multiplier.GetComponent<GUILitePanel>().AddAnimation(new Vector2(-10, canvasPosY), new Vector2(10, canvasPosY), 1.15f);
        multiplier.GetComponent<GUILitePanel>().AddAnimation(new Vector2(10, canvasPosY), new Vector2(768, canvasPosY), 0.15f);
        multiplier.GetComponent<GUILitePanel>().OnAnimationEnd(() =>
        {
            UnityEngine.Object.Destroy(container);
        });
    }

    /// <summary>
    /// m_isAnimatingTab stays true for the whole chain. The two hit images fade in turn five times
    /// while m_isShaking is true. The tab then slides out to x -620, is refreshed while hidden, and
    /// slides back. If a refresh was requested meanwhile, the whole sequence runs again.
    /// </summary>
    private void AnimateSideTab()
    {
        m_isAnimatingTab = true;

        m_isShaking = true;
        guiHitOne.GetComponent<GUILite>().FadeOut(7f, 1f);
        guiHitOne.GetComponent<GUILite>().OnFadeEnd(() =>
        {
            guiHitTwo.GetComponent<GUILite>().FadeOut(7f, 1f);
            guiHitTwo.GetComponent<GUILite>().OnFadeEnd(() =>
            {
                guiHitOne.GetComponent<GUILite>().FadeOut(7f, 1f);
                guiHitOne.GetComponent<GUILite>().OnFadeEnd(() =>
                {
                    guiHitTwo.GetComponent<GUILite>().FadeOut(7f, 1f);
                    guiHitTwo.GetComponent<GUILite>().OnFadeEnd(() =>
                    {
                        guiHitOne.GetComponent<GUILite>().FadeOut(7f, 1f);
                        guiHitOne.GetComponent<GUILite>().OnFadeEnd(() =>
                        {
                            m_isShaking = false;
                            guiSideIndicatorTab.GetComponent<GUILite>().AddAnimation(new Vector2(-400f, 125f), new Vector2(-620f, 125f), 0.2f);
                            guiSideIndicatorTab.GetComponent<GUILite>().OnAnimationEnd(() =>
                            {
                                UpdateSideTab();
                                guiSideIndicatorTab.GetComponent<GUILite>().AddAnimation(new Vector2(-620f, 125f), new Vector2(-400f, 125f), 0.2f);
                                guiSideIndicatorTab.GetComponent<GUILite>().OnAnimationEnd(() =>
                                {
                                    m_isAnimatingTab = false;
                                    if (m_tabNeedsRefresh)
                                    {
                                        AnimateSideTab();
                                    }
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Only boss rush with loaded friend data rebuilds the tab, and only then is m_tabNeedsRefresh
    /// cleared. The old profile's position is read before it is destroyed and applied to the new
    /// one.
    /// </summary>
    private void UpdateSideTab()
    {
        if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && m_friendsIndicatorLoaded)
        {
            m_tabNeedsRefresh = false;

            string name = string.Empty;
            ulong score = 0;

            Vector2 pos = guiFriendProfile.GetComponent<RectTransform>().anchoredPosition;
            UnityEngine.Object.Destroy(guiFriendProfile);

            // A rank of -1 shows the local player instead of a friend. The profile comes from a
            // new instance with the same type and level as the first team darklet, and the score
            // is this run's final score.
            if (m_nextHighestFriendRank == -1)
            {
                //local
                DarkletInstance instance = DarkletTeamManager.Instance.List[0];
                DarkletInstance dummy = new DarkletInstance(instance.DarkletTypeID);
                dummy.Init();
                dummy.Level = instance.Level;

                guiFriendProfile = dummy.GetProfile(true);
                // PlayerPrefs.GetString returns the empty default when no name is stored.
                name = PlayerPrefs.GetString("SocialDisplayname", string.Empty);
                score = m_finalScore;
            }
            else
            {
                DarkletInstance instance = new DarkletInstance(m_nextHighestFriend.mDarkletLeader);
                instance.Init();
                instance.Level = m_nextHighestFriend.mDarkletLeaderLevel;

                guiFriendProfile = instance.GetProfile(true);
                name = m_nextHighestFriend.mName;
                score = m_nextHighestFriend.mBossRushScore;
            }
            guiSideIndicatorContainer.GetComponent<GUILite>().AddChild(guiFriendProfile);
            guiFriendProfile.transform.localScale = Vector3.one;
            guiFriendProfile.GetComponent<RectTransform>().anchoredPosition = pos;

            guiFriendName.GetComponent<GUILiteText>().SetText(name);
            guiFriendScore.GetComponent<GUILiteText>().SetText(score.ToString());
        }
    }

    /// <summary>
    /// Acts only in POWERBOSS mode and updates the timer text and colour on each call.
    /// </summary>
    private void UpdateBossTimer()
    {
        if (LevelManager.Instance.StartMode != StartModeType.POWERBOSS)
        {
            return;
        }

        // When time runs out during play, the timer is clamped to 0 and shown red, the flock-dead
        // and pause messages are sent, and m_bIsGameStarted is cleared so this block runs only
        // once.
        if (m_bossTimer < 0 && m_bIsGameStarted)
        {
            m_bossTimer = 0;
            guiBossTimer.GetComponent<GUILiteText>().SetColor(Color.red);
            m_isTimerRed = true;
            guiBossTimer.GetComponent<GUILiteText>().SetText(m_bossTimer.ToString("0.00"));
            new MessageFlockDead();
            new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
            m_bIsGameStarted = false;
            return;
        }

        // Above the flicker threshold the timer shows minutes and seconds. Example: 125.7 gives
        // Minutes 2 and Seconds 5.
        if (m_bossTimer > TIMER_FLICKER_NORMAL_THRESHHOLD)
        {
            int Minutes = Mathf.FloorToInt(m_bossTimer / 60f);
            int Seconds = Mathf.FloorToInt(m_bossTimer % 60f);
            string SecondsStr = Seconds.ToString();
            if (Seconds < TIMER_FLICKER_NORMAL_THRESHHOLD)
            {
                SecondsStr = "0" + Seconds;
            }
            string time = Minutes + SceneText.Localized.Punctuation_Colon + SecondsStr;
            guiBossTimer.GetComponent<GUILiteText>().SetText(time);
        }
        else
        {
            // Below the threshold the colour toggles between red and white each interval. The
            // interval shortens as time runs out: the super-fast interval below its threshold, 0.5
            // s below 5 s, else 1 s. Between toggles it counts down by frame time, and the text
            // shows two decimals.
            if (m_redFlickerInterval <= 0)
            {
                if (m_isTimerRed)
                {
                    guiBossTimer.GetComponent<GUILiteText>().SetColor(Color.white);
                    m_isTimerRed = false;
                }
                else
                {
                    guiBossTimer.GetComponent<GUILiteText>().SetColor(Color.red);
                    m_isTimerRed = true;
                }

                if (m_bossTimer < TIMER_FLICKER_SUPER_FAST_THRESHHOLD)
                {
                    m_redFlickerInterval = TIMER_FLICKER_INTERVAL_SUPER_FAST;
                }
                else if (m_bossTimer < 5f)
                {
                    m_redFlickerInterval = 0.5f;
                }
                else
                {
                    m_redFlickerInterval = 1f;
                }
            }
            else
            {
                m_redFlickerInterval -= Time.deltaTime;
            }
            guiBossTimer.GetComponent<GUILiteText>().SetText(m_bossTimer.ToString("0.00"));
        }
    }

    /// <summary>
    /// Only suspending does anything; resuming leaves the pause panel up. The game pauses only in
    /// play mode (EditMode.NONE) while running, not disabled and not already paused.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        switch (pause)
        {
            case false:
                break;
            case true:
                if (LevelManager.Instance.Mode == EditMode.NONE)
                {
                    if (m_bIsGameStarted && !m_bIsDisabled && !m_bIsPaused)
                    {
                        guiPanelBlackOverlay.SetActive(true);
                        guiPanelPause.SetActive(true);
                        if (guiPanelSkipTutorial != null)
                        {
                            guiPanelSkipTutorial.SetActive(true);
                        }
                        m_bIsPaused = true;
                        new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Double taps are ignored while boss rush is skipping or the element button background is
    /// visible. Otherwise they need the setting turned on and the draw cooldown at or below 0.
    /// </summary>
    private void OnDoubleTap(Message m)
    {
        if (BossRushManager.Instance.IsSkipping || (guiElementButtonBg != null && guiElementButtonBg.activeSelf))
        {
            return;
        }
        if (m_saveGame.IsDoubleTapEnabled && guiDrawButtonCooldown <= 0)
        {
            new MessageGameGUI(GameGUIEvents.INPUT_DOUBLETAP);
        }
    }

    /// <summary>
    /// The cast throws unless the message is a MessageGameCompleteScore. These fields feed
    /// SaveLevelData and the crown checks, so this message must arrive before they run.
    /// </summary>
    private void OnFinalScore(Message m)
    {
        MessageGameCompleteScore score = (MessageGameCompleteScore)m;
        m_darkDotsAlive = score.DarkDotsAlive;
        m_chargersCleared = score.ChargersCleared;
        m_finalScore = score.FinalScore;

        m_gold = score.Gold;
    }

    /// <summary>
    /// After the music fade, a looping track is picked by stage type, one for boss stages and one
    /// for the rest. Nothing plays if the game is no longer running.
    /// </summary>
    public void OnMusicFaded(Message m)
    {
        if (m_bIsGameStarted)
        {
            if (ManagerSettings.World_CurrentStageType == StageTypes.Boss)
            {
                AudioManager.Instance.PlayLoop(12, SoundLibrary.GetSoundLayerString(SoundLayers.BGM));
            }
            else
            {
                AudioManager.Instance.PlayLoop(13, SoundLibrary.GetSoundLayerString(SoundLayers.BGM));
            }
        }
    }
}
