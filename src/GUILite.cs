using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the GUILite widgets: a GUI object on the scene's canvas, placed by an anchor point and a
/// position in the 720 by 1280 reference layout, with queued moves, scalings and rotations and an
/// alpha fade that its Update plays while the animation flag is set.
/// </summary>
public class GUILite : MonoBehaviour
{
    public delegate void AnimationEndDelegate();

    /// <summary>
    /// Wrap mode of the fade: Once ends it and calls OnFadeEnd's delegate, Loop restarts it,
    /// PingPong turns it around.
    /// </summary>
    public WrapMode FadeMode = WrapMode.Once;
    /// <summary>
    /// Wrap mode of the queued moves and scalings.
    /// </summary>
    public WrapMode AnimationMode = WrapMode.Once;
    public WrapMode RotationMode = WrapMode.Once;

    protected GUIStretchType m_stretch;
    protected GUIAnchorPoint m_anchor;
    protected bool m_bEnabled = true;
    protected bool m_isAnimationPlaying;
    protected FadeState m_fade = FadeState.NONE;
    protected float m_fadeIntensity;
    protected float m_fadeEndAlpha;
    protected float m_fadeIntensityUpper;
    protected float m_fadeIntensityLower;
    protected AnimationEndDelegate m_onFadeEnd;

    private int m_depth;
    private Color m_color = Color.white;
    private List<GUILiteAnimationData> m_animations = new List<GUILiteAnimationData>();
    private List<GUILiteScaleData> m_scalings = new List<GUILiteScaleData>();
    private List<GUILiteRotationData> m_rotations = new List<GUILiteRotationData>();
    private int m_animationIndex;
    private int m_scaleIndex;
    private int m_rotationIndex;
    private float m_animationTimer;
    private float m_scaleTimer;
    private float m_rotationTimer;
    private AnimationEndDelegate m_onAnimationEnd;
    private AnimationEndDelegate m_onScaleEnd;
    private AnimationEndDelegate m_onRotateEnd;

    /// <summary>
    /// The widget's ID, which is its GameObject's name.
    /// </summary>
    public string ID
    {
        get { return gameObject.name; }
        set { gameObject.name = value; }
    }

    public RectTransform RectTransform
    {
        get
        {
            if (!(transform is RectTransform))
            {
                gameObject.AddComponent<RectTransform>();
            }
            return (RectTransform)transform;
        }
    }

    /// <summary>
    /// Drawing order among siblings: a higher depth is drawn over a lower one.
    /// </summary>
    public int Depth
    {
        get { return m_depth; }
        set
        {
            m_depth = value;
            SortByDepth(transform.parent);
        }
    }

    public bool Enabled
    {
        get { return m_bEnabled; }
    }

