using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;
//TMP using Helpers;
//TMP using VelvavanEnums;
using System.Linq;

/// <summary>
/// Button built on GUILiteImage that reports press, release and hold to
/// SceneManager.Instance.CurrentScene and shows an optional tooltip panel while pressed.
/// </summary>
public class GUILiteButton : GUILiteImage
{
	private const float M_PRESSHOLD_DURATION = 0.5f;	// time in s, for button to be holded

	/// <summary>
	/// DOWN is set on press and returns to UP on release, on pointer exit, or when the scene
	/// accepts a hold.
	/// </summary>
	public enum BUTTONSTATE{UP,DOWN};
	/// <summary>
	/// Enabled state from before the tutorial pointer was placed, used by DestroyPointer to restore
	/// it.
	/// </summary>
	private bool m_wasEnabled;
	private GameObject m_tooltipPanel;
	private GameObject m_tooltipContent;
	
	private BUTTONSTATE m_state = BUTTONSTATE.UP;
	private Button m_guiButton;
	[Header("Button Pointers")]
	[SerializeField] protected GameObject m_buttonTxt;
	
	#region Properties (Getter/Setter)
	/// <summary>
	/// Gets the button text.
	/// </summary>
	/// <returns>The button text.</returns>
	public GameObject ButtonText
	{
		get
		{
			return m_buttonTxt;
		}
	}
	/// <summary>
	/// Lazy getter: reading this before Awake adds the Button and click triggers through
	/// SetUpButton.
	/// </summary>
	public Button GUIButton{
		get	{
			if(m_guiButton == null) SetUpButton();
				
			return m_guiButton;
		}
	}
	#endregion

    public override void Awake()
    {
        base.Awake();

        // Falls back to the image's current sprite so Enable has a sprite to restore.
        if (m_spriteNormal == null)
        {
            m_spriteNormal = GUIImage.sprite;
        }

        SetUpButton();

		// default settings
		m_state = BUTTONSTATE.UP;
	}

	#region Initialisation (Without tooltip)
	/// <summary>
	/// Inits the button properties
	/// </summary>
	/// <param name="id">GameObject ID.</param>
	/// <param name="pos">Position.</param>
	/// <param name="textureNormal">Texture normal, normal texturestring (Note: Texture locations must be from Assets/Resources/Textures).</param>
	/// <param name="depth">Depth, (is depth)</param>
	/// <param name="stretch">Stretch type.</param>
	public void Init(string id,Vector2 pos, string textureNormal, int depth, GUIStretchType stretch, GUIAnchorPoint anchor, bool isLoadFromAssetBundle = false)
	{
		Init(id, pos, textureNormal, depth, stretch, anchor, isLoadFromAssetBundle, false);
	}
	#endregion

	#region Initialisation (With tooltip)
	/// <summary>
	/// Initialize to make button showable
	/// </summary>
	/// <param name="id"> identification for the button</param>
	/// <param name="pos"> textureposition in twodimensionalspace (X,Y)</param>
	/// <param name="textureNormal"> the texture that will appear when button is enabled</param>
	/// <param name="depth"> the depth that determines nearness(0,...,100)</param>
	/// <param name="tooltip"> the text shown in the tooltip panel</param>
	/// <param name="tooltipPos"> the tooltip panel position in the scene</param>
	/// <param name="tooltipFontSize"> size of the text shown in the tooltip panel</param>
	/// <param name="isFullSized"> (true) if the tooltip panel is sized normally(tall), (false) if the tooltip panel is sized smaller(not tall)</param>
	/// <param name="isCentered"> (true) if the textureNormal is the anchor, (false) if stretches the panel from left to right</param>
	public void Init(string id, Vector2 pos,
        string textureNormal, int depth,
        GUIStretchType stretch, GUIAnchorPoint anchor,
        string tooltip, Vector2 tooltipPos, int tooltipFontSize,
        bool isFullSized, bool isCentered)
    {

		// Tooltip buttons never load their texture from an asset bundle.
		Init(id, pos, textureNormal, depth, stretch, anchor, false, false);

		InitTooltip(isCentered, tooltipPos, isFullSized, tooltip, tooltipFontSize);
    }
    #endregion

