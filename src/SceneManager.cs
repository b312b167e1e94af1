using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene manager: it carries the current scene's SceneGUI through the SCENESTATE states,
/// loads the next scene through Unity's scene loading, and builds every GUILite widget of a screen
/// on the scene's canvas, in a 720 by 1280 reference layout scaled to the screen.
/// </summary>
public class SceneManager : SingletonBehavior<SceneManager>
{
    public enum SCENESTATE
    {
        /// <summary>Init has taken the scene; its widgets are being built.</summary>
        SCENE_INIT,
        /// <summary>The scene's content is loading.</summary>
        SCENE_LOADING,
        /// <summary>Loaded, waiting one update before play, so its Start has run.</summary>
        SCENE_IDLE,
        /// <summary>The scene takes input.</summary>
        SCENE_PLAYING,
        /// <summary>GoToScene was called: the scene fades out.</summary>
        SCENE_EXITING,
        /// <summary>The next scene is being loaded.</summary>
        SCENE_UNLOADED
    }

    public const float REFERENCE_WIDTH = 720f;
    public const float REFERENCE_HEIGHT = 1280f;
    /// <summary>
    /// Seconds that a fading GoToScene waits before the next scene loads.
    /// </summary>
    public const float FADE_DURATION = 0.5f;

    public SCENESTATE m_currentState = SCENESTATE.SCENE_UNLOADED;
    public GUIStats mGuiStats;
    public Sprite GuiLiteDynamicButtonSprite;
    public Sprite GuiLiteDynamicPanelSprite;
    public Sprite GuiLiteInputFieldBackgroundSprite;
    /// <summary>
    /// Prefabs of a comic panel and of a darklet's profile card.
    /// </summary>
    public GameObject guiTemplatePanel;
    public GameObject DarkletProfileTemplate;

    /// <summary>
    /// Called once the last announcement page is closed.
    /// </summary>
    public Action OnAnnouncementsClose;

