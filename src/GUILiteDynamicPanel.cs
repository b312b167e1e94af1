/*
 * Lays out a box panel from a Rect and can add a header with a title. It scales itself from the
 * screen height, so the panel's size depends on the device. m_rect keeps the last requested size,
 * which LoadTexture re-applies after swapping the sprite. The header lookups in SetHeaderColour
 * depend on Init or SetText having created the header.
 */
using UnityEngine;
using UnityEngine.UI;
//TMP using GameEnums;

public class GUILiteDynamicPanel : GUILiteImage
{
	const int m_BORDER = 64;
	
	private Sprite m_boxSprite;
	private GameObject m_titleText;
	private GameObject guiPanelHeader;
	/// <summary>
	/// Taken from RectTransform in Awake, replaced by each Init, and read by LoadTexture.
	/// </summary>
	private Rect m_rect;
	
	public override void Awake()
	{
		base.Awake();

		m_rect = RectTransform.rect;
	}
	
	public void Init (string panelID, Rect panelDimensions, string titleText, int depth, GUIStretchType stretchType, GUIAnchorPoint anchor, bool isFixedHeight, bool isSetWidth)
	{
		m_rect = panelDimensions;
		
		// A side under 128 is rejected before the base Init, with a warning in debug builds only.
		// For example, 720 by 100 leaves the panel uninitialised apart from m_rect.
		if (panelDimensions.width < 128 || panelDimensions.height < 128)
		{
			if(Debug.isDebugBuild){
				Debug.LogWarning("Wrong setting for the size of box");
			}
			return;
		}

		Init(panelID, panelDimensions.position, SceneManager.Instance.GuiLiteDynamicPanelSprite, depth, stretchType, anchor);

		if ( isSetWidth )
		{
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, panelDimensions.width);
		}
		else
		{
			// Without a set width the panel is fixed at 720, and m_rect is updated to match.
			RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 720);
			m_rect.width = 720;
		}

		if (titleText != string.Empty)
		{
			guiPanelHeader = SceneManager.Instance.CreatePanel("GUI-Gacha-Background-Header", new Vector2(0f, -18.5f), "Textures/GUI/Gacha/Common/header", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false, false );
			AddChild(guiPanelHeader);
			m_titleText = SceneManager.Instance.CreateText("GUI-Panel-Title", titleText.ToUpper(), new Vector2(0f, 15f), SceneText.DefaultFont, 1, 50, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
			m_titleText.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(2f, 2f));
			guiPanelHeader.GetComponent<GUILite>().AddChild(m_titleText);
		}

        // The usable height is the screen height divided by XScale, minus the clearance, measured
        // against 820. For example, with XScale 1, a screen height of 1120 and a clearance of 300,
        // the scale is (1120-300)/820 = 1.
        float screenHeight = (float)Screen.height / SceneManager.Instance.XScale;
        float widthClearence = screenHeight - SceneSettings.Gacha_Total_BG_Clearence;
        float scale = widthClearence / 820f * SceneManager.Instance.XScale;

        transform.localScale = new Vector3(scale, scale, scale);

        if ( isFixedHeight )
		{
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, panelDimensions.height);
		}
		else
		{
            // The height is divided by scale so that after localScale it appears at the requested
            // size. For example, 600 at scale 1.5 with XScale 1 becomes 400 locally.
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((panelDimensions.height / scale) * SceneManager.Instance.XScale));
            m_rect.height = (panelDimensions.height / scale) * SceneManager.Instance.XScale;
		}
	}

	/// <summary>
	/// Loads the sprite from Resources and applies the Rect's size directly, with no size check,
	/// header or scaling.
	/// </summary>
	public void InitWithSprite(string panelID, Rect panelDimensions, string sprite, int depth, GUIStretchType stretchType, GUIAnchorPoint anchor)
	{
		m_rect = panelDimensions;
		
		m_boxSprite = Resources.Load<Sprite>(sprite);
		
		Init(panelID, panelDimensions.position, m_boxSprite, depth, stretchType, anchor);

        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, panelDimensions.width);
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, panelDimensions.height);
	}

	/// <summary>
	/// Loads through Resources only. The sliced type keeps the sprite's borders, and the stored
	/// m_rect size is set again.
	/// </summary>
	public override void LoadTexture(string spritePath, bool isLoadFromAssetBundle = false)
	{
		m_boxSprite = Resources.Load(spritePath, typeof(Sprite)) as Sprite;
		m_spriteNormal = m_boxSprite;

		GUIImage.sprite = m_boxSprite;
		m_originalColor = GUIImage.color;
		GUIImage.type = Image.Type.Sliced;

        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_rect.width);
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_rect.height);
	}

	/// <summary>
	/// The first call creates the header and the title. Later calls only replace the title text.
	/// </summary>
	public void SetText(string text)
	{
		if(m_titleText == null){
			guiPanelHeader = SceneManager.Instance.CreatePanel("GUI-Gacha-Background-Header", new Vector2(0f, -18.5f), "Textures/GUI/Gacha/Common/header", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false, false );
			AddChild(guiPanelHeader);
			m_titleText = SceneManager.Instance.CreateText("GUI-Panel-Title", text.ToUpper(), new Vector2(0f, 15f), SceneText.DefaultFont, 1, 50, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
			guiPanelHeader.GetComponent<GUILite>().AddChild(m_titleText);
		}else{
			m_titleText.GetComponent<GUILiteText>().SetText(text.ToUpper());
		}
	}

	/// <summary>
	/// Needs a header from Init or SetText. Without one it logs an error in debug builds and
	/// returns.
	/// </summary>
	public void SetHeaderColour( bool isDesaturated )
	{
		if ( guiPanelHeader == null )
		{
			if(Debug.isDebugBuild){
				Debug.LogError("Panel header not created!");
			}
			return;
		}

		if ( isDesaturated )
		{
			guiPanelHeader.GetComponent<GUILitePanel>().LoadTexture("Textures/GUI/Gacha/Common/header_desat");
		}
		else
		{
			guiPanelHeader.GetComponent<GUILitePanel>().LoadTexture("Textures/GUI/Gacha/Common/header");
		}
	}
}
