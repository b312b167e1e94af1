/*
 * Builds a centered panel stack in Awake: a container, a grey-tinted background panel, a blackout
 * layer that starts hidden, and a content area with a header title, all sized from screen height.
 * Title, Content and the Set methods read objects made in Awake, so they need Awake to have run
 * first. Content passed to the Content setter is scaled by the current scale and shifted
 * vertically by the HUD clearances. The panel destroys that content when it is replaced or when
 * the panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InventoryBackground : MonoBehaviour
{

	private const float CONTENT_AREA_WIDTH = 720f;

	private GameObject content = null;
	private GameObject guiPanelHeaderText;
	private GameObject container;
	private GameObject background;
	private GameObject contentArea;
	private GameObject blackout;

	private string m_title = string.Empty;

	private float m_currScale;
	private float m_currHeight;

	public string Title
	{
		get { return m_title; }
		set 
		{ 
			m_title = value;
			// Only the displayed text is upper-cased; the getter still returns the value as given.
			this.guiPanelHeaderText.GetComponent<GUILiteText>().SetText(m_title.ToUpper());
		}
	}

	public GameObject Content
	{
		set
		{
			//Clean up the old content
			if(this.content != null)
			{
				Destroy(this.content);
			}

			//Set the new content
			this.content = value;
			// Multiplies the object's existing scale rather than replacing it, so any scale it
			// already had is kept.
			this.content.transform.localScale *= this.CurrScale;

			//Determine the center of the content area
			float offset = (SceneSettings.Gacha_Top_HUD_Clearence + 178f * this.CurrScale - (SceneSettings.Gacha_Bottom_HUD_Clearence + 28.5f * this.CurrScale)) / -2f;
			this.content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, offset * SceneManager.Instance.XScale);
		}
	}

	public float CurrScale
	{
		get
		{
			return this.m_currScale;
		}
	}

	public Vector3 CurrScaleVec
	{
		get
		{
			return new Vector3(this.m_currScale, this.m_currScale, this.m_currScale) * SceneManager.Instance.XScale;
		}
	}

	void Awake()
	{
		//Create the main container
		container = SceneManager.Instance.CreatePanelContainer("GUI-Container-BG", Vector2.zero, 5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);

		//Create the background (which sometimes exists, sometimes doesn't)
		background = SceneManager.Instance.CreatePanel("GUI-Container-ShopBG", Vector2.zero, "Textures/GUI/Lobby/Lobby BG", 1,
			GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		background.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

		blackout = SceneManager.Instance.CreatePanel("GUI-Panel-Blackout", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_semi_transparent", 2, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		this.container.GetComponent<GUILite>().AddChild(blackout);
		blackout.SetActive(false);

		//Create the content area
		float BGHeight = (Screen.height / SceneManager.Instance.XScale);
		// Stored in unscaled units so SetXScale can later divide it by the chosen scale.
		this.m_currHeight = BGHeight - SceneSettings.Gacha_Total_HUD_Clearence;
		contentArea = SceneManager.Instance.CreateCustomDynamicPanel("GUI-Gacha-Background-ContentArea", new Rect(0f, SceneSettings.Gacha_BG_Offset, CONTENT_AREA_WIDTH, BGHeight - SceneSettings.Gacha_Total_HUD_Clearence), "Sprites/gacha_content_bg", 5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
		this.container.GetComponent<GUILite>().AddChild(contentArea);

		//Make the top header
		GameObject HeaderContainer = SceneManager.Instance.CreatePanel("GUI-Gacha-Background-Header", new Vector2(0f, -18.5f), "Textures/GUI/Gacha/Common/header", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE, false, false);
		this.contentArea.GetComponent<GUILite>().AddChild(HeaderContainer);

		//Title
		guiPanelHeaderText = SceneManager.Instance.CreateOutlinedText("GUI-Gacha-Background-HeaderText", string.Empty, new Vector2(0f, 15f), SceneText.DefaultFont, 4, 50, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		HeaderContainer.GetComponent<GUILite>().AddChild(guiPanelHeaderText);

		//Scale the content area to the screen height
		float objectWidth = BGHeight - SceneSettings.Gacha_Total_BG_Clearence;
		// Example: if the height minus the background clearance is 410, the scale is 410 / 820 =
		// 0.5.
		this.SetXScale(objectWidth / 820f);
	}

	public void SetXScale(float scale)
	{
		this.contentArea.transform.localScale = new Vector3(scale, scale, scale);
		// Divides by the scale so that after localScale is applied the area still spans
		// m_currHeight; height 600 at scale 0.5 gives size 1200, drawn as 600.
		this.contentArea.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.m_currHeight / scale);
		this.m_currScale = scale;
	}

	public void SetVisible(bool isVisible)
	{
		// Hiding also destroys the current content, so it must be assigned again after the panel
		// is shown.
		this.container.SetActive(isVisible);

		//Clean up the old content
		if(this.content != null && !isVisible)
		{
			Destroy(this.content);
		}
	}

	public void SetVisibleBackground(bool isVisible)
	{
		this.background.SetActive(isVisible);
	}

	public void SetBlackout(bool isVisible)
	{
		this.blackout.SetActive(isVisible);
	}

	public void SetBackgroundDepth(int depth)
	{
		// The container is removed from the canvas, given its new Depth, and then added back.
		SceneManager.Instance.CanvasGob.GetComponent<GUILite>().RemoveChild(this.container);
		this.container.GetComponent<GUILite>().Depth = depth;
		SceneManager.Instance.CanvasGob.GetComponent<GUILite>().AddChild(this.container);
	}
}
