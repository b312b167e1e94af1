/*
 * Routes button releases in the in-game scene to game actions and holds the helpers those actions
 * use. GUIButtonUpHandler passes a release through a chain of earlier handlers: the base menu
 * handler, the cash shop, the disabled and boss-rush-skip guards, the roulette and the element
 * blocker. Only after all of these does it switch on the button ID, and it returns true when the
 * press was consumed. The element buttons, the default-element pick and the roulette all funnel
 * through ResetElementButtons, which stores the chosen button and swaps the HUD sprite.
 * UpdateDarknessBreak and OnOrbReward turn counters into HUD state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneInGame : SceneMenuHUD
{
    #region Overrides
    /// <summary>
    /// Returns true when this scene or one of its handlers used the release, and false for IDs it
    /// does not know. Every branch reads obj's GUILiteButton, so obj must carry that component or
    /// reading ID throws. The checks run in order, so an earlier handler that consumes the press
    /// keeps later checks and the switch from seeing it.
    /// </summary>
    public override bool GUIButtonUpHandler(GameObject obj)
    {
        // The base handler runs first; when it consumes the press, only the popup-close check
        // below still runs here.
        if (base.GUIButtonUpHandler(obj))
        {

            // Closing the popup ends the session and returns to the world map, after the base
            // handler has done its own close handling.
            if (obj.GetComponent<GUILiteButton>().ID == "GUI-Button-PopupClose")
            {
                m_bIsGameStarted = false;
                SceneManager.Instance.GoToScene("SceneWorldMap");
            }
            return true;
        }

        // A press the cash shop consumes never reaches the switch below, so Premium and Gold only
        // toggle the results background here.
        if (cashShop.HandleUp(obj))
        {
            if(obj.GetComponent<GUILiteButton>().ID == "GUI-Button-Premium" || obj.GetComponent<GUILiteButton>().ID == "GUI-Button-Gold")
            {
                // Flips the background rather than setting it, so two shop presses in a row leave
                // it where it started.
                resultsScreenBG.SetActive(!resultsScreenBG.activeInHierarchy);
            }

            return true;
        }

        // While disabled, every remaining press is swallowed and reported as handled so no game
        // action fires.
        if (m_bIsDisabled)
        {
            return true;
        }

        // Input is also swallowed while boss rush is skipping, after the shop and base handlers
        // have had their turn.
        if (BossRushManager.Instance.IsSkipping)
        {
            return true;
        }

        // The roulette gets the press only when one exists, and only before the generic button
        // IDs.
        if (m_roulette != null && m_roulette.HandleButtonUp(obj))
        {
            return true;
        }

        // The blocker cancels element selection by reapplying the current selected button with
        // NONE, so ResetElementButtons loads no new sprite but still ends the element-change
        // state.
        if (obj.GetComponent<GUILiteButton>().ID == "GUI-Button-Elements-Blocker")
        {
            ResetElementButtons(guiButtonElementSelected, PowerElements.NONE);
            return true;
        }

        switch (obj.GetComponent<GUILiteButton>().ID)
        {

            // Premium and Home hide the results background but report the press as not handled.
            case "GUI-Button-Premium":
                resultsScreenBG.SetActive(false);
                return false;
            case "GUI-Button-Home":
                resultsScreenBG.SetActive(false);
                return false;
            case "GUI-Button-Draw":
                // Debounce: a press resets the cooldown to 0.3, and later presses do nothing until
                // the value is back at zero or below.
                if (guiDrawButtonCooldown <= 0)
                {
                    guiDrawButtonCooldown = 0.3f;
                    // The visible draw-effect panel is the toggle state: when shown, drawing
                    // stops, otherwise it starts, and each time both the UI and the game event are
                    // sent.
                    if (guiPanelDrawEffect.activeSelf)
                    {
                        new MessageGameGUI(GameGUIEvents.UI_DRAW_STOP);
                        new MessageGameGUI(GameGUIEvents.GAME_DRAW_STOP);
                    }
                    else
                    {
                        new MessageGameGUI(GameGUIEvents.UI_DRAW_START);
                        new MessageGameGUI(GameGUIEvents.GAME_DRAW_START);
                    }
                }
                break;
            case "GUI-Button-QuitEditor":
                // Opens a confirmation box keyed "QuitEditor"; the quit itself happens in whatever
                // answers that key.
                new ConfirmationBox("Really quit Editor? Saved? Yes? Honto-ni?", true, "QuitEditor");
                break;
            case "GUI-Button-Pause":
                // Pause acts in three states: the pause panel is shown, so resume; the
                // level-select confirmation is shown, so step back to the pause panel; otherwise
                // pause.
                if (guiPanelPause.activeSelf)
                {
                    // Unpause mirrors the pause branch below: overlay and panel off, flag cleared,
                    // scene sleep ended, then GAME_UNPAUSE is sent.
                    guiPanelBlackOverlay.SetActive(false);
                    guiPanelPause.SetActive(false);

                    if (guiPanelSkipTutorial != null)
                    {
                        guiPanelSkipTutorial.SetActive(true);
                    }

                    m_bIsPaused = false;
                    SceneManager.Instance.SetSceneSleep(false);

                    new MessageGameGUI(GameGUIEvents.GAME_UNPAUSE);
                }
                else if (guiPanelConfirmationLevelSelection.activeSelf)
                {
                    // Back from the confirmation to the pause panel; the overlay, m_bIsPaused and
                    // scene sleep are left as they are, so the game stays paused.
                    guiPanelPause.SetActive(true);

                    if (guiPanelSkipTutorial != null)
                    {
                        guiPanelSkipTutorial.SetActive(false);
                    }

                    guiPanelConfirmationLevelSelection.SetActive(false);


                }
                else
                {

                    // Pausing shows the overlay and panel, sets the flag, puts the scene to sleep
                    // and then sends GAME_PAUSE.
                    guiPanelBlackOverlay.SetActive(true);
                    guiPanelPause.SetActive(true);
                    if (guiPanelSkipTutorial != null)
                    {
                        guiPanelSkipTutorial.SetActive(true);
                    }

                    m_bIsPaused = true;
                    SceneManager.Instance.SetSceneSleep(true);

                    new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
                }
                break;
            case "GUI-Button-DPower":
                // Only sends the start event; this handler does not check whether the burst is
                // ready.
                new MessageGameGUI(GameGUIEvents.DBURST_START);
                break;
            case "GUI-Button-ElementSelect":
                // Opening the element picker stops any drawing first, then starts the element
                // change, shows the picker background, animates the buttons and turns on slow
                // motion.
                new MessageGameGUI(GameGUIEvents.UI_DRAW_STOP);
                new MessageGameGUI(GameGUIEvents.GAME_DRAW_STOP);
                new MessageGameGUI(GameGUIEvents.ELEMCHANGE_START);
                guiElementButtonBg.SetActive(true);
                ActivateElemButtonAnimation();
                UpdateManager.Instance.SetSlowMo(true);

                break;
            case "GUI-Button-ElementDark":
                // Each element button follows the same three steps: publish the element's change
                // message, update the selection and HUD sprite through ResetElementButtons, and
                // store the matching CurrElement.
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_DARK);
                ResetElementButtons(obj, PowerElements.DARK);
                CurrElement = ComponentSettings.EnumElements.Dark;
                break;
            case "GUI-Button-ElementWind":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_WIND);
                ResetElementButtons(obj, PowerElements.WIND);
                CurrElement = ComponentSettings.EnumElements.Wind;
                break;
            case "GUI-Button-ElementFire":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_FIRE);
                ResetElementButtons(obj, PowerElements.FIRE);
                CurrElement = ComponentSettings.EnumElements.Fire;
                break;
            case "GUI-Button-ElementWater":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_WATER);
                ResetElementButtons(obj, PowerElements.WATER);
                CurrElement = ComponentSettings.EnumElements.Water;
                break;
            case "GUI-Button-ElementEarth":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_EARTH);
                ResetElementButtons(obj, PowerElements.EARTH);
                CurrElement = ComponentSettings.EnumElements.Earth;
                break;
            case "GUI-Button-ElementIce":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_ICE);
                ResetElementButtons(obj, PowerElements.ICE);
                CurrElement = ComponentSettings.EnumElements.Ice;
                break;
            case "GUI-Button-ElementMud":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_MUD);
                ResetElementButtons(obj, PowerElements.MUD);
                CurrElement = ComponentSettings.EnumElements.Mud;
                break;
            case "GUI-Button-ElementMagma":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_MAGMA);
                ResetElementButtons(obj, PowerElements.MAGMA);
                CurrElement = ComponentSettings.EnumElements.Magma;
                break;
            case "GUI-Button-ElementLightning":
                new MessagePublishObjectMessage(ComponentMessages.ELEMENTCHANGE_LIGHTNING);
                ResetElementButtons(obj, PowerElements.LIGHTNING);
                CurrElement = ComponentSettings.EnumElements.Lightning;
                break;
            case "GUI-Button-VictoryContinue":
                // The session ends before the scene changes, whichever branch runs.
                m_bIsGameStarted = false;
                // Mode checks come before the last-level check, so in powered boss, boss rush or
                // daily dungeon the ending scene is never reached from here.
                if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
                {
                    SceneManager.Instance.GoToScene("ScenePoweredBoss");
                }
                else if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
                {
                    SceneManager.Instance.GoToScene("SceneConsumables");
                }
                else if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON)
                {
                    SceneManager.Instance.GoToScene("SceneDailyDungeon");
                }
                else if (LevelManager.Instance.CurrentLevel == ManagerSettings.World_MaxLevelCount)
                {
                    m_saveGame.CurrWorld = WorldElements.Lobby;
                    SceneManager.Instance.GoToScene("SceneEnding");
                }
                else
                {
                    m_saveGame.CurrWorld = WorldElements.World_Map;
                    SceneManager.Instance.GoToScene("SceneWorldMap");
                }
                break;
            case "GUI-Button-BossRushShare":
                // The score share puts m_finalScore into the text and builds the image address
                // from the resources URL.
                UserDataManager.Instance.FacebookShare("https://fb.me/YOUR_APP_LINK_ID", "I just set a new highscore!",
                                                    "Try to beat my highscore of " + m_finalScore,
                                                    AWSAppDataManager.GetResourcesURL() + "/facebook-share-images/endless-mode/Endlessmode_Victory.jpg");
                break;
            case "GUI-Button-PBossShare":
                // The powered-boss share reads the current boss level by casting the current world
                // element to an index into PowerBossLevel.
                UserDataManager.Instance.FacebookShare("https://fb.me/YOUR_APP_LINK_ID", "I beat a Powered Boss in one try!",
                                                       SceneText.GetBossName(ManagerSettings.World_CurrentElement)+" is now level "+m_saveGame.PowerBossLevel[(int)ManagerSettings.World_CurrentElement],
                                    PowerBossSettings.GetPoweredBossSharePicLink(ManagerSettings.World_CurrentElement));
                break;
            case "GUI-Button-DefeatContinue":
                // An ad-based continue is offered only on the first continue and never in powered
                // boss mode; otherwise the press goes straight to ContinueGame.
                if (LevelManager.Instance.StartMode != StartModeType.POWERBOSS && m_continueCount == 0)
                {
                    // A redeemed bundle skips the ad and calls ContinueFromAd(true) at once;
                    // without it, ContinueFromAd runs as the ad's callback. Either way the early
                    // return keeps ContinueGame from running.
                    if (AdsManager.Instance.IsReady || m_saveGame.IsKingBundleRedeemed)
                    {
                        if(m_saveGame.IsKingBundleRedeemed)
                        {
                            ContinueFromAd(true);
                        }
                        else
                        {
                            AdsManager.Instance.ShowAd(ContinueFromAd);
                        }
                        
                        return true;
                    }
                }

                // Reached when no ad continue is offered, including when no ad is ready and no
                // bundle is redeemed.
                ContinueGame();
                break;
            case "GUI-Button-DefeatRetry":
                m_bIsGameStarted = false;
                // Retry counts a loss only in draw mode, after the tutorial, while
                // LastClearedLevel is below 20, and it saves at once before the scene reloads.
                if (LevelManager.Instance.StartMode == StartModeType.DRAW && m_saveGame.TutorialComplete && m_saveGame.LastClearedLevel< 20)
                {
                    m_saveGame.LossCounter++;
                    m_saveGame.Save(true);
                }
                SceneManager.Instance.GoToScene("SceneInGame");
                break;
            case "GUI-Button-DefeatExit":
                m_bIsGameStarted = false;
                // Daily dungeon and powered boss return to their own scenes without touching the
                // loss counter.
                if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON)
                {
                    SceneManager.Instance.GoToScene("SceneDailyDungeon");
                }
                else if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
                {
                    SceneManager.Instance.GoToScene("ScenePoweredBoss");
                }
                else
                {
                    m_saveGame.CurrWorld = WorldElements.World_Map;
                    // Same loss rule as retry, but without the draw-mode check. Example: with
                    // LastClearedLevel 12 and LossCounter 2, this exit makes it 3 and sets
                    // RequiresLoseTips.
                    if (m_saveGame.TutorialComplete && m_saveGame.LastClearedLevel < 20)
                    {
                        m_saveGame.LossCounter++;
                        m_saveGame.Save(true);
                        if (m_saveGame.LossCounter >= 3)
                        {
                            m_saveGame.RequiresLoseTips = true;
                        }
                    }

                    SceneManager.Instance.GoToScene("SceneWorldMap");
                }
                break;
            case "GUI-Button-Resume":
                // Resume hides the skip-tutorial panel, while the Pause toggle's unpause branch
                // shows it; the rest matches that branch.
                guiPanelBlackOverlay.SetActive(false);
                guiPanelPause.SetActive(false);
                if (guiPanelSkipTutorial != null)
                {
                    guiPanelSkipTutorial.SetActive(false);
                }
                m_bIsPaused = false;
                SceneManager.Instance.SetSceneSleep(false);
                new MessageGameGUI(GameGUIEvents.GAME_UNPAUSE);
                break;
            case "GUI-Button-WorldMap":
                // Swaps the pause panel for the level-select confirmation; the overlay and pause
                // state stay, so the game is still paused underneath.
                guiPanelConfirmationLevelSelection.SetActive(true);
                guiPanelPause.SetActive(false);
                if (guiPanelSkipTutorial != null)
                {
                    guiPanelSkipTutorial.SetActive(false);
                }
                break;


            case "GUI-Button-LSContinue":
                #region Act
                // Two analytics events are sent before leaving: a general one with string values
                // and a level_quit one with mode, level and camera height.
                AnalyticsManager.Instance.EventDictionary(AnalyticsSettings.Event.general, new Dictionary<string, string>() { { "af_content_type", "Quit: " + LevelManager.Instance.StartMode.ToString() }, { "af_content_id", "Height: " + CameraManager.Instance.CameraPosition.y.ToString() } });

                Dictionary<string, object> MyParams = new Dictionary<string, object>();
                MyParams.Add("Mode", LevelManager.Instance.StartMode.ToString());
                MyParams.Add("Level", "Level: " + LevelManager.Instance.CurrentLevel);
                MyParams.Add("Height", CameraManager.Instance.CameraPosition.y);

                AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.level_quit, MyParams);

                m_bIsGameStarted = false;
                // Quitting picks the exit scene by mode, and a powered boss quit is booked as a
                // loss through ProcessPowerBossLoss before the scene changes.
                if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
                {
                    SceneManager.Instance.GoToScene("SceneConsumables");
                }
                else if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON)
                {
                    SceneManager.Instance.GoToScene("SceneDailyDungeon");
                }
                else if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
                {
                    ProcessPowerBossLoss();
                    SceneManager.Instance.GoToScene("ScenePoweredBoss");
                }
                else
                {
                    m_saveGame.CurrWorld = WorldElements.World_Map;
                    SceneManager.Instance.GoToScene("SceneWorldMap");
                }
                break;
            #endregion

            case "GUI-Button-LSCancel":
                #region Act
                // Cancelling the confirmation brings back the pause panel and shows the
                // skip-tutorial panel.
                guiPanelPause.SetActive(true);
                if (guiPanelSkipTutorial != null)
                {
                    guiPanelSkipTutorial.SetActive(true);
                }
                guiPanelConfirmationLevelSelection.SetActive(false);
                break;
            #endregion
            case "GUI-Button-FastForward":
                StopFastForward();
                break;
            // Unknown IDs return false so the caller can treat the press as unhandled.
            default:

                return false;
        }
        return true;
    }

    

    /// <summary>
    /// Plays the darkness-burst button effect in two stages, and m_isAnimatingDBButton blocks a
    /// restart until the last stage ends. The fade-in panel shrinks from scale 1 to 0.5 over 0.35
    /// while fading in. When the shrink ends, the glow scales and fades out, then hides itself, and
    /// the shine plays from frame 0. Only the shine's last-frame callback clears the flag, so a
    /// shine that never reaches its last frame blocks later calls.
    /// </summary>
    public void DarknessBreakAnimation()
    {
        if (m_isAnimatingDBButton) { return; }
        m_isAnimatingDBButton = true;
        guiDBButtonFadeIn.SetActive(true);
        // Scale is reset to 1 first so a repeat run starts at the same size as the scaling start
        // value.
        guiDBButtonFadeIn.transform.localScale = new Vector3(1, 1, 1);
        guiDBButtonFadeIn.GetComponent<GUILitePanel>().AddScaling(new Vector3(1, 1, 1), new Vector3(0.5f, 0.5f, 0.5f), 0.35f, Easing.TYPE.LERP);
        guiDBButtonFadeIn.GetComponent<GUILitePanel>().FadeIn(5f, 1f);
        guiDBButtonFadeIn.GetComponent<GUILitePanel>().OnScaleEnd(() =>
        {
            guiDBButtonFadeIn.SetActive(false);
            guiDBButtonGlow.SetActive(true);
            guiDBButtonGlow.GetComponent<GUILitePanel>().AddScaling(new Vector3(TIMER_FLICKER_INTERVAL_SUPER_FAST, TIMER_FLICKER_INTERVAL_SUPER_FAST, TIMER_FLICKER_INTERVAL_SUPER_FAST), new Vector3(1, 1, 1), 0.4f, Easing.TYPE.LERP);
            guiDBButtonGlow.GetComponent<GUILitePanel>().FadeOut(TIMER_FLICKER_SUPER_FAST_THRESHHOLD, 1f);
            guiDBButtonGlow.GetComponent<GUILitePanel>().OnFadeEnd(() =>
            {
                guiDBButtonGlow.SetActive(false);
            });

            //Play the twinkle animation
            guiDBButtonShine.SetActive(true);
            guiDBButtonShine.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
            guiDBButtonShine.GetComponent<GUILiteAnimatedPanel>().Play();
            guiDBButtonShine.GetComponent<GUILiteAnimatedPanel>().OnLastFrame(() =>
            {
                guiDBButtonShine.SetActive(false);
                m_isAnimatingDBButton = false;
            });
        });
    }

    /// <summary>
    /// Ends the element change, records elementDown as the selected button, loads the HUD sprite
    /// for newElem and stops the button animation. NONE, or any element without a case, leaves the
    /// current sprite in place but still does the rest.
    /// </summary>
    public void ResetElementButtons(GameObject elementDown, PowerElements newElem)
    {

        new MessageGameGUI(GameGUIEvents.ELEMCHANGE_END);
        for (int i = 0; i < elementButtons.Count; i++)
        {
            if (elementDown == elementButtons[i])
            {
                continue;
            }
        }
        // Other code reads this field back, such as the blocker path, which passes it in again to
        // close the picker unchanged.
        guiButtonElementSelected = elementDown;
        switch(newElem)
        {
            case PowerElements.DARK:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_dark");
                break;
            case PowerElements.WIND:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_wind");
                break;
            case PowerElements.WATER:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_water");
                break;
            case PowerElements.EARTH:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_earth");
                break;
            case PowerElements.FIRE:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_fire");
                break;
            case PowerElements.ICE:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_ice");
                break;
            case PowerElements.MUD:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_mud");
                break;
            case PowerElements.MAGMA:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_magma");
                break;
            case PowerElements.LIGHTNING:
                guiElementButtonSelect.LoadSprite("Textures/HUD/hud_power_lightning");
                break;
        }
        DeactivateElemButtonAnimation();
    }

    /// <summary>
    /// During the victory sequence, any press marks the victory as skipped, but only when no
    /// roulette exists, so the roulette keeps its own input.
    /// </summary>
    public override void GUIDownHandler()
    {
        base.GUIDownHandler();

        if (m_bIsVictory && m_roulette == null)
        {
            m_bSkipVictory = true;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Picks the starting element. The tutorial always uses Dark; otherwise the index of the
    /// largest mElementalAttackHard value is cast to an element. The strict comparison keeps the
    /// earliest index on ties, so values 3, 7, 7 give index 1, and an empty array gives index 0,
    /// which is Dark.
    /// </summary>
    void GetDefaultElementButton()
    {
        if (m_saveGame.CurrWorld == WorldElements.Tutorial)
        {
            ResetElementButtons(guiButtonElementDark, PowerElements.DARK);
            return;
        }

        int currBiggest = 0;
        for (int i = 0; i < (int)DarkletTeamManager.Instance.mElementalAttackHard.Length; ++i)
        {
            if (DarkletTeamManager.Instance.mElementalAttackHard[i] > DarkletTeamManager.Instance.mElementalAttackHard[currBiggest])
            {
                currBiggest = i;
            }
        }
        // The cast assumes the array order matches the EnumElements order; an index with no
        // matching case below sets CurrElement but selects no button.
        ComponentSettings.EnumElements newElem = (ComponentSettings.EnumElements)currBiggest;
        CurrElement = newElem;

        switch (newElem)
        {
            case ComponentSettings.EnumElements.Dark:
                ResetElementButtons(guiButtonElementDark, PowerElements.DARK);
                break;
            case ComponentSettings.EnumElements.Wind:
                ResetElementButtons(guiButtonElementWind, PowerElements.WIND);
                break;
            case ComponentSettings.EnumElements.Water:
                ResetElementButtons(guiButtonElementWater, PowerElements.WATER);
                break;
            case ComponentSettings.EnumElements.Earth:
                ResetElementButtons(guiButtonElementEarth, PowerElements.EARTH);
                break;
            case ComponentSettings.EnumElements.Fire:
                ResetElementButtons(guiButtonElementFire, PowerElements.FIRE);
                break;
            case ComponentSettings.EnumElements.Ice:
                ResetElementButtons(guiButtonElementIce, PowerElements.ICE);
                break;
            case ComponentSettings.EnumElements.Mud:
                ResetElementButtons(guiButtonElementMud, PowerElements.MUD);
                break;
            case ComponentSettings.EnumElements.Magma:
                ResetElementButtons(guiButtonElementMagma, PowerElements.MAGMA);
                break;
            case ComponentSettings.EnumElements.Lightning:
                ResetElementButtons(guiButtonElementLightning, PowerElements.LIGHTNING);
                break;
        }
    }

    /// <summary>
    /// Lights the first m_dBurst ready markers and hides the rest; for example, 5 turns on markers
    /// 1 to 5 and off 6 to 12. Any value outside 1 to 12, such as a negative or 13, falls to the
    /// default case and hides all twelve.
    /// </summary>
    void UpdateDarknessBreak()
    {
        switch (m_dBurst)
        {
            default:
            case 0:
                {
                    guiPanelDReady1.SetActive(false);
                    guiPanelDReady2.SetActive(false);
                    guiPanelDReady3.SetActive(false);
                    guiPanelDReady4.SetActive(false);
                    guiPanelDReady5.SetActive(false);
                    guiPanelDReady6.SetActive(false);
                    guiPanelDReady7.SetActive(false);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 1:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(false);
                    guiPanelDReady3.SetActive(false);
                    guiPanelDReady4.SetActive(false);
                    guiPanelDReady5.SetActive(false);
                    guiPanelDReady6.SetActive(false);
                    guiPanelDReady7.SetActive(false);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 2:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(false);
                    guiPanelDReady4.SetActive(false);
                    guiPanelDReady5.SetActive(false);
                    guiPanelDReady6.SetActive(false);
                    guiPanelDReady7.SetActive(false);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 3:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(false);
                    guiPanelDReady5.SetActive(false);
                    guiPanelDReady6.SetActive(false);
                    guiPanelDReady7.SetActive(false);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 4:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(false);
                    guiPanelDReady6.SetActive(false);
                    guiPanelDReady7.SetActive(false);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 5:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(false);
                    guiPanelDReady7.SetActive(false);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 6:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(true);
                    guiPanelDReady7.SetActive(false);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 7:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(true);
                    guiPanelDReady7.SetActive(true);
                    guiPanelDReady8.SetActive(false);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 8:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(true);
                    guiPanelDReady7.SetActive(true);
                    guiPanelDReady8.SetActive(true);
                    guiPanelDReady9.SetActive(false);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 9:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(true);
                    guiPanelDReady7.SetActive(true);
                    guiPanelDReady8.SetActive(true);
                    guiPanelDReady9.SetActive(true);
                    guiPanelDReady10.SetActive(false);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 10:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(true);
                    guiPanelDReady7.SetActive(true);
                    guiPanelDReady8.SetActive(true);
                    guiPanelDReady9.SetActive(true);
                    guiPanelDReady10.SetActive(true);
                    guiPanelDReady11.SetActive(false);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 11:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(true);
                    guiPanelDReady7.SetActive(true);
                    guiPanelDReady8.SetActive(true);
                    guiPanelDReady9.SetActive(true);
                    guiPanelDReady10.SetActive(true);
                    guiPanelDReady11.SetActive(true);
                    guiPanelDReady12.SetActive(false);
                }
                break;
            case 12:
                {
                    guiPanelDReady1.SetActive(true);
                    guiPanelDReady2.SetActive(true);
                    guiPanelDReady3.SetActive(true);
                    guiPanelDReady4.SetActive(true);
                    guiPanelDReady5.SetActive(true);
                    guiPanelDReady6.SetActive(true);
                    guiPanelDReady7.SetActive(true);
                    guiPanelDReady8.SetActive(true);
                    guiPanelDReady9.SetActive(true);
                    guiPanelDReady10.SetActive(true);
                    guiPanelDReady11.SetActive(true);
                    guiPanelDReady12.SetActive(true);
                }
                break;
        }
    }

    //Update the number of orbs that the player has
    void OnOrbReward(Message m)
    {
        // A message that is not a MessageOrbReward throws on this cast.
        MessageOrbReward msg = (MessageOrbReward)m;

        // Each boss type adds orbs to its own slot: wind 0, fire 1, earth 2, water 3. A full boss
        // gives 25, phase one gives 1 and phase two gives 5; any other type adds nothing.
        switch (msg.Type)
        {
            case GameObjectType.AGENT_ENEMY_WIND_BOSS:
                m_orbs[0] += 25;
                break;
            case GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE1:
                m_orbs[0] += 1;
                break;
            case GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE2:
                m_orbs[0] += 5;
                break;

            case GameObjectType.AGENT_ENEMY_EARTH_BOSS:
                m_orbs[2] += 25;
                break;
            case GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE1:
                m_orbs[2] += 1;
                break;
            case GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE2:
                m_orbs[2] += 5;
                break;

            case GameObjectType.AGENT_ENEMY_FIRE_BOSS:
                m_orbs[1] += 25;
                break;
            case GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE1:
                m_orbs[1] += 1;
                break;
            case GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE2:
                m_orbs[1] += 5;
                break;

            case GameObjectType.AGENT_ENEMY_WATER_BOSS:
                m_orbs[3] += 25;
                break;
            case GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE1:
                m_orbs[3] += 1;
                break;
            case GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE2:
                m_orbs[3] += 5;
                break;
        }
    }
    #endregion
}
