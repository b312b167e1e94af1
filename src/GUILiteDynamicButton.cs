/*
 * Creates a button on a shared sprite, sized either to a width the caller gives or to the measured
 * label plus padding. A given width puts the label in a fixed box that shrinks to fit. A measured
 * width lets the label size freely. Enable, Disable and SetButtonAsActive change the interactable
 * state, the sprite or button tints, the label colour and optionally the children. The shine
 * animation works as in the cost button, but its area is sized from the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
//TMP using GameEnums;

public class GUILiteDynamicButton : GUILiteButton
{
	private const float ANIMATION_TIMER = 12.0f;

	/// <summary>
	/// Padding added to the measured text width when no width is supplied.
	/// </summary>
	protected const int m_SPACING = 100;
	protected const int m_FONTSIZE = 28;
	
	/// <summary>
	/// Default height, replaced only by the Init overload that takes a height.
	/// </summary>
	protected float m_buttonHeight = 82;
	
	protected string m_FONTPATH = SceneText.DefaultFont;
	
	protected Font m_defaultFont;
	protected float m_buttonWidth;

	/// <summary>
	/// Set only by the width-taking Init overloads, and it selects the fixed-box label branch.
	/// </summary>
	private bool m_isSetWidth;

	private GameObject m_buttonAnimation;

	private float m_animationCooldown;

    /// <summary>
    /// When the width is 0, the current sizeDelta.x is stored and returned from then on. For
    /// example, if the sprite's size is 200, every later read returns 200.
    /// </summary>
    public float ButtonWidth
	{
		get
		{
			if (m_buttonWidth == 0) // use sprite width
			{
				m_buttonWidth = RectTransform.sizeDelta.x;
			}

			return m_buttonWidth;
		}
	}

	/// <summary>
	/// The getter returns the displayed text, already uppercased. The setter uppercases the value.
	/// Both need m_buttonTxt, which Init creates.
	/// </summary>
	public string ButtonText
	{
		get
		{
			return m_buttonTxt.GetComponent<Text>().text;
		}

		set
		{
			m_buttonTxt.GetComponent<GUILiteText>().SetText(value.ToUpper());
		}
	}
	
	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Stores the width before delegating, so the core Init skips measuring. A width of 0 still
	/// gets measured but keeps the fixed-box label, because m_isSetWidth is already true.
	/// </summary>
	public void Init( string id, Vector2 pos, string text, int width, int depth, GUIStretchType stretchType, GUIAnchorPoint anchor )
	{
		m_buttonWidth = width;
		m_isSetWidth = true;
		Init( id, pos, depth, text, stretchType, anchor );
	}

	public void Init( string id, Vector2 pos, string text, int width, int height, int depth, GUIStretchType stretchType, GUIAnchorPoint anchor )
	{
		m_buttonWidth = width;
		m_buttonHeight = height;

		m_isSetWidth = true;
		Init( id, pos, depth, text, stretchType, anchor );
	}
	
	/// <summary>
	/// Uppercasing happens before measuring, so the width fits the text that is actually shown.
	/// </summary>
	public void Init( string id, Vector2 pos, int depth, string text, GUIStretchType stretchType, GUIAnchorPoint anchor )
	{
		text = text.ToUpper();

		// Measures at font size 28. For example, text 180 wide gives a 280-wide button.
		if (m_buttonWidth == 0)
		{
			GUIStyle writingStyle = new GUIStyle();
			writingStyle.font = m_defaultFont;
			writingStyle.fontSize = m_FONTSIZE;
			Vector2 textSize = writingStyle.CalcSize(new GUIContent(text));
			m_buttonWidth = textSize.x + m_SPACING;
		}
		
		base.Init(id, pos, SceneManager.Instance.GuiLiteDynamicButtonSprite, depth, stretchType, anchor);

		// This is recorded as the normal sprite so Enable and SetButtonAsActive(false) can restore
		// it.
		m_spriteNormal = SceneManager.Instance.GuiLiteDynamicButtonSprite;

        // Explicit sizing after the base Init sets the final width and height.
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_buttonWidth);
        RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_buttonHeight);

		if ( m_isSetWidth )
		{
			// The label box is 40 narrower and 46 shorter than the button, so 300 by 82 gives 260
			// by 36. Best fit is then switched on only when the text's preferred width is wider
			// than the box.
			m_buttonTxt = SceneManager.Instance.CreateOutlinedText(id + "-Text", text, new Rect(0, 1.5f, m_buttonWidth - 40, m_buttonHeight - 46), SceneText.DefaultFont, depth + 1, m_FONTSIZE, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE);
			m_buttonTxt.GetComponent<GUILiteText>().SetColor(Color.white);
			AddChild(m_buttonTxt);
			Vector2 textSize = m_buttonTxt.GetComponent<RectTransform>().sizeDelta;

			if ( textSize.x < m_buttonTxt.GetComponent<Text>().preferredWidth ) // if the button text is bigger than the maximum width, resize the text
			{
				m_buttonTxt.GetComponent<Text>().resizeTextForBestFit = true;
			}
		}
		else
		{
			// Unconstrained label, centred and 1.5 above the middle.
			m_buttonTxt = SceneManager.Instance.CreateOutlinedText(id + "-Text", text, new Vector2(0f, 1.5f), SceneText.DefaultFont, depth + 1, m_FONTSIZE, GUIAnchorPoint.MIDDLE_MIDDLE, Color.white, false);
			AddChild(m_buttonTxt);
		}
	}

	/// <summary>
	/// Does not call the base. It restores interactability, the flag, the normal sprite and a white
	/// label, and tints the children white only when asked.
	/// </summary>
	public override void Enable(bool setColorForAllChildren = false)
	{
		GUIButton.interactable = true;
		m_bEnabled = true;
		
		if (m_spriteNormal != null)
		{
			GUIImage.sprite = m_spriteNormal;
		}
		
		if (m_buttonTxt != null)
		{
			m_buttonTxt.GetComponent<Text>().color = Color.white;
		}

		if ( setColorForAllChildren )
			SetColorOfSelfAndChildren( Color.white );
	}
	
	/// <summary>
	/// The disabled sprite is applied only if one exists. The label becomes 0.9 grey at 0.9 alpha,
	/// and the children, when asked, become 0.5 grey.
	/// </summary>
	public override void Disable(bool setColorForAllChildren = false)
	{
		GUIButton.interactable = false;
		m_bEnabled = false;

		if (m_spriteDisabled != null)
        {
			GUIImage.sprite = m_spriteDisabled;

        }
	
		if (m_buttonTxt != null)
		{
			m_buttonTxt.GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f, 0.9f);
		}

		if ( setColorForAllChildren )
			SetColorOfSelfAndChildren( new Color( 0.5f, 0.5f, 0.5f ) );
	}

    public void DisableButtonAnimation()
    {
        if (m_buttonAnimation != null && m_buttonAnimation.activeSelf)
        {
            GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        Destroy(m_buttonAnimation);
    }

    /// <summary>
    /// Returns if a shine already exists, otherwise builds and starts it the same way as in the
    /// cost button.
    /// </summary>
    public void EnableButtonAnimation()
    {
        if (m_buttonAnimation != null)
        {
            return;
        }

        // The shine area is the button's size plus 122 wide and 56 tall, so 280 by 82 becomes 402
        // by 138.
        m_buttonAnimation = SceneManager.Instance.CreateAnimatedPanel("GUI-Panel-ButtonShine", new Rect(0f, 0f, RectTransform.sizeDelta.x + 122, RectTransform.sizeDelta.y + 56),
            new List<string> { "Sprites/Button Animation/button_purchase0001", "Sprites/Button Animation/button_purchase0002", "Sprites/Button Animation/button_purchase0003", "Sprites/Button Animation/button_purchase0004", "Sprites/Button Animation/button_purchase0005", "Sprites/Button Animation/button_purchase0006", "Sprites/Button Animation/button_purchase0007", "Sprites/Button Animation/button_purchase0008" }, 10, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
        AddChild(m_buttonAnimation);
        
        m_animationCooldown = 0.0f;
        m_buttonAnimation.transform.localScale = Vector3.one;
        GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        m_buttonAnimation.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
        m_buttonAnimation.GetComponent<GUILiteAnimatedPanel>().Play();
        m_buttonAnimation.GetComponent<GUILiteAnimatedPanel>().OnLastFrame(delegate
        {
            GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            m_buttonAnimation.SetActive(false);
        });
    }
	
	/// <summary>
	/// Does nothing while the button is not interactable, for example after Disable.
	/// </summary>
	public override void SetButtonAsActive(bool isActive, bool setColorForAllChildren = false)
	{
		if (GUIButton.interactable == true)
		{
			if(isActive){
				if (GUIButton.transition == Selectable.Transition.SpriteSwap)
					GUIImage.sprite = m_spriteActive;
				else
				{
					ColorBlock colors = GUIButton.colors;
					colors.normalColor = new Color(0.7f, 0.7f, 0.7f);
					// Setting highlighted equal to normal stops hovering from changing the active
					// tint.
					colors.highlightedColor = colors.normalColor;
					GUIButton.colors = colors;
				}
				if (m_buttonTxt != null)
				{
					m_buttonTxt.GetComponent<Text>().color = new Color(0.9f, 0.9f, 0.9f, 0.9f);
				}

                if (setColorForAllChildren)
                    SetColorOfSelfAndChildren(new Color(0.6f, 0.6f, 0.6f));
			}
            else
            {
				// Under sprite swap only the sprite is restored. Under colour tint the tints,
				// label and optional children go back to white.
				if (GUIButton.transition == Selectable.Transition.SpriteSwap)
					GUIImage.sprite = m_spriteNormal;
				else
				{
					ColorBlock colors = GUIButton.colors;
					colors.normalColor = new Color( 1f, 1f, 1f );
					colors.highlightedColor = colors.normalColor;
					GUIButton.colors = colors;

	                if (m_buttonTxt != null)
	                {
	                    m_buttonTxt.GetComponent<Text>().color = Color.white;
	                }

	                if (setColorForAllChildren)
	                    SetColorOfSelfAndChildren(Color.white);
				}
			}
		}
	}

    /// <summary>
    /// Replays the shine every ANIMATION_TIMER seconds, using the same timing as the cost button.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (m_buttonAnimation != null)
        {
            if (m_animationCooldown >= ANIMATION_TIMER)
            {
                m_animationCooldown = 0.0f;
                m_buttonAnimation.SetActive(true);
                GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                m_buttonAnimation.GetComponent<GUILiteAnimatedPanel>().GoToFrame(0);
                m_buttonAnimation.GetComponent<GUILiteAnimatedPanel>().Play();
                m_buttonAnimation.GetComponent<GUILiteAnimatedPanel>().OnLastFrame(delegate
                {
                    GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    m_buttonAnimation.SetActive(false);
                });
            }
            else
            {
                m_animationCooldown += Time.deltaTime;
            }
        }
    }
}