    #region Initialisation (Dual Texture Button)
    /// <summary>
    /// Inits properties of GUI button capable of healding multiple textures
    /// </summary>
    /// <param name="id">GameObject ID.</param>
    /// <param name="pos">Position.</param>
    /// <param name="textureNormal">Texture normal, normal texturestring (Note: Texture locations must be from Assets/Resources/Textures).</param>
    /// <param name="textureDisabled">Texture disabled, disabled texturestring (Note: Texture locations must be from Assets/Resources/Textures).</param>
    /// <param name="depth">Depth, (is depth)</param>
    public void Init(string id,Vector2 pos, string textureNormal, string textureDisabled, int depth, GUIStretchType stretch, GUIAnchorPoint anchor)
	{
		Init(id, pos, textureNormal, depth,stretch, anchor, false);

		LoadTexture(textureNormal, textureDisabled);
	}
	
	/// <summary>
	/// Inits properties of GUI button capable of healding multiple textures
	/// </summary>
	/// <param name="id">GameObject ID.</param>
	/// <param name="pos">Position.</param>
	/// <param name="textureNormal">Texture normal, normal texturestring (Note: Texture locations must be from Assets/Resources/Textures).</param>
	/// <param name="textureDisabled">Texture disabled, disabled texturestring (Note: Texture locations must be from Assets/Resources/Textures).</param>
	/// <param name="textureActive">Texture active, active texturestring (Note: Texture locations must be from Assets/Resources/Textures).</param>
	/// <param name="depth">Depth, (is depth)</param>
	public void Init(string id,Vector2 pos, string textureNormal, string textureDisabled, string textureActive, int depth, GUIStretchType stretch, GUIAnchorPoint anchor)
	{
		Init(id, pos, textureNormal, depth, stretch, anchor, false);
		
		LoadTexture(textureNormal, textureDisabled, textureActive);
	}
	#endregion

