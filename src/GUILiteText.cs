/*
 * Shows a uGUI Text element on top of GUILite. It creates or finds the Text component and sizes
 * its font from the scene's X or Y scale. It maps GUI anchor points to both text alignment and
 * pivot, and runs alpha fades frame by frame. Either Init overload configures the element after
 * the base Init. FadeIn and FadeOut seed shared fade fields that Update reads each frame, and
 * FadeMode decides what happens when a fade reaches its target.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILiteText : GUILite
{
    /// <summary>
    /// Cached Text component, filled either by Awake or lazily by the Text property.
    /// </summary>
    Text m_text;

    private Text Text
    {
        get
        {
            // The lazy lookup lets methods called before Awake still find a Text that already
            // exists on the object.
            if (m_text == null)
                m_text = gameObject.GetComponent<Text>();

            return m_text;
        }
    }

    public override void Awake()
    {
        // A Text is added only when none exists, so one already on the object is reused; it must
        // exist before base.Awake runs.
        if (!GetComponent<Text>())
            m_text = gameObject.AddComponent<Text>();

        base.Awake();
    }

    public void Init(string id, string text, Vector2 pos, string font, int depth, int fontSize, GUIAnchorPoint anchor,
                     bool isFixedFontHeight = false, bool isLoadScreen = false)
    {
        Init(id, pos, depth, GUIStretchType.SQUARE_RATIO, anchor, isLoadScreen);

        // Fixed-height text scales by YScale, otherwise by XScale; fontSize 20 with XScale 1.5
        // gives 30, and the cast truncates, so 15 at 0.9 gives 13.
        if (isFixedFontHeight)
            Text.fontSize = (int)(fontSize * SceneManager.Instance.YScale);
        else
            Text.fontSize = (int)(fontSize * SceneManager.Instance.XScale);

        // The "as" cast yields null when the loaded asset is not a Font.
        Text.font = Resources.Load(font) as Font;

        SetText(text);

        // Scale is reset to one so the font size alone sets the text size.
        transform.localScale = Vector3.one;

        // The GUI anchor sets both the text alignment and the pivot.
        SetTextAnchor(GUIAnchorToTextAnchor(anchor));

        // A preferred-size fitter on both axes makes the rect grow or shrink to fit the text.
        gameObject.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
    }

    public void Init(string id, string text, Rect rect, string font, int depth, int fontSize,
                     TextAnchor alignment, GUIAnchorPoint anchor,
                     bool isFixedFontHeight = false, bool isLoadScreen = false)
    {
        // This overload takes its position from rect.position and an explicit size from the rect
        // instead of a fitter.
        Init(id, rect.position, depth, GUIStretchType.SQUARE_RATIO, anchor, isLoadScreen);

        if (isFixedFontHeight)
            Text.fontSize = (int)(fontSize * SceneManager.Instance.YScale);
        else
            Text.fontSize = (int)(fontSize * SceneManager.Instance.XScale);

        Text.font = Resources.Load(font) as Font;

        SetText(text);

        transform.localScale = Vector3.one;

        SetTextAnchor(GUIAnchorToTextAnchor(anchor));

        // The explicit alignment replaces the one SetTextAnchor just set, while the pivot derived
        // from the anchor is kept.
        Text.alignment = alignment;

        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);
    }

    public void SetPosition(Vector2 pos)
    {
        // Delegates positioning to the base SetPixelInset.
        SetPixelInset(pos);
    }

    public void SetText(string text)
    {
        Text.text = text;
    }

    public void SetOutline(Color color, Vector2 distance)
    {
        // An existing Outline is reused, so repeated calls update a single outline.
        Outline outline = GetComponent<Outline>();

        if (!outline)
            outline = gameObject.AddComponent<Outline>();

        outline.effectDistance = distance;
        outline.effectColor = color;
    }

    public void RemoveOutline()
    {
        Outline outline = GetComponent<Outline>();

        // Unity's Destroy is deferred, so the outline still renders for the rest of this frame.
        if (outline != null)
            Destroy(outline);
    }

    TextAnchor GUIAnchorToTextAnchor(GUIAnchorPoint anchor)
    {
        switch (anchor)
        {
            case GUIAnchorPoint.BOTTOM_LEFT: return TextAnchor.LowerLeft;
            case GUIAnchorPoint.BOTTOM_MIDDLE: return TextAnchor.LowerCenter;
            case GUIAnchorPoint.BOTTOM_RIGHT: return TextAnchor.LowerRight;

            case GUIAnchorPoint.MIDDLE_LEFT: return TextAnchor.MiddleLeft;
            case GUIAnchorPoint.MIDDLE_MIDDLE: return TextAnchor.MiddleCenter;
            case GUIAnchorPoint.MIDDLE_RIGHT: return TextAnchor.MiddleRight;

            case GUIAnchorPoint.TOP_LEFT: return TextAnchor.UpperLeft;
            case GUIAnchorPoint.TOP_MIDDLE: return TextAnchor.UpperCenter;
            case GUIAnchorPoint.TOP_RIGHT: return TextAnchor.UpperRight;

            // Any anchor not listed falls back to LowerLeft.
            default: return TextAnchor.LowerLeft;
        }
    }

    public override void SetColor(Color color)
    {
        base.SetColor(color);
        // Text.color takes the full color, alpha included, after the base has applied it.
        Text.color = color;
    }

    public override void SetAlpha(float alpha)
    {
        // Only the alpha changes; the RGB values are kept and the base SetAlpha is not called.
        Color newColor = Text.color;
        newColor.a = alpha;
        Text.color = newColor;
    }

    public void SetTextAnchor(TextAnchor anchor)
    {
        Text.alignment = anchor;

        // The pivot matches the alignment, so the position refers to the aligned corner or edge;
        // UpperRight gives pivot (1,1), placing the top-right corner at the position.
        switch (anchor)
        {
            case TextAnchor.LowerLeft:
                RectTransform.pivot = new Vector2(0f, 0f);
                break;
            case TextAnchor.LowerCenter:
                RectTransform.pivot = new Vector2(0.5f, 0f);
                break;
            case TextAnchor.LowerRight:
                RectTransform.pivot = new Vector2(1f, 0f);
                break;
            case TextAnchor.MiddleLeft:
                RectTransform.pivot = new Vector2(0f, 0.5f);
                break;
            case TextAnchor.MiddleCenter:
                RectTransform.pivot = new Vector2(0.5f, 0.5f);
                break;
            case TextAnchor.MiddleRight:
                RectTransform.pivot = new Vector2(1f, 0.5f);
                break;
            case TextAnchor.UpperLeft:
                RectTransform.pivot = new Vector2(0f, 1f);
                break;
            case TextAnchor.UpperCenter:
                RectTransform.pivot = new Vector2(0.5f, 1f);
                break;
            case TextAnchor.UpperRight:
                RectTransform.pivot = new Vector2(1f, 1f);
                break;
        }
    }

    /// <summary>
    /// Only vertically centered anchors are set, and the pivot stays unchanged.
    /// </summary>
    public void SetAlightment(TextAlignment alignment)
    {
        switch (alignment)
        {
            case TextAlignment.Center:
                Text.alignment = TextAnchor.MiddleCenter;
                break;
            case TextAlignment.Left:
                Text.alignment = TextAnchor.MiddleLeft;
                break;
            case TextAlignment.Right:
                Text.alignment = TextAnchor.MiddleRight;
                break;
        }
    }

    public void ResetScale()
    {
        // Bakes the X scale into the font size, so 20 at scale 1.5 becomes 30 at scale 1; Y scale
        // is ignored.
        Text.fontSize = (int)(Text.fontSize * transform.localScale.x);
        transform.localScale = Vector3.one;
    }

    public override void FadeOut(float intensity, float startAlpha = -1, bool isRippleDown = false)
    {
        base.FadeOut(intensity, startAlpha, isRippleDown);

        // A startAlpha of -1 means the fade starts from the current alpha.
        float alpha = startAlpha == -1 ? Text.color.a : startAlpha;
        Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, alpha);

        m_fade = FadeState.OUT;
        m_fadeIntensity = Mathf.Abs(intensity);
        m_fadeEndAlpha = 0;
        // The starting alpha is stored as the upper bound so a loop or ping-pong can return to it.
        m_fadeIntensityUpper = alpha;
        m_fadeIntensityLower = 0;
    }

    public override void FadeIn(float intensity, float endAlpha = 1f, bool isRippleDown = false)
    {
        base.FadeIn(intensity, endAlpha, isRippleDown);
        // Fade-in always starts from fully transparent.
        Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, 0);

        m_fade = FadeState.IN;
        m_fadeIntensity = Mathf.Abs(intensity);
        m_fadeEndAlpha = endAlpha;
        m_fadeIntensityUpper = endAlpha;
        m_fadeIntensityLower = 0;
    }
    
    public override void Update()
    {
        base.Update();

        bool isEndFade = false;
        // Fades advance only while m_isAnimationPlaying is set.
        if (m_isAnimationPlaying)
        {
            switch(m_fade)
            {
                case FadeState.IN:
                    // Alpha rises by intensity times frame time; intensity 2 at 60 fps adds about
                    // 0.033 per frame, going from 0 to 1 in about half a second.
                    if (Text.color.a < m_fadeEndAlpha)
                        Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, Text.color.a + m_fadeIntensity * Time.deltaTime);
                    else
                    {
                        // On the first frame alpha is at or past the target, it is snapped exactly
                        // to the target and the fade ends.
                        Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, m_fadeEndAlpha);
                        isEndFade = true;
                    }
                    break;
                case FadeState.OUT:
                    // This mirrors the fade-in: alpha falls by intensity times frame time until it
                    // reaches the end alpha of 0.
                    if (Text.color.a > m_fadeEndAlpha)
                        Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, Text.color.a - m_fadeIntensity * Time.deltaTime);
                    else
                    {
                        Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, m_fadeEndAlpha);
                        isEndFade = true;
                    }
                    break;
                case FadeState.NONE: break;
            }
            
            if (isEndFade)
            {
                switch (FadeMode)
                {
                    case WrapMode.Loop:
                        switch (m_fade)
                        {
                            // Loop restarts in the same direction: fade-in goes from 0 back up to
                            // the upper bound.
                            case FadeState.IN: FadeIn(m_fadeIntensity, m_fadeIntensityUpper); break;
                            // A looping fade-out restarts from the stored starting alpha.
                            case FadeState.OUT: FadeOut(m_fadeIntensity, m_fadeIntensityUpper); break;
                        }
                        break;
                    case WrapMode.PingPong:
                        switch (m_fade)
                        {
                            // PingPong reverses direction: a finished fade-in fades back out from
                            // its end alpha.
                            case FadeState.IN: FadeOut(m_fadeIntensity, m_fadeIntensityUpper); break;
                            // After a fade-out, PingPong fades back in to the original starting
                            // alpha.
                            case FadeState.OUT: FadeIn(m_fadeIntensity, m_fadeIntensityUpper); break;
                        }
                        break;
                    default:
                        // Any other mode stops fading and invokes the end callback once, if one is
                        // set.
                        m_fade = FadeState.NONE;
                        if (m_onFadeEnd != null) m_onFadeEnd();
                        break;

                }
            }
        }
    }
}
