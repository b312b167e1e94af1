/*
 * Wraps a Unity UI Image on a GUILite element. It loads the element's sprite from Resources, an
 * asset bundle, a texture or a sprite, and keeps normal, disabled and active variants. Texture
 * loads size the RectTransform to the texture unless the stretch type is FILL. FadeIn and FadeOut
 * only set up fade state; Update then steps the image alpha each frame and, at the target, loops,
 * ping-pongs or stops and calls the end callback, depending on FadeMode. Setting NewAmount
 * creates, resizes or destroys a badge child built by InitNewIndicator. SetTutorialPointer adds a
 * single bouncing arrow child and subscribes to a message that destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GUILite image.
/// </summary>
public class GUILiteImage : GUILite 
{
    /// <summary>
    /// Cached Image behind GUIImage, which fills it on first access.
    /// </summary>
    protected Image m_guiImage;
    /// <summary>
    /// Sprite variants: normal is what the loaders show and size from and what Toggle returns to,
    /// disabled is Toggle's alternate, and active is filled only by the three-path LoadTexture.
    /// </summary>
    [SerializeField] protected Sprite m_spriteNormal;
    [SerializeField] protected Sprite m_spriteActive;
    [SerializeField] protected Sprite m_spriteDisabled;
    /// <summary>
    /// Image color captured at the end of the texture-path, texture and sprite Init overloads,
    /// after any texture load.
    /// </summary>
    protected Color m_originalColor;

    /// <summary>
    /// Badge panel made on demand by InitNewIndicator and destroyed when NewAmount becomes zero;
    /// m_newIndicatorText is its text child.
    /// </summary>
    private GameObject m_newIndicator;
    private GameObject m_newIndicatorText;
    private int m_newAmount; // NewAmount indicator 

    /// <summary>
    /// Tutorial arrow child; while it is non-null, SetTutorialPointer will not create another.
    /// </summary>
    protected GameObject guiPointer;

    /// <summary>
    /// Sets or gets the NewAmount indicator
    /// </summary>
    /// <value>The new amount.</value>
    public int NewAmount
    {
        get { return m_newAmount; }
        set
        {
            // The value is always stored. The badge below is only updated when there is no Button,
            // the Button is interactable, or the value is zero, so a nonzero amount set on a
            // non-interactable button stays hidden until it is set again.
            m_newAmount = value;

            // if visible and clickable 
            if (GetComponent<Button>() == null ||
                GetComponent<Button>().interactable == true || value == 0)
            {
                // Zero removes the badge, and any nonzero value creates it once, so positive and
                // negative amounts share one badge object.
                if (m_newAmount == 0 && m_newIndicator != null)
                {
                    Destroy(m_newIndicator);
                }
                else if (m_newAmount != 0 && m_newIndicator == null)
                {
                    InitNewIndicator();
                }

                if (m_newAmount > 0)
                {
                    m_newIndicatorText.GetComponent<GUILiteText>().SetText(m_newAmount.ToString());
                    // The canvases are updated before the text width is read back.
                    Canvas.ForceUpdateCanvases();
                    // Width example: a text sizeDelta.x of 16 gives a badge 16 + 22 = 38 wide, so
                    // the badge widens as the digit count grows.
                    float textWidth = m_newIndicatorText.GetComponent<RectTransform>().sizeDelta.x;
                    m_newIndicator.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textWidth + 22.0f);
                }
                else if (m_newAmount < 0)
                {
                    // Any negative amount shows a fixed "!" badge 38 wide, without measuring the
                    // text.
                    m_newIndicatorText.GetComponent<GUILiteText>().SetText("!");
                    m_newIndicator.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 38.0f);
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the GUI image.
    /// </summary>
    /// <value>The GUI image.</value>
    public Image GUIImage
    {
        get
        {
            // Looked up on first use and again on any later call while still null, for example
            // before Awake has added the Image.
            if (m_guiImage == null)
            {
                m_guiImage = GetComponent<Image>();
            }

            return m_guiImage;
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public override void Awake()
    {
        // if no image, add the image behavior
        if (!gameObject.GetComponent<Image>())
        {
            // don't add for masks
            if (RectTransform.sizeDelta.x != 4.0f && RectTransform.sizeDelta.y != 4.0f)
            {
                // The Image is added only when neither the width nor the height is 4; a rect that
                // is 4 wide or 4 high gets none, so GUIImage finds nothing for it.
                gameObject.AddComponent<Image>();
            }
        }

        // base.Awake runs after the Image is in place.
        base.Awake();
    }

    public void Init(string id, Vector2 pos, string textureString, int depth, GUIStretchType stretch, GUIAnchorPoint anchor, bool loadFromAssetBundle = false, bool isLoadScreen = false)
    {
        // The base Init is called with the isLoadScreen flag as given.
        Init(id, pos, depth, stretch, anchor, isLoadScreen);

        // A null or empty path skips loading and leaves the image's current sprite.
        if (!string.IsNullOrEmpty(textureString))
        {
            LoadTexture(textureString, loadFromAssetBundle);
        }

        // Recorded after the load so it reflects the image color once the sprite is set.
        m_originalColor = GUIImage.color;
    }

    public void Init(string id, Vector2 pos, Texture2D textureString, int depth, GUIStretchType stretch, GUIAnchorPoint anchor, bool loadFromAssetBundle = false)
    {
        Init(id, pos, depth, stretch, anchor, false);

        // A null texture is logged in debug builds and leaves the sprite unchanged.
        LoadTexture(textureString);

        m_originalColor = GUIImage.color;
    }
    
    /// <summary>
    /// Init the specified object.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="pos">Position.</param>
    /// <param name="sprite">Sprite.</param>
    /// <param name="depth">Depth.</param>
    /// <param name="stretch">Stretch.</param>
    /// <param name="anchor">Anchor.</param>
    public void Init(string id, Vector2 pos, Sprite sprite, int depth, GUIStretchType stretch, GUIAnchorPoint anchor)
    {
        Init(id, pos, depth, stretch, anchor, false);

        m_spriteNormal = sprite;
        GUIImage.sprite = sprite;
        // Sliced type uses the sprite's own border for nine-slice scaling.
        GUIImage.type = Image.Type.Sliced;
        m_originalColor = GUIImage.color;

        // set the size if we're not fill stretch
        if (m_stretch != GUIStretchType.FILL)
        {
            // Sized from the sprite's whole texture, not from its rect; for example, a 256x128
            // texture gives a 256x128 rect unless the stretch type is FILL.
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUIImage.sprite.texture.width);
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GUIImage.sprite.texture.height);
        }
    }

    /// <summary>
    /// Loads the texture.
    /// </summary>
    /// <param name="textureNormalString">Texture normal.</param>
    /// <param name="textureDisabledString">Texture disabled.</param>
    /// <param name="textureActiveString">Texture active.</param>
    public void LoadTexture(string textureNormalString, string textureDisabledString, string textureActiveString)
    {
        // The disabled and active sprites are always rebuilt. The normal sprite is only built when
        // none exists yet, so a normal sprite set earlier keeps both its image and the current
        // size.
        Texture2D textureNormal = Resources.Load<Texture2D>(textureNormalString);
        Texture2D textureDisabled = Resources.Load<Texture2D>(textureDisabledString);
        Texture2D textureActive = Resources.Load<Texture2D>(textureActiveString);
        
        // Each sprite covers the full texture, with its pivot at (0,0) and 100 pixels per unit.
        m_spriteDisabled = Sprite.Create(textureDisabled, new Rect(0.0f, 0.0f, textureDisabled.width, textureDisabled.height), new Vector2(), 100.0f);
        m_spriteActive = Sprite.Create(textureActive, new Rect(0.0f, 0.0f, textureActive.width, textureActive.height), new Vector2(), 100.0f);
        
        // keep install image for loading core resources
        if (m_spriteNormal == null)
        {
            m_spriteNormal = Sprite.Create(textureNormal, new Rect(0.0f, 0.0f, textureNormal.width, textureNormal.height), new Vector2(), 100.0f);
        
            GUIImage.sprite = m_spriteNormal;
            
            // set the size if we're not fill stretch
            if (m_stretch != GUIStretchType.FILL)
            {
                RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUIImage.sprite.texture.width);
                RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GUIImage.sprite.texture.height);
            }
        }
    }

    public void LoadTexture(string textureNormalString, string textureDisabledString)
    {
        // Behaves like the three-path overload but leaves the active sprite as it was.
        Texture2D textureNormal = Resources.Load<Texture2D>(textureNormalString);
        Texture2D textureDisabled = Resources.Load<Texture2D>(textureDisabledString);
        
        m_spriteDisabled = Sprite.Create(textureDisabled, new Rect(0.0f, 0.0f, textureDisabled.width, textureDisabled.height), new Vector2(), 100.0f);
        
        // keep install image for loading core resources
        if (m_spriteNormal == null)
        {
            m_spriteNormal = Sprite.Create(textureNormal, new Rect(0.0f, 0.0f, textureNormal.width, textureNormal.height), new Vector2(), 100.0f);
            
            GUIImage.sprite = m_spriteNormal;
            
            // set the size if we're not fill stretch
            if (m_stretch != GUIStretchType.FILL)
            {
                RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUIImage.sprite.texture.width);
                RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GUIImage.sprite.texture.height);
            }
        }
    }
    public virtual void LoadTexture(string textureNormalString, bool isLoadFromAssetBundle = false)
    {
        // Only the empty string is caught here. A path that fails to load is logged in debug
        // builds and leaves the current sprite untouched.
        if (textureNormalString == string.Empty)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Null string provided");
            }
            return;
        }

        Texture2D textureNormal = null;
        if (isLoadFromAssetBundle)
        {
            // With the asset-bundle flag set, the texture comes from DDAssetBundleManager;
            // otherwise it comes from Resources.
            textureNormal = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(textureNormalString);
        }
        else
        {
            textureNormal = Resources.Load<Texture2D>(textureNormalString);
        }
        if (textureNormal == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Resource error: " + textureNormalString);
            }
            return;
        }
        
        // Unlike the two- and three-path overloads, this always replaces the normal sprite.
        m_spriteNormal = Sprite.Create(textureNormal, new Rect(0.0f, 0.0f, textureNormal.width, textureNormal.height), new Vector2(), 100.0f);
        
        GUIImage.sprite = m_spriteNormal;

        // set the size if we're not fill stretch
        if (m_stretch != GUIStretchType.FILL)
        {
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUIImage.sprite.texture.width);
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GUIImage.sprite.texture.height);
        }
    }

    public void LoadTexture(Texture2D normal)
    {
        if (normal == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Null texture provided");
            }
            return;
        }
        
        // Always replaces the normal sprite and resizes to the texture unless the stretch type is
        // FILL.
        m_spriteNormal = Sprite.Create(normal, new Rect(0.0f, 0.0f, normal.width, normal.height), new Vector2(), 100.0f);
        
        GUIImage.sprite = m_spriteNormal;
        if (m_stretch != GUIStretchType.FILL)
        {
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUIImage.sprite.texture.width);
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GUIImage.sprite.texture.height);
        }
    }
    
    public void LoadSprite(string textureNormalString)
    {
        if (textureNormalString == string.Empty)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Null string provided");
            }
            return;
        }

        // Loads a Sprite asset directly, so its own rect and border are kept. Unlike the texture
        // loaders, this does not resize the RectTransform.
        Sprite textureNormal = Resources.Load<Sprite>(textureNormalString);
        if (textureNormal == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Resource error: " + textureNormalString);
            }
            return;
        }

        m_spriteNormal = textureNormal;

        GUIImage.type = Image.Type.Sliced;
        GUIImage.sprite = m_spriteNormal;
    }

    public void LoadSprite(Sprite textureNormal)
    {
        // A null sprite is logged in debug builds and the current sprite stays.
        if (textureNormal == null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("Resource error: " + textureNormal);
            }
            return;
        }

        m_spriteNormal = textureNormal;

        GUIImage.type = Image.Type.Sliced;
        GUIImage.sprite = m_spriteNormal;
    }

    /// <summary>
    /// Toggle this instance between the active and inactive textures.
    /// </summary>
    public void Toggle()
    {
        // From normal it switches to the disabled sprite. Any other sprite, including the active
        // one, switches back to normal. The disabled sprite is only filled by the multi-path
        // LoadTexture overloads or by the inspector.
        if (GUIImage.sprite == m_spriteNormal)
        {
            GUIImage.sprite = m_spriteDisabled;
        }
        else
        {
            GUIImage.sprite = m_spriteNormal;
        }
    }

    public override void SetAlpha(float alpha)
    {
        // Keeps the current RGB and replaces only the alpha.
        GUIImage.color = new Color(GUIImage.color.r, GUIImage.color.g, GUIImage.color.b, alpha);
    }

    public override void FadeOut(float intensity, float startAlpha = -1.0f, bool isRippleDown = false)
    {
        // The base fade setup runs first; the fields below are assigned after it.
        base.FadeOut(intensity, startAlpha, isRippleDown);

        // fade out once
        float actualStartAlpha = (startAlpha == -1.0f ? GUIImage.color.a : startAlpha);
        // A startAlpha of -1 means start from the current alpha. The resulting value also becomes
        // m_fadeIntensityUpper, the alpha that a Loop or PingPong restart goes back to.
        GUIImage.color = new Color(GUIImage.color.r, GUIImage.color.g, GUIImage.color.b, actualStartAlpha);

        // set the state to fade out
        m_fade = FadeState.OUT;
        
        // Intensity is in alpha per second and is made positive, because Update picks the
        // direction by adding or subtracting it; for example, 2.0 at 0.1 s frames moves the alpha
        // by 0.2 per frame.
        m_fadeIntensity = Mathf.Abs(intensity);

        m_fadeEndAlpha = 0.0f;

        m_fadeIntensityUpper = actualStartAlpha;
        m_fadeIntensityLower = 0.0f;
    }

    public override void FadeIn(float intensity, float endAlpha = 1.0f, bool isRippleDown = false)
    {
        base.FadeIn(intensity, endAlpha, isRippleDown);

        // A fade-in always restarts from fully transparent, whatever the current alpha.
        GUIImage.color = new Color(GUIImage.color.r, GUIImage.color.g, GUIImage.color.b, 0.0f);
        
        m_fade = FadeState.IN;
        
        m_fadeIntensity = Mathf.Abs(intensity);

        m_fadeEndAlpha = endAlpha;

        // endAlpha is also kept as the target for Loop and PingPong restarts.
        m_fadeIntensityUpper = endAlpha;
        m_fadeIntensityLower = 0.0f;
    }

    private void InitNewIndicator()
    {
        // The badge is named after this element's ID, anchored at the top right and parented here.
        m_newIndicator = SceneManager.Instance.CreateCustomDynamicPanel(
            ID + "-NewIndicator",
            new Rect(10, 5, 47, 42),
            "Sprites/new_indicator",
            80,
            GUIStretchType.SQUARE_RATIO,
            GUIAnchorPoint.TOP_RIGHT
            );

        AddChild(m_newIndicator);

        // Centring the pivot lets the width changes made by NewAmount resize the badge about its
        // centre.
        m_newIndicator.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);

        // The text starts empty; NewAmount fills it right after this returns.
        m_newIndicatorText = SceneManager.Instance.CreateOutlinedText(
            ID + "-NewAmountText",
            string.Empty,
            new Vector2(0, 1.5f),
            SceneText.DefaultFont,
            1,
            30,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            false);

        m_newIndicator.GetComponent<GUILite>().AddChild(m_newIndicatorText);        
        
        // Scale is reset to one after parenting.
        m_newIndicator.transform.localScale = Vector3.one;
    }

    public override void SetColor(Color color)
    {
        base.SetColor(color);

        // The null check covers elements whose Awake skipped adding an Image.
        if (GUIImage != null)
        {
            GUIImage.color = color;
        }
    }

    public virtual void SetTutorialPointer(bool isPointingUp)
    {
        // Only one pointer exists at a time. Once a destroyed pointer reads as null, a new one can
        // be made.
        if (guiPointer != null)
        {
            return;
        }

        // The up arrow anchors at bottom middle and the down arrow at top middle.
        string sprite = (isPointingUp ? "Textures/GUI/Dialogue/hud_arrow" : "Textures/GUI/Dialogue/hud_arrow_down");
        GUIAnchorPoint anchorPoint = (isPointingUp ? GUIAnchorPoint.BOTTOM_MIDDLE : GUIAnchorPoint.TOP_MIDDLE);

        // create danger pointer button
        guiPointer = SceneManager.Instance.CreatePanel(
            "GUI-Panel-Pointer",
            new Vector2(0.0f, -195.0f),
            sprite,
            20,
            GUIStretchType.SQUARE_RATIO,
            anchorPoint);

        AddChild(guiPointer);
        // The pointer is set to loop an animation toward (0, -175) from its start at (0, -195),
        // with linear easing.
        guiPointer.GetComponent<GUILitePanel>().AnimationMode = WrapMode.Loop;
        guiPointer.GetComponent<GUILitePanel>().AddAnimation(new Vector2(0.0f, -175.0f), 0.4f, Easing.TYPE.LERP);
        guiPointer.transform.localScale = Vector3.one;

        // One subscription is made per pointer created, and DestroyPointer removes this same
        // handler, so the two stay paired.
        Messenger.Listen(typeof(MessageDestroyPointers), OnDestroyPointerMessage);
    }

    public void SetTutorialPointerPlaying(bool isPlaying)
    {
        // With no pointer there is nothing to pause or resume.
        if (guiPointer == null)
        {
            return;
        }

        if (isPlaying)
        {
            guiPointer.GetComponent<GUILite>().ResumeAllAnimations();
        }
        else
        {
            guiPointer.GetComponent<GUILite>().PauseAllAnimations();
        }
    }

    public void OnDestroyPointerMessage(Message m)
    {
        DestroyPointer();
    }

    protected virtual void DestroyPointer()
    {
        // Unsubscribing before destroying stops a later MessageDestroyPointers from reaching this
        // element again.
        Messenger.Remove(typeof(MessageDestroyPointers), OnDestroyPointerMessage);
        Destroy(guiPointer);
    }

    public override void Update()
    {
        base.Update();

        bool isFadeEnd = false;

        // Fading only advances while the base animation flag is set, so clearing the flag freezes
        // the alpha mid-fade.
        if (m_isAnimationPlaying)
        {
            switch (m_fade)
            {
            case FadeState.IN:
                // Adds intensity times deltaTime each frame until the end alpha is reached, then
                // clamps to it exactly and flags the end. For example, with intensity 2, endAlpha
                // 1 and 0.1 s frames, the alpha goes 0, 0.2 and so on up to 1.0, then a clamp
                // frame ends the fade.
                if (GUIImage.color.a < m_fadeEndAlpha)
                {
                    GUIImage.color = new Color(GUIImage.color.r, GUIImage.color.g, GUIImage.color.b, GUIImage.color.a + m_fadeIntensity * Time.deltaTime);
                }
                else
                {
                    GUIImage.color = new Color(GUIImage.color.r, GUIImage.color.g, GUIImage.color.b, m_fadeEndAlpha);
                    
                    isFadeEnd = true;
                }
                break;
            case FadeState.OUT:
                // Mirrors the fade-in, subtracting down to the end alpha, which is 0 for FadeOut.
                if (GUIImage.color.a > m_fadeEndAlpha)
                {
                    GUIImage.color = new Color(GUIImage.color.r, GUIImage.color.g, GUIImage.color.b, GUIImage.color.a - m_fadeIntensity * Time.deltaTime);
                }
                else
                {
                    GUIImage.color = new Color(GUIImage.color.r, GUIImage.color.g, GUIImage.color.b, m_fadeEndAlpha);
                    
                    isFadeEnd = true;
                }
                break;
            case FadeState.NONE:
            default:
                break;
            }
            
            // At the end of a fade, FadeMode decides what happens next: Loop repeats the same
            // direction, PingPong reverses it, and any other mode stops the fade and calls
            // m_onFadeEnd.
            if (isFadeEnd)
            {
                switch (FadeMode)
                {
                case WrapMode.Loop:
                    switch (m_fade)
                    {
                    case FadeState.IN:
                        // Loop restarts use m_fadeIntensityUpper: a fade-in runs from 0 back up to
                        // it, and a fade-out starts again from it.
                        FadeIn(m_fadeIntensity, m_fadeIntensityUpper);
                        break;
                    case FadeState.OUT:
                        FadeOut(m_fadeIntensity, m_fadeIntensityUpper);
                        break;
                    }
                    break;
                case WrapMode.PingPong:
                    switch (m_fade)
                    {
                    case FadeState.IN:
                        // PingPong swings between 0 and m_fadeIntensityUpper, which each FadeIn
                        // and FadeOut here set to that same upper alpha.
                        FadeOut(m_fadeIntensity, m_fadeIntensityUpper);
                        break;
                    case FadeState.OUT:
                        FadeIn(m_fadeIntensity, m_fadeIntensityUpper);
                        break;
                    }
                    break;
                default:
                    // The state becomes NONE before the callback runs, so a fade started inside
                    // the callback is not overwritten.
                    m_fade = FadeState.NONE;

                    if (m_onFadeEnd != null)
                    {
                        m_onFadeEnd();
                    }
                    break;
                }
            }
        }
    }
}
