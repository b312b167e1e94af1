/*
 * Builds a memories menu with one button per world element and an unlock counter for each, then
 * plays each element's memory as comic pages whose panels appear one by one. Start waits for asset
 * bundles, with Update retrying it, and reads unlock and reveal counts from the save game to set
 * counters, disabled buttons and new badges. A memory button calls LoadComic, which rebuilds a
 * full-screen comic viewer. RevealPanel then walks panel numbers as a chain of calls, fading in
 * unseen panels, saving reveal progress, calling ScrollNextComic to slide to the next comic and
 * finally showing the page arrows. Dark has three sub-memories, and its intro gains an extra comic
 * 5 that ScrollOriginComic brings in with a scrolling sequence. The current element, comic and
 * dark memory type sit in fields that the scroll callbacks and the Prev/Next handlers read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneMemories : SceneMenuHUD
{
    /// <summary>
    /// Menu content that Start hands to the InventoryBackground component once the buttons and
    /// counters are set up.
    /// </summary>
    [SerializeField]
    [Header("SceneMemories Pointers")]
    private GameObject m_container;
    /// <summary>
    /// Indexed by the integer value of a WorldElements member, not by position in m_elems; Start,
    /// RevealPanel and the skip handler all index it with (int)elem.
    /// </summary>
    [SerializeField]
    private GUILiteButton[] m_buttons;
    /// <summary>
    /// Indexed by position in m_elems, so slot i belongs to m_elems[i]; Start never writes the slot
    /// that belongs to Dark.
    /// </summary>
    [SerializeField]
    private GUILiteText[] m_counterTexts;
    /// <summary>
    /// Uses the same positional indexing as m_counterTexts; a border turns mid grey when its
    /// element has nothing unlocked, and the Dark slot is never touched.
    /// </summary>
    [SerializeField]
    private GUILitePanel[] m_borders;

    /// <summary>
    /// Display order of the menu slots: the position here picks the counter text and border, while
    /// the enum value picks the button.
    /// </summary>
    private WorldElements[] m_elems = { WorldElements.Magma, WorldElements.Earth, WorldElements.Mud, WorldElements.Fire, WorldElements.Dark, WorldElements.Water, WorldElements.Lightning, WorldElements.Wind, WorldElements.Ice };
    private const float X_SPACING = 200f;
    private const float Y_SPACING = 230f;
    /// <summary>
    /// Unseen panels start at this scale and shrink to 1 over REVEAL_DOWNSCALE_RATE while they fade
    /// in.
    /// </summary>
    private const float REVEAL_START_SCALE = 1.5f;
    private const float REVEAL_DOWNSCALE_RATE = 1;
    /// <summary>
    /// Duration given to every page slide; ScrollOriginComic multiplies it by a page's distance in
    /// page widths so that all of its pages move at one speed.
    /// </summary>
    private const float REVEAL_NEXT_COMIC_SCROLL = 1.5f;

    /// <summary>
    /// Full-screen button that holds the open comic, its arrows and the Dark type row; destroying
    /// it closes the viewer and takes every child with it.
    /// </summary>
    private GameObject m_comicContainer;

    /// <summary>
    /// LoadComic sets these three fields on every call. CreateComicPage's title, ScrollNextComic,
    /// ScrollOriginComic and the Prev/Next handlers read them, so they describe the comic most
    /// recently loaded.
    /// </summary>
    private WorldElements m_currElem;
    private int m_currComic;
    private DarkMemoryType m_currDarkMemType;
    /// <summary>
    /// Invisible full-screen button that exists while a reveal runs; pressing it skips the reveal,
    /// and RevealPanel destroys it when the chain of panels ends.
    /// </summary>
    private GameObject m_revealSkip;
    /// <summary>
    /// Both arrows are created hidden in LoadComic and only switched on by RevealPanel once the
    /// reveal has finished.
    /// </summary>
    private GameObject m_leftArrow;
    private GameObject m_rightArrow;
    /// <summary>
    /// Indexed by the integer value of DarkMemoryType, so INTRO, PERSONAL and ENDING must have
    /// values from 0 to 2 to fit this three-slot array.
    /// </summary>
    private GameObject[] m_darkMemButtons;

    /// <summary>
    /// Returns at once while asset bundles are still loading. Update calls it again each frame
    /// until m_IsInit is set at the end, so the setup after the guard runs one time.
    /// </summary>
    public override void Start()
    {
        if (!DDAssetBundleManager.Instance.HasLoaded) { return; }
        m_saveGame = SaveGameManager.Instance.SaveGame;
        AudioManager.Instance.PlayLoop(1, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);
        base.Start();
        InitHUD(true, true);
        gameObject.AddComponent<InventoryBackground>().Title = SceneText.Localized.MenuHUD_Memories;

        // Each slot i takes its counter and border from index i, but its button from the element's
        // enum value.
        for (int i = 0; i < m_elems.Length; i++)
        {
            WorldElements elem = m_elems[i];

            bool isNew = false;

            if (elem != WorldElements.Dark)
            {
                // The counter shows unlocked memories out of three. A zero count is drawn red with
                // a white "/3" after it, while a count of 2 gives a plain "2/3".
                string counterString = "{0}/3";
                if (m_saveGame.GetMemoryUnlocked(elem) == 0)
                {
                    counterString = string.Format("<color=#ff0000ff>{0}</color><color=#ffffffff>/3</color>", m_saveGame.GetMemoryUnlocked(elem));
                }
                else
                {
                    counterString = string.Format(counterString, m_saveGame.GetMemoryUnlocked(elem));
                }
                m_counterTexts[i].SetText(counterString);

                // A locked element's button is disabled and its border dimmed to mid grey.
                if (m_saveGame.GetMemoryUnlocked(elem) == 0)
                {
                    m_buttons[(int)elem].Disable(false);
                    m_borders[i].SetColor(new Color(.5f, .5f, .5f));
                }

                // More unlocks than reveals means the element has panels the player has not yet
                // seen.
                if (m_saveGame.GetMemoryUnlocked(elem) > m_saveGame.GetMemoryRevealState(elem))
                {
                    isNew = true;
                }
            }
            else
            {
                // Dark has no counter. Its button stays enabled if any memory type from value 0
                // through ENDING has an unlock, and it is marked new if any of those types has
                // more unlocks than reveals.
                bool hasUnlockedState = false;
                for (int j = 0; j <= (int)DarkMemoryType.ENDING; ++j)
                {
                    DarkMemoryType type = (DarkMemoryType)j;
                    if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, type) > m_saveGame.GetMemoryRevealState(WorldElements.Dark, type))
                    {
                        isNew = true;
                    }
                    if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, type) > 0)
                    {
                        hasUnlockedState = true;
                    }
                }
                if (!hasUnlockedState)
                {
                    m_buttons[(int)elem].Disable(false);
                }
            }

            if (isNew)
            {
                // -1 is the value every new flag in this class uses, and 0 is the value
                // RevealPanel and the skip handler use to clear it.
                m_buttons[(int)elem].NewAmount = -1;
            }
        }

        AnalyticsManager.Instance.DailyCustomEvent(AnalyticsSettings.Event.screen_view, new Dictionary<string, System.Object> {
			{ "Screen", "memories" }
		});

        GetComponent<InventoryBackground>().Content = m_container;
        m_IsInit = true;
    }

    /// <summary>
    /// Messenger is pumped each frame with the frame time, and Start is retried until the asset
    /// bundles have loaded.
    /// </summary>
    public override void Update()
    {
        base.Update();
        Messenger.Update(Time.deltaTime);
        if (!m_IsInit && DDAssetBundleManager.Instance.HasLoaded) { Start(); }
    }

    /// <summary>
    /// Shows the given comic of a memory and starts revealing its panels. Unless fast-forwarding,
    /// it first destroys the previous viewer and skip button, so each call replaces the whole
    /// viewer. Fast-forwarding instead adds to m_comicContainer, which must already exist. The
    /// m_curr fields are recorded before anything is built, because CreateComicPage reads
    /// m_currElem for the title and the scroll callbacks read all three fields.
    /// </summary>
    private GameObject LoadComic(WorldElements elem, int comic, DarkMemoryType darkMem = DarkMemoryType.NONE, bool isFastForwarding = false)
    {
        // Row into the SceneSettings tables. A Dark memory uses Dark's value plus the memory
        // type's value, and every other element uses its own value plus two; each method that
        // reads those tables repeats this formula.
        int index = (int)elem == (int)WorldElements.Dark ? (int)elem + (int)darkMem : (int)elem + 2;
        m_currElem = elem;
        m_currComic = comic;
        m_currDarkMemType = darkMem;
        if (!isFastForwarding)
        {
            if (m_comicContainer != null) { Destroy(m_comicContainer); }
            if (m_revealSkip != null) { Destroy(m_revealSkip); }
            m_revealSkip = SceneManager.Instance.CreateButton("GUI-Button-SkipReveal", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_transparent", 62, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false);
            m_comicContainer = SceneManager.Instance.CreateButton("GUI-Button-ComicContainer", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_semi_transparent", 61, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false);

            GameObject comicBlackoutBorder = SceneManager.Instance.CreatePanel("GUI-Panel-DoubleBlackout", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_semi_transparent", 0, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            m_comicContainer.GetComponent<GUILite>().AddChild(comicBlackoutBorder);
        }

        // Dark loads rebuild a row of three type buttons for intro, personal and ending at x -185,
        // 0 and 185. A button is disabled without an unlock, set active when it is not the memory
        // on show, and badged when it has unseen panels.
        if (elem == WorldElements.Dark)
        {
            m_darkMemButtons = new GameObject[3];
            GameObject memChoosePanel = SceneManager.Instance.CreatePanelContainer("GUI-Container-DarkMemButton", new Vector2(0, 0), 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false);
            m_comicContainer.GetComponent<GUILite>().AddChild(memChoosePanel);

            // The 570 downward offset of this inner container places the row away from the page's
            // centre.
            GameObject dummyPanel = SceneManager.Instance.CreatePanelContainer("GUI-Container-DarkMemButtonDummy", new Vector2(0, -570), 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false);
            memChoosePanel.GetComponent<GUILite>().AddChild(dummyPanel);

            GameObject panel = SceneManager.Instance.CreatePanel("GUI-Panel-IntroBG", new Vector2(-185, 0), "Textures/GUI/BossRush/consumable_bg", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            dummyPanel.GetComponent<GUILite>().AddChild(panel);
            m_darkMemButtons[(int)DarkMemoryType.INTRO] = SceneManager.Instance.CreateButton("GUI-Button-DarkMemoryIntro", Vector2.zero, "Textures/GUI/Memories/Icons/memory_dark", "Textures/GUI/Memories/Icons/memory_dark_disabled", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE);
            panel.GetComponent<GUILite>().AddChild(m_darkMemButtons[(int)DarkMemoryType.INTRO]);
            GameObject border = SceneManager.Instance.CreatePanel("GUI-Panel-IntroBorder", Vector2.zero, "Textures/GUI/Gacha/Inventory/common", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            m_darkMemButtons[(int)DarkMemoryType.INTRO].GetComponent<GUILite>().AddChild(border);

            GameObject text = SceneManager.Instance.CreateText("GUI-Text-DarkMemoryIntro", "Intro".ToUpper(), new Vector2(0, -50), SceneText.DefaultFont, 0, 26, GUIAnchorPoint.BOTTOM_MIDDLE, true, false);
            m_darkMemButtons[(int)DarkMemoryType.INTRO].GetComponent<GUILite>().AddChild(text);

            panel.transform.localScale = new Vector3(.8f, .8f, .8f);

            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.INTRO) == 0)
            {
                m_darkMemButtons[(int)DarkMemoryType.INTRO].GetComponent<GUILiteButton>().Disable(true);
            }
            else if (darkMem != DarkMemoryType.INTRO)
            {
                m_darkMemButtons[(int)DarkMemoryType.INTRO].GetComponent<GUILiteButton>().SetButtonAsActive(true, true);
            }
            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.INTRO) > m_saveGame.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.INTRO))
            {
                m_darkMemButtons[(int)DarkMemoryType.INTRO].GetComponent<GUILiteImage>().NewAmount = -1;
            }

            GameObject panel2 = SceneManager.Instance.CreatePanel("GUI-Panel-PersonalBG", new Vector2(0, 0), "Textures/GUI/BossRush/consumable_bg", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            dummyPanel.GetComponent<GUILite>().AddChild(panel2);
            m_darkMemButtons[(int)DarkMemoryType.PERSONAL] = SceneManager.Instance.CreateButton("GUI-Button-DarkMemoryPersonal", Vector2.zero, "Textures/GUI/Memories/Icons/memory_dark", "Textures/GUI/Memories/Icons/memory_dark_disabled", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE);
            panel2.GetComponent<GUILite>().AddChild(m_darkMemButtons[(int)DarkMemoryType.PERSONAL]);
            GameObject border2 = SceneManager.Instance.CreatePanel("GUI-Panel-PersonalBorder", Vector2.zero, "Textures/GUI/Gacha/Inventory/common", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            m_darkMemButtons[(int)DarkMemoryType.PERSONAL].GetComponent<GUILite>().AddChild(border2);

            GameObject text2 = SceneManager.Instance.CreateText("GUI-Text-DarkMemoryPersonal", "Personal".ToUpper(), new Vector2(0, -50), SceneText.DefaultFont, 0, 26, GUIAnchorPoint.BOTTOM_MIDDLE, true, false);
            m_darkMemButtons[(int)DarkMemoryType.PERSONAL].GetComponent<GUILite>().AddChild(text2);

            panel2.transform.localScale = new Vector3(.8f, .8f, .8f);

            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.PERSONAL) == 0)
            {
                m_darkMemButtons[(int)DarkMemoryType.PERSONAL].GetComponent<GUILiteButton>().Disable(true);
            }
            else if (darkMem != DarkMemoryType.PERSONAL)
            {
                m_darkMemButtons[(int)DarkMemoryType.PERSONAL].GetComponent<GUILiteButton>().SetButtonAsActive(true, true);
            }

            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.PERSONAL) > m_saveGame.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.PERSONAL))
            {
                m_darkMemButtons[(int)DarkMemoryType.PERSONAL].GetComponent<GUILiteImage>().NewAmount = -1;
            }

            GameObject panel3 = SceneManager.Instance.CreatePanel("GUI-Panel-EndingBG", new Vector2(185, 0), "Textures/GUI/BossRush/consumable_bg", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            dummyPanel.GetComponent<GUILite>().AddChild(panel3);
            m_darkMemButtons[(int)DarkMemoryType.ENDING] = SceneManager.Instance.CreateButton("GUI-Button-DarkMemoryEnding", Vector2.zero, "Textures/GUI/Memories/Icons/memory_dark", "Textures/GUI/Memories/Icons/memory_dark_disabled", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE);
            panel3.GetComponent<GUILite>().AddChild(m_darkMemButtons[(int)DarkMemoryType.ENDING]);
            GameObject border3 = SceneManager.Instance.CreatePanel("GUI-Panel-EndingBorder", Vector2.zero, "Textures/GUI/Gacha/Inventory/common", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
            m_darkMemButtons[(int)DarkMemoryType.ENDING].GetComponent<GUILite>().AddChild(border3);

            GameObject text3 = SceneManager.Instance.CreateText("GUI-Text-DarkMemoryEnding", "Ending".ToUpper(), new Vector2(0, -50), SceneText.DefaultFont, 0, 26, GUIAnchorPoint.BOTTOM_MIDDLE, true, false);
            m_darkMemButtons[(int)DarkMemoryType.ENDING].GetComponent<GUILite>().AddChild(text3);

            panel3.transform.localScale = new Vector3(.8f, .8f, .8f);

            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.ENDING) == 0)
            {
                m_darkMemButtons[(int)DarkMemoryType.ENDING].GetComponent<GUILiteButton>().Disable(true);
            }
            else if (darkMem != DarkMemoryType.ENDING)
            {
                m_darkMemButtons[(int)DarkMemoryType.ENDING].GetComponent<GUILiteButton>().SetButtonAsActive(true, true);
            }

            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.ENDING) > m_saveGame.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.ENDING))
            {
                m_darkMemButtons[(int)DarkMemoryType.ENDING].GetComponent<GUILiteImage>().NewAmount = -1;
            }

            // Like the pages, the row's x scale is multiplied by YScale / XScale.
            memChoosePanel.transform.localScale = new Vector3(.75f * (SceneManager.Instance.YScale / SceneManager.Instance.XScale), .75f, 1);
        }

        // True only when the second Dark intro unlock exists but is unrevealed and comic 4 is
        // being opened. In that case CreateComicPage fills the page at once, and ScrollOriginComic
        // runs in place of a panel reveal.
        bool isCompleteComic = elem == WorldElements.Dark && darkMem == DarkMemoryType.INTRO && m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.INTRO) >= 2 && comic == 4 && m_saveGame.GetMemoryRevealState(elem, DarkMemoryType.INTRO) < 2;
        GameObject prevPanel = CreateComicPage(elem, comic, darkMem, isCompleteComic);
        m_comicContainer.GetComponent<GUILite>().AddChild(prevPanel);

        if (!isFastForwarding)
        {
            // Once the Dark intro has its second unlock, comic 1 also gets a left arrow, because
            // Prev wraps from 1 to comic 5, which is labelled page 1. Comic 5 gets no left arrow.
            // Every other memory gets one only after comic 1.
            if (elem == WorldElements.Dark && darkMem == DarkMemoryType.INTRO && m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.INTRO) > 1)
            {
                if (comic >= 1 && comic != 5)
                {
                    m_leftArrow = SceneManager.Instance.CreateButton("GUI-Button-Prev", new Vector2(25, 0), "Textures/GUI/Gacha/Profile/arrow_stone", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_LEFT, false);
                    prevPanel.GetComponent<GUILite>().AddChild(m_leftArrow);

                    m_leftArrow.transform.localScale = new Vector3(-1, 1, 1);
                    m_leftArrow.GetComponent<RectTransform>().pivot = new Vector2(.5f, .5f);
                    m_leftArrow.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;
                    m_leftArrow.GetComponent<GUILite>().AddAnimation(new Vector2(15, 0), 0.25f, Easing.TYPE.LERP);
                    m_leftArrow.SetActive(false);
                }
            }
            else
            {
                if (comic > 1)
                {
                    m_leftArrow = SceneManager.Instance.CreateButton("GUI-Button-Prev", new Vector2(25, 0), "Textures/GUI/Gacha/Profile/arrow_stone", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_LEFT, false);
                    prevPanel.GetComponent<GUILite>().AddChild(m_leftArrow);

                    m_leftArrow.transform.localScale = new Vector3(-1, 1, 1);
                    m_leftArrow.GetComponent<RectTransform>().pivot = new Vector2(.5f, .5f);
                    m_leftArrow.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;
                    m_leftArrow.GetComponent<GUILite>().AddAnimation(new Vector2(15, 0), 0.25f, Easing.TYPE.LERP);
                    m_leftArrow.SetActive(false);
                }
            }

            if (elem == WorldElements.Dark && darkMem == DarkMemoryType.INTRO)
            {
                // For the Dark intro, comic 5 always gets a right arrow because Next wraps it to
                // 1, and comics below ComicCount - 1 also get one. Other memories get one on every
                // comic below ComicCount.
                if (comic < SceneSettings.ComicCount[index] - 1 || comic == 5)
                {
                    m_rightArrow = SceneManager.Instance.CreateButton("GUI-Button-Next", new Vector2(25, 0), "Textures/GUI/Gacha/Profile/arrow_stone", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_RIGHT, false);
                    prevPanel.GetComponent<GUILite>().AddChild(m_rightArrow);
                    m_rightArrow.GetComponent<RectTransform>().pivot = new Vector2(.5f, .5f);
                    m_rightArrow.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;
                    m_rightArrow.GetComponent<GUILite>().AddAnimation(new Vector2(15, 0), 0.25f, Easing.TYPE.LERP);
                    m_rightArrow.SetActive(false);
                }
            }
            else
            {
                if (comic < SceneSettings.ComicCount[index])
                {
                    m_rightArrow = SceneManager.Instance.CreateButton("GUI-Button-Next", new Vector2(25, 0), "Textures/GUI/Gacha/Profile/arrow_stone", 2, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_RIGHT, false);
                    prevPanel.GetComponent<GUILite>().AddChild(m_rightArrow);
                    m_rightArrow.GetComponent<RectTransform>().pivot = new Vector2(.5f, .5f);
                    m_rightArrow.GetComponent<GUILite>().AnimationMode = WrapMode.Loop;
                    m_rightArrow.GetComponent<GUILite>().AddAnimation(new Vector2(15, 0), 0.25f, Easing.TYPE.LERP);
                    m_rightArrow.SetActive(false);
                }
            }
        }

        // First panel number of this comic: one plus the panel counts of the earlier comics. For
        // example, counts 4, 3, 5 and comic 3 give 1 + 4 + 3 = 8.
        int index2 = 1;
        for (int i = 1; i < comic; ++i)
        {
            index2 += SceneSettings.PanelCount[index][i - 1];
        }
        if (isCompleteComic)
        {
            ScrollOriginComic(prevPanel);
        }
        else if (!isFastForwarding || elem != WorldElements.Dark || comic != 5 || darkMem != DarkMemoryType.INTRO)
        {
            RevealPanel(prevPanel, elem, index2, comic, darkMem, isFastForwarding);
        }
        // The x scale is corrected by YScale / XScale. For example, YScale 1.2 and XScale 1.0 give
        // an x scale of 0.9 against 0.75 on y.
        prevPanel.transform.localScale = new Vector3(.75f * (SceneManager.Instance.YScale / SceneManager.Instance.XScale), .75f, 1);

        return prevPanel;
    }

    /// <summary>
    /// Builds one unattached page from a silver frame, the comic's background art, the title and a
    /// centred "PAGE n - u/c complete" line, then returns it for the caller to parent and position.
    /// With isCompleteComic it also adds every panel of the comic straight away through a
    /// fast-forwarded RevealPanel.
    /// </summary>
    private GameObject CreateComicPage(WorldElements elem, int comic, DarkMemoryType darkMem, bool isCompleteComic = false)
    {
        // The asset folder is "memories/mem-" followed by the element name for other elements, or
        // by intro, personal or ending for Dark. Other elements pass NONE, which matches no case
        // and adds no suffix.
        string path = "memories/mem-";
        if (elem != WorldElements.Dark)
        {
            path += elem.ToString();
        }
        switch (darkMem)
        {
            case DarkMemoryType.ENDING:
                path += "ending";
                break;
            case DarkMemoryType.INTRO:
                path += "intro";
                break;
            case DarkMemoryType.PERSONAL:
                path += "personal";
                break;
        }
        int index = (int)elem == (int)WorldElements.Dark ? (int)elem + (int)darkMem : (int)elem + 2;
        GameObject pagePanel = SceneManager.Instance.CreatePanel("GUI-Panel-ComicBG", Vector2.zero, "Textures/GUI/Gacha/Profile/popup_silver", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        GameObject comicPanel = SceneManager.Instance.CreatePanel("GUI-Panel-ComicPane", Vector2.zero, path + "/bg" + comic, 0, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
        pagePanel.GetComponent<GUILite>().AddChild(comicPanel);

        int comicPage = comic;
        int comicCount = SceneSettings.ComicCount[index];
        // Dark intro paging: before the second intro unlock, the extra comic is left out of the
        // total. After it, comics 1 to 4 are labelled pages 2 to 5 and comic 5 becomes page 1.
        if (elem == WorldElements.Dark && darkMem == DarkMemoryType.INTRO)
        {
            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.INTRO) < 2)
            {
                comicCount -= 1;
            }
            else
            {
                comicPage += 1;
            }
            if (comic == 5)
            {
                comicPage = 1;
            }
        }

        // The title uses m_currElem rather than elem, so callers must set that field first, as
        // LoadComic does.
        GameObject comicTitle = SceneManager.Instance.CreateText("GUI-Text-Title", SceneText.GetLocalizedElemName(m_currElem).ToUpper(), new Vector2(0, 35), SceneText.DefaultFont, 1, 48, GUIAnchorPoint.TOP_MIDDLE, true, false);
        pagePanel.GetComponent<GUILite>().AddChild(comicTitle);
        comicTitle.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(2, 2));

        GameObject comicPageText = SceneManager.Instance.CreateText("GUI-Text-PageNum", "PAGE " + comicPage + " - ", new Vector2(0, 45), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.BOTTOM_MIDDLE, true, false);
        pagePanel.GetComponent<GUILite>().AddChild(comicPageText);

        // Completion
        int lastPanel = m_saveGame.GetLastUnlockedPanel(elem, darkMem);
        // Counts the comics that contain at least one unlocked panel by subtracting per-comic
        // panel counts from the last unlocked panel number. With counts 4, 3, 5 and last panel 6,
        // the steps are 6 - 4 = 2 and then 2 - 3 = -1, so the result is 2; a last panel of 0 gives
        // 0.
        int unlocked = 0;
        while (lastPanel > 0)
        {
            lastPanel -= SceneSettings.PanelCount[index][unlocked];
            ++unlocked;
        }

        GameObject comicCompletionText = SceneManager.Instance.CreateText("GUI-Text-UnlockedPages", unlocked.ToString(), new Vector2(0, 0), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.MIDDLE_RIGHT, true, false);
        comicPageText.GetComponent<GUILite>().AddChild(comicCompletionText);
        comicCompletionText.GetComponent<RectTransform>().pivot = new Vector2(0, .5f);

        // The unlocked count turns red while it is below the comic total.
        if (unlocked < comicCount)
        {
            comicCompletionText.GetComponent<GUILiteText>().SetColor(Color.red);
        }

        GameObject comicMaxText = SceneManager.Instance.CreateText("GUI-Text-MaxPages", "/" + comicCount + " complete", new Vector2(0, 0), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.MIDDLE_RIGHT, true, false);
        comicCompletionText.GetComponent<GUILite>().AddChild(comicMaxText);
        comicMaxText.GetComponent<RectTransform>().pivot = new Vector2(0, .5f);

        // Despite its name, this is the full width of the three chained texts. Anchoring the first
        // text at minus half of it centres the line; widths 100, 20 and 140 put it at x -130.
        float halfWidth = (comicPageText.GetComponent<RectTransform>().sizeDelta.x + comicCompletionText.GetComponent<RectTransform>().sizeDelta.x + comicMaxText.GetComponent<RectTransform>().sizeDelta.x);

        comicPageText.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
        comicPageText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-(halfWidth) / 2, 45);

        if (isCompleteComic)
        {
            // Uses the same first-panel formula as LoadComic, so the page receives exactly this
            // comic's panels.
            int index2 = 1;
            for (int i = 1; i < comic; ++i)
            {
                index2 += SceneSettings.PanelCount[index][i - 1];
            }
            RevealPanel(pagePanel, elem, index2, comic, darkMem, true);
        }

        return pagePanel;
    }

    /// <summary>
    /// Adds panel num and carries on with num + 1. Already revealed panels continue at once, while
    /// a newly revealed panel continues from its fade-end callback, so a reveal is a chain of calls
    /// paced by fades. Normal mode stops at the first panel past the comic or past the last
    /// unlocked panel, then scrolls on or finishes. Fast-forward mode stops only at the comic's end
    /// and so adds every panel of the comic without checking the unlock.
    /// </summary>
    private void RevealPanel(GameObject parent, WorldElements world, int num, int comic, DarkMemoryType darkMem = DarkMemoryType.NONE, bool isFastForwarding = false)
    {
        int index = (int)world == (int)WorldElements.Dark ? (int)world + (int)darkMem : (int)world + 2;
        // Last panel number of this comic; counts 4, 3, 5 and comic 2 give 7.
        int maxLimit = 0;
        for (int i = 0; i < comic; ++i)
        {
            maxLimit += SceneSettings.PanelCount[index][i];
        }

        if (isFastForwarding && num > maxLimit)
        {
            return;
        }

        if (!isFastForwarding)
        {
            if (num > maxLimit || num > m_saveGame.GetLastUnlockedPanel(world, darkMem) || parent == null)
            {
                // If the save game's last unrevealed panel lies beyond this comic, the viewer
                // slides to the next comic. Otherwise the reveal is over: the skip button goes,
                // the arrows appear and the Dark type button loses its badge.
                if (maxLimit < m_saveGame.GetLastUnrevealedPanel(world, darkMem))
                {
                    ScrollNextComic(parent);
                }
                else
                {
                    Destroy(m_revealSkip);
                    if (m_leftArrow != null) { m_leftArrow.SetActive(true); }
                    if (m_rightArrow != null) { m_rightArrow.SetActive(true); }
                    if (world == WorldElements.Dark)
                    {
                        m_darkMemButtons[(int)darkMem].GetComponent<GUILiteImage>().NewAmount = 0;
                    }
                }
                return;
            }
        }

        string path = "memories/mem-";
        if (world != WorldElements.Dark)
        {
            path += world.ToString();
        }
        switch (darkMem)
        {
            case DarkMemoryType.ENDING:
                path += "ending";
                break;
            case DarkMemoryType.INTRO:
                path += "intro";
                break;
            case DarkMemoryType.PERSONAL:
                path += "personal";
                break;
        }

        // The position comes from this memory's table row, with x scaled by YScale / XScale like
        // the page. The depth argument 3 + num grows with the panel number.
        Vector2 position = SceneSettings.MemoryPos[index][num - 1];
        position.x *= (SceneManager.Instance.YScale / SceneManager.Instance.XScale);
        GameObject panel = SceneManager.Instance.CreatePanel("GUI-Panel-Panel" + num, position, path + "/" + num, 3 + num, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
        parent.GetComponent<GUILite>().AddChild(panel);

        // Finds the reveal group holding num by summing MemoryPanelUnlockCount. Counts 5, 4, 6 and
        // num 7 give group 2 with panelSum 9, so panel 7 animates while fewer than two groups are
        // revealed, and group 2 is saved at panel 9.
        int panelRevealIndex = 0;
        int panelSum = 0;
        while (num > panelSum)
        {
            panelSum += SceneSettings.MemoryPanelUnlockCount[index][panelRevealIndex];
            ++panelRevealIndex;
        }

        // New panel: a sound plays, the panel fades in and shrinks from 1.5 to 1, and the next
        // panel is requested only when the fade ends.
        if (m_saveGame.GetMemoryRevealState(world, darkMem) < panelRevealIndex)
        {
            AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            panel.GetComponent<GUILiteImage>().FadeIn(1, 1, false);
            panel.GetComponent<GUILite>().AddScaling(new Vector3(REVEAL_START_SCALE, REVEAL_START_SCALE, REVEAL_START_SCALE), Vector3.one, REVEAL_DOWNSCALE_RATE, Easing.TYPE.LERP);

            panel.GetComponent<GUILite>().OnFadeEnd(delegate ()
            {
                RevealPanel(parent, world, num + 1, comic, darkMem, isFastForwarding);
            });

            // Progress is saved only at the last panel of a group. If the viewer closes part-way
            // through a group, its panels animate again on the next visit.
            if (num == panelSum)
            {
                m_saveGame.RevealMemory(world, panelRevealIndex, darkMem);

                // Recomputes the menu badge. Dark checks every memory type and other elements
                // check their single count; the main button is cleared only when nothing unseen is
                // left.
                bool isNew = false;
                if (world == WorldElements.Dark)
                {
                    for (int i = 0; i <= (int)DarkMemoryType.ENDING; ++i)
                    {
                        DarkMemoryType type = (DarkMemoryType)i;
                        if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, type) > m_saveGame.GetMemoryRevealState(WorldElements.Dark, type))
                        {
                            isNew = true;
                        }
                    }
                }
                else if (m_saveGame.GetMemoryUnlocked(world) > m_saveGame.GetMemoryRevealState(world))
                {
                    isNew = true;
                }
                if (!isNew)
                {
                    m_buttons[(int)world].NewAmount = 0;
                }
            }
        }
        else
        {
            // Already revealed panels are added without animation, and the chain moves on in the
            // same call, so a seen comic shows all its panels at once.
            RevealPanel(parent, world, num + 1, comic, darkMem, isFastForwarding);
        }
    }

    /// <summary>
    /// Slides the finished page 800 to the left and brings in a page for m_currComic + 1 from x
    /// 800, built with the same label and completion logic as CreateComicPage. When the slide ends,
    /// LoadComic rebuilds the viewer on that comic and the reveal resumes there. The intro label
    /// test here reads the reveal state, where CreateComicPage reads the unlock count.
    /// </summary>
    private void ScrollNextComic(GameObject comicGob)
    {
        int index = (int)m_currElem == (int)WorldElements.Dark ? (int)m_currElem + (int)m_currDarkMemType : (int)m_currElem + 2;

        // Both pages use REVEAL_NEXT_COMIC_SCROLL, so they move together. Read as end positions,
        // the old page goes to -800 and the new one goes from 800 to 0.
        comicGob.GetComponent<GUILite>().AddAnimation(new Vector2(-800, 0), REVEAL_NEXT_COMIC_SCROLL, Easing.TYPE.LERP);

        string path = "memories/mem-";
        if (m_currElem != WorldElements.Dark)
        {
            path += m_currElem.ToString();
        }
        switch (m_currDarkMemType)
        {
            case DarkMemoryType.ENDING:
                path += "ending";
                break;
            case DarkMemoryType.INTRO:
                path += "intro";
                break;
            case DarkMemoryType.PERSONAL:
                path += "personal";
                break;
        }
        GameObject comicNext = SceneManager.Instance.CreatePanel("GUI-Panel-ComicBG", new Vector2(800, 0), "Textures/GUI/Gacha/Profile/popup_silver", 1, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
        m_comicContainer.GetComponent<GUILite>().AddChild(comicNext);
        GameObject comicNextPanel = SceneManager.Instance.CreatePanel("GUI-Panel-ComicBg-Next", Vector2.zero, path + "/bg" + (m_currComic + 1), 0, GUIStretchType.FIXED_HEIGHT, GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
        comicNext.GetComponent<GUILite>().AddChild(comicNextPanel);

        int comicPage = m_currComic + 1;
        int comicCount = SceneSettings.ComicCount[index];
        if (m_currElem == WorldElements.Dark && m_currDarkMemType == DarkMemoryType.INTRO)
        {
            if (m_saveGame.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.INTRO) < 2)
            {
                comicCount -= 1;
            }
            else
            {
                comicPage += 1;
            }

            if (m_currComic == 5)
            {
                comicPage = 1;
            }
        }
        GameObject comicTitle = SceneManager.Instance.CreateText("GUI-Text-Title", SceneText.GetLocalizedElemName(m_currElem).ToUpper(), new Vector2(0, 35), SceneText.DefaultFont, 1, 48, GUIAnchorPoint.TOP_MIDDLE, true, false);
        comicNext.GetComponent<GUILite>().AddChild(comicTitle);
        comicTitle.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(2, 2));

        GameObject comicPageText = SceneManager.Instance.CreateText("GUI-Text-PageNum", "PAGE " + comicPage + " - ", new Vector2(0, 45), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.BOTTOM_MIDDLE, true, false);
        comicNext.GetComponent<GUILite>().AddChild(comicPageText);

        // Completion
        int lastPanel = m_saveGame.GetLastUnlockedPanel(m_currElem, m_currDarkMemType);
        // Same completion count as in CreateComicPage: comics touched by the last unlocked panel.
        int unlocked = 0;
        while (lastPanel > 0)
        {
            lastPanel -= SceneSettings.PanelCount[index][unlocked];
            ++unlocked;
        }

        GameObject comicCompletionText = SceneManager.Instance.CreateText("GUI-Text-UnlockedPages", unlocked.ToString(), new Vector2(0, 0), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.MIDDLE_RIGHT, true, false);
        comicPageText.GetComponent<GUILite>().AddChild(comicCompletionText);
        comicCompletionText.GetComponent<RectTransform>().pivot = new Vector2(0, .5f);

        if (unlocked < comicCount)
        {
            comicCompletionText.GetComponent<GUILiteText>().SetColor(Color.red);
        }

        GameObject comicMaxText = SceneManager.Instance.CreateText("GUI-Text-MaxPages", "/" + comicCount + " complete", new Vector2(0, 0), SceneText.DefaultFont, 1, 32, GUIAnchorPoint.MIDDLE_RIGHT, true, false);
        comicCompletionText.GetComponent<GUILite>().AddChild(comicMaxText);
        comicMaxText.GetComponent<RectTransform>().pivot = new Vector2(0, .5f);

        float halfWidth = (comicPageText.GetComponent<RectTransform>().sizeDelta.x + comicCompletionText.GetComponent<RectTransform>().sizeDelta.x + comicMaxText.GetComponent<RectTransform>().sizeDelta.x);

        comicPageText.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
        comicPageText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-(halfWidth) / 2, 45);

        comicNext.GetComponent<GUILite>().AddAnimation(new Vector2(0, 0), REVEAL_NEXT_COMIC_SCROLL, Easing.TYPE.LERP);
        comicNext.transform.localScale = new Vector3(.75f * (SceneManager.Instance.YScale / SceneManager.Instance.XScale), .75f, 1);

        // This LoadComic call does not fast-forward, so it destroys the container holding both
        // scrolled pages and builds fresh ones.
        comicNext.GetComponent<GUILite>().OnAnimationEnd(delegate ()
        {
            LoadComic(m_currElem, m_currComic + 1, m_currDarkMemType);
        });
    }

    /// <summary>
    /// Runs the sequence for the newly unlocked Dark intro page. The current page, comic 4 as set
    /// by LoadComic, leaves to the right, and pages for the earlier comics follow from further
    /// left. The comic 5 page then stops in the centre, and LoadComic opens it.
    /// </summary>
    private void ScrollOriginComic(GameObject comicGob)
    {
        comicGob.GetComponent<GUILite>().AddAnimation(new Vector2(800, 0), REVEAL_NEXT_COMIC_SCROLL, Easing.TYPE.LERP);
        comicGob.GetComponent<GUILite>().OnAnimationEnd(delegate ()
        {
            AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            Destroy(comicGob);
        });

        // With m_currComic 4, comics 3, 2 and 1 start at x -800, -1600 and -2400 and head for 800
        // over 3, 4.5 and 6 time units. Each covers 1600, 2400 and 3200 at about 533 per unit, the
        // same speed as the outgoing page (800 over 1.5), so the strip keeps its 800 spacing.
        int i = m_currComic - 1;
        int j = 1;
        while (i > 0)
        {
            GameObject prevComic = CreateComicPage(m_currElem, i, m_currDarkMemType, true);
            m_comicContainer.GetComponent<GUILite>().AddChild(prevComic);
            prevComic.GetComponent<RectTransform>().anchoredPosition = new Vector2(-800f * j, 0);
            prevComic.GetComponent<GUILite>().AddAnimation(new Vector2(800, 0), REVEAL_NEXT_COMIC_SCROLL * (j + 1), Easing.TYPE.LERP);

            // prevComic is declared inside the loop, so each callback destroys its own page. The
            // comic 1 page has no callback and goes with the container when the final LoadComic
            // rebuilds the viewer.
            if (i > 1)
            {
                prevComic.GetComponent<GUILite>().OnAnimationEnd(delegate ()
                {
                    AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                    Destroy(prevComic);
                });
            }

            --i;
            ++j;
            prevComic.transform.localScale = new Vector3(.75f * (SceneManager.Instance.YScale / SceneManager.Instance.XScale), .75f, 1);
        }

        // Comic 5 starts one slot further left, at -3200 for the example, and reaches 0 after 6
        // units at the same speed. It is built without isCompleteComic, so its panels come from
        // the reveal started by the LoadComic in its end callback.
        GameObject comicPriest = CreateComicPage(m_currElem, 5, m_currDarkMemType);
        m_comicContainer.GetComponent<GUILite>().AddChild(comicPriest);
        comicPriest.GetComponent<RectTransform>().anchoredPosition = new Vector2(-800f * j, 0);
        comicPriest.GetComponent<GUILite>().AddAnimation(new Vector2(0, 0), REVEAL_NEXT_COMIC_SCROLL * j, Easing.TYPE.LERP);
        comicPriest.GetComponent<GUILite>().OnAnimationEnd(delegate ()
        {
            LoadComic(WorldElements.Dark, 5, DarkMemoryType.INTRO);
        });
        comicPriest.transform.localScale = new Vector3(.75f * (SceneManager.Instance.YScale / SceneManager.Instance.XScale), .75f, 1);
    }

    /// <summary>
    /// Only plays press sounds, 101 for Back and 120 for everything else this class handles; the
    /// actions run in GUIButtonUpHandler. The base handler gets the press first, and true marks the
    /// press as handled.
    /// </summary>
    public override bool GUIButtonDownHandler(GameObject obj)
    {
        if (base.GUIButtonDownHandler(obj)) { return true; }

        if (obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-Memory"))
        {
            AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            return true;
        }
        else
        {
            switch (obj.GetComponent<GUILiteButton>().ID)
            {
                case "GUI-Button-DarkMemoryIntro":
                case "GUI-Button-DarkMemoryPersonal":
                case "GUI-Button-DarkMemoryEnding":
                case "GUI-Button-ComicContainer":
                case "GUI-Button-Prev":
                case "GUI-Button-Next":
                case "GUI-Button-SkipReveal":
                    AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                    return true;

                case "GUI-Button-Back":
                    AudioManager.Instance.PlayOnce(101, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                    return true;
                default:
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Saves the game when the scene exits. The cast assumes every message routed here is a
    /// MessageSceneEvent.
    /// </summary>
    public override void OnSceneEvent(Message m)
    {
        base.OnSceneEvent(m);
        MessageSceneEvent sceneEvent = (MessageSceneEvent)m;
        if (sceneEvent.Event == SceneEvent.EXIT)
        {
            m_saveGame.Save(true);
        }
    }

    /// <summary>
    /// Runs button actions on release after the base handler declines them: opening memories,
    /// closing the viewer, leaving the scene, paging, skipping the reveal and choosing a Dark
    /// memory type.
    /// </summary>
    public override bool GUIButtonUpHandler(GameObject obj)
    {
        if (base.GUIButtonUpHandler(obj)) { return true; }

        if (obj.GetComponent<GUILiteButton>().ID.StartsWith("GUI-Button-Memory-"))
        {
            // The element comes from the last dash-separated part of the ID, so
            // "GUI-Button-Memory-Fire" gives Fire. A part that is not a WorldElements name makes
            // Enum.Parse throw.
            string[] strs = obj.GetComponent<GUILiteButton>().ID.Split('-');
            WorldElements elem = (WorldElements)Enum.Parse(typeof(WorldElements), strs[strs.Length - 1]);
            if (elem == WorldElements.Dark)
            {
                // Dark opens comic 5 once the second intro unlock has been revealed. It opens
                // comic 4 when that unlock exists but is unrevealed, which triggers
                // ScrollOriginComic, and comic 1 otherwise.
                if (m_saveGame.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.INTRO) >= 2)
                {
                    LoadComic(WorldElements.Dark, 5, DarkMemoryType.INTRO);
                }
                else if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, DarkMemoryType.INTRO) >= 2 && m_saveGame.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.INTRO) < 2)
                {
                    LoadComic(WorldElements.Dark, 4, DarkMemoryType.INTRO);
                }
                else
                {
                    LoadComic(WorldElements.Dark, 1, DarkMemoryType.INTRO);
                }
            }
            else
            {
                // Other elements open only when the save game was loaded from the server;
                // otherwise a download prompt appears instead.
                if (m_saveGame.IsLoadFromServer)
                {
                    LoadComic(elem, 1);
                }
                else
                {
                    SceneManager.Instance.CreateDownloadRewardsPrompt();
                }
            }
            return true;
        }

        else
        {
            switch (obj.GetComponent<GUILiteButton>().ID)
            {
                case "GUI-Button-ComicContainer":
                    Destroy(m_comicContainer);
                    return true;

                case "GUI-Button-Back":
                    // Back goes to the world map or challenges scene when the save's current world
                    // is one of those, and to the lobby otherwise.
                    if (m_saveGame.CurrWorld == WorldElements.World_Map)
                    {
                        SceneManager.Instance.GoToScene("SceneWorldMap", true, false);
                    }
                    else if (m_saveGame.CurrWorld == WorldElements.Challenges)
                    {
                        SceneManager.Instance.GoToScene("SceneChallenges", true, false);
                    }
                    else
                    {
                        SceneManager.Instance.GoToScene("SceneLobby", true, false);
                    }
                    return true;

                case "GUI-Button-Prev":
                    // For the Dark intro, Prev and Next wrap between comic 1 and comic 5, matching
                    // the labels where comic 5 is page 1. Other comics step by one and rely on the
                    // arrow placement in LoadComic to stay in range.
                    if (m_currElem == WorldElements.Dark && m_currDarkMemType == DarkMemoryType.INTRO && m_currComic == 1)
                    {
                        m_currComic = 5;
                        LoadComic(m_currElem, m_currComic, m_currDarkMemType);
                    }
                    else
                    {
                        m_currComic--;
                        LoadComic(m_currElem, m_currComic, m_currDarkMemType);
                    }
                    return true;

                case "GUI-Button-Next":
                    if (m_currElem == WorldElements.Dark && m_currDarkMemType == DarkMemoryType.INTRO && m_currComic == 5)
                    {
                        m_currComic = 1;
                        LoadComic(m_currElem, m_currComic, m_currDarkMemType);
                    }
                    else
                    {
                        m_currComic++;
                        LoadComic(m_currElem, m_currComic, m_currDarkMemType);
                    }
                    return true;

                case "GUI-Button-SkipReveal":
                    // Marks every unlocked panel revealed, then reopens the viewer at the comic
                    // holding the last unlocked panel. There RevealPanel finds everything revealed
                    // and shows it at once.
                    m_saveGame.RevealAllUnlockedMemories(m_currElem, m_currDarkMemType);

                    // For elements other than Dark this flag stays false, so the menu badge is
                    // always cleared; Dark keeps it while another type has unseen panels.
                    bool hasNewMemory = false;
                    if (m_currElem == WorldElements.Dark)
                    {
                        for (int i = 0; i <= (int)DarkMemoryType.ENDING; ++i)
                        {
                            DarkMemoryType type = (DarkMemoryType)i;
                            if (m_saveGame.GetMemoryUnlocked(WorldElements.Dark, type) > m_saveGame.GetMemoryRevealState(WorldElements.Dark, type))
                            {
                                hasNewMemory = true;
                            }
                        }
                    }
                    if (!hasNewMemory)
                    {
                        m_buttons[(int)m_currElem].NewAmount = 0;
                    }

                    // Counts 4, 3, 5 and last panel 6: 0 + 4 < 6 moves on to comic 2, then 4 + 3 <
                    // 6 fails, so comic 2 opens. A last panel of 12 stops at comic 3 through the
                    // count clause.
                    int comic = 1;
                    int index, lastPanel;
                    index = (int)m_currElem == (int)WorldElements.Dark ? (int)m_currElem + (int)m_currDarkMemType : (int)m_currElem + 2;
                    lastPanel = m_saveGame.GetLastUnlockedPanel(m_currElem, m_currDarkMemType);

                    // This compares a running total of panel counts with lastPanel, so it stops at
                    // the comic holding the last unlocked panel. The first clause stops it at the
                    // last comic.
                    int panelTotal = 0;
                    while (comic < SceneSettings.PanelCount[index].Count && panelTotal + SceneSettings.PanelCount[index][comic - 1] < lastPanel)
                    {
                        panelTotal += SceneSettings.PanelCount[index][comic - 1];
                        ++comic;
                    }
                    LoadComic(m_currElem, comic, m_currDarkMemType);
                    return true;

                case "GUI-Button-DarkMemoryIntro":
                    // The intro type button opens comic 5 once the second unlock is revealed, and
                    // comic 1 otherwise.
                    if (m_saveGame.GetMemoryRevealState(WorldElements.Dark, DarkMemoryType.INTRO) >= 2)
                    {
                        LoadComic(WorldElements.Dark, 5, DarkMemoryType.INTRO);
                    }
                    else
                    {
                        LoadComic(WorldElements.Dark, 1, DarkMemoryType.INTRO);
                    }
                    return true;

                case "GUI-Button-DarkMemoryPersonal":
                    // Personal and ending always start at comic 1. Revealed panels appear at once,
                    // and the chain scrolls on to any unseen ones.
                    LoadComic(WorldElements.Dark, 1, DarkMemoryType.PERSONAL);
                    return true;

                case "GUI-Button-DarkMemoryEnding":
                    LoadComic(WorldElements.Dark, 1, DarkMemoryType.ENDING);
                    return true;
                default:
                    break;
            }
        }


        return false;
    }

}
