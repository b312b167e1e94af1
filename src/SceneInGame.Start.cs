/*
 * Builds the in-game HUD when the scene starts. It waits for asset bundles, reads the save game
 * and runs the base start, then creates the dim overlays, tutorial hints, danger bars, pause and
 * quit-confirmation dialogs, the element power picker with its damage legend, the results screen
 * and the boss-rush or power-boss side tab. Many of these start hidden for later code to show.
 * Which pieces exist depends on the world, level number, start mode, edit mode, tutorial progress
 * and the team's damage per element, so several fields are only assigned on some paths. It then
 * picks a music loop by world, resets the pause flags, logs an analytics play and sets m_IsInit as
 * its last step.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public partial class SceneInGame : SceneMenuHUD
{
    //======================================================
    // OVERRIDE FUNCTIONS
    //======================================================
    public override void Start()
    {
        // If asset bundles have not finished loading, Start returns at once. On that path
        // base.Start never runs, no HUD object is built and m_IsInit is left as it was.
        if (!DDAssetBundleManager.Instance.HasLoaded) return;

        // The save game is cached first because later steps read TutorialComplete,
        // StageOneTutorialAvailable and CurrWorld from it.
        m_saveGame = SaveGameManager.Instance.SaveGame;

        // Call the parent's start on top of the current one.
        base.Start();

        // Create a self containing list of counters.
        m_counterTexts = new List<GUILiteText>();
        // The counter values are kept in a list parallel to the counter texts, and the lists are
        // replaced with empty ones on every start, dropping anything held from an earlier run.
        m_counterValues = new List<ulong>();
        // The end callbacks form a third list beside the texts and values, also created empty
        // here.
        m_counterOnEnd = new List<OnNumberCounterEndDelegate>();

        // THESE MUST GO UNDERNEATH MENU HUD ITEMS E.G. BUFF TEXT LABELS ETC.
        // Initialize Shared HUD Items
        guiPanelBlackOverlay = SceneManager.Instance.CreatePanel("GUI-Panel-BlackBg",
            Vector2.zero,
            "Textures/GUI/Common/common_ui_1x1_semi_transparent",
            6,
            GUIStretchType.FILL,
            GUIAnchorPoint.BOTTOM_LEFT);
        // The black overlay starts hidden. The pause panel and the quit-confirmation panel are
        // added as its children further down, so this overlay is the layer both dialogs sit on.
        guiPanelBlackOverlay.SetActive(false);

        // Tutorial Overlay BG
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
        {
            // Add Tutorial specific tutorial background.
            guiPanelTutorialOverlay = SceneManager.Instance.CreatePanel("GUI-Panel-TutorialBlackBg",
                Vector2.zero,
                "Textures/GUI/Common/common_ui_1x1_semi_transparent",
                1,
                GUIStretchType.FILL,
                GUIAnchorPoint.BOTTOM_LEFT);
            // The tutorial overlay, the animated draw hint and its text are only created in the
            // tutorial world. In any other world this method never assigns guiPanelTutorialOverlay
            // or guiPanelTutorial1_Draw.
            guiPanelTutorialOverlay.SetActive(false);

            // Set up tut1drawhint and create a list list and add as many frames as you want.
            guiPanelTutorial1_Draw = SceneManager.Instance.CreateAnimatedPanel("GUI-Panel-Tut1Draw",
                new Vector2(0f, 250f),
                new List<string>
                {
                    "Textures/Hints/Draw/tutorial_draw0",
                    "Textures/Hints/Draw/tutorial_draw1",
                    "Textures/Hints/Draw/tutorial_draw2",
                    "Textures/Hints/Draw/tutorial_draw3",
                    "Textures/Hints/Draw/tutorial_draw4",
                    "Textures/Hints/Draw/tutorial_draw5",
                    "Textures/Hints/Draw/tutorial_draw6",
                    "Textures/Hints/Draw/tutorial_draw7",
                    "Textures/Hints/Draw/tutorial_draw8",
                    "Textures/Hints/Draw/tutorial_draw9",
                    "Textures/Hints/Draw/tutorial_draw10",
                    "Textures/Hints/Draw/tutorial_draw11",
                    "Textures/Hints/Draw/tutorial_draw12",
                    "Textures/Hints/Draw/tutorial_draw13",
                    "Textures/Hints/Draw/tutorial_draw14",
                    "Textures/Hints/Draw/tutorial_draw15",
                    "Textures/Hints/Draw/tutorial_draw15",
                    "Textures/Hints/Draw/tutorial_draw15",
                    "Textures/Hints/Draw/tutorial_draw15",
                    "Textures/Hints/Draw/tutorial_draw15"
                },
                15, // Number of frames
                5, // Frames Per Second
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.BOTTOM_MIDDLE);
            // The animated hint is created inactive, like the tutorial overlay above it.
            guiPanelTutorial1_Draw.SetActive(false);

            // Tutorial Draw Text
            var tutorial1_Draw4Text = SceneManager.Instance.CreateText("GUI-Text.Tut1Text",
                SceneText.Localized.DrawStart_DrawToStart,
                new Vector2(0f, -50f),
                SceneText.DefaultFont,
                1,
                48,
                GUIAnchorPoint.TOP_MIDDLE);
            // The instruction text is attached to the animated hint, so it shows and hides
            // together with the hint.
            guiPanelTutorial1_Draw.GetComponent<GUILite>().AddChild(tutorial1_Draw4Text);
        }

        //=========================
        // ICE EFFECT ON BACKGROUND
        //=========================
        if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice) > 0.0f)
        {
            // The ice-break overlay is built only when the team's total ice damage is above zero.
            // With zero ice damage this method leaves guiIceBreakOverlay unassigned, so any code
            // that shows it must allow for that.
            guiIceBreakOverlay = SceneManager.Instance.CreatePanel("GUI-Panel-IceBreakOverlay", new Vector2(0.0f, 0.0f), "Textures/HUD/hud_icebreak_overlay", 1, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE);
            // WrapMode.Once makes this overlay's fade play a single time instead of repeating.
            guiIceBreakOverlay.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
            // The ice overlay starts hidden.
            guiIceBreakOverlay.SetActive(false);
        }

        //============================================
        // CREATE DARKLET WARNING PANELS
        //============================================
        guiDarkletWarning = SceneManager.Instance.CreatePanelContainer("GUI-Container-DarkletWarning", Vector2.zero, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        
        // Left Side
        GameObject leftBar = SceneManager.Instance.CreatePanel("GUI-Panel-LeftWarning", new Vector2(-500.0f, 0.0f), "Textures/HUD/danger" , 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT);
        // The left danger bar is attached to the warning container so the whole group can be
        // toggled as one unit.
        guiDarkletWarning.GetComponent<GUILite>().AddChild(leftBar);
        // Bar height is the canvas pixel height divided by XScale, which turns screen pixels into
        // the HUD's scaled units so the bar spans the full height. For example, a 1920-pixel
        // canvas at XScale 1.5 gives 1280.
        leftBar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SceneManager.Instance.Canvas.pixelRect.height / SceneManager.Instance.XScale);
        // A second copy of the same danger texture sits at the same spot to act as a glow layer
        // over the bar.
        GameObject leftBarGlow = SceneManager.Instance.CreatePanel ("GUI-Panel-LeftWarningGlow", new Vector2(-500.0f, 0.0f), "Textures/HUD/danger" , 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_LEFT);
        guiDarkletWarning.GetComponent<GUILite>().AddChild (leftBarGlow);
        // The glow fades out and PingPong then reverses the fade each cycle, so it pulses for as
        // long as the warning is shown.
        leftBarGlow.GetComponent<GUILite>().FadeOut(1.0f, -1);
        leftBarGlow.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
        // The glow gets the same full-height sizing as the bar so the two layers line up exactly.
        leftBarGlow.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SceneManager.Instance.Canvas.pixelRect.height / SceneManager.Instance.XScale);

        // Right Side
        GameObject rightBar = SceneManager.Instance.CreatePanel("GUI-Panel-RightWarning", new Vector2(0.0f, 0.0f), "Textures/HUD/danger" , 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
        // The right bar joins the same container as the left side.
        guiDarkletWarning.GetComponent<GUILite>().AddChild(rightBar);
        // Flipping x to -1 mirrors the left-side danger texture so it faces the other way on the
        // right edge.
        rightBar.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        // The right bar uses the same height formula as the left, canvas pixel height over XScale.
        rightBar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SceneManager.Instance.Canvas.pixelRect.height / SceneManager.Instance.XScale);
        
        // The right glow copy mirrors the left glow setup.
        GameObject rightBarGlow = SceneManager.Instance.CreatePanel ("GUI-Panel-RightWarningGlow", new Vector2(0.0f, 0.0f), "Textures/HUD/danger" , 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_RIGHT);
        guiDarkletWarning.GetComponent<GUILite>().AddChild (rightBarGlow);
        // The right glow is mirrored too, so its image lines up with the flipped bar underneath.
        rightBarGlow.transform.localScale = new Vector3( -1.0f, 1.0f, 1.0f );
        // The right glow uses the same endless PingPong pulse as the left glow.
        rightBarGlow.GetComponent<GUILite>().FadeOut(1.0f, -1);
        rightBarGlow.GetComponent<GUILite>().FadeMode = WrapMode.PingPong;
        rightBarGlow.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SceneManager.Instance.Canvas.pixelRect.height / SceneManager.Instance.XScale);

        // The whole warning group starts hidden. Bars and glows reappear together when the
        // container is activated.
        guiDarkletWarning.SetActive(false);

        //=================================================
        // POWER BUTTONS (Bottom Left)
        //=================================================

        // In tutorial, disable the draw button by default.
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial && LevelManager.Instance.CurrentLevel <= 1)
        {
            // In tutorial level 1 or below, the draw button gets a blank pen texture and is
            // disabled.
            guiButtonDraw.LoadTexture("Textures/HUD/hud_pen_blank");
            guiButtonDraw.GetComponent<GUILiteButton>().Disable();
        }
        else if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial && LevelManager.Instance.CurrentLevel == 2)
        {
            // Tutorial level 2 keeps the normal pen texture but still disables drawing at the
            // start.
            guiButtonDraw.GetComponent<GUILiteButton>().Disable();
        }

        // Draw Button
        guiPanelDrawEffect.GetComponent<GUILitePanel>().FadeMode = WrapMode.PingPong;
        // The draw effect is given its pulsing PingPong fade before being hidden, so it is already
        // set to pulse whenever it is shown.
        guiPanelDrawEffect.GetComponent<GUILitePanel>().FadeIn(1.0f, 1);
        // The draw effect starts hidden.
        guiPanelDrawEffect.SetActive(false);

        // Power Button (Elements)
        guiPanelPowerEffect.GetComponent<GUILitePanel>().FadeMode = WrapMode.PingPong;
        // The power effect gets the same pulse but, unlike the draw effect, is left active here.
        guiPanelPowerEffect.GetComponent<GUILitePanel>().FadeIn(1.0f, 1);

        //================================================
        // Initialize Pause Menu
        //================================================
        guiPanelPause = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-Pause",
            new Rect(0f, 0f, 400f, 415f),
            SceneText.Localized.InGame_PauseGame,
            5,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE);
        // The pause panel is attached to the black overlay, so the dim background and the panel
        // belong to one hierarchy.
        guiPanelBlackOverlay.GetComponent<GUILite>().AddChild(guiPanelPause);

        GameObject resumeButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Resume",
            new Vector2(0.0f, 155.0f),
            SceneText.Localized.InGame_Resume,
            250,
            9,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.BOTTOM_MIDDLE);
        // The resume button is placed 155 units above the bottom of the pause panel, above the
        // quit button at 50.
        guiPanelPause.GetComponent<GUILite>().AddChild(resumeButton);
        // Scale is set to one after attaching, so the button stays at unit scale inside the panel.
        resumeButton.transform.localScale = Vector3.one;

        // This quit button is disabled near the end of Start for as long as the tutorial is not
        // complete.
        GameObject quitButton = SceneManager.Instance.CreateDynamicButton ("GUI-Button-WorldMap",
            new Vector2(0.0f, 50.0f),
            SceneText.Localized.InGame_Quit,
            250,
            9,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.BOTTOM_MIDDLE);
        // The quit button is attached to the pause panel below the resume button.
        guiPanelPause.GetComponent<GUILite>().AddChild (quitButton);
        // Quit is fixed at unit scale the same way as resume.
        quitButton.transform.localScale = Vector3.one;

        // Skip Tutorial button if applicable.
        if (!m_saveGame.TutorialComplete && !m_saveGame.StageOneTutorialAvailable)
        {
            // The skip-tutorial panel is built only while the tutorial is incomplete and the stage
            // one tutorial is not available. Otherwise guiPanelSkipTutorial is not assigned here,
            // which is why it is null-checked before being hidden near the end.
            guiPanelSkipTutorial = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-SkipTutorial",
                new Rect(0.0f, -242.5f, 345f, 160f),
                string.Empty,
                4,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE,
                true,
                true);
            // The skip panel is attached to the pause panel and offset to y -242.5, below the
            // pause dialog, so it follows the pause menu's visibility.
            guiPanelPause.GetComponent<GUILite>().AddChild(guiPanelSkipTutorial);

            var skipTutorialButton = SceneManager.Instance.CreateDynamicButton("GUI-Button-Skip-Tutorial",
                new Vector2(0.0f, 39f),
                SceneText.Localized.MenuHUD_SkipTutorial,
                250,
                9,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.BOTTOM_MIDDLE);
            // The skip button lives inside the skip panel, 39 units up from its bottom.
            guiPanelSkipTutorial.GetComponent<GUILite>().AddChild(skipTutorialButton);
            // Skip is fixed at unit scale like the other dialog buttons.
            skipTutorialButton.transform.localScale = Vector3.one;
        }

        //================================================
        // Initialize Confirmation Menu Level Selection
        //================================================
        guiPanelConfirmationLevelSelection = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-Confirmation-Restart",
            new Rect(0.0f, 0.0f, 375.0f, 315.0f),
            SceneText.Localized.InGame_QuitConfirm,
            5,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE);
        // The quit confirmation is another child of the black overlay, so the overlay must be
        // active for the confirmation to appear.
        guiPanelBlackOverlay.GetComponent<GUILite>().AddChild(guiPanelConfirmationLevelSelection);

        // The confirm button sits at x +110 and the cancel button at x -110 on the same row, 57.5
        // units above the panel's bottom.
        GameObject confirmButton = SceneManager.Instance.CreateDynamicButton ("GUI-Button-LSContinue",
            new Vector2(110.0f, 57.5f),
            SceneText.Localized.General_Confirm,
            200,
            9,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.BOTTOM_MIDDLE);
        // Confirm is attached to the quit-confirmation panel.
        guiPanelConfirmationLevelSelection.GetComponent<GUILite>().AddChild (confirmButton);
        // Confirm is fixed at unit scale.
        confirmButton.transform.localScale = Vector3.one;

        GameObject cancelButton = SceneManager.Instance.CreateDynamicButton ("GUI-Button-LSCancel",
            new Vector2(-110, 57.5f),
            SceneText.Localized.General_Cancel,
            200,
            9,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.BOTTOM_MIDDLE);
        // Cancel is attached to the same panel as confirm.
        guiPanelConfirmationLevelSelection.GetComponent<GUILite>().AddChild (cancelButton);
        // Cancel is fixed at unit scale.
        cancelButton.transform.localScale = Vector3.one;
        // The confirmation starts hidden. The pause panel itself is hidden much later, after
        // InitHUD.
        guiPanelConfirmationLevelSelection.SetActive(false);

        // Reload team in case new data if recently bought and it hasn't been done yet.
        DarkletTeamManager.Instance.RefreshTeamStats();

        // Update Shield HUD based upon Team.
        guiShieldCountText = guiShieldCountTextGob.GetComponent<GUILiteText>();

        // The shield count comes from the refreshed team and decides between separate icons and
        // one icon with a count.
        var shieldCount = DarkletTeamManager.Instance.mShield;
        // Up to four shields are shown as separate icons, one per shield.
        if (shieldCount <= 4)
        {
            // In icon mode the count text is hidden.
            guiShieldCountTextGob.SetActive(false);
            for (var i = 0; i < 4; ++ i)
            {
                // Icon i is turned on only while the shield count is above i. For example, 3
                // shields turns on icons 0, 1 and 2, and icon 3 is not touched.
                if (shieldCount > i)
                {
                    guiShieldIcons[i].SetActive(true);
                }
            }
        }
        else
        {
            // Above four shields, only the first icon is shown with a count next to it.
            guiShieldIcons[0].SetActive(true);
            // In count mode the count text is turned on next to the single icon.
            guiShieldCountTextGob.SetActive(true);
            // The count is written as "x" followed by the number, so 7 shields reads x7.
            guiShieldCountText.SetText(string.Format("x{0}", shieldCount));
        }

        //======================================================
        // Power Menu for real level. Tutorial doesn't support powers.
        //======================================================
        if ((LevelManager.Instance.StartMode != StartModeType.DRAW && LevelManager.Instance.StartMode != StartModeType.PROLOGUE)
            || ManagerSettings.World_CurrentElement != WorldElements.Tutorial || LevelManager.Instance.CurrentLevel == 2)
        {
            //===================
            // Element Buttons BG
            //===================
            guiElementButtonBg = SceneManager.Instance.CreatePanel("GUI-Button-Elements-BlackBg",
                Vector2.zero,
                "Textures/GUI/common/common_ui_1x1_semi_transparent",
                5,
                GUIStretchType.FILL,
                GUIAnchorPoint.BOTTOM_LEFT);

            // This block runs except in one case: the world is Tutorial, the level is not 2, and
            // the start mode is DRAW or PROLOGUE. In that case the else branch only disables
            // element select. The blocker is a transparent full-screen button on the dark
            // background, placed behind the picker.
            GameObject elementBlocker = SceneManager.Instance.CreateButton("GUI-Button-Elements-Blocker",
                Vector2.zero,
                "Textures/GUI/common/common_ui_1x1_transparent",
                6,
                GUIStretchType.FILL,
                GUIAnchorPoint.BOTTOM_LEFT, false);
            // The blocker is attached to the dark background, so it shows and hides with the
            // picker.
            guiElementButtonBg.GetComponent<GUILite>().AddChild(elementBlocker);

            //===================
            // ELement Buttons
            //===================
            GameObject elementButtonContainer = SceneManager.Instance.CreatePanelContainer("GUI-Panel-ElemButtonContainer",
                new Vector2(0.0f, 0.0f),
                7,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE);
            // The element buttons, the titles and the legend all go into this container, which
            // lives under guiElementButtonBg. Hiding that background therefore hides the whole
            // picker.
            guiElementButtonBg.GetComponent<GUILite>().AddChild(elementButtonContainer);

            // The dampening is an offset added to every border threshold below, and it is derived
            // from the current level number.
            var elementPowerDampening = ManagerSettings.CalculatePowerDampening(LevelManager.Instance.CurrentLevel);

            // Tutorial shouldn't have any dampening for the power levels.
            if (m_saveGame.CurrWorld == WorldElements.Tutorial)
            {
                // With zero dampening, the tiers compare raw damage against 5, 15, 20 and
                // TIMER_FLICKER_NORMAL_THRESHHOLD alone. This check reads the world from the save
                // game rather than from ManagerSettings.
                elementPowerDampening = 0;
            }

            // Create Dark Element Button
            var w = 1.0f;

            // Dark is the first of nine element buttons, and all nine are created at the same
            // default position. Each one is disabled if the team has no damage of its element, or
            // gets a border when starting in DRAW mode. The factor w is 1, so damage is compared
            // unscaled.
            guiButtonElementDark = SceneManager.Instance.CreateButton("GUI-Button-ElementDark",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_dark",
                7,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // A team total of zero or less for dark disables the button, and no border is built.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark) <= 0.0f)
            {
                guiButtonElementDark.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Tiers are checked from the top, so the highest one met wins. Damage of at least
                // dampening + 20 gives extreme, + 15 gives excellent, +
                // TIMER_FLICKER_NORMAL_THRESHHOLD gives great, + 5 gives good, and anything lower
                // stays basic. For example, with dampening 10 and damage 27, 27 is below 30 but at
                // least 25, so the border is excellent.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Dark) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                // The border texture path is "Textures/HUD/" plus the chosen tier name. The panel
                // is attached as a child of the button so it moves and hides with it.
                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiButtonElementDark.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Wind Element Button
            guiButtonElementWind = SceneManager.Instance.CreateButton("GUI-Button-ElementWind",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_wind" ,
                7,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // The wind button uses the same zero-damage check as dark, reading wind damage.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind) <= 0.0f)
            {
                guiButtonElementWind.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Wind picks its border with the same four thresholds over the same dampening as
                // dark.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                // The wind border is attached to the wind button.
                guiButtonElementWind.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Fire Element Button
            guiButtonElementFire = SceneManager.Instance.CreateButton("GUI-Button-ElementFire",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_fire",
                7,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // The fire button is disabled when the team's fire damage is zero or less.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire) <= 0.0f)
            {
                guiButtonElementFire.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Fire uses the same top-down tier check, so for example dampening 0 and damage 6
                // reach only the good border.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiButtonElementFire.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Water Element Button
            guiButtonElementWater = SceneManager.Instance.CreateButton("GUI-Button-ElementWater",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_water",
                7,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // The water button is disabled when the team has no water damage.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water) <= 0.0f)
            {
                guiButtonElementWater.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Water uses the same border tiers as the other elements.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiButtonElementWater.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Earth Element Button
            guiButtonElementEarth = SceneManager.Instance.CreateButton("GUI-Button-ElementEarth", 
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_earth" ,
                8,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // Earth and the buttons after it are created at depth 8 instead of 7, but otherwise
            // follow the same disable-or-border rule.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth) <= 0.0f)
            {
                guiButtonElementEarth.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Earth's border is picked with the same thresholds.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiButtonElementEarth.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Ice Element Button
            guiButtonElementIce = SceneManager.Instance.CreateButton("GUI-Button-ElementIce",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_ice" ,
                8,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // The ice button checks the same ice damage total that decided whether the ice-break
            // overlay was created.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice) <= 0.0f)
            {
                guiButtonElementIce.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Ice uses the same border tiers.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiButtonElementIce.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Mud Element Button
            guiButtonElementMud = SceneManager.Instance.CreateButton("GUI-Button-ElementMud",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_mud",
                8,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // The mud button is disabled when the team has no mud damage.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud) <= 0.0f)
            {
                guiButtonElementMud.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Mud uses the same border tiers.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiButtonElementMud.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Magma Element Button
            guiButtonElementMagma = SceneManager.Instance.CreateButton("GUI-Button-ElementMagma",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_magma",
                8,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // The magma button is disabled when the team has no magma damage.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma) <= 0.0f)
            {
                guiButtonElementMagma.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Magma uses the same border tiers.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);

                guiButtonElementMagma.GetComponent<GUILite>().AddChild(strong);
            }

            // Create Lightning Element Button
            guiButtonElementLightning = SceneManager.Instance.CreateButton("GUI-Button-ElementLightning",
                SceneSettings.InGame_DefaultPowerButtonPos,
                "Textures/HUD/hud_power_lightning",
                8,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);

            // Lightning is the last of the nine buttons and follows the same rule.
            if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning) <= 0.0f)
            {
                guiButtonElementLightning.GetComponent<GUILiteButton>().Disable();
            }
            else if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // Lightning uses the same border tiers.
                var border = "border_basic";
                if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning) * w >= (elementPowerDampening + 20f)) { border = "border_extreme"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning) * w >= (elementPowerDampening + 15f)) { border = "border_excellent"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning) * w >= (elementPowerDampening + TIMER_FLICKER_NORMAL_THRESHHOLD)) { border = "border_great"; }
                else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning) * w >= (elementPowerDampening + 5f)) { border = "border_good"; }

                var strong = SceneManager.Instance.CreatePanel("GUI-Panel-StrongEnough",
                    Vector2.zero, "Textures/HUD/" + border,
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
                guiButtonElementLightning.GetComponent<GUILite>().AddChild(strong);
            }

            // Add the buttons to a list.
            elementButtons.Add(guiButtonElementDark);
            // The order the buttons are added to elementButtons is the order they are attached to
            // the container just below.
            elementButtons.Add(guiButtonElementWind);
            elementButtons.Add(guiButtonElementFire);
            elementButtons.Add(guiButtonElementWater);
            elementButtons.Add(guiButtonElementEarth);
            elementButtons.Add(guiButtonElementIce);
            elementButtons.Add(guiButtonElementMud);
            elementButtons.Add(guiButtonElementMagma);
            elementButtons.Add(guiButtonElementLightning);

            // Add the buttons to the container lite.
            for (var i = 0; i < elementButtons.Count; i++)
                elementButtonContainer.GetComponent<GUILite>().AddChild(elementButtons[i]);

            // The uppercased title sits at y 450 in the picker container, above the description at
            // y 360.
            guiLabelPowersAvailTitle = SceneManager.Instance.CreateOutlinedText("GUI-Text-PowersAvailTitle",
                SceneText.Localized.InGame_PowersAvailTitle.ToUpper(),
                new Vector2(0.0f, 450.0f),
                SceneText.DefaultFont,
                8,
                46,
                GUIAnchorPoint.MIDDLE_MIDDLE, false);
            elementButtonContainer.GetComponent<GUILite>().AddChild(guiLabelPowersAvailTitle);

            // The description is laid out in a 530 by 100 box and centred.
            guiLabelPowersAvail = SceneManager.Instance.CreateOutlinedText("GUI-Text-PowersAvailDesc",
                SceneText.Localized.InGame_PowersAvailDesc,
                new Rect(0.0f, 360, 530.0f, 100.0f),
                SceneText.DefaultFont,
                8,
                34,
                TextAnchor.MiddleCenter,
                GUIAnchorPoint.MIDDLE_MIDDLE);
            elementButtonContainer.GetComponent<GUILite>().AddChild(guiLabelPowersAvail);

            //===========================================
            // Create Legend
            //===========================================
            if (LevelManager.Instance.StartMode == StartModeType.DRAW)
            {
                // The legend is built only in DRAW start mode, the same mode in which buttons
                // receive borders. It pairs a bar texture with a tooltip for each of the five
                // damage tiers.
                var legendPanel = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-Legend",
                    new Rect(0f, -380f, 460f, 200f),
                    "Textures/GUI/Gacha/Shop/tab_common",
                    8,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE);

                // The legend panel lives inside the picker container, 380 units below its centre.
                elementButtonContainer.GetComponent<GUILite>().AddChild(legendPanel);

                var legendTitle = SceneManager.Instance.CreateOutlinedText("GUI-Text-LegendTitle",
                    SceneText.Localized.Legend_Title,
                    new Vector2(0f, 15f), SceneText.DefaultFont, 8, 34, GUIAnchorPoint.TOP_MIDDLE);
                // The legend title is attached to the top of the legend panel.
                legendPanel.GetComponent<GUILite>().AddChild(legendTitle);

                // Generate the bar icons.
                var basicDamageIcon = SceneManager.Instance.CreatePanel("GUI-Panel-BasicDamage",
                    new Vector2(0f, 0f),
                    "Textures/GUI/Common/common_ui_1x1_white",
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.TOP_MIDDLE);
                // Each legend bar is attached to the legend panel before it is resized.
                legendPanel.GetComponent<GUILite>().AddChild(basicDamageIcon);
                // Every bar is resized to 90 by 12.5 units. Its label is offset 110 to the right
                // of the bar's left anchor.
                basicDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 90f);
                basicDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 12.5f);

                var basicDamageText = SceneManager.Instance.CreateText("GUI-Text-BasicDamage",
                    SceneText.Localized.Legend_NormalDamageTooltip,
                    new Vector2(110f, 1.5f),
                    SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT);
                basicDamageIcon.GetComponent<GUILite>().AddChild(basicDamageText);

                // Good, great, excellent and extreme use the bar_2 to bar_5 textures, while the
                // basic row uses a plain white square.
                var goodDamageIcon = SceneManager.Instance.CreatePanel("GUI-Panel-GoodDamage",
                    new Vector2(0f, 0f),
                    "Textures/GUI/WorldMap/bar_2",
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.TOP_MIDDLE);
                legendPanel.GetComponent<GUILite>().AddChild(goodDamageIcon);
                goodDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 90f);
                goodDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 12.5f);

                var goodDamageText = SceneManager.Instance.CreateText("GUI-Text-GoodDamage",
                    SceneText.Localized.Legend_GoodDamageTooltip,
                    new Vector2(110f, 1.5f),
                    SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT);
                goodDamageIcon.GetComponent<GUILite>().AddChild(goodDamageText);

                var greatDamageIcon = SceneManager.Instance.CreatePanel("GUI-Panel-GreatDamage",
                    new Vector2(0f, 0f),
                    "Textures/GUI/WorldMap/bar_3",
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.TOP_MIDDLE);
                legendPanel.GetComponent<GUILite>().AddChild(greatDamageIcon);
                greatDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 90f);
                greatDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 12.5f);

                var greatDamageText = SceneManager.Instance.CreateText("GUI-Text-GreatDamage",
                    SceneText.Localized.Legend_GreatDamageTooltip,
                    new Vector2(110f, 1.5f),
                    SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT);
                greatDamageIcon.GetComponent<GUILite>().AddChild(greatDamageText);

                var excellentDamageIcon = SceneManager.Instance.CreatePanel("GUI-Panel-ExcellentDamage",
                    new Vector2(0f, 0f),
                    "Textures/GUI/WorldMap/bar_4",
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.TOP_MIDDLE);
                legendPanel.GetComponent<GUILite>().AddChild(excellentDamageIcon);
                excellentDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 90f);
                excellentDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 12.5f);

                var excellentDamageText = SceneManager.Instance.CreateText("GUI-Text-ExcellentDamage",
                    SceneText.Localized.Legend_ExcellentDamageTooltip,
                    new Vector2(110f, 1.5f),
                    SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT);
                excellentDamageIcon.GetComponent<GUILite>().AddChild(excellentDamageText);

                var extremeDamageIcon = SceneManager.Instance.CreatePanel("GUI-Panel-ExtremeDamage",
                    new Vector2(0f, 0f),
                    "Textures/GUI/WorldMap/bar_5",
                    1,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.TOP_MIDDLE);
                legendPanel.GetComponent<GUILite>().AddChild(extremeDamageIcon);
                extremeDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 90f);
                extremeDamageIcon.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 12.5f);

                var extremeDamageText = SceneManager.Instance.CreateText("GUI-Text-ExtremeDamage",
                    SceneText.Localized.Legend_ExtremeDamageTooltip,
                    new Vector2(110f, 1.5f),
                    SceneText.DefaultFont, 1, 20, GUIAnchorPoint.MIDDLE_LEFT);
                extremeDamageIcon.GetComponent<GUILite>().AddChild(extremeDamageText);

                // Get widest of the elements.
                var icon1Size = basicDamageIcon.GetComponent<RectTransform>().sizeDelta.x + basicDamageText.GetComponent<RectTransform>().sizeDelta.x + 20;
                // Each row's width is the bar width plus the label width plus a 20-unit gap. For
                // example, a 90-unit bar with a 150-unit label gives 260.
                var icon2Size = goodDamageIcon.GetComponent<RectTransform>().sizeDelta.x + goodDamageText.GetComponent<RectTransform>().sizeDelta.x + 20;
                var icon3Size = greatDamageIcon.GetComponent<RectTransform>().sizeDelta.x + greatDamageText.GetComponent<RectTransform>().sizeDelta.x + 20;
                var icon4Size = excellentDamageIcon.GetComponent<RectTransform>().sizeDelta.x + excellentDamageText.GetComponent<RectTransform>().sizeDelta.x + 20;
                var icon5Size = extremeDamageIcon.GetComponent<RectTransform>().sizeDelta.x + extremeDamageText.GetComponent<RectTransform>().sizeDelta.x + 20;
                // The widest of the five rows decides the shared left edge and the panel width.
                var bestSizeForBox = Mathf.Max(icon2Size, icon1Size, icon3Size, icon4Size, icon5Size);

                // Position each bar.
                basicDamageIcon.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
                // With the pivot at the bottom-left and x at minus half the widest row, that row
                // is centred and the others are left-aligned to it. For a widest row of 260, every
                // bar starts at x -130.
                basicDamageIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1 * (bestSizeForBox / 2), -80f);

                goodDamageIcon.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
                // Rows step down by 22.5 units, from y -80 for basic to -170 for extreme.
                goodDamageIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1 * (bestSizeForBox / 2), -102.5f);

                greatDamageIcon.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
                greatDamageIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1 * (bestSizeForBox / 2), -125f);

                excellentDamageIcon.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
                excellentDamageIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1 * (bestSizeForBox / 2), -147.5f);

                extremeDamageIcon.GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
                extremeDamageIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1 * (bestSizeForBox / 2), -170f);

                // The panel width is the widest row plus 60, leaving 30 on each side. A widest row
                // of 260 gives 320.
                legendPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, bestSizeForBox + 60f);
            }

            // Tutorial draw requirement.
            guiElementButtonBg.SetActive(false);

            // This is called only once all nine buttons exist and the picker background has been
            // hidden.
            GetDefaultElementButton();

            // Disable element select in the level 2 tutorial.
            if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial && LevelManager.Instance.CurrentLevel == 2)
            {
                // In tutorial level 2 the picker is still built, but the element select button is
                // disabled.
                guiElementButtonSelect.GetComponent<GUILiteButton>().Disable();
            }
        }
        else
        {
            // No powers available, disable element select.
            guiElementButtonSelect.GetComponent<GUILiteButton>().Disable();
        }

        // Disable power button for the start.
        guiButtonDPower.GetComponent<GUILiteButton>().Disable();

        // Attach event listeners for FF button
        var triggerHandler = guiButtonFastForward.GetComponent<ClickTriggerHandler>();
        // A pointer-exit trigger is appended to the fast-forward button's handler, so moving the
        // pointer off the button calls StopFastForward. Triggers already on the handler are kept.
        var fastForwardTrigger = new ClickTriggerHandler.TriggerEvent();
        fastForwardTrigger.AddListener((eventData) => StopFastForward());

        var fastForwardEntry = new ClickTriggerHandler.Entry
        {
            callback = fastForwardTrigger,
            eventID = ClickTriggerHandler.ClickTriggerType.PointerExit
        };
        // The entry is added to the handler's trigger list, which is what makes the handler run it
        // on pointer exit.
        triggerHandler.triggers.Add(fastForwardEntry);

        // If we're in the editor, don't enable this functionality: it's super buggy
        if (LevelManager.Instance.Mode != EditMode.NONE)
        {
            // In any edit mode other than NONE, the pause, draw and fast-forward buttons are all
            // disabled.
            guiButtonPause.GetComponent<GUILiteButton>().Disable();
            guiButtonDraw.GetComponent<GUILiteButton>().Disable();
            guiButtonFastForward.GetComponent<GUILiteButton>().Disable();
        }
        //=============================================
        // BOSS WARNING Initialize
        //=============================================
        guiLabelBossName.SetText(SceneText.Localized.General_Crystal);

        // The main boss warning fades in over 2 seconds and then keeps pulsing because its mode is
        // PingPong.
        guiPanelBossWarning_Main.GetComponent<GUILitePanel>().FadeIn(2.0f, 1);
        guiPanelBossWarning_Main.GetComponent<GUILitePanel>().FadeMode = WrapMode.PingPong;

        // Animations
        guiPanelBossWarning_TrimTop.AnimationMode = WrapMode.Once;
        // The top trim slides right from x -1724 to 768 over 3 seconds and plays once.
        guiPanelBossWarning_TrimTop.AddAnimation(new Vector2(-1724.0f, -46.0f), new Vector2(768.0f, -46.0f), 3.0f, Easing.TYPE.LERP);

        guiPanelBossWarning_TropBottom.AnimationMode = WrapMode.Once;
        // The bottom trim slides the opposite way, from 1724 to -768, over the same 3 seconds, so
        // both trims finish together.
        guiPanelBossWarning_TropBottom.AddAnimation(new Vector2(1724.0f, 46.0f), new Vector2(-768.0f, 46.0f), 3.0f, Easing.TYPE.LERP);
        // Only the bottom trim's end callback is used to close the warning.
        guiPanelBossWarning_TropBottom.OnAnimationEnd(() =>
        {
            // When the slide ends, the main warning is hidden.
            guiPanelBossWarning_Main.SetActive(false);
            // Slow motion is turned off unless the element picker exists and is showing. A null
            // background or an inactive one both end slow motion, while an active one leaves it
            // on.
            if (guiElementButtonBg == null)
            {
                UpdateManager.Instance.SetSlowMo(false);
            }
            else if (guiElementButtonBg != null && !guiElementButtonBg.activeSelf)
            {
                UpdateManager.Instance.SetSlowMo(false);
            }
        });

        //=============================================
        // CORE LEVEL RESULTS SCREEN
        //=============================================
        // Results Screen Stuff
        resultsScreenBG = SceneManager.Instance.CreatePanel("GUI-Panel-Blackout",
            Vector2.zero, "Textures/GUI/Common/common_ui_1x1_semi_transparent",
            3,
            GUIStretchType.FILL,
            GUIAnchorPoint.MIDDLE_MIDDLE);
        // The results content sits in a square-ratio container on top of a full-screen dim
        // background.
        var resultsContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-ShopBG", Vector2.zero, 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        resultsScreenBG.GetComponent<GUILite>().AddChild(resultsContainer);

        // Height in HUD units is the screen height divided by XScale. For example, 1920 pixels at
        // XScale 1.5 gives 1280.
        var height = Screen.height / SceneManager.Instance.XScale;
        
        // The content area is 720 wide, and its height is the scaled screen height minus
        // InGame_Total_HUD_Clearence.
        resultsContentArea = SceneManager.Instance.CreateDynamicPanel("GUI-Gacha-Background-ContentArea",
            new Rect(
                0f, SceneSettings.InGame_BG_Offset,
                720f, height - SceneSettings.InGame_Total_HUD_Clearence), SceneText.Localized.InGame_Results.ToUpper(),
            2,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        resultsContainer.GetComponent<GUILite>().AddChild(resultsContentArea);

        // The ray glow sits at the same vertical offset as the content area.
        resultsGlow = SceneManager.Instance.CreatePanel("GUI-Panel-LogoGlow", new Vector2(0f, SceneSettings.InGame_BG_Offset), "Textures/GUI/InGame/Results/rays_purple", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        resultsContainer.GetComponent<GUILite>().AddChild(resultsGlow);
        // The glow is scaled to 2.1 and spun from 0 to -360 degrees every 5 seconds, looping.
        resultsGlow.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);
        resultsGlow.GetComponent<GUILitePanel>().AddRotation(0.0f, -360.0f, 5.0f);
        resultsGlow.GetComponent<GUILitePanel>().RotationMode = WrapMode.Loop;
        // The glow is hidden separately from the results background, so it needs its own
        // activation later.
        resultsGlow.SetActive(false);

        // The whole results screen starts hidden.
        resultsScreenBG.SetActive(false);

        // The side tab is built for a boss rush outside edit mode when the user is not a guest, or
        // for any power boss start regardless of edit mode or guest status.
        if ((LevelManager.Instance.Mode == EditMode.NONE && LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && !UserDataManager.Instance.IsGuest()) || LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
        {
            guiSideIndicatorTab = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Panel-SideIndicatorTab",
                new Rect(-400.0f, 125.0f, 230.0f, 95.0f),
                "Sprites/tab_grey",
                2,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.TOP_RIGHT);
            guiPanelTopContainer.AddChild(guiSideIndicatorTab);
            // The tab is drawn at 85 percent opacity.
            guiSideIndicatorTab.GetComponent<GUILiteDynamicPanel>().SetAlpha(0.85f);

            guiSideIndicatorContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-SideIndicatorTab",
                Vector2.zero,
                2,
                GUIStretchType.SQUARE_RATIO,
                GUIAnchorPoint.MIDDLE_MIDDLE
                , false);
            guiSideIndicatorTab.GetComponent<GUILite>().AddChild(guiSideIndicatorContainer);

            // A boss rush needs more than one entry in the friend list to show a rival. With fewer
            // entries, the final else hides the tab.
            if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && FriendsList.Instance.mFriendList.Count > 1)
            {
                m_leaderboard = FriendsList.Instance.mFriendList;
                // The rival is the last entry of the friend list; with five entries, for example,
                // that is index 4.
                m_nextHighestFriendRank = m_leaderboard.Count - 1;

                guiFriendProfile = null;
                string name = string.Empty;
                ulong score = 0;

                if (m_nextHighestFriendRank == -1)
                {
                    var player = DarkletTeamManager.Instance.List[0];
                    var tempDarklet = new DarkletInstance(player.DarkletTypeID);
                    tempDarklet.Init();
                    tempDarklet.Level = player.Level;

                    guiFriendProfile = tempDarklet.GetProfile(true);
                    name = PlayerPrefs.GetString("SocialDisplayname", string.Empty);
                    m_nextHighestFriend = null;
                }
                else
                {
                    // The rival's leader darklet is recreated at its level so a profile image can
                    // be rendered. The rival's boss rush score is kept in m_nextHighestScore.
                    m_nextHighestFriend = m_leaderboard[m_nextHighestFriendRank];
                    var tempDarklet = new DarkletInstance(m_nextHighestFriend.mDarkletLeader);
                    tempDarklet.Init();
                    tempDarklet.Level = m_nextHighestFriend.mDarkletLeaderLevel;

                    guiFriendProfile = tempDarklet.GetProfile(true);
                    name = m_nextHighestFriend.mName;
                    score = m_nextHighestFriend.mBossRushScore;

                    m_nextHighestScore = m_nextHighestFriend.mBossRushScore;
                }

                // Format for UI
                guiSideIndicatorContainer.GetComponent<GUILite>().AddChild(guiFriendProfile);
                // The profile sits 135 units left of the container centre, to the left of the name
                // and score.
                guiFriendProfile.GetComponent<RectTransform>().anchoredPosition = new Vector2(-135.0f, 0.0f);

                guiFriendName = SceneManager.Instance.CreateText("GUI-Text-FriendName",
                    name,
                    new Rect(-45.0f, -60.0f, 235.0f, 55.0f),
                    SceneText.DefaultFont,
                    1,
                    42,
                    TextAnchor.MiddleLeft,
                    GUIAnchorPoint.TOP_LEFT);
                guiSideIndicatorContainer.GetComponent<GUILite>().AddChild(guiFriendName);
                // Best-fit lets long names shrink to fit the 235 by 55 box.
                guiFriendName.GetComponent<Text>().resizeTextForBestFit = true;

                guiFriendScore = SceneManager.Instance.CreateText("GUI-Text-FriendScore",
                    score.ToString(),
                    new Vector2(-40.0f, 0.0f),
                    SceneText.DefaultFont,
                    1,
                    36,
                    GUIAnchorPoint.TOP_LEFT);
                guiSideIndicatorContainer.GetComponent<GUILite>().AddChild(guiFriendScore);

                // Create container for hits.
                var guiCellleContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-HitContainer",
                    new Vector2(-400.0f, 125.0f),
                    3,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.TOP_RIGHT);
                // The hit images go in their own container on the top HUD, at the same offset as
                // the tab, not inside the tab.
                guiPanelTopContainer.AddChild(guiCellleContainer);

                guiHitOne = SceneManager.Instance.CreatePanel("GUI-Panel-HitOne",
                    new Vector2(-65.0f, -60.0f),
                    "Textures/GUI/BossRush/hit1",
                    2,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE);
                guiCellleContainer.GetComponent<GUILite>().AddChild(guiHitOne);
                guiHitOne.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                // The first hit image starts at half scale and fully transparent, so it is
                // invisible until its alpha is raised.
                guiHitOne.GetComponent<GUILitePanel>().SetAlpha(0f);

                guiHitTwo = SceneManager.Instance.CreatePanel("GUI-Panel-HitTwo",
                    new Vector2(-170.0f, -25.0f),
                    "Textures/GUI/BossRush/hit2",
                    2,
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.MIDDLE_MIDDLE);
                guiCellleContainer.GetComponent<GUILite>().AddChild(guiHitTwo);
                guiHitTwo.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                // The second hit image uses the same half scale and zero alpha, offset from the
                // first.
                guiHitTwo.GetComponent<GUILitePanel>().SetAlpha(0f);

                // Halving the indicator container shrinks the profile, name and score together.
                guiSideIndicatorContainer.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                // This marks the rival panel as ready. The power boss branch does not touch this
                // flag, and the fallback sets it to false.
                m_friendsIndicatorLoaded = true;
            }
            else if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
            {
                // The power boss countdown starts at 60.
                m_bossTimer = 60f;

                // The timer label starts empty and is centred in a 195 by 70 box.
                guiBossTimer = SceneManager.Instance.CreateText("GUI-Text-BossTimer",
                    string.Empty,
                    new Rect(0.0f, 5f, 195.0f, 70f),
                    SceneText.DefaultFont,
                    1,
                    50,
                    TextAnchor.MiddleCenter,
                    GUIAnchorPoint.MIDDLE_MIDDLE);
                guiSideIndicatorContainer.GetComponent<GUILite>().AddChild(guiBossTimer);
                // A black 1.5-unit outline is added to the timer text.
                guiBossTimer.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.5f, 1.5f));

                m_isTimerRed = false;
                // This runs once after m_bossTimer and m_isTimerRed are set, so the timer starts
                // from 60 in the non-red state.
                UpdateBossTimer();
            }
            else
            {
                // Just undo it;
                guiSideIndicatorTab.SetActive(false);
                // The tab is hidden when a boss rush has too few friends to show a rival.
                m_friendsIndicatorLoaded = false;
            }
        }

        //=============================================
        // FINISH HUD BOUND OBJECTS
        //=============================================
        InitHUD(true, false);

        // The track index defaults to 3, which also covers any world not listed, such as Tutorial.
        // Each listed world maps to a single index from 3 to 11.
        var trackToPlay = 3;
        switch (ManagerSettings.World_CurrentElement)
        {
            case WorldElements.Wind:
                trackToPlay = 3;
                break;
            case WorldElements.Earth:
                trackToPlay = 4;
                break;
            case WorldElements.Fire:
                trackToPlay = 5;
                break;
            case WorldElements.Ice:
                trackToPlay = 6;
                break;
            case WorldElements.Lightning:
                trackToPlay = 7;
                break;
            case WorldElements.Magma:
                trackToPlay = 8;
                break;
            case WorldElements.Mud:
                trackToPlay = 9;
                break;
            case WorldElements.Water:
                trackToPlay = 10;
                break;
            case WorldElements.Dark:
                trackToPlay = 11;
                break;
        }
        // The chosen index is looped on the background music layer.
        AudioManager.Instance.PlayLoop(trackToPlay, SoundLibrary.GetSoundLayerString(SoundLayers.BGM));

        cashShop.SetHudVisibility(false);
        // The pause menu is hidden only after InitHUD and the rest of the setup have run.
        guiPanelPause.SetActive(false);

        // This panel is null when the skip-tutorial panel was not built above.
        if (guiPanelSkipTutorial != null)
        {
            guiPanelSkipTutorial.SetActive(false);    
        }
        // Gameplay starts neither disabled nor paused.
        m_bIsDisabled = false;
        m_bIsPaused = false;

        // If we're in editor mode, disable certain features (like playing games)
        if (LevelManager.Instance.Mode != EditMode.NONE)
        {
            // Disable everything BUT the play button
            guiPanelHUDBackground.SetActive(false);

            // Quit Button Option
            SceneManager.Instance.CreateButton("GUI-Button-QuitEditor", new Vector2(165, 0), "Textures/HUD/hud_pen_normal",
                3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_LEFT, false);
        }

        // If the player hasn't completed the tutorial, disable the quit button
        if (!m_saveGame.TutorialComplete)
            quitButton.GetComponent<GUILiteButton>().Disable();

        //=========================
        // Analytics
        //=========================
        AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.general, new Dictionary<string, object> { { "Plays", 1 } });

        // m_IsInit is set only at the very end, so it becomes true only after the full HUD has
        // been built. The early return at the top never reaches this line.
        m_IsInit = true;
    }
}