	#region Initialisation (Rect)
	/// <summary>
	/// Inits the button from a rectangle, loading the sprite from Resources
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="rect">Rectangle.</param>
	/// <param name="textureString">Texture string.</param>
	/// <param name="depth">Depth.</param>
	public void Init(string id, Rect rect, string textureString, int depth, GUIStretchType stretchType, GUIAnchorPoint anchor)
	{
		Sprite spriteTexture = Resources.Load<Sprite>(textureString);
		base.Init(id, rect.position, spriteTexture, depth, stretchType, anchor);

		// Size is set after base.Init so the rect's width and height are the final size.
		RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
		RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);
	}
	#endregion

	public void InitTooltip(bool isCentered, Vector2 tooltipPos, bool isFullSized,
		string tooltip, int tooltipFontSize, bool isReflected = false, TextAnchor anchor = TextAnchor.MiddleCenter)
	{
		//Text content
		Rect toolTipTextRect = isCentered ? new Rect(0f, 5f, 300f, 100f) : new Rect(0f, 5f, 390f, 135f);
		GameObject toolTipContent = SceneManager.Instance.CreateText("GUI-Text-Tooltip", tooltip, toolTipTextRect,
		                                                             SceneText.DefaultFont, 1, tooltipFontSize,
		                                                             anchor, GUIAnchorPoint.MIDDLE_MIDDLE);

		// The overload assigns m_tooltipContent, which the best-fit lines below depend on.
		InitTooltip(isCentered, tooltipPos, isFullSized, toolTipContent, isReflected);

		if(!isFullSized)
		{
			m_tooltipContent.GetComponent<Text>().resizeTextForBestFit = true;
			// Best fit with the maximum equal to the font size lets text only shrink below
			// tooltipFontSize, never grow past it.
			m_tooltipContent.GetComponent<Text>().resizeTextMaxSize = m_tooltipContent.GetComponent<Text>().fontSize;
		}
		
		m_tooltipPanel.SetActive(false);
	}

	public void InitTooltip(bool isCentered, Vector2 tooltipPos,
		                    bool isFullSized, GameObject content, bool isReflected = false)
	{
		//Panel
		string bgPath = isCentered ? "Textures/GUI/Common/popup_tooltip" : "Textures/GUI/Gacha/Common/popup_leaderskills";
		m_tooltipPanel = SceneManager.Instance.CreatePanel("GUI-Panel-Tooltip", tooltipPos, bgPath, 80, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.TOP_MIDDLE);

		AddChild(m_tooltipPanel);
		m_tooltipContent = content;
		
		// Small panels are drawn at 60 percent. With isReflected also set, the scale below
		// replaces this one.
		if(!isFullSized) m_tooltipPanel.transform.localScale = new Vector3(.6f, .6f, .6f);
		
		//Make tooltip stretch from left to right
		if(isReflected)
		{
			// Mirrors the panel horizontally. The content is mirrored again so the text reads
			// normally, since -1 times -1 gives 1.
			m_tooltipPanel.transform.localScale = new Vector3(-1f, 1f, 1f);
			m_tooltipPanel.GetComponent<GUILite>().AddChild(content);
			content.transform.localScale = new Vector3(-1f, 1f, 1f);
		}else{
			m_tooltipPanel.GetComponent<GUILite>().AddChild(content);
		}
		
		// Kept hidden until ShowToolTip runs on press.
		m_tooltipPanel.SetActive(false);
	}
	
	#region (De)Activation
	/// <summary>
	/// Enable the button, allowing user to interact with it and changing its look to an enabled one
	/// </summary>
	public virtual void Enable(bool setColorForAllChildren = false){
		GUIButton.interactable = true;
		m_bEnabled = true;
		if(m_spriteNormal != null) GUIImage.sprite = m_spriteNormal;

		if(m_buttonTxt != null)
		{
			Color newColor = m_buttonTxt.GetComponent<Text>().color;
			// Text alpha is 1 when enabled and 0.8 when disabled.
			newColor.a = 1;
			m_buttonTxt.GetComponent<Text>().color = newColor;
		}

		if(setColorForAllChildren) SetColorOfSelfAndChildren(Color.white, true);
	}

	/// <summary>
	/// Disables the button, disallowing user to interact with it and changing its look to a disabled one
	/// </summary>
	public virtual void Disable(bool setColorForAllChildren = false){
		GUIButton.interactable = false;
		m_bEnabled = false;
		NewAmount = 0;

		if(m_spriteDisabled != null) GUIImage.sprite = m_spriteDisabled;

		if(m_buttonTxt != null)
		{
			Color newColor = m_buttonTxt.GetComponent<Text>().color;
			newColor.a = 0.8f;
			m_buttonTxt.GetComponent<Text>().color = newColor;
		}

		if(setColorForAllChildren) SetColorOfSelfAndChildren(new Color(.5f, .5f, .5f), true);
	}
	#endregion
	
	#region Text
	public void SetButtonTextGob(GameObject text)
	{
		m_buttonTxt = text;

		// Button texts are shown in capital letters
		string str = m_buttonTxt.GetComponent<Text>().text;
		m_buttonTxt.GetComponent<GUILiteText>().SetText(str.ToUpper());
	}
	#endregion
	
	#region Extra Utilities 
	/// <summary>
	/// Sets the button state to be (non)toggable.
	/// </summary>
	/// <param name="isDualTexture">True of you want button to toggling appearance sets (active/passive)</param>
	public void SetAsDualTextureButton(bool isDualTexture)
	{
		if(isDualTexture)
		{
			// Needs the active sprite loaded first, as the three-texture Init does. Otherwise it
			// logs in debug builds and leaves the transition unchanged.
			if(m_spriteActive == null)
			{
				if(Debug.isDebugBuild) Debug.LogError("Active texture not loaded");
				return;
			}
			
			// SetButtonAsActive checks this transition to choose between swapping sprites and
			// tinting.
			GUIButton.transition = Selectable.Transition.SpriteSwap;
			
			SpriteState spriteState = GUIButton.spriteState;
			spriteState.pressedSprite = m_spriteActive;
			
			GUIButton.spriteState = spriteState;
		}else{
			GUIButton.transition = Selectable.Transition.ColorTint;
		}
	}
	
	/// <summary>
	/// Sets the button to be active[], default color is white, active is grey
	/// </summary>
	/// <param name="isActive"> true = make button active, false = back to normal settings</param>
	public virtual void SetButtonAsActive(bool isActive, bool setColorForAllChildren = false)
	{	
		// Non-interactable buttons are left untouched, so the disabled look is not overwritten.
		if(GUIButton.interactable == true)
		{
			// If button is of the dual State setting, then we toggle between dual texture states
			// Else we change the color tint to grey
			if(isActive)
			{
				if(GUIButton.transition == Selectable.Transition.SpriteSwap)
				{
					GUIImage.sprite = m_spriteActive;
				}else{
					ColorBlock newColor = GUIButton.colors;
					newColor.normalColor = new Color(.6f, .6f, .6f, 1);
					// Highlighted is kept equal to normal so hovering does not change the tint.
					newColor.highlightedColor = newColor.normalColor;
					
					GUIButton.colors = newColor;
				}

				if(setColorForAllChildren) SetColorOfSelfAndChildren(new Color(.6f, .6f, .6f, 1), true);
			}else{
				if(GUIButton.transition == Selectable.Transition.SpriteSwap)
				{
					GUIImage.sprite = m_spriteNormal;
				}else{
					ColorBlock newColor = GUIButton.colors;
					newColor.normalColor = Color.white;
					newColor.highlightedColor = newColor.normalColor;
					
					GUIButton.colors = newColor;
				}

				if(setColorForAllChildren) SetColorOfSelfAndChildren(Color.white, true);
			}

		if(m_buttonTxt != null)
		{
			// The red channel of the tint becomes the text alpha. White gives 1, and the 0.6 grey
			// gives 0.6.
			float prevAlpha = GUIButton.colors.normalColor.r;
			m_buttonTxt.GetComponent<GUILiteText>().SetColor(new Color(1, 1, 1, prevAlpha));
		}
		}
	}

	public void SetButtonColor(Color color)
	{
		ColorBlock newColor = GUIButton.colors;
		newColor.normalColor = color;
		newColor.highlightedColor = newColor.normalColor;
		GUIButton.colors = newColor;

		if(m_buttonTxt != null)
		{
			// Same red-to-alpha rule. A tint of (0.2, 1, 1) gives text alpha 0.2.
			float prevAlpha = GUIButton.colors.normalColor.r;
			m_buttonTxt.GetComponent<GUILiteText>().SetColor(new Color(1, 1, 1, prevAlpha));
		}
	}
	#endregion
	
	#region Tutorial Pointer
	public override void SetTutorialPointer(bool isPointingUp)
	{
		base.SetTutorialPointer(isPointingUp);
		
		// The button is enabled while the tutorial pointer is on it. If the button was disabled,
		// its previous state is remembered so that it can be restored when the pointer is destroyed.
		m_wasEnabled = m_bEnabled;
		if(!m_bEnabled) Enable(setColorForAllChildren:true);
	}

	protected override void DestroyPointer()
	{
		base.DestroyPointer();
		
		// Reading GUIButton here runs SetUpButton if no Button is cached yet.
		if(!m_wasEnabled && GUIButton != null) Disable(setColorForAllChildren:true);
	}
	#endregion
	
	public void AddClickListener(UnityAction call)
	{
		GUIButton.onClick.AddListener(call);
	}

	#region Button Events
	/// <summary>
	/// Handler for when normal button is pressed down
	/// </summary>
	void OnPointerDown()
	{
		// Presses on a non-interactable button reach neither the scene nor the hold timer.
		if(GUIButton.interactable)
		{
			SceneManager.Instance.CurrentScene.GUIButtonDownHandler(gameObject);
			
			m_state = BUTTONSTATE.DOWN;

			// A coroutine cannot be started on an inactive object, so the hold timer and tooltip
			// are skipped then.
			if(gameObject.activeInHierarchy)
			{
				// Started by name so StopCoroutine("StartHoldTimer") can cancel it. Both strings
				// must match the method name.
				StartCoroutine("StartHoldTimer");
				ShowToolTip();
			}
		}
	}
	
	/// <summary>
	/// Handler for when normal button is released
	/// </summary>
	void OnPointerUp()
	{
		if(GUIButton.interactable)
		{
			// Release reports up only if this button recorded the press. After a hold the scene
			// accepted, no up event is sent.
			if(m_state == BUTTONSTATE.DOWN)
			{
				m_state = BUTTONSTATE.UP;
				SceneManager.Instance.CurrentScene.GUIButtonUpHandler(gameObject);
				
				StopCoroutine("StartHoldTimer");
				
				HideToolTip();
			}
		}
	}

	/// <summary>
	/// Leaving the button cancels the hold and tooltip without reporting up to the scene.
	/// </summary>
	void OnPointerExit()
	{
		if(GUIButton.interactable)
		{
			if(m_state == BUTTONSTATE.DOWN)
			{
				StopCoroutine("StartHoldTimer");
				m_state = BUTTONSTATE.UP;
				HideToolTip();
			}
		}
	}
	#endregion
	
	#region Tool Tip
	private IEnumerator StartHoldTimer()
	{
		// The hold fires after M_PRESSHOLD_DURATION, 0.5 s, of continuous press.
		yield return new WaitForSeconds(M_PRESSHOLD_DURATION);
		// A true return means the scene handled the hold.
		if(SceneManager.Instance.CurrentScene.GUIButtonHoldHandler(gameObject))
		{
			// Set the state back to up right away so that a subsequent press
			// does not find the state still down when this coroutine ends.
			m_state = BUTTONSTATE.UP;
			HideToolTip();
		}
	}
	
	private void ShowToolTip()
	{
		if (m_tooltipPanel != null){
			m_tooltipPanel.SetActive(true);
			m_tooltipPanel.GetComponent<GUILite>().FadeIn(7.5f, 1f, true);
			m_tooltipPanel.GetComponent<GUILite>().OnFadeEnd(delegate() {});
		}
	}
	
	private void HideToolTip()
	{
		if (m_tooltipPanel != null){
			m_tooltipPanel.GetComponent<GUILite>().FadeOut(7.5f, -1f, true);
			// The panel is deactivated only once the fade-out has finished.
			m_tooltipPanel.GetComponent<GUILite>().OnFadeEnd(showElementAfter: delegate() {		
				m_tooltipPanel.SetActive(false);
			});
		}
	}
	#endregion
	
	#region Initializer
	public void SetUpButton()
	{
		// An existing Button keeps its own colours. The defaults below apply only to a newly added
		// one.
		if(gameObject.GetComponent<Button>())
			m_guiButton = gameObject.GetComponent<Button>();
		else{
			m_guiButton = gameObject.AddComponent<Button>();
			ColorBlock colorB = GUIButton.colors;
			colorB.pressedColor = new Color(.5f, .5f, .5f, 1f);
			colorB.normalColor = new Color(1, 1, 1, 1f);
			colorB.highlightedColor = colorB.normalColor;
			colorB.disabledColor = new Color(.25f, .25f, .25f, 1f);
			// A zero fade duration makes the tint changes instant. Pressed is half grey and
			// disabled is quarter grey.
			colorB.fadeDuration = 0f;
			GUIButton.colors = colorB;
		}
		
		//Custom targeting code
		ClickTriggerHandler clickTriggerHandler;
		// An existing ClickTriggerHandler is reused rather than duplicated.
		if(gameObject.GetComponent<ClickTriggerHandler>())
			clickTriggerHandler = gameObject.GetComponent<ClickTriggerHandler>();
		else
			clickTriggerHandler = gameObject.AddComponent<ClickTriggerHandler>();
		
		// Each call appends three more entries (down, up, exit) to the trigger list.
		ClickTriggerHandler.TriggerEvent pointerDownCallback = new ClickTriggerHandler.TriggerEvent();
		pointerDownCallback.AddListener((eventData) => OnPointerDown());
		ClickTriggerHandler.Entry pointerDownEntry = new ClickTriggerHandler.Entry { callback = pointerDownCallback, eventID = ClickTriggerHandler.ClickTriggerType.PointerDown };
		clickTriggerHandler.triggers.Add(pointerDownEntry);
		
		ClickTriggerHandler.TriggerEvent pointerUpCallback = new ClickTriggerHandler.TriggerEvent();
		pointerUpCallback.AddListener((eventData) => OnPointerUp());
		ClickTriggerHandler.Entry pointerUpEntry = new ClickTriggerHandler.Entry { callback = pointerUpCallback, eventID = ClickTriggerHandler.ClickTriggerType.PointerUp };
		clickTriggerHandler.triggers.Add(pointerUpEntry);
		
		ClickTriggerHandler.TriggerEvent pointerExitCallback = new ClickTriggerHandler.TriggerEvent();
		pointerExitCallback.AddListener((eventData) => OnPointerExit());
		ClickTriggerHandler.Entry pointerExitEntry = new ClickTriggerHandler.Entry { callback = pointerExitCallback, eventID = ClickTriggerHandler.ClickTriggerType.PointerExit };
		clickTriggerHandler.triggers.Add(pointerExitEntry);
	}
	#endregion
}
