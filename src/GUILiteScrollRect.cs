using UnityEngine;

/// <summary>
/// A scroll view: a masked window over a content container that grows as children are added to
/// it along its scroll axis.
/// </summary>
public class GUILiteScrollRect : GUILite
{
    private GUIScrollAxis m_axis;
    private GameObject m_content;
    private float m_viewHeight;

    public GameObject Content
    {
        get { return m_content; }
    }

    public void Init(string id, Rect rect, int depth, GUIScrollAxis axis, GUIStretchType stretch, GUIAnchorPoint anchor)
    {
        Init(id, rect.position, depth, stretch, anchor);
        m_axis = axis;
        m_viewHeight = rect.height;
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);
        gameObject.AddComponent<UnityEngine.UI.Mask>();

        m_content = new GameObject(id + "-Content", typeof(RectTransform));
        m_content.AddComponent<GUILite>();
        m_content.transform.SetParent(transform, false);
        RectTransform content = (RectTransform)m_content.transform;
        content.anchorMin = new Vector2(0.5f, 1f);
        content.anchorMax = new Vector2(0.5f, 1f);
        content.pivot = new Vector2(0.5f, 1f);
        content.sizeDelta = new Vector2(rect.width, 0f);
        content.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Puts the object in the content container, which grows to hold it.
    /// </summary>
    public new void AddChild(GameObject child)
    {
        m_content.GetComponent<GUILite>().AddChild(child);
        ResetContainerSize();
    }

    /// <summary>
    /// Adds a copy of the template to the content container and gives it back.
    /// </summary>
    public GameObject CloneAsChild(GameObject template)
    {
        GameObject clone = (GameObject)Instantiate(template, m_content.transform);
        clone.name = template.name;
        clone.SetActive(true);
        ResetContainerSize();
        return clone;
    }

    /// <summary>
    /// Removes every child from the content; resetPosition scrolls back to the start.
    /// </summary>
    public void ClearScrollView(bool resetPosition)
    {
        for (int i = m_content.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(m_content.transform.GetChild(i).gameObject);
        }
        m_content.transform.DetachChildren();
        if (resetPosition)
        {
            ((RectTransform)m_content.transform).anchoredPosition = Vector2.zero;
        }
        ResetContainerSize();
    }

    /// <summary>
    /// Sizes the content to reach the lowest of its children.
    /// </summary>
    public void ResetContainerSize()
    {
        RectTransform content = (RectTransform)m_content.transform;
        float height = 0f;
        for (int i = 0; i < content.childCount; i++)
        {
            RectTransform child = content.GetChild(i) as RectTransform;
            if (child != null)
            {
                height = Mathf.Max(height, Mathf.Abs(child.anchoredPosition.y) + child.rect.height * (1f - child.pivot.y));
            }
        }
        if (m_axis == GUIScrollAxis.HORIZONTAL_ONLY)
        {
            height = m_viewHeight;
        }
        content.sizeDelta = new Vector2(content.sizeDelta.x, height);
    }

    /// <summary>
    /// Makes the content the given number of units taller, or shorter for a negative amount.
    /// </summary>
    public void AdjustScrollViewHeight(float amount)
    {
        RectTransform content = (RectTransform)m_content.transform;
        content.sizeDelta = new Vector2(content.sizeDelta.x, Mathf.Max(0f, content.sizeDelta.y + amount));
    }

    public void SetScrollViewAnchor(GUIAnchorPoint anchor)
    {
        SetAnchor(anchor);
    }
}