    public virtual void Awake()
    {
        if (!(transform is RectTransform))
        {
            gameObject.AddComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Names the widget and places it on the canvas: pos is in reference units from the anchor
    /// point, and a SQUARE_RATIO or FIXED_HEIGHT widget is scaled to the screen, a FILL one
    /// stretched over its parent.
    /// </summary>
    public void Init(string id, Vector2 pos, int depth, GUIStretchType stretch, GUIAnchorPoint anchor, bool isLoadScreen = false)
    {
        ID = id;
        m_stretch = stretch;
        if (SceneManager.Instance.CanvasGob != null && transform.parent == null)
        {
            transform.SetParent(SceneManager.Instance.CanvasGob.transform, false);
        }
        SetAnchor(anchor);
        switch (stretch)
        {
            case GUIStretchType.FILL:
                RectTransform.anchorMin = Vector2.zero;
                RectTransform.anchorMax = Vector2.one;
                RectTransform.sizeDelta = Vector2.zero;
                transform.localScale = Vector3.one;
                break;
            case GUIStretchType.FIXED_HEIGHT:
                transform.localScale = Vector3.one * SceneManager.Instance.YScale;
                break;
            default:
                transform.localScale = Vector3.one * SceneManager.Instance.XScale;
                break;
        }
        SetPixelInset(pos);
        Depth = depth;
    }

    /// <summary>
    /// Anchors the widget and sets its pivot to the same point of its parent.
    /// </summary>
    public void SetAnchor(GUIAnchorPoint anchor)
    {
        m_anchor = anchor;
        Vector2 point = AnchorPoint(anchor);
        if (m_stretch != GUIStretchType.FILL)
        {
            RectTransform.anchorMin = point;
            RectTransform.anchorMax = point;
        }
        RectTransform.pivot = point;
    }

    public static Vector2 AnchorPoint(GUIAnchorPoint anchor)
    {
        int column = (int)anchor % 3;
        int row = (int)anchor / 3;
        return new Vector2(column * 0.5f, 1f - row * 0.5f);
    }

    /// <summary>
    /// Places the widget at pos reference units from its anchor, scaled like the widget.
    /// </summary>
    public void SetPixelInset(Vector2 pos)
    {
        float scale = m_stretch == GUIStretchType.FIXED_HEIGHT ? SceneManager.Instance.YScale : SceneManager.Instance.XScale;
        RectTransform.anchoredPosition = pos * (transform.parent == SceneManager.Instance.CanvasGob?.transform ? scale : 1f);
    }

    /// <summary>
    /// Makes the object a child of this widget, keeping where it stands on the screen, and sorts
    /// the children by depth.
    /// </summary>
    public void AddChild(GameObject child)
    {
        if (child == null)
        {
            return;
        }
        child.transform.SetParent(transform, true);
        SortByDepth(transform);
    }

    /// <summary>
    /// Takes the object out of this widget's children, keeping where it stands on the screen.
    /// </summary>
    public void RemoveChild(GameObject child)
    {
        if (child != null && child.transform.parent == transform)
        {
            child.transform.SetParent(null, true);
        }
    }

    private static void SortByDepth(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            children.Add(parent.GetChild(i));
        }
        List<Transform> sorted = new List<Transform>(children);
        // A stable sort keeps the order of children of equal depth.
        for (int i = 1; i < sorted.Count; i++)
        {
            Transform current = sorted[i];
            int j = i - 1;
            while (j >= 0 && DepthOf(sorted[j]) > DepthOf(current))
            {
                sorted[j + 1] = sorted[j];
                j--;
            }
            sorted[j + 1] = current;
        }
        for (int i = 0; i < sorted.Count; i++)
        {
            sorted[i].SetSiblingIndex(i);
        }
    }

    private static int DepthOf(Transform t)
    {
        GUILite lite = t.GetComponent<GUILite>();
        return lite != null ? lite.m_depth : 0;
    }

    public virtual void SetAlpha(float alpha)
    {
        m_color.a = alpha;
    }

    public virtual void SetColor(Color color)
    {
        m_color = color;
    }

    /// <summary>
    /// Sets the colour of this widget and of every GUILite below it; includeInactive reaches the
    /// hidden ones too.
    /// </summary>
    public void SetColorOfSelfAndChildren(Color color, bool includeInactive = true)
    {
        foreach (GUILite lite in GetComponentsInChildren<GUILite>(includeInactive))
        {
            lite.SetColor(color);
        }
    }

    public virtual void Enable(bool setColorForAllChildren = false)
    {
        m_bEnabled = true;
    }

    public virtual void Disable(bool setColorForAllChildren = false)
    {
        m_bEnabled = false;
    }

    /// <summary>
    /// Starts a fade in to endAlpha at intensity alpha a second; with isRippleDown the GUILite
    /// children fade with it.
    /// </summary>
    public virtual void FadeIn(float intensity, float endAlpha = 1.0f, bool isRippleDown = false)
    {
        m_isAnimationPlaying = true;
        if (isRippleDown)
        {
            foreach (GUILite child in ChildWidgets())
            {
                child.FadeIn(intensity, endAlpha, true);
            }
        }
    }

    public virtual void FadeOut(float intensity, float startAlpha = -1.0f, bool isRippleDown = false)
    {
        m_isAnimationPlaying = true;
        if (isRippleDown)
        {
            foreach (GUILite child in ChildWidgets())
            {
                child.FadeOut(intensity, startAlpha, true);
            }
        }
    }

    private List<GUILite> ChildWidgets()
    {
        List<GUILite> widgets = new List<GUILite>();
        for (int i = 0; i < transform.childCount; i++)
        {
            GUILite lite = transform.GetChild(i).GetComponent<GUILite>();
            if (lite != null)
            {
                widgets.Add(lite);
            }
        }
        return widgets;
    }

    /// <summary>
    /// The delegate called when a fade of wrap mode Once ends.
    /// </summary>
    public void OnFadeEnd(AnimationEndDelegate showElementAfter)
    {
        m_onFadeEnd = showElementAfter;
    }

    public void OnAnimationEnd(AnimationEndDelegate onEnd)
    {
        m_onAnimationEnd = onEnd;
    }

    public void OnScaleEnd(AnimationEndDelegate onEnd)
    {
        m_onScaleEnd = onEnd;
    }

    public void OnRotateEnd(AnimationEndDelegate onEnd)
    {
        m_onRotateEnd = onEnd;
    }

    /// <summary>
    /// Queues a move from start to end, in reference units from the anchor.
    /// </summary>
    public void AddAnimation(Vector2 start, Vector2 end, float duration, Easing.TYPE easing = Easing.TYPE.LERP)
    {
        m_animations.Add(new GUILiteAnimationData(start, end, duration, easing));
        m_isAnimationPlaying = true;
    }

    /// <summary>
    /// Queues a move to end from where the last queued move ends, or from where the widget is.
    /// </summary>
    public void AddAnimation(Vector2 end, float duration, Easing.TYPE easing = Easing.TYPE.LERP)
    {
        Vector2 start = m_animations.Count > 0 ? m_animations[m_animations.Count - 1].EndPosition : CurrentPosition();
        AddAnimation(start, end, duration, easing);
    }

    public void AddScaling(Vector3 start, Vector3 end, float duration, Easing.TYPE easing = Easing.TYPE.LERP)
    {
        m_scalings.Add(new GUILiteScaleData(start, end, duration, easing));
        m_isAnimationPlaying = true;
    }

    /// <summary>
    /// Queues an even scaling from start to end.
    /// </summary>
    public void AddScaling(float start, float end, float duration, Easing.TYPE easing = Easing.TYPE.LERP)
    {
        AddScaling(Vector3.one * start, Vector3.one * end, duration, easing);
    }

    public void AddScaling(Vector3 end, float duration, Easing.TYPE easing)
    {
        Vector3 start = m_scalings.Count > 0 ? (Vector3)m_scalings[m_scalings.Count - 1].EndScale : transform.localScale;
        AddScaling(start, end, duration, easing);
    }

    public void AddRotation(float start, float end, float duration, Easing.TYPE easing = Easing.TYPE.LERP)
    {
        m_rotations.Add(new GUILiteRotationData(start, end, duration, easing));
        m_isAnimationPlaying = true;
    }

    public void AddRotation(float end, float duration, Easing.TYPE easing)
    {
        float start = m_rotations.Count > 0 ? m_rotations[m_rotations.Count - 1].EndAngle : transform.localEulerAngles.z;
        AddRotation(start, end, duration, easing);
    }

    public void StopAllAnimations()
    {
        m_animations.Clear();
        m_scalings.Clear();
        m_rotations.Clear();
        m_animationIndex = m_scaleIndex = m_rotationIndex = 0;
        m_animationTimer = m_scaleTimer = m_rotationTimer = 0f;
        m_fade = FadeState.NONE;
        m_isAnimationPlaying = false;
    }

    public void PauseAllAnimations()
    {
        m_isAnimationPlaying = false;
    }

    public void ResumeAllAnimations()
    {
        m_isAnimationPlaying = true;
    }

    private Vector2 CurrentPosition()
    {
        float scale = transform.parent == SceneManager.Instance.CanvasGob?.transform ? SceneManager.Instance.XScale : 1f;
        return RectTransform.anchoredPosition / scale;
    }

    public virtual void Update()
    {
        if (!m_isAnimationPlaying)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        if (m_animations.Count > 0)
        {
            GUILiteAnimationData move = m_animations[m_animationIndex];
            m_animationTimer += deltaTime;
            float t = move.AnimationDuration > 0f ? Mathf.Clamp01(m_animationTimer / move.AnimationDuration) : 1f;
            Vector2 position = new Vector2(Easing.Ease(move.Easing, move.StartPosition.x, move.EndPosition.x, t),
                Easing.Ease(move.Easing, move.StartPosition.y, move.EndPosition.y, t));
            SetPixelInset(position);
            if (t >= 1f)
            {
                m_animationTimer = 0f;
                Advance(m_animations, ref m_animationIndex, AnimationMode, ref m_onAnimationEnd, ReverseMoves);
            }
        }

        if (m_scalings.Count > 0)
        {
            GUILiteScaleData scaling = m_scalings[m_scaleIndex];
            m_scaleTimer += deltaTime;
            float t = scaling.ScaleDuration > 0f ? Mathf.Clamp01(m_scaleTimer / scaling.ScaleDuration) : 1f;
            transform.localScale = new Vector3(Easing.Ease(scaling.Easing, scaling.StartScale.x, scaling.EndScale.x, t),
                Easing.Ease(scaling.Easing, scaling.StartScale.y, scaling.EndScale.y, t), 1f);
            if (t >= 1f)
            {
                m_scaleTimer = 0f;
                Advance(m_scalings, ref m_scaleIndex, AnimationMode, ref m_onScaleEnd, ReverseScalings);
            }
        }

        if (m_rotations.Count > 0)
        {
            GUILiteRotationData rotation = m_rotations[m_rotationIndex];
            m_rotationTimer += deltaTime;
            float t = rotation.Duration > 0f ? Mathf.Clamp01(m_rotationTimer / rotation.Duration) : 1f;
            transform.localEulerAngles = new Vector3(0f, 0f, Easing.Ease(rotation.Easing, rotation.StartgAngle, rotation.EndAngle, t));
            if (t >= 1f)
            {
                m_rotationTimer = 0f;
                Advance(m_rotations, ref m_rotationIndex, RotationMode, ref m_onRotateEnd, ReverseRotations);
            }
        }
    }

    /// <summary>
    /// Goes on to the next queued step; after the last, Loop starts over, PingPong plays the queue
    /// backwards, and Once clears it and calls the end delegate.
    /// </summary>
    private void Advance<T>(List<T> queue, ref int index, WrapMode mode, ref AnimationEndDelegate onEnd, System.Action reverse)
    {
        index++;
        if (index < queue.Count)
        {
            return;
        }
        index = 0;
        if (mode == WrapMode.Loop)
        {
            return;
        }
        if (mode == WrapMode.PingPong)
        {
            reverse();
            return;
        }
        queue.Clear();
        AnimationEndDelegate callback = onEnd;
        if (callback != null)
        {
            callback();
        }
    }

    private void ReverseMoves()
    {
        m_animations.Reverse();
        for (int i = 0; i < m_animations.Count; i++)
        {
            GUILiteAnimationData a = m_animations[i];
            m_animations[i] = new GUILiteAnimationData(a.EndPosition, a.StartPosition, a.AnimationDuration, a.Easing);
        }
    }

    private void ReverseScalings()
    {
        m_scalings.Reverse();
        for (int i = 0; i < m_scalings.Count; i++)
        {
            GUILiteScaleData s = m_scalings[i];
            m_scalings[i] = new GUILiteScaleData(s.EndScale, s.StartScale, s.ScaleDuration, s.Easing);
        }
    }

    private void ReverseRotations()
    {
        m_rotations.Reverse();
        for (int i = 0; i < m_rotations.Count; i++)
        {
            GUILiteRotationData r = m_rotations[i];
            m_rotations[i] = new GUILiteRotationData(r.EndAngle, r.StartgAngle, r.Duration, r.Easing);
        }
    }
}
