using UnityEngine;

/// <summary>
/// Reveals purchased darklets one at a time on a timer; the last entry in mPurchasedNewDarklets is
/// always the bonus piece, so the grid holds Count - 1 portraits.
/// </summary>
public class ShopPurchaseAnimation : MonoBehaviour 
{
	//floats
	private float m_RevealTimer = 1.2f;
	
	//game objects
	private GameObject			m_background;
	private GameObject			m_container;
	private GameObject			m_bonusGachaIcon;
	private GameObject[]		m_portraitList;
	
	//ints
	private int	m_revealedDarkletCount = 0;
	
	//bool
	public bool m_isRevealingDarklets = false;
	
	//update is called every frame
	void Update () 
	{
		if(m_isRevealingDarklets == true)
		{
			// The first reveal waits 1.2 seconds, every later one 0.75 seconds.
			if(m_RevealTimer <= 0.0f)
			{
				m_RevealTimer = 0.75f;
				RevealDarklet(m_revealedDarkletCount);
				// RevealDarklet has already incremented the count, so this removes the purchase
				// button for the darklet just revealed.
				GameObject.Destroy(GameObject.Find("GUI-Button-Purchase-" + (m_revealedDarkletCount - 1)));
				
				// Stops once the bonus piece (index Count - 1) has been revealed, because the
				// count then equals Count.
				if(m_revealedDarkletCount == PlayerSettings.mPurchasedNewDarklets.Count)
				{
					m_isRevealingDarklets = false;
				}
			}
			else
			{
				m_RevealTimer -= Time.deltaTime;
			}
		}
	}
	
	#region Getters/Setters
	public int RevealedDarkletCount { get { return m_revealedDarkletCount; } }
	#endregion
	
	// Event called when this script becomes active
	void OnEnable()
	{
		
	}
	
