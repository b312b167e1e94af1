/*
 * Builds a text entry box on a GUILite element. Awake makes sure the element has a sliced
 * background Image and an InputField component. Init then creates text and placeholder children,
 * wires them into the InputField, sets the line and content types and sizes the element. InputText
 * reads through the InputField, so Awake must have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILiteInputField : GUILite 
{
    private InputField m_input;
    private GameObject m_text;
    private GameObject m_placeholder;
    private bool m_hasRect;
    private Sprite m_borderSprite;
    private readonly Color TEXT_COLOR = Color.black;

    public override void Awake()
    {
        // With no Image present, a sliced one using the shared input background sprite is added;
        // an existing Image is left as it is.
        if (!gameObject.GetComponent<Image>())
        {
            Image i = gameObject.AddComponent<Image>();
            i.sprite = SceneManager.Instance.GuiLiteInputFieldBackgroundSprite;
            i.type = Image.Type.Sliced; // for slicing/ no scaling on textures
        }

        // An InputField already on the object is reused, otherwise one is added, so m_input is set
        // before base.Awake runs.
        if (gameObject.GetComponent<InputField>())
        {
            // init from the editor
            m_input = gameObject.GetComponent<InputField>();
        }
        else
        {
            m_input = gameObject.AddComponent<InputField>();
        }

        base.Awake();
    }

    public string InputText
    {
        get { return m_input.text; }
    }

    public void Init(string id, Rect rect, string placeholderText, string font, int depth, int fontSize, bool isSingleLine, GUIAnchorPoint anchor, InputField.ContentType fieldType = InputField.ContentType.Standard, bool isFixedFontHeight = false)
    {
        Init(id, rect.position, depth, GUIStretchType.SQUARE_RATIO, anchor);

        // Single-line text is centred vertically, while multi-line text starts at the top.
        TextAnchor textAnchor = isSingleLine ? TextAnchor.MiddleLeft : TextAnchor.UpperLeft;

        // Both children are 10 narrower and 7.5 shorter than the field; for example, a 300x60 rect
        // gives 290x52.5 text areas.
        m_text = SceneManager.Instance.CreateText(
            id + "-Text",
            string.Empty,
            new Rect(0, 0, rect.width - 10, rect.height - 7.5f),
            font,
            1,
            fontSize,
            textAnchor,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            isFixedFontHeight);

        m_text.GetComponent<GUILiteText>().SetColor(TEXT_COLOR);
        // With rich text off, typed markup tags show as plain characters.
        m_text.GetComponent<Text>().supportRichText = false;
        AddChild(m_text);
        
        m_placeholder = SceneManager.Instance.CreateText(
            id + "-Placeholder",
            placeholderText,
            new Rect(0, 0, rect.width - 10, rect.height - 7.5f),
            font,
            1,
            fontSize,
            textAnchor,
            GUIAnchorPoint.MIDDLE_MIDDLE,
            isFixedFontHeight);

        m_placeholder.GetComponent<GUILiteText>().SetColor(TEXT_COLOR);
        // The placeholder uses the same black at half alpha.
        m_placeholder.GetComponent<GUILiteText>().SetAlpha(0.50f);
        AddChild(m_placeholder);

        // The InputField draws typed text through m_text and uses m_placeholder as its placeholder
        // graphic.
        m_input.textComponent = m_text.GetComponent<Text>();
        m_input.placeholder = m_placeholder.GetComponent<Text>();

        // Init Input Field
        if (isSingleLine)
        {
            // Single-line fields do not insert newlines, while multi-line fields do.
            m_input.lineType = InputField.LineType.SingleLine;
        }
        else
        {
            m_input.lineType = InputField.LineType.MultiLineNewline;
        }

        m_input.contentType = fieldType;

        // set the size
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);

        // update the scaling
        transform.localScale = Vector3.one;
    }
}
