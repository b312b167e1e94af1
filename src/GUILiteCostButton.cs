/*
 * Builds a purchase button whose children are an uppercased label, an optional currency icon and a
 * cost line. SetCost switches the cost line between a number and the localized free text, showing
 * or hiding the icon to match. Enable and Disable tint those children white or mid grey.
 * EnableButtonAnimation adds a single shine child, and Update replays it every twelve seconds.
 * While the shine plays, the button's own image is made transparent, and it becomes opaque again
 * on the last frame. Init has to run before SetCost, Enable or Disable, because they use the text
 * objects it creates.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GUILiteCostButton : GUILiteButton
{
	private const string m_buttonTex = "Textures/GUI/Common/button_purchase_currency";

	/// <summary>
	/// Seconds between shine replays, compared against m_animationCooldown in Update.
	/// </summary>
	private const float ANIMATION_TIMER = 12.0f;

	[SerializeField][Header("Cost Button Pointers")]
	private GameObject m_icon;
	[SerializeField]
	private GameObject m_costText;
	[SerializeField]
	private GameObject m_buttonText;
	
	/// <summary>
	/// Stays null until EnableButtonAnimation runs, and its presence is what starts Update's replay
	/// timer. After Destroy in DisableButtonAnimation takes effect, Unity's null comparison treats
	/// it as null, so EnableButtonAnimation can create it again.
	/// </summary>
	private GameObject m_buttonAnimation;

	/// <summary>
	/// Seconds counted since the last time the shine was started.
	/// </summary>
	private float m_animationCooldown;

	public void Init( string id, Vector2 pos, string text, string iconTex, string cost, int depth, GUIStretchType stretch, GUIAnchorPoint anchor )
	{
		text = text.ToUpper();

		// The base setup with the fixed purchase texture runs first, and the children are attached
		// to the result.
		Init( id, pos, m_buttonTex, depth, stretch, anchor, false );

		// The label sits at y 20 in a 145 by 32.5 box, while the icon and cost sit at y -15.
		m_buttonText = SceneManager.Instance.CreateText("GUI-Text-ButtonText", text, new Rect(0f, 20f, 145f, 32.5f), SceneText.DefaultFont, 1, 26, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, Color.white);
		AddChild(m_buttonText);
		m_buttonText.GetComponent<GUILiteText>().SetOutline(Color.black, new Vector2(1.5f, 1.5f));

		// Best fit lets a long label shrink to stay inside the 145-wide box.
		m_buttonText.GetComponent<Text>().resizeTextForBestFit = true;

		// An empty iconTex leaves m_icon unset, and LoadIconTex and SetIconScale dereference it;
		// SetCost, Enable and Disable check it.
		if (iconTex != string.Empty)
		{
			m_icon = SceneManager.Instance.CreatePanel("GUI-Panel-Icon", new Vector2(-55f, -15f), iconTex, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false );
			AddChild(m_icon);
            // The icon starts at 70% scale, and SetIconScale can replace it.
            m_icon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		}

		// The cost starts as the caller's string and SetCost later overwrites it.
		m_costText = SceneManager.Instance.CreateText("GUI-Text-Cost", cost, new Vector2(0f, -15f), SceneText.DefaultFont, 1, 24, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		AddChild(m_costText);
	}

	/// <summary>
	/// Any cost of zero or less, negatives included, shows the uppercased localized free text and
	/// hides the icon. For example, SetCost(0) shows the free text, and SetCost(250) shows "250"
	/// and reactivates the icon.
	/// </summary>
	public void SetCost( int cost )
	{
		if ( cost <= 0 )
		{
			if ( m_icon != null )
				m_icon.SetActive( false );
			m_costText.GetComponent<GUILiteText>().SetText(SceneText.Localized.Shop_Free.ToUpper());

		}
		else
		{
			if ( m_icon != null )
				m_icon.SetActive( true );
			m_costText.GetComponent<GUILiteText>().SetText(cost.ToString());
		}
	}
    public void LoadIconTex(string texture)
    {
        m_icon.GetComponent<GUILitePanel>().LoadTexture(texture);
    }

    public void SetIconScale(Vector3 scale)
    {
        m_icon.transform.localScale = scale;
    }

    /// <summary>
    /// After the base disable, the icon, label and cost are each tinted 0.5 grey. Both texts are
    /// used without a null check, so Init must already have run.
    /// </summary>
    public override void Disable( bool setColorForAllChildren = false )
    {
        base.Disable( setColorForAllChildren );

        if ( m_icon != null )
            m_icon.GetComponent<Image>().color = new Color( 0.5f, 0.5f, 0.5f );

        m_buttonText.GetComponent<Text>().color = new Color( 0.5f, 0.5f, 0.5f );
        m_costText.GetComponent<Text>().color = new Color( 0.5f, 0.5f, 0.5f );
    }

    /// <summary>
    /// Sets back the full white that Disable replaced.
    /// </summary>
    public override void Enable( bool setColorForAllChildren = false )
    {
        base.Enable( setColorForAllChildren );

        if ( m_icon != null )
            m_icon.GetComponent<Image>().color = new Color( 1f, 1f, 1f );
        m_costText.GetComponent<Text>().color = Color.white;
        m_buttonText.GetComponent<Text>().color = Color.white;
    }

    /// <summary>
    /// If the shine is visible, the button image is at alpha 0, so it is made opaque before the
    /// shine is destroyed. Otherwise the button would stay invisible.
    /// </summary>
    public void DisableButtonAnimation()
    {
        if (m_buttonAnimation != null && m_buttonAnimation.activeSelf)
        {
            GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        Destroy(m_buttonAnimation);
    }

    /// <summary>
    /// Returns at once if the shine already exists, so repeated calls create at most one. The shine
    /// is built from eight frame textures, the cooldown is reset, and the button image is hidden.
    /// Playback then starts from frame 0. The last-frame callback only deactivates the shine, so
    /// Update can reuse it.
    /// </summary>
    public void EnableButtonAnimation()
    {
        if (m_buttonAnimation != null)
        {
            return;
        }

        m_buttonAnimation = SceneManager.Instance.CreateAnimatedPanel("GUI-Panel-ButtonShine", new Vector2(0, 0),
            new List<string> { "Textures/GUI/Common/Currency Button Animation/button_purchase_currency0001", 
				"Textures/GUI/Common/Currency Button Animation/button_purchase_currency0002", 
				"Textures/GUI/Common/Currency Button Animation/button_purchase_currency0003", 
				"Textures/GUI/Common/Currency Button Animation/button_purchase_currency0004", 
				"Textures/GUI/Common/Currency Button Animation/button_purchase_currency0005", 
				"Textures/GUI/Common/Currency Button Animation/button_purchase_currency0006", 
				"Textures/GUI/Common/Currency Button Animation/button_purchase_currency0007", 
				"Textures/GUI/Common/Currency Button Animation/button_purchase_currency0008" }, 10, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE);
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
    /// The cooldown keeps counting while the shine plays, because it restarts from zero when play
    /// starts. A replay therefore begins about 12 seconds after the previous one began. The frame
    /// that triggers a replay adds no deltaTime.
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