	/// <summary>
	/// Builds out the gameobjects that comprise the animation framework
	/// </summary>
	/// <param name="gachaGroup">Which group is being displayed</param>
    public void StartPurchaseAnimation(GachaGroups gachaGroup)
    {	
		// Both must be reset here so Update starts revealing from index 0 on the next frame.
		m_revealedDarkletCount = 0;
		m_isRevealingDarklets = true;
		
		m_background = SceneManager.Instance.CreatePanel("GUI-Panel-AnimationBackground", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_semi_transparent", 50, GUIStretchType.FILL, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		m_container = SceneManager.Instance.CreatePanelContainer("GUI-Container-ShopAnimation", Vector2.zero, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		m_background.GetComponent<GUILite>().AddChild(m_container);
		
		GameObject popupBG = SceneManager.Instance.CreateDynamicPanel("GUI-Panel-PopUpBG", new Rect(0, 0, 680, 465), SceneText.Localized.Shop_AcquiredText, 6, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
		m_container.GetComponent<GUILite>().AddChild(popupBG);
		
		Texture2D emptyTexture = Resources.Load<Texture2D>("Textures/GUI/Gacha/Shop/portrait_empty");
		
		// Width of a full row: five portraits plus 40 units of gaps, which is four 10-unit gaps;
		// used to centre the row on x = 0.
		float portraitLeftPass = 5 * emptyTexture.width + 40;
		
		// One slot fewer than the purchase count, because the final entry shows on
		// m_bonusGachaIcon instead of a grid slot.
		m_portraitList = new GameObject[PlayerSettings.mPurchasedNewDarklets.Count - 1];
		
		int xIndex = 0;
		int yIndex = 0;
		for(int i = 0; i < PlayerSettings.mPurchasedNewDarklets.Count - 1; i++)
		{
			// Columns are spaced by width + 10, shifted by half a width so each portrait is placed
			// by its centre; with width 100 the row spans 540 and column 0 sits at -220.
			float xPos = -(portraitLeftPass / 2.0f) + (emptyTexture.width + 10) * xIndex + emptyTexture.width / 2.0f;
			float yPos = 5.0f - (emptyTexture.width + 10) * yIndex;
			
			GameObject emptyPortrait = SceneManager.Instance.CreatePanel("GUI-Panel-Purchase-" + i, new Vector2(xPos, yPos), "Textures/GUI/Gacha/Shop/portrait_empty", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
			popupBG.GetComponent<GUILite>().AddChild(emptyPortrait);
			emptyPortrait.transform.localScale = Vector3.one;
			m_portraitList[i] = emptyPortrait;
			
			xIndex++;
			// Wraps after five columns (xIndex 0 to 4) and moves down one row.
			if(xIndex > 4)
			{
				xIndex = 0;
				yIndex++;
			}
		}

		DarkletInstance bestDarklet = GachaManager.Instance.GachaBestRankDarklet(gachaGroup);
		
		ResourceType bonusCurrency = ResourceType.NONE;
		// Ranks not listed here leave bonusCurrency as NONE.
		switch(bestDarklet.Rank)
		{
		case Darklet_Data.Ranks.C:
			bonusCurrency = ResourceType.COMMON_GACHA;
			break;
		case Darklet_Data.Ranks.B:
			bonusCurrency = ResourceType.UNCOMMON_GACHA;
			break;
		case Darklet_Data.Ranks.A:
			bonusCurrency = ResourceType.PREMIUM_GACHA;
			break;
		}
		
		m_bonusGachaIcon = SceneManager.Instance.CreateItemPanel("GUI-Panel-BonusGacha", new Vector2(0, -375), bonusCurrency, 4, GUIAnchorPoint.MIDDLE_MIDDLE, 0, false, false, false, GUIShopState.None);
		popupBG.GetComponent<GUILite>().AddChild(m_bonusGachaIcon);
		m_bonusGachaIcon.transform.localScale = Vector3.one;
		
		GameObject bonusGachaText = SceneManager.Instance.CreateOutlinedText("GUI-Text-BonusGacha", SceneText.Localized.Shop_BonusMorph.ToUpper(), new Vector2(0, -72.5f), SceneText.DefaultFont, 1, 36, GUIAnchorPoint.TOP_MIDDLE, false);
		m_bonusGachaIcon.GetComponent<GUILite>().AddChild(bonusGachaText);
		m_bonusGachaIcon.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// starts the animation sequence for a singular darklet
	/// </summary>
	public void RevealSingularDarklet()
	{
		// Counting one as revealed lets Resume return false when only one darklet was bought.
		m_revealedDarkletCount = 1;
		//reveal details on darklet in center
		GetComponent<SceneShop>().RevealNewDarklet(PlayerSettings.mPurchasedNewDarklets[0]);
	}
	
	/// <summary>
	/// Starts the reveal animation sequence.
	/// </summary>
	/// <param name='index'>
	/// Which reveal index we are on
	/// </param>
	private void RevealDarklet(int index)
	{
		// Incremented before any check, so Update's end test and Resume both see this index as
		// revealed.
		m_revealedDarkletCount++;
		//check to see if we're done or if we should pause for input/scroll
		if(index < PlayerSettings.mPurchasedNewDarklets.Count - 1 && PlayerSettings.mPurchasedDarkletsFirst[index] == true)
		{
			// A darklet kind seen for the first time pauses the sequence until Resume is called;
			// the bonus index never pauses here.
			m_isRevealingDarklets = false;
			
			//update any other darklets that are the same make so we don't have two entries that show up as "first"
			for(int i = index + 1; i < PlayerSettings.mPurchasedNewDarklets.Count - 1; i++)
			{
				// Only the first of several same-type darklets in this purchase stops for details.
				if(PlayerSettings.mPurchasedNewDarklets[index].DarkletTypeID == PlayerSettings.mPurchasedNewDarklets[i].DarkletTypeID)
				{
					PlayerSettings.mPurchasedDarkletsFirst[i] = false;
				}
			}
			
			//reveal details on darklet in center
			GetComponent<SceneShop>().RevealNewDarklet(PlayerSettings.mPurchasedNewDarklets[index]);
		}
		else
		{
			AudioManager.Instance.PlayOnce(118, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		}
		
		//this is the bonus gacha piece
		GameObject emptyPortrait = index == PlayerSettings.mPurchasedNewDarklets.Count - 1 ? m_bonusGachaIcon : m_portraitList[index];
		
		//create the backgrounds
		GameObject portraitSparkles = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletSparkles-" + index, Vector2.zero, "Textures/GUI/InGame/Results/sparkles_many", 5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		// Effects go under the portrait's parent and copy its anchored position, so they stay in
		// place after the portrait is destroyed.
		emptyPortrait.transform.parent.gameObject.GetComponent<GUILite>().AddChild(portraitSparkles);
		portraitSparkles.GetComponent<RectTransform>().anchoredPosition = emptyPortrait.GetComponent<RectTransform>().anchoredPosition;
		portraitSparkles.GetComponent<GUILite>().AddScaling(0.75f, 0.05f, 0.33f, Easing.TYPE.LERP);
		portraitSparkles.GetComponent<GUILitePanel>().FadeIn(3.0f, 1, false);
		portraitSparkles.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		
		GameObject portraitGlow = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletGlow-" + index, Vector2.zero, "Textures/GUI/Gacha/Inventory/portrait_glow", 5, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		emptyPortrait.transform.parent.gameObject.GetComponent<GUILite>().AddChild(portraitGlow);
		portraitGlow.GetComponent<RectTransform>().anchoredPosition = emptyPortrait.GetComponent<RectTransform>().anchoredPosition;
		// The bonus icon keeps full scale; grid portraits use 0.825 to match the revealed portrait
		// size.
		portraitGlow.transform.localScale = index == PlayerSettings.mPurchasedNewDarklets.Count - 1 ? Vector3.one : new Vector3(0.825f, 0.825f, 0.825f);
		portraitGlow.GetComponent<GUILitePanel>().FadeIn(4.0f, 1, false);
		portraitGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
			
		// Runs when the glow fade-in ends; the bonus branch tears down the whole overlay, so it
		// must be the last reveal.
		portraitGlow.GetComponent<GUILitePanel>().OnFadeEnd(delegate() 
		{ 	
			//is this the bonus icon we're revealing?
			if(index == PlayerSettings.mPurchasedNewDarklets.Count - 1)
			{
				portraitSparkles.GetComponent<GUILite>().StopAllAnimations();
				GameObject.Destroy(m_background);
				
				//reveal details on bonus
				GetComponent<SceneShop>().RevealNewDarklet(PlayerSettings.mPurchasedNewDarklets[index]);
			}
			else
			{
				//turn off the glow
				portraitGlow.GetComponent<GUILitePanel>().AddScaling(1.0f, 1.5f, 0.25f, Easing.TYPE.LERP);
				portraitGlow.GetComponent<GUILitePanel>().FadeOut(4.0f, -1, false);
				portraitGlow.GetComponent<GUILitePanel>().OnScaleEnd(delegate()
				{
					GameObject.Destroy(portraitGlow);
				});
				
				GameObject.Destroy(portraitSparkles);
				
				//create the darklet portrait
				GameObject darkletPortrait = SceneManager.Instance.CreatePanel("GUI-Panel-DarkletPortrait-" + index, Vector2.zero, "", 4, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
				emptyPortrait.transform.parent.gameObject.GetComponent<GUILite>().AddChild(darkletPortrait);
				darkletPortrait.GetComponent<RectTransform>().anchoredPosition = emptyPortrait.GetComponent<RectTransform>().anchoredPosition;
				PlayerSettings.mPurchasedNewDarklets[index].GetPurchaseAnimation(darkletPortrait);
				darkletPortrait.transform.localScale = new Vector3(0.825f, 0.825f, 0.825f);
					
				// The empty placeholder is removed only after the real portrait takes its
				// position.
				GameObject.Destroy(emptyPortrait);
				
				//the AddChild function leaves off the file extension on the newly loaded material, so anything that is -nonmultifileformat
				// will have the tacked on extension again. This can be disastrous.. this is a hack to deal with it.
				string lookupStr = PlayerSettings.mPurchasedNewDarklets[index].SpriteNames[1];
				if(lookupStr.IndexOf('.') != -1)
				{
					lookupStr = lookupStr.Substring(0, lookupStr.IndexOf('.'));
				}
			}
		});
	}
	
	/// <summary>
	/// Returns true and restarts the timed reveals while entries remain; false means the sequence
	/// has finished.
	/// </summary>
	public bool Resume()
	{
		//do we have more to reveal?
		if(m_revealedDarkletCount < PlayerSettings.mPurchasedNewDarklets.Count)
		{
			m_isRevealingDarklets = true;
			return true;
		}
		
		return false;
	}
}