    private SceneGUI m_currentScene;
    private string m_sceneName = string.Empty;
    private string m_nextScene;
    private float m_exitTimer;
    private GameObject m_canvasGob;
    private List<ConfirmationBox> m_confirmBoxes = new List<ConfirmationBox>();
    private GameObject m_networkLoadScreen;
    private List<AWSAppDataManager.Announcements> m_announcements = new List<AWSAppDataManager.Announcements>();
    private GameObject m_announcementPage;
    private bool m_isAnnouncementAnimating;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        mGuiStats = Resources.Load<GUIStats>("GUIStats");
        GuiLiteDynamicButtonSprite = Resources.Load<Sprite>("Sprites/button_dynamic");
        GuiLiteDynamicPanelSprite = Resources.Load<Sprite>("Sprites/panel_dynamic");
        GuiLiteInputFieldBackgroundSprite = Resources.Load<Sprite>("Sprites/inputfield_background");
        guiTemplatePanel = Resources.Load<GameObject>("Prefabs/GUI/ComicPanel");
        DarkletProfileTemplate = Resources.Load<GameObject>("Prefabs/GUI/DarkletProfile");
    }

    #region Scene
    public SceneGUI CurrentScene
    {
        get { return m_currentScene; }
    }

    public string SceneName
    {
        get { return m_sceneName; }
    }

    public float XScale
    {
        get { return Screen.width / REFERENCE_WIDTH; }
    }

    public float YScale
    {
        get { return Screen.height / REFERENCE_HEIGHT; }
    }

    public GameObject CanvasGob
    {
        get { return m_canvasGob; }
    }

    public Canvas Canvas
    {
        get { return m_canvasGob != null ? m_canvasGob.GetComponent<Canvas>() : null; }
    }

    /// <summary>
    /// Takes the scene that has just loaded: its canvas holds the widgets built from now on.
    /// </summary>
    public void Init(SceneGUI scene)
    {
        m_currentScene = scene;
        m_sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name ?? scene.GetType().Name;
        m_canvasGob = scene.CanvasGob;
        if (m_canvasGob == null)
        {
            m_canvasGob = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GUILite));
            scene.CanvasGob = m_canvasGob;
        }
        m_confirmBoxes.Clear();
        m_networkLoadScreen = null;
        m_announcementPage = null;
        m_isAnnouncementAnimating = false;
        m_nextScene = null;
        m_currentState = SCENESTATE.SCENE_INIT;
        SetSceneSleep(false);
    }

    /// <summary>
    /// Moves the state machine on by one step each update; a scene that reaches SCENE_PLAYING
    /// announces itself READY.
    /// </summary>
    public void DoUpdate()
    {
        switch (m_currentState)
        {
            case SCENESTATE.SCENE_INIT:
                m_currentState = SCENESTATE.SCENE_LOADING;
                break;
            case SCENESTATE.SCENE_LOADING:
                m_currentState = SCENESTATE.SCENE_IDLE;
                break;
            case SCENESTATE.SCENE_IDLE:
                m_currentState = SCENESTATE.SCENE_PLAYING;
                new MessageSceneEvent(m_sceneName, SceneEvent.READY);
                break;
            case SCENESTATE.SCENE_EXITING:
                m_exitTimer -= Time.deltaTime;
                // The next scene loads once the fade is over and its bundles are in.
                if (m_exitTimer <= 0f && DDAssetBundleManager.Instance.HasLoaded)
                {
                    m_currentState = SCENESTATE.SCENE_UNLOADED;
                    UnloadBundles(m_sceneName, m_nextScene);
                    UnityEngine.SceneManagement.SceneManager.LoadScene(m_nextScene);
                }
                break;
        }
    }

    /// <summary>
    /// The asset bundles that a scene plays from go when it is left for another scene; a level
    /// left for the world map leaves it the enemies' bundles that the map's roulette reads.
    /// </summary>
    private static void UnloadBundles(string leaving, string entering)
    {
        if (leaving == entering)
            return;
        if (leaving == "SceneInGame" && entering == "SceneWorldMap")
            DDAssetBundleManager.Instance.UnloadDarkletBundles();
        else if (leaving == "SceneInGame")
            DDAssetBundleManager.Instance.UnloadIngameBundles();
        else if (leaving == "SceneIntro" || leaving == "SceneEnding" || leaving == "SceneMemories")
            DDAssetBundleManager.Instance.UnloadMemoryBundles();
    }

    /// <summary>
    /// The asset bundles that a scene plays from start loading as the scene is asked for; the
    /// scene loads once DDAssetBundleManager.HasLoaded.
    /// </summary>
    private static void LoadBundles(string leaving, string entering)
    {
        if (entering == "SceneInGame")
            DDAssetBundleManager.Instance.LoadIngameBundles();
        else if (entering == "SceneWorldMap" && leaving != "SceneInGame")
            DDAssetBundleManager.Instance.LoadLevelAssetsBundles();
        else if (entering == "SceneIntro")
            DDAssetBundleManager.Instance.LoadIntroMemoryBundles();
        else if (entering == "SceneEnding")
            DDAssetBundleManager.Instance.LoadEndingMemoryBundles();
        else if (entering == "SceneMemories")
            DDAssetBundleManager.Instance.LoadMemoryBundles();
    }

    /// <summary>
    /// Leaves the current scene for sceneName: EXIT is announced at once, and the scene loads once
    /// the fade, if asked, is over; isShowingLoadScreen covers the screen meanwhile. Ignored while
    /// a scene change is already under way.
    /// </summary>
    public void GoToScene(string sceneName, bool isFading = false, bool isShowingLoadScreen = false)
    {
        if (m_currentState == SCENESTATE.SCENE_EXITING || m_currentState == SCENESTATE.SCENE_UNLOADED)
        {
            return;
        }
        m_nextScene = sceneName;
        // The enemies' bundles that the world map's roulette read go before the next scene loads
        // its own.
        if (m_sceneName == "SceneWorldMap")
        {
            DDAssetBundleManager.Instance.UnloadLevelAssetsBundles();
        }
        LoadBundles(m_sceneName, sceneName);
        m_exitTimer = isFading ? FADE_DURATION : 0f;
        m_currentState = SCENESTATE.SCENE_EXITING;
        if (isShowingLoadScreen)
        {
            CreateNetworkLoadScreen();
        }
        new MessageSceneEvent(m_sceneName, SceneEvent.EXIT);
    }

    /// <summary>
    /// Lets the phone's screen go to sleep in every scene that may sleep, and in any scene while
    /// asleep is true (the game paused).
    /// </summary>
    public void SetSceneSleep(bool asleep)
    {
        Screen.sleepTimeout = asleep || Scenes.SceneCanSleep(m_sceneName) ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
    }
    #endregion

    #region Widgets
    private T Make<T>(string id) where T : GUILite
    {
        GameObject go = new GameObject(id, typeof(RectTransform));
        return go.AddComponent<T>();
    }

    public GameObject CreatePanel(string id, Vector2 pos, string texture, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool loadFromAssetBundle = false, bool isLoadScreen = false)
    {
        GUILitePanel panel = Make<GUILitePanel>(id);
        panel.Init(id, pos, texture, depth, stretch, anchor, loadFromAssetBundle, isLoadScreen);
        return panel.gameObject;
    }

    public GameObject CreatePanel(string id, Vector2 pos, Texture2D texture, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILitePanel panel = Make<GUILitePanel>(id);
        panel.Init(id, pos, texture, depth, stretch, anchor);
        return panel.gameObject;
    }

    public GameObject CreatePanel(string id, Vector2 pos, Sprite sprite, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILitePanel panel = Make<GUILitePanel>(id);
        panel.Init(id, pos, sprite, depth, stretch, anchor);
        return panel.gameObject;
    }

    /// <summary>
    /// A panel with no image that only groups other widgets.
    /// </summary>
    public GameObject CreatePanelContainer(string id, Vector2 pos, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool isLoadScreen = false)
    {
        GUILite container = Make<GUILitePanel>(id);
        container.Init(id, pos, depth, stretch, anchor, isLoadScreen);
        return container.gameObject;
    }

    public GameObject CreateText(string id, string text, Vector2 pos, string font, int depth, int fontSize, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool isFixedFontHeight = false, bool isLoadScreen = false)
    {
        GUILiteText lite = Make<GUILiteText>(id);
        lite.Init(id, text, pos, font, depth, fontSize, anchor, isFixedFontHeight, isLoadScreen);
        return lite.gameObject;
    }

    public GameObject CreateText(string id, string text, Rect rect, string font, int depth, int fontSize, TextAnchor alignment, GUIAnchorPoint anchor, bool isFixedFontHeight = false, bool isLoadScreen = false)
    {
        GUILiteText lite = Make<GUILiteText>(id);
        lite.Init(id, text, rect, font, depth, fontSize, alignment, anchor, isFixedFontHeight, isLoadScreen);
        return lite.gameObject;
    }

    /// <summary>
    /// A text at a position with its own alignment.
    /// </summary>
    public GameObject CreateText(string id, string text, Vector2 pos, string font, int depth, int fontSize, TextAnchor alignment, GUIAnchorPoint anchor, bool isFixedFontHeight = false)
    {
        GameObject go = CreateText(id, text, pos, font, depth, fontSize, anchor, isFixedFontHeight);
        go.GetComponent<Text>().alignment = alignment;
        return go;
    }

    public GameObject CreateText(string id, string text, Vector2 pos, string font, int depth, int fontSize, GUIAnchorPoint anchor, Color color, bool isFixedFontHeight = false)
    {
        GameObject go = CreateText(id, text, pos, font, depth, fontSize, anchor, isFixedFontHeight);
        go.GetComponent<GUILiteText>().SetColor(color);
        return go;
    }

    public GameObject CreateText(string id, string text, Rect rect, string font, int depth, int fontSize, TextAnchor alignment, GUIAnchorPoint anchor, Color color, bool isFixedFontHeight = false)
    {
        GameObject go = CreateText(id, text, rect, font, depth, fontSize, alignment, anchor, isFixedFontHeight);
        go.GetComponent<GUILiteText>().SetColor(color);
        return go;
    }

    /// <summary>
    /// A text with a dark outline.
    /// </summary>
    public GameObject CreateOutlinedText(string id, string text, Vector2 pos, string font, int depth, int fontSize, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool isFixedFontHeight = false, bool isLoadScreen = false)
    {
        GameObject go = CreateText(id, text, pos, font, depth, fontSize, anchor, isFixedFontHeight, isLoadScreen);
        go.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(2f, -2f));
        return go;
    }

    public GameObject CreateOutlinedText(string id, string text, Vector2 pos, string font, int depth, int fontSize, GUIAnchorPoint anchor, Color color, bool isFixedFontHeight = false)
    {
        GameObject go = CreateOutlinedText(id, text, pos, font, depth, fontSize, anchor, isFixedFontHeight);
        go.GetComponent<GUILiteText>().SetColor(color);
        return go;
    }

    public GameObject CreateOutlinedText(string id, string text, Rect rect, string font, int depth, int fontSize, TextAnchor alignment, GUIAnchorPoint anchor, bool isFixedFontHeight = false, bool isLoadScreen = false)
    {
        GameObject go = CreateText(id, text, rect, font, depth, fontSize, alignment, anchor, isFixedFontHeight, isLoadScreen);
        go.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(2f, -2f));
        return go;
    }

    /// <summary>
    /// A text that may show currency icons inline; the icons' tags stay in the text here.
    /// </summary>
    public GameObject CreateIconedText(string id, string text, Vector2 pos, string font, int depth, int fontSize, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool isOutlined = false, bool isFixedFontHeight = false, bool isLoadScreen = false)
    {
        GameObject go = CreateText(id, text, pos, font, depth, fontSize, anchor, isFixedFontHeight, isLoadScreen);
        if (isOutlined)
        {
            go.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(2f, -2f));
        }
        return go;
    }

    public GameObject CreateButton(string id, Vector2 pos, string texture, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool loadFromAssetBundle = false)
    {
        GUILiteButton button = Make<GUILiteButton>(id);
        button.Init(id, pos, texture, depth, stretch, anchor, loadFromAssetBundle);
        return button.gameObject;
    }

    public GameObject CreateButton(string id, Vector2 pos, string textureNormal, string textureDisabled, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILiteButton button = Make<GUILiteButton>(id);
        button.Init(id, pos, textureNormal, textureDisabled, depth, stretch, anchor);
        return button.gameObject;
    }

    public GameObject CreateButton(string id, Vector2 pos, string textureNormal, string textureDisabled, string textureActive, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILiteButton button = Make<GUILiteButton>(id);
        button.Init(id, pos, textureNormal, textureDisabled, textureActive, depth, stretch, anchor);
        return button.gameObject;
    }

    /// <summary>
    /// A button that shows a tooltip while it is held.
    /// </summary>
    public GameObject CreateButton(string id, Vector2 pos, string texture, int depth, GUIStretchType stretch, GUIAnchorPoint anchor, string tooltip, Vector2 tooltipPos, int tooltipFontSize, bool isTooltipCentered, bool isTooltipFullSized = false)
    {
        GameObject go = CreateButton(id, pos, texture, depth, stretch, anchor);
        go.GetComponent<GUILiteButton>().InitTooltip(isTooltipCentered, tooltipPos, isTooltipFullSized, tooltip, tooltipFontSize);
        return go;
    }

    public GameObject CreateDynamicButton(string id, Vector2 pos, string text, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILiteDynamicButton button = Make<GUILiteDynamicButton>(id);
        button.Init(id, pos, depth, text, stretch, anchor);
        return button.gameObject;
    }

    public GameObject CreateDynamicButton(string id, Vector2 pos, string text, int width, int depth, GUIStretchType stretch, GUIAnchorPoint anchor)
    {
        GUILiteDynamicButton button = Make<GUILiteDynamicButton>(id);
        button.Init(id, pos, text, width, depth, stretch, anchor);
        return button.gameObject;
    }

    public GameObject CreateDynamicButton(string id, Vector2 pos, string text, int width, int height, int depth, GUIStretchType stretch, GUIAnchorPoint anchor)
    {
        GUILiteDynamicButton button = Make<GUILiteDynamicButton>(id);
        button.Init(id, pos, text, width, height, depth, stretch, anchor);
        return button.gameObject;
    }

    /// <summary>
    /// A button drawn with a sliced sprite over the given rectangle.
    /// </summary>
    public GameObject CreateCustomDynamicButton(string id, Rect rect, string sprite, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILiteButton button = Make<GUILiteButton>(id);
        button.Init(id, rect, sprite, depth, stretch, anchor);
        return button.gameObject;
    }

    public GameObject CreateCostButton(string id, Vector2 pos, string text, string iconTexture, string cost, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILiteCostButton button = Make<GUILiteCostButton>(id);
        button.Init(id, pos, text, iconTexture, cost, depth, stretch, anchor);
        return button.gameObject;
    }

    public GameObject CreateCostButton(string id, Vector2 pos, string text, string iconTexture, int cost, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        return CreateCostButton(id, pos, text, iconTexture, cost.ToString(), depth, stretch, anchor);
    }

    /// <summary>
    /// A panel drawn with the dynamic panel sprite, with a title.
    /// </summary>
    public GameObject CreateDynamicPanel(string id, Rect rect, string title, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool isFixedHeight = false, bool isSetWidth = false)
    {
        GUILiteDynamicPanel panel = Make<GUILiteDynamicPanel>(id);
        panel.Init(id, rect, title, depth, stretch, anchor, isFixedHeight, isSetWidth);
        return panel.gameObject;
    }

    /// <summary>
    /// A panel drawn with the given sprite over the given rectangle.
    /// </summary>
    public GameObject CreateCustomDynamicPanel(string id, Rect rect, string sprite, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILiteDynamicPanel panel = Make<GUILiteDynamicPanel>(id);
        panel.InitWithSprite(id, rect, sprite, depth, stretch, anchor);
        return panel.gameObject;
    }

    /// <summary>
    /// A panel that plays its textures as frames at framesPerSecond.
    /// </summary>
    public GameObject CreateAnimatedPanel(string id, Vector2 pos, List<string> frames, int framesPerSecond, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE, bool isLoadScreen = false)
    {
        GUILiteAnimatedPanel panel = Make<GUILiteAnimatedPanel>(id);
        panel.Init(id, pos, frames, framesPerSecond, depth, stretch, anchor, isLoadScreen);
        return panel.gameObject;
    }

    public GameObject CreateAnimatedPanel(string id, Rect rect, List<string> frames, int framesPerSecond, int depth, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GameObject go = CreateAnimatedPanel(id, rect.position, frames, framesPerSecond, depth, stretch, anchor);
        RectTransform rectTransform = go.GetComponent<RectTransform>();
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);
        return go;
    }

    public GameObject CreateScrollRect(string id, Rect rect, int depth, GUIScrollAxis axis, GUIStretchType stretch = GUIStretchType.SQUARE_RATIO, GUIAnchorPoint anchor = GUIAnchorPoint.MIDDLE_MIDDLE)
    {
        GUILiteScrollRect scroll = Make<GUILiteScrollRect>(id);
        scroll.Init(id, rect, depth, axis, stretch, anchor);
        return scroll.gameObject;
    }

    /// <summary>
    /// The icon of a resource with its quantity below it; as a button when isButton is set.
    /// </summary>
    public GameObject CreateItemPanel(string id, Vector2 pos, ResourceType type, int depth, GUIAnchorPoint anchor, int quantity, bool isShowingQuantity = false, bool isButton = false, bool isLarge = false, GUIShopState shopState = GUIShopState.None)
    {
        return CreateItemPanel(id, pos, ItemSettings.GetResourceTexture(type), depth, anchor, isShowingQuantity ? "x" + quantity : string.Empty, string.Empty, isButton, isLarge);
    }

    /// <summary>
    /// The same, placed in a parent at the depth above it.
    /// </summary>
    public GameObject CreateItemPanel(string id, Vector2 pos, ResourceType type, GUIAnchorPoint anchor, Transform parent, int quantity, bool isShowingQuantity, bool isButton, bool isLarge, GUIShopState shopState)
    {
        GUILite parentLite = parent.GetComponent<GUILite>();
        GameObject go = CreateItemPanel(id, pos, type, parentLite != null ? parentLite.Depth + 1 : 1, anchor, quantity, isShowingQuantity, isButton, isLarge, shopState);
        if (parentLite != null)
        {
            parentLite.AddChild(go);
        }
        else
        {
            go.transform.SetParent(parent, true);
        }
        return go;
    }

    /// <summary>
    /// The same with its border tinted by the item's rarity.
    /// </summary>
    public GameObject CreateItemPanel(string id, Vector2 pos, ResourceType type, int depth, GUIAnchorPoint anchor, int quantity, bool isShowingQuantity, bool isButton, bool isLarge, Color rarityColor)
    {
        GameObject go = CreateItemPanel(id, pos, type, depth, anchor, quantity, isShowingQuantity, isButton, isLarge);
        go.GetComponent<GUILite>().SetColor(rarityColor);
        return go;
    }

    public GameObject CreateItemPanel(string id, Vector2 pos, string iconTexture, int depth, GUIAnchorPoint anchor, string quantityText, string subText, bool isButton = false, bool isLarge = false)
    {
        GameObject go = isButton
            ? CreateButton(id, pos, iconTexture, depth, GUIStretchType.SQUARE_RATIO, anchor)
            : CreatePanel(id, pos, iconTexture, depth, GUIStretchType.SQUARE_RATIO, anchor);
        if (isLarge)
        {
            go.transform.localScale *= 1.5f;
        }
        if (!string.IsNullOrEmpty(quantityText))
        {
            go.GetComponent<GUILite>().AddChild(CreateOutlinedText(id + "-Quantity", quantityText, new Vector2(0f, -10f), SceneText.DefaultFont, depth + 1, 26, GUIAnchorPoint.BOTTOM_MIDDLE));
        }
        if (!string.IsNullOrEmpty(subText))
        {
            go.GetComponent<GUILite>().AddChild(CreateText(id + "-SubText", subText, new Vector2(0f, -40f), SceneText.DefaultFont, depth + 1, 22, GUIAnchorPoint.BOTTOM_MIDDLE));
        }
        return go;
    }
    #endregion

    #region Confirmation boxes
    /// <summary>
    /// The confirmation box on top, or null.
    /// </summary>
    public ConfirmationBox ConfirmBox
    {
        get { return m_confirmBoxes.Count > 0 ? m_confirmBoxes[m_confirmBoxes.Count - 1] : null; }
    }

    public bool HasConfirmBoxes
    {
        get { return m_confirmBoxes.Count > 0; }
    }

    public void AddConfirmationBox(ConfirmationBox box)
    {
        m_confirmBoxes.Add(box);
    }

    /// <summary>
    /// Forgets the box; once none is left, the scene hears CONFIRMATION_BOXES_CLEAR.
    /// </summary>
    public void RemoveConfirmBox(ConfirmationBox box)
    {
        if (m_confirmBoxes.Remove(box) && m_confirmBoxes.Count == 0)
        {
            new MessageGameGUI(GameGUIEvents.CONFIRMATION_BOXES_CLEAR);
        }
    }

    /// <summary>
    /// Asks a player who skipped the download to download the game's content for its rewards.
    /// </summary>
    public void CreateDownloadRewardsPrompt()
    {
        new ConfirmationBox(SceneText.Localized.DownloadPrompt_GetRewards, SceneText.Localized.DownloadPrompt_Title, true, "DownloadRewards");
    }
    #endregion

    #region Load screen
    /// <summary>
    /// Covers the screen with a loading panel until RemoveNetworkLoadScreen.
    /// </summary>
    public void CreateNetworkLoadScreen()
    {
        if (m_networkLoadScreen != null)
        {
            return;
        }
        m_networkLoadScreen = CreatePanel("GUI-Panel-NetworkLoad", Vector2.zero, "Textures/GUI/common/common_ui_1x1_semi_black", (int)SceneLayer.COMMON_FRONT + 10, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false, true);
        m_networkLoadScreen.GetComponent<GUILite>().AddChild(CreateOutlinedText("GUI-Text-NetworkLoad", SceneText.Localized.General_Loading, Vector2.zero, SceneText.DefaultFont, 1, 40, GUIAnchorPoint.MIDDLE_MIDDLE, false, true));
    }

    public void RemoveNetworkLoadScreen()
    {
        if (m_networkLoadScreen != null)
        {
            Destroy(m_networkLoadScreen);
            m_networkLoadScreen = null;
        }
    }
    #endregion

    #region Announcements
    private const string KING_BUNDLE_ID = "King Bundle";

    public bool IsAnnouncementsShowing
    {
        get { return m_announcementPage != null; }
    }

    public bool IsAnnouncementAnimating
    {
        get { return m_isAnnouncementAnimating; }
    }

    /// <summary>
    /// Shows the announcements one page at a time; the page's button or the back button turns to
    /// the next, and closing the last calls OnAnnouncementsClose.
    /// </summary>
    public void CreateAnnouncementPages(List<AWSAppDataManager.Announcements> announcements)
    {
        m_announcements = new List<AWSAppDataManager.Announcements>(announcements);
        ShowNextAnnouncement();
    }

    /// <summary>
    /// The announcement of the King Bundle offer, on its own page.
    /// </summary>
    public void CreateKingBundleAnnouncemt()
    {
        AWSAppDataManager.Announcements kingBundle = new AWSAppDataManager.Announcements();
        kingBundle.ID = KING_BUNDLE_ID;
        kingBundle.Title = SceneText.Localized.General_Announcements;
        kingBundle.Content = string.Empty;
        kingBundle.URL = string.Empty;
        CreateAnnouncementPages(new List<AWSAppDataManager.Announcements>() { kingBundle });
    }

    /// <summary>
    /// Slides the current page away and shows the next, or closes the announcements after the
    /// last.
    /// </summary>
    public IEnumerator CreateAnnouncementNextPage()
    {
        if (m_announcementPage == null || m_isAnnouncementAnimating)
        {
            yield break;
        }
        m_isAnnouncementAnimating = true;
        GameObject page = m_announcementPage;
        page.GetComponent<GUILite>().FadeOut(1f / FADE_DURATION, -1f, true);
        yield return new WaitForSeconds(FADE_DURATION);
        Destroy(page);
        m_announcementPage = null;
        m_isAnnouncementAnimating = false;
        ShowNextAnnouncement();
    }

    private void ShowNextAnnouncement()
    {
        if (m_announcements.Count == 0)
        {
            if (OnAnnouncementsClose != null)
            {
                Action onClose = OnAnnouncementsClose;
                OnAnnouncementsClose = null;
                onClose();
            }
            return;
        }
        AWSAppDataManager.Announcements announcement = m_announcements[0];
        m_announcements.RemoveAt(0);

        m_announcementPage = CreateDynamicPanel("GUI-Panel-Announcement-" + announcement.ID, new Rect(0f, 0f, 600f, 800f), announcement.Title, (int)SceneLayer.COMMON_NORMAL);
        GUILite page = m_announcementPage.GetComponent<GUILite>();
        page.AddChild(CreateText("GUI-Text-AnnouncementContent", announcement.Content, new Rect(0f, 0f, 540f, 600f), SceneText.DefaultFont, 1, 28 + announcement.FontSizeOffset, TextAnchor.UpperLeft, GUIAnchorPoint.MIDDLE_MIDDLE));

        // The scenes read a page's buttons as GUI-Button-AnnouncementButtons-{ID}-{button}.
        List<string> buttons = new List<string>();
        if (announcement.ID == SceneSettings.DownloadPrompt_ID)
        {
            buttons.Add("Skip");
            buttons.Add("Update");
        }
        else if (announcement.ID == KING_BUNDLE_ID)
        {
            IAPStore.PurchaseItem bundle = IAPStore.Instance.GetItemsList()[5];
            string currency = bundle.currencycode == "USD" ? "US$" : bundle.currencycode == "SGD" ? "S$" : string.Empty;
            buttons.Add(currency + bundle.price_numerical);
            buttons.Add(SceneText.Localized.General_Close);
        }
        if (buttons.Count == 0)
        {
            page.AddChild(CreateDynamicButton("GUI-Button-CloseAnnouncement", new Vector2(0f, 40f), SceneText.Localized.General_OK, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE));
            return;
        }
        for (int i = 0; i < buttons.Count; i++)
        {
            float x = (i - (buttons.Count - 1) / 2f) * 210f;
            page.AddChild(CreateDynamicButton("GUI-Button-AnnouncementButtons-" + announcement.ID + "-" + buttons[i], new Vector2(x, 40f), buttons[i], 190, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_MIDDLE));
        }
    }
    #endregion
}
