/*
 * Wires the in-game scene's message handlers and builds the results screens shown after a powered
 * boss fight. OnEnable and OnDisable register and remove one fixed set of message handlers, so the
 * scene only reacts to game messages while it is enabled. The two agent handlers show or hide the
 * darklet warning as flock agents come and go. ShowPBossDefeatPanel and ShowPBossVictory each
 * build a container of panels, text and buttons, then scale it to fit the screen height. Both read
 * the save game's boss progress and try count, and both write shared fields such as
 * announcementText; the victory path ends in a chain of scale and move animations that calls
 * CheckHighScore once they finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneInGame : SceneMenuHUD
{
    /// <summary>
    /// Subscribes every scene handler to its message type once the scene becomes active; each
    /// Listen here must keep a matching Remove in OnDisable with the same handler, or the messenger
    /// would keep calling into a disabled scene.
    /// </summary>
    public override void OnEnable()
    {
        // The base registration runs first, so base-class handlers are in place before any
        // scene-specific ones.
        base.OnEnable();

        Messenger.Listen(typeof(MessageGameGUI), OnGameMessage);
        Messenger.Listen(typeof(MessageDarkPowerUpdate), OnDPowerUpdate);

        Messenger.Listen(typeof(MessageScoreUpdate), OnScoreUpdate);
        Messenger.Listen(typeof(MessageGameCompleteScore), OnFinalScore);

        Messenger.Listen(typeof(MessageChargerFullClear), OnChargerFullClear);
        Messenger.Listen(typeof(MessageTouchDouble), OnDoubleTap);

        Messenger.Listen(typeof(MessageOrbReward), OnOrbReward);
        Messenger.Listen(typeof(MessageEnemySpawned), OnEnemySpawned);

        // The warning trigger is wired separately from the game and score messages but follows the
        // same pairing rule as the rest.
        Messenger.Listen(typeof(MessageTriggerWarning), OnTriggerWarning);

        Messenger.Listen(typeof(MessageGameObjectMessageReceived), OnMessageWithObject);
        Messenger.Listen(typeof(MessageObjectMessageReceived), OnObjectMessageReceived);

        Messenger.Listen(typeof(MessageAgentEnabled), OnAgentEnabled);
        Messenger.Listen(typeof(MessageAgentDead), OnAgentDisabled);

        Messenger.Listen(typeof(MessageMusicFade), OnMusicFaded);
    }

    /// <summary>
    /// Undoes OnEnable handler by handler; the Remove calls are in a slightly different order,
    /// which is harmless because each pair is matched by type and handler, not by position.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();

        Messenger.Remove(typeof(MessageGameGUI), OnGameMessage);
        Messenger.Remove(typeof(MessageDarkPowerUpdate), OnDPowerUpdate);

        Messenger.Remove(typeof(MessageScoreUpdate), OnScoreUpdate);
        Messenger.Remove(typeof(MessageGameCompleteScore), OnFinalScore);

        Messenger.Remove(typeof(MessageChargerFullClear), OnChargerFullClear);
        Messenger.Remove(typeof(MessageTouchDouble), OnDoubleTap);

        Messenger.Remove(typeof(MessageOrbReward), OnOrbReward);
        // Removed before OnEnemySpawned although it was registered after it; only the matching
        // type and handler matter here.
        Messenger.Remove(typeof(MessageTriggerWarning), OnTriggerWarning);
        Messenger.Remove(typeof(MessageEnemySpawned), OnEnemySpawned);

        Messenger.Remove(typeof(MessageGameObjectMessageReceived), OnMessageWithObject);
        Messenger.Remove(typeof(MessageObjectMessageReceived), OnObjectMessageReceived);

        Messenger.Remove(typeof(MessageAgentEnabled), OnAgentEnabled);
        Messenger.Remove(typeof(MessageAgentDead), OnAgentDisabled);

        Messenger.Remove(typeof(MessageMusicFade), OnMusicFaded);
    }

    /// <summary>
    /// Reacts to scene lifecycle events after the base class has handled them; only READY does
    /// anything here.
    /// </summary>
    override public void OnSceneEvent(Message m)
    {
        base.OnSceneEvent(m);

        // Cast without a type check, so this relies on only scene event messages being routed to
        // this handler.
        MessageSceneEvent msg = (MessageSceneEvent)m;
        if (msg.Event == SceneEvent.READY)
        {
            // Only boss rush starts tell the consumables manager that a level has loaded; every
            // other start mode falls through to the empty default case.
            switch (LevelManager.Instance.StartMode)
            {
                case StartModeType.BOSSRUSH:

                    ConsumablesManager.Instance.NotifyLevelLoad();

                    break;

                default:

                    break;
            }

            // When the draw tutorial pointer has been flagged ready, the pointer on the draw
            // button is switched off once the scene is ready.
            if (m_isDrawPointerReady)
            {
                guiButtonDraw.GetComponent<GUILiteButton>().SetTutorialPointer(false);
            }
        }
    }

    /// <summary>
    /// Hides the darklet warning when an agent comes online and the flock is large enough. The
    /// count plus one is tested, so with strength at least 10 and 3 active agents, 3 + 1 = 4 &gt; 3
    /// hides the warning, while 2 active agents gives 3, which is not above 3, and the warning
    /// stays as it is.
    /// </summary>
    private void OnAgentEnabled(Message msg)
    {
        // With flock strength below 10 neither this handler nor OnAgentDisabled changes the
        // warning at all.
        if ((FlockManager.Instance.FlockStrength >= 10) && (FlockManager.Instance.GetFlock().GetComponent<ComponentFlockController>().NumOfActiveAgents + 1 > 3))
        {
            guiDarkletWarning.SetActive(false);
        }
    }

    /// <summary>
    /// Mirror of OnAgentEnabled using the count minus one: 4 active agents gives 3 &lt;= 3 and
    /// shows the warning, while 5 gives 4 and leaves it unchanged.
    /// </summary>
    private void OnAgentDisabled(Message msg)
    {
        if ((FlockManager.Instance.FlockStrength >= 10) && (FlockManager.Instance.GetFlock().GetComponent<ComponentFlockController>().NumOfActiveAgents - 1 <= 3))
        {
            guiDarkletWarning.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the defeat screen: header text and colour, an HP bar filled by the saved boss
    /// progress, the boss sprite, a banner, the try count, a continue button on the first defeat
    /// only, an exit button, and finally the scale and vertical placement of the whole container.
    /// </summary>
    private void ShowPBossDefeatPanel()
    {
        resultsScreenBG.SetActive(true);

        resultsContentArea.GetComponent<GUILiteDynamicPanel>().SetText(SceneText.Localized.InGame_Defeat.ToUpper());
        // Passing true selects the defeat header colour; the victory screen passes false.
        resultsContentArea.GetComponent<GUILiteDynamicPanel>().SetHeaderColour(true);

        // Sizes
        float referenceWidth = Screen.height / SceneManager.Instance.XScale;
        // Both sizes come from the screen height divided by the manager's X scale, minus fixed
        // clearances; bgHeight drives the container scale below and screenClearence sets the
        // content area height.
        float bgHeight = referenceWidth - SceneSettings.InGame_Total_BG_Clearence;
        float screenClearence = referenceWidth - SceneSettings.InGame_Total_HUD_Clearence;

        // Defeat Screen Container
        defeatContainer = SceneManager.Instance.CreatePanelContainer(
            "GUI-Container-Defeat",
            new Vector2(0.0f, SceneSettings.InGame_Content_Offset),
            7,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false);

#region HP Bar
        // HP Text
        GameObject hpBarText = SceneManager.Instance.CreateText("GUI-Text-HP",
            "HP",
            new Vector2(-260.0f, 375.0f),
            SceneText.DefaultFont,
            1,//HUD_1:1
            28,
            GUIAnchorPoint.MIDDLE_LEFT,
            false,
            false);
        // Everything in the HP group is parented to the "HP" label, so the bar background and mask
        // move with the label.
        defeatContainer.GetComponent<GUILite>().AddChild(hpBarText);

        // HP Bar BG
        GameObject hpBarBg = SceneManager.Instance.CreatePanel(
            "GUI-Panel-HpBg",
            new Vector2(-10.0f, 0.0f),
            "Textures/GUI/PowerBoss/boss_hp_bg",
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_RIGHT,
            false,
            false);
        // A pivot of x = 0 anchors the bar at its left edge, so resizing grows it to the right
        // from the end of the label.
        hpBarBg.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
        hpBarText.GetComponent<GUILite>().AddChild(hpBarBg);

        // Mask
        GameObject hpMask = SceneManager.Instance.CreatePanel("GUI-Mask-HPBar",
            new Vector2(-10.0f, 0.0f),
            "Textures/GUI/Common/common_ui_1x1_black",
            2,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_RIGHT,
            false,
            false);
        hpMask.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
        // The mask clips its children to its own rect while hiding the black texture itself, so
        // only the part of the bar inside the mask is drawn.
        hpMask.AddComponent<Mask>().showMaskGraphic = false;
        hpMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 23.0f);
        // Mask width is 479 units times the saved boss progress: a progress of 0.5 shows 239.5
        // units of the bar and 1.0 shows all 479. The victory screen sets this width to 0, leaving
        // the bar empty.
        hpMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 479.0f * m_saveGame.PowerBossProgress);
        hpBarText.GetComponent<GUILite>().AddChild(hpMask);

        // HP Bar Bar
        GameObject hpBar = SceneManager.Instance.CreatePanel(
            "GUI-Panel-HPBar",
            Vector2.zero,
            "Textures/HUD/boss_hp",
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_LEFT,
            false,
            false);
        // The bar is parented to the mask so that it gets clipped to the mask's width.
        hpMask.GetComponent<GUILite>().AddChild(hpBar);
#endregion

        // Boss Panel
        GameObject bossPanel = SceneManager.Instance.CreatePanel(
            "GUI-Panel-BossSprite",
            new Vector2(0.0f, 170.0f),
            "Textures/GUI/PowerBoss/boss_" + ManagerSettings.World_CurrentElement.ToString().ToLower(),
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        // The sprite path ends in the current world element name in lower case, so each element
        // needs a matching boss texture.
        defeatContainer.GetComponent<GUILite>().AddChild(bossPanel);

        // Defeat Panel
        GameObject defeatPanel = SceneManager.Instance.CreatePanel(
            "GUI-Panel-Banner",
            new Vector2(115.0f, -65.0f),
            "Textures/GUI/InGame/Results/gradient_lose_short",
            1,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        defeatContainer.GetComponent<GUILite>().AddChild(defeatPanel);

        // Same texture and position as the banner above; this copy fades in over 2 seconds and
        // ping-pongs, giving a pulsing layer over the static banner.
        GameObject resultImage = SceneManager.Instance.CreatePanel(
            "GUI-Panel-Banner",
            new Vector2(115.0f, -65.0f),
            "Textures/GUI/InGame/Results/gradient_lose_short",
            1,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        defeatContainer.GetComponent<GUILite>().AddChild(resultImage);
        resultImage.GetComponent<GUILite>().FadeIn(2.0f);
        // PingPong makes the fade run back and forth instead of stopping once the image is fully
        // visible.
        resultImage.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;

        // Failed text
        announcementText = SceneManager.Instance.CreateText("GUI-Text-Announcement",
            "Tries",
            new Vector2(0.0f, 0.0f),
            SceneText.DefaultFont,
            1,//HUD_2:1
            46,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            LOSE_COLOR);
        // The announcement text is a child of the static banner, not of the pulsing copy, so it is
        // not affected by the fade.
        defeatPanel.GetComponent<GUILite>().AddChild(announcementText);

        // The defeat screen shows the saved try count minus one, while the victory screen shows
        // the count unchanged.
        GameObject resultsText = SceneManager.Instance.CreateText("GUI-Text-Tries",
            "" + (m_saveGame.PowerBossTries - 1),
            new Vector2(115.0f, -145.0f),
            SceneText.DefaultFont,
            1,//HUD_1:1
            75,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        defeatContainer.GetComponent<GUILite>().AddChild(resultsText);

        // Darklet image
        GameObject darkletLose = SceneManager.Instance.CreatePanel(
            "GUI-Panel-DarkletLose",
            new Vector2(-185.0f, -105.0f),
            "Textures/GUI/InGame/Results/dd_lose",
            2,//HUD_1:2
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        defeatContainer.GetComponent<GUILite>().AddChild(darkletLose);

        // Clouds 1
        GameObject cloudsOne = SceneManager.Instance.CreatePanel(
            "GUI-Panel-CloudsOne",
            new Vector2(-135.0f, -305.0f),
            "Textures/GUI/InGame/Results/results_cloud",
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        defeatContainer.GetComponent<GUILite>().AddChild(cloudsOne);

        // Cash shop HUD
        cashShop.SetHudVisibility(true);

        // The continue button is offered only when no continue has been used yet.
        if (m_continueCount == 0)
        {
            //Continue button
            GameObject buttonContinue = SceneManager.Instance.CreateCostButton(
                "GUI-Button-DefeatContinue",
                                new Vector2(120.0f, -330.0f),
                                SceneText.Localized.InGame_ContinueText,
                                "Textures/GUI/MenuHUD/pureaether",
                                5,
                                2,//HUD_1:2
                                GUIStretchType.SQUARE_RATIO,
                                GUIAnchorPoint.MIDDLE_MIDDLE);
            defeatContainer.GetComponent<GUILite>().AddChild(buttonContinue);
            buttonContinue.GetComponent<GUILiteCostButton>().EnableButtonAnimation();
        }

        //The Exit button
        float offsetX = m_continueCount == 0 ? -120.0f : 0.0f;
        guiButtonMainMenu = SceneManager.Instance.CreateDynamicButton(
            "GUI-Button-DefeatExit",
                        new Vector2(offsetX, -330.0f),
                        SceneText.Localized.InGame_Quit,
                        2,//HUD_1:2
                        GUIStretchType.SQUARE_RATIO,
                        GUIAnchorPoint.MIDDLE_MIDDLE);
        defeatContainer.GetComponent<GUILite>().AddChild(guiButtonMainMenu);

        // Create the final scale of results area
        defeatContainer.transform.localScale /= (820.0f / bgHeight);
        // Dividing by the X scale gives the container's scale in the content area's own units,
        // which is then applied uniformly to the content area.
        float floatParentScale = defeatContainer.transform.localScale.x / SceneManager.Instance.XScale;

        resultsContentArea.transform.localScale = new Vector3(floatParentScale, floatParentScale, floatParentScale);
        // Dividing the height by the scale cancels the scaling, so the content area still covers
        // screenClearence units of screen height once it is scaled.
        resultsContentArea.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, screenClearence / floatParentScale);

        // Game over --> calculate new anchor position because the items has been scaled
        float floatAnchorFromTop = SceneSettings.InGame_Top_HUD_Clearence + 178.0f * floatParentScale;
        float floatAnchorFromBottom = SceneSettings.InGame_Bottom_HUD_Clearence + 28.5f * floatParentScale;
        // Moves the container by half the difference between its top and bottom clearances,
        // centring it in the space left between the HUD bars. For example, with top clearance 200,
        // bottom clearance 100 and scale 1, the margins are 378 and 128.5, giving (378 - 128.5) /
        // -2 = -124.75, which is then multiplied by the X scale.
        defeatContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, ((floatAnchorFromTop - floatAnchorFromBottom) / -2.0f) * SceneManager.Instance.XScale);
    }

    /// <summary>
    /// Builds the victory screen in the same layout as the defeat screen. It then plays an intro:
    /// the content area scales up past full size and back, the darklet image drops in, and
    /// CheckHighScore runs once the drop ends. Sparkles are added around the container at the end.
    /// </summary>
    private void ShowPBossVictory()
    {
        resultsScreenBG.SetActive(true);
        resultsGlow.SetActive(true);
        // The black overlay is turned off and the glow turned on, in place of the defeat screen's
        // darkened look.
        guiPanelBlackOverlay.SetActive(false);

        resultsContentArea.GetComponent<GUILiteDynamicPanel>().SetText(SceneText.Localized.InGame_VictoryTitle.ToUpper());
        resultsContentArea.GetComponent<GUILiteDynamicPanel>().SetHeaderColour(false);

        // Sizes
        float referenceWidth = Screen.height / SceneManager.Instance.XScale;
        float bgHeight = referenceWidth - SceneSettings.InGame_Total_BG_Clearence;
        float screenClearence = referenceWidth - SceneSettings.InGame_Total_HUD_Clearence;

        // Victory Screen
        GameObject victoryContainer = SceneManager.Instance.CreatePanelContainer(
            "GUI-Container-Victory",
            new Vector2(0.0f, -85.0f),
            7,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false);

#region HP Bar
        // HP Text
        GameObject hpBarText = SceneManager.Instance.CreateText("GUI-Text-HP",
            "HP",
            new Vector2(-260.0f, 375.0f),
            SceneText.DefaultFont,
            1,//HUD_1:1
            28,
            GUIAnchorPoint.MIDDLE_LEFT,
            false,
            false);
        victoryContainer.GetComponent<GUILite>().AddChild(hpBarText);

        // HP Bar BG
        GameObject hpBarBg = SceneManager.Instance.CreatePanel(
            "GUI-Panel-HpBg",
            new Vector2(-10.0f, 0.0f),
            "Textures/GUI/PowerBoss/boss_hp_bg",
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_RIGHT,
            false,
            false);
        hpBarBg.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
        hpBarText.GetComponent<GUILite>().AddChild(hpBarBg);

        // Mask
        GameObject hpMask = SceneManager.Instance.CreatePanel("GUI-Mask-HPBar",
            new Vector2(-10.0f, 0.0f),
            "Textures/GUI/Common/common_ui_1x1_black",
            2,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_RIGHT,
            false,
            false);
        hpMask.GetComponent<RectTransform>().pivot = new Vector2(0.0f, 0.5f);
        hpMask.AddComponent<Mask>().showMaskGraphic = false;
        hpMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 23.0f);
        // A mask width of 0 shows an empty HP bar, since the boss has been beaten.
        hpMask.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0.0f);
        hpBarText.GetComponent<GUILite>().AddChild(hpMask);

        // HP Bar Bar
        GameObject hpBar = SceneManager.Instance.CreatePanel(
            "GUI-Panel-HPBar",
            Vector2.zero,
            "Textures/HUD/boss_hp",
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_LEFT,
            false,
            false);
        hpMask.GetComponent<GUILite>().AddChild(hpBar);
#endregion

        // Boss Panel
        GameObject bossPanel = SceneManager.Instance.CreatePanel(
            "GUI-Panel-BossSprite",
            new Vector2(0.0f, 170.0f),
            "Textures/GUI/PowerBoss/boss_" + ManagerSettings.World_CurrentElement.ToString().ToLower(),
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        victoryContainer.GetComponent<GUILite>().AddChild(bossPanel);

        // Victory Panel
        GameObject victoryPanel = SceneManager.Instance.CreatePanel(
            "GUI-Panel-Banner",
            new Vector2(115.0f, -65.0f),
            "Textures/GUI/InGame/Results/gradient_win_short",
            1,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        victoryContainer.GetComponent<GUILite>().AddChild(victoryPanel);

        GameObject resultImage = SceneManager.Instance.CreatePanel(
            "GUI-Panel-Banner",
            new Vector2(115.0f, -65.0f),
            "Textures/GUI/InGame/Results/gradient_win_short",
            1,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        victoryContainer.GetComponent<GUILite>().AddChild(resultImage);
        resultImage.GetComponent<GUILite>().FadeIn(2.0f);
        resultImage.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;

        // Announcement text
        announcementText = SceneManager.Instance.CreateText("GUI-Text-Announcement",
            "Tries",
            new Vector2(0.0f, 0.0f),
            SceneText.DefaultFont,
            1,//HUD_2:1
            46,
            GUIAnchorPoint.MIDDLE_MIDDLE);
        victoryPanel.GetComponent<GUILite>().AddChild(announcementText);

        // Unlike the defeat screen, the try count is shown as saved.
        GameObject resultsText = SceneManager.Instance.CreateText("GUI-Text-Tries",
            "" + m_saveGame.PowerBossTries,
            new Vector2(115.0f, -145.0f),
            SceneText.DefaultFont,
            1,//HUD_1:1
            75,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        victoryContainer.GetComponent<GUILite>().AddChild(resultsText);

        // Darklet image
        GameObject darkletWin = SceneManager.Instance.CreatePanel(
            "GUI-Panel-DarkletWin",
            new Vector2(-185.0f, -700.0f),
            "Textures/GUI/InGame/Results/dd_win",
            2,//HUD_1:2
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        victoryContainer.GetComponent<GUILite>().AddChild(darkletWin);

        // Clouds 1
        GameObject cloudsOne = SceneManager.Instance.CreatePanel(
            "GUI-Panel-CloudsOne",
            new Vector2(-135.0f, -305.0f),
            "Textures/GUI/InGame/Results/results_cloud",
            1,//HUD_1:1
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false,
            false);
        victoryContainer.GetComponent<GUILite>().AddChild(cloudsOne);

        //Confirm button
        victoryConfirmButton = SceneManager.Instance.CreateDynamicButton(
            "GUI-Button-VictoryContinue",
                        new Vector2(0.0f, -330.0f),
                        SceneText.Localized.General_Confirm,
                        186,
                        103,
                        6,
                        GUIStretchType.SQUARE_RATIO,
                        GUIAnchorPoint.MIDDLE_MIDDLE);
        victoryContainer.GetComponent<GUILite>().AddChild(victoryConfirmButton);
        // The confirm button is created inactive.
        victoryConfirmButton.SetActive(false);

        // Share Button
        if (!UserDataManager.Instance.IsGuest() && m_saveGame.PowerBossTries == 1)
        {
            shareButton = SceneManager.Instance.CreateButton(
                "GUI-Button-PBossShare",
                new Vector2(210f, -490f),
                "Textures/GUI/Gacha/Shop/tab_premium",
                3,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE,
                false);
            victoryContainer.GetComponent<GUILite>().AddChild(shareButton);

            // Text
            GameObject shareText = SceneManager.Instance.CreateText(
                "GUI-Text-Share",
                SceneText.Localized.General_Share.ToUpper(),
                Vector2.zero,
                SceneText.DefaultFont,
                2,
                32,
                GUIAnchorPoint.MIDDLE_MIDDLE);
            shareButton.GetComponent<GUILite>().AddChild(shareText);

            // Created inactive, like the confirm button.
            shareButton.SetActive(false);
        }

        // Create the final scale of results area
        victoryContainer.transform.localScale /= (820.0f / bgHeight);
        float floatParentScale = victoryContainer.transform.localScale.x / SceneManager.Instance.XScale;

        resultsContentArea.transform.localScale = new Vector3(floatParentScale, floatParentScale, floatParentScale);
        resultsContentArea.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, screenClearence / floatParentScale);

        // Unlike the defeat path, the victory container is added to the content area here, after
        // the container and content area have been scaled.
        resultsContentArea.GetComponent<GUILite>().AddChild(victoryContainer);
        darkletWin.SetActive(false);
        // The two scalings run in sequence: from nothing to 1.2 times the fitted scale, then back
        // down to the fitted scale over 0.1 seconds, for an overshoot pop.
        resultsContentArea.GetComponent<GUILite>().AddScaling(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(floatParentScale * 1.2f, floatParentScale * 1.2f, floatParentScale * 1.2f), TIMER_FLICKER_INTERVAL_SUPER_FAST, Easing.TYPE.LERP);
        resultsContentArea.GetComponent<GUILite>().AddScaling(new Vector3(floatParentScale * 1.2f, floatParentScale * 1.2f, floatParentScale * 1.2f), new Vector3(floatParentScale, floatParentScale, floatParentScale), 0.1f, Easing.TYPE.LERP);
        // Runs once the scaling finishes, so the darklet drop starts only after the content area
        // has settled.
        resultsContentArea.GetComponent<GUILite>().OnScaleEnd(delegate
        {
            darkletWin.SetActive(true);
            // Moves from -700 up to 0 in 0.3 seconds, then settles back down to -105 in 0.15
            // seconds, its resting position in the layout.
            darkletWin.GetComponent<GUILite>().AddAnimation(new Vector2(-185.0f, -700.0f), new Vector2(-185.0f, 0.0f), 0.3f, Easing.TYPE.LERP);
            darkletWin.GetComponent<GUILite>().AddAnimation(new Vector2(-185.0f, 0.0f), new Vector2(-185.0f, -105.0f), 0.15f, Easing.TYPE.LERP);
            darkletWin.GetComponent<GUILite>().OnAnimationEnd(delegate
            {
                // The high score check waits until the whole intro chain has finished.
                CheckHighScore();
            });
        });

        // The glow grows from nothing to 2.1 times its size over the same interval as the content
        // area's first scaling step.
        resultsGlow.GetComponent<GUILite>().AddScaling(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(2.1f, 2.1f, 2.1f), TIMER_FLICKER_INTERVAL_SUPER_FAST, Easing.TYPE.LERP);

        // Add victory sparkles
        for (int i = 0; i < SceneSettings.Victory_SparklePos.Length; i++)
        {
            GameObject sparkle = SceneManager.Instance.CreatePanel(
                "GUI-Panel-Victor-Sparkles-" + i,
                SceneSettings.Victory_SparklePos[i],
                "Textures/GUI/Gacha/Shop/spark1",
                7,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE);
            victoryContainer.GetComponent<GUILite>().AddChild(sparkle);

            sparkle.transform.localScale *= UnityEngine.Random.Range(0.2f, 1.5f);

            // The first three sparkles start pulsing at once; the rest begin fully transparent and
            // only start pulsing after their rotation ends, so they appear later.
            if (i < 3)
            {
                sparkle.GetComponent<GUILite>().FadeIn(0.5f);
                sparkle.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
            }
            else
            {
                sparkle.GetComponent<GUILiteImage>().GUIImage.color = new Color(1, 1, 1, 0);
                sparkle.GetComponent<GUILite>().AddRotation(0, 0, 2, Easing.TYPE.LERP);
                // sparkle is declared inside the loop body, so each delegate captures its own
                // sparkle rather than the last one created.
                sparkle.GetComponent<GUILite>().OnRotateEnd(delegate
                {
                    sparkle.GetComponent<GUILite>().FadeIn(0.5f);
                    sparkle.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
                });
            }
        }
    }
}
