using UnityEngine;

/// <summary>
/// HP Display component. Component should be attached to an empty game object.
/// 
/// Parent should have a HP attribute. Upon receiving the intiialize message, it will check the parent for the HP attribute.
/// If the attribute is found, it will read the HP and store it. Else it'll create an HP attribute with value of 10.
/// From there on it will update based on the UpdateHPDisplay message.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class ComponentHPDisplay : ComponentBase
{
    public Vector3 startPoint = new Vector3(-33f, -1f, 0f);
    public Vector3 endPoint = new Vector3(33f, -1f, 0f);
    public int polarity = 1;
    public float maxHP;
    public Color color = Color.white;
    public ComponentMessages messageInit;
    public ComponentMessages messageUpdate;
    
    int m_colorIndex;
    Vector3 m_currentEndPoint;
    LineRenderer m_lineRenderer;
    float m_maxDisplacement;
    Attribute<float> m_hpAttrib;
    bool m_bEnabled;

    public override void Init()
    {
        m_lineRenderer = GetComponent<LineRenderer>();
        base.Init();
    }

    public void OnEnable()
    {
        // make sure to set family
        Family = ComponentFamily.RENDERING;

        // The width is taken before polarity flips the points. With the defaults it is 66, and it
        // stays positive either way.
        m_maxDisplacement = endPoint.x - startPoint.x;
        // Normalises polarity to 1 or -1. A value of 0 would divide by zero here.
        polarity /= Mathf.Abs(polarity);
        startPoint.x *= polarity;
        endPoint.x *= polarity;
        m_currentEndPoint = new Vector3(endPoint.x, endPoint.y, endPoint.z);
        UpdateLine();

        m_bEnabled = false;
        m_lineRenderer.SetColors(color, color);
        CompMessenger.Listen(messageInit, OnInitHP);
        CompMessenger.Listen(messageUpdate, UpdateHPDisplay);
    }

    public void OnDisable()
    {
        CompMessenger.Remove(messageInit, OnInitHP);
        CompMessenger.Remove(messageUpdate, UpdateHPDisplay);
    }

    void OnInitHP()
    {
        // Needs a parent. When the parent has no HP attribute, maxHP keeps its inspector value
        // while the new attribute holds 10.
        GameObject parentObject = transform.parent.gameObject;
        m_hpAttrib = GameObjectManager.Instance.GetAttribute<float>(parentObject, AttributeKeys.HP);
        if(m_hpAttrib != null)
            maxHP = m_hpAttrib.Value;
        else
            m_hpAttrib = GameObjectManager.Instance.AddAttribute<float>(parentObject, AttributeKeys.HP, 10);

        UpdateHPDisplay();
        m_bEnabled = true;
    }

    void UpdateLine()
    {
        m_lineRenderer.SetVertexCount(2);
        m_lineRenderer.SetPosition(0, startPoint);
        m_lineRenderer.SetPosition(1, m_currentEndPoint);
    }

    void UpdateHPDisplay()
    {
        // Updates are ignored until OnInitHP has read maxHP, and again once HP reaches zero.
        if (!m_bEnabled)
        {
            return;
        }

        // The fraction of HP left. With maxHP 100 and HP 25, the bar spans a quarter of its width.
        float currentHP = m_hpAttrib.Value / maxHP;
        if(m_hpAttrib.Value <= 0)
        {
            currentHP = 0f;
            m_bEnabled = false;
        }
        m_currentEndPoint.x = startPoint.x + (m_maxDisplacement * currentHP * polarity);
        UpdateLine();
    }
}
