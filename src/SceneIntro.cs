/*
 * Plays the intro comic page by page, then records the intro memories and moves to the first
 * tutorial level. Each page shows a dialogue text block followed by its image panels. Start shows
 * page 0's text. After that, the READY scene event starts a chain in which each panel's fade-in
 * end loads the next panel. When a page has no panels left, FadeOutPanels fades them all and
 * restarts the chain on the next page. Taps snap the current panel to full alpha, or hide the
 * panels that are fading out.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneIntro : SceneGUI
{
	private static readonly int PAGE_COUNT = 9;
	/// <summary>
	/// Divisor for the container scale in Start; panel positions and text rects are laid out
	/// against this comic width.
	/// </summary>
	private static readonly int COMIC_PIXEL_WIDTH = 614;
	
	/// <summary>
	/// Image panels per page, not counting the leading text block. Page 8 has 0 and shows only
	/// text, so m_panelPos needs eight rows while m_textRects has nine. The total is 14 images, so
	/// m_nextPanel loads textures 1 through 14.
	/// </summary>
	private int[] m_panelCount = { 2, 2, 3, 2, 2, 1, 1, 1, 0 };
	
	private GameObject m_container;
	private List<GameObject> m_screenPanels;
	
	/// <summary>
	/// GUIUpHandler reads this only while m_currentPanel is null, which is the window between
	/// FadeOutPanels and the next load.
	/// </summary>
	private bool m_isFadingOut;
	
	private int m_pageNum;
	/// <summary>
	/// Position within the page: 0 is the text block and 1..count are images. It is incremented
	/// after each load, so it passes the count once the page is complete.
	/// </summary>
	private int m_panelNum;
	/// <summary>
	/// Texture number for the next image; it keeps counting across pages instead of resetting.
	/// </summary>
	private int m_nextPanel;
	private GameObject m_currentPanel;
	
	// Top Left origin
	private Vector2[][] m_panelPos = { 
		new Vector2[] { new Vector2(0f, 289f), new Vector2(0f, 74f) },
		new Vector2[] { new Vector2(5f, -218f), 
			new Vector2(176f, -193f) 
		},
		new Vector2[] { new Vector2(-140f, 274f), 
			new Vector2(132f, 274f),
			new Vector2(0f, 14.5f)
		},
		new Vector2[] { new Vector2(-144f, -260f), 
			new Vector2(156.5f, -260f) 
		},
		new Vector2[] { new Vector2(-149f, 260.5f), 
			new Vector2(136f, 260.5f) 
		},
		new Vector2[] { new Vector2(0f, -142f) },
		new Vector2[] { new Vector2(0f, 225f) },
		new Vector2[] { new Vector2(0f, -162.5f) },
	};
	
	// Center origin
	private Rect[] m_textRects = {
		new Rect(0f, -218f, 572f, 342f),				// 1
		new Rect(0f, 181.5f, 572f, 409f),				// 2
		new Rect(0f, -260f, 572f, 262f),				// 3
		new Rect(0f, 142.5f, 572f, 495f),				// 4
		new Rect(0f, -142f, 572f, 497f),				// 5
		new Rect(0f, 260.5f, 572f, 260f),				// 6
		new Rect(0f, -162.5f, 572f, 456f),				// 7
		new Rect(0f, 225f, 572f, 330f),					// 8
		new Rect(0f, 0f, 572f, 819f),					// 9
	};
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		// OnDisable removes this listener, so OnSceneEvent only fires while the scene is enabled.
		Messenger.Listen(typeof(MessageSceneEvent), OnSceneEvent);
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		Messenger.Remove(typeof(MessageSceneEvent), OnSceneEvent);
	}

	public override void Start() 
	{
		// Setup scene manager
		if(!DDAssetBundleManager.Instance.HasLoaded)
			return;
			
		// Reached only once bundles are loaded; until then Start returns early and Update calls it
		// again each frame.
		AudioManager.Instance.PlayLoop((int)SoundNames.BGM_START, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);
		m_screenPanels = new List<GameObject>();
 		float scale = Screen.width / SceneManager.Instance.XScale;
 		
 		m_pageNum = 0;
 		m_panelNum = 0;
 		m_nextPanel = 1;
 		
		GameObject bg = SceneManager.Instance.CreatePanel("GUI-Panel-BlackBG", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_black", (int)GameLayer.GUI,GUIStretchType.FILL, GUIAnchorPoint.BOTTOM_LEFT, false, false);
		m_container = SceneManager.Instance.CreatePanelContainer("GUI-Container-Panels", Vector2.zero, (int)GameLayer.GUI, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		bg.GetComponent<GUILite>().AddChild(m_container);
		
		// Multiplies the existing scale, so the container's comic-pixel coordinates map onto the
		// screen-derived scale.
		m_container.transform.localScale *= scale / COMIC_PIXEL_WIDTH;
		
		AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		
		// Page 0's text appears without a fade, so no chain starts here; the READY event in
		// OnSceneEvent starts it.
		LoadNextPanel(false);
		
		m_IsInit = true;
	}
	
	void LoadNextPanel(bool isFadeIn)
	{
		// Check if this is the last panel
		if(m_panelNum > m_panelCount[m_pageNum]) {
			// Trace for page 0 (count 2): panelNum takes 0 for the text, then 1 and 2 for the
			// images, and the next call sees 3 > 2 and ends the page.
			++m_pageNum;
			m_panelNum = 0;
			
			// After page 8, pageNum becomes 9 and the else branch saves and loads tutorial level
			// 1. Otherwise the next load happens only in FadeOutPanels' callback, which is why
			// this branch returns.
			if(m_pageNum < PAGE_COUNT) {
				FadeOutPanels();
			} else {	
				// Manually reveal the first two memories
				SaveGameManager.Instance.SaveGame.UnlockMemory(WorldElements.Dark, 1, DarkMemoryType.INTRO);
				SaveGameManager.Instance.SaveGame.RevealAllUnlockedMemories(WorldElements.Dark, DarkMemoryType.INTRO);
				
				// Prepare to goto next scene
				SaveGameManager.Instance.SaveGame.CurrWorld = WorldElements.Tutorial;
				SaveGameManager.Instance.SaveGame.Save(true);
				LevelManager.Instance.Mode = EditMode.NONE;
				LevelManager.Instance.StartMode = StartModeType.DRAW;
				LevelManager.Instance.CurrentLevel = 1;
				SceneManager.Instance.GoToScene("SceneInGame", true, true);
			}
			return;
		}
		
		GameObject newPanel = null;
 		
		if(m_panelNum == 0) {
			
			newPanel = SceneManager.Instance.CreateText("GUI-Text-PageDialogue-"+m_pageNum, 
									TextManager.Instance.IntroDialogue[m_pageNum],
									m_textRects[m_pageNum], 
									SceneText.DefaultFont,
									(int)GameLayer.GUI, 
									48, 
									TextAnchor.MiddleCenter, 
				 					GUIAnchorPoint.MIDDLE_MIDDLE,
									false,
									false);
			
		} else {
			
			// Index 0 is the text, so image n of the page takes row entry n-1.
			newPanel = SceneManager.Instance.CreatePanel("GUI-Panel-Panel-" + m_panelNum + "-" + m_pageNum,					
				   m_panelPos[m_pageNum][m_panelNum - 1], 
				   "memories/mem-intro/" + m_nextPanel, 
				   (int)GameLayer.GUI, 
				   GUIStretchType.SQUARE_RATIO, 
				   GUIAnchorPoint.MIDDLE_MIDDLE, true, false);
			
			m_nextPanel++;
		}
		
		m_container.GetComponent<GUILite>().AddChild(newPanel);
		newPanel.transform.localScale = Vector3.one;
		
		m_panelNum++;
		m_currentPanel = newPanel;
		// Add the panel to list of current panels
		m_screenPanels.Add(newPanel);
		
		// Each faded-in panel loads the next one when its fade ends, so a page plays through
		// without input.
		if(isFadeIn) {
			// Play page turn sound
			AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			newPanel.GetComponent<GUILite>().FadeIn(0.5f, 1f, false);
			newPanel.GetComponent<GUILite>().OnFadeEnd(delegate() { LoadNextPanel(true); });
		}	
	}
	
	void FadeOutPanels()
	{
		this.m_isFadingOut = true;
		m_currentPanel = null;
		// Fade out all the screen panels
		foreach(GameObject panel in m_screenPanels) {
			panel.GetComponent<GUILite>().FadeOut(0.5f, -1f ,false);
			panel.GetComponent<GUILite>().OnFadeEnd(delegate() {});
		}
		
		// Once the first panel has faded completely out
		// Destroy all the panels currently on screen
		// Only load the next panel after destroying
		m_screenPanels[0].GetComponent<GUILite>().OnFadeEnd(delegate() {
			// Runs once the first panel's fade ends. Clearing the list ensures the next page
			// starts with only its own panels, and panelNum is already 0, so the load below shows
			// the new page's text.
			for(int i = 0; i < m_screenPanels.Count; ++i) {
					GameObject.Destroy(m_screenPanels[i]);
			}
			m_screenPanels.Clear();
			LoadNextPanel(true); 
		});
	}
	
	public void OnSceneEvent(Message m)
	{
		MessageSceneEvent message = (MessageSceneEvent)m;
	
		if(message.Event == SceneEvent.EXIT) {
			// Fades the BGM layer when the scene exits.
			new MessageMusicFade(false, 1f, 0f, SoundLayers.BGM);
		}

		if(message.Event == SceneEvent.READY) {
			LoadNextPanel(true);
		}
	}
	
	public override void GUIUpHandler() 
	{
		// A tap finishes the current panel's fade-in at once; its fade-end callback still drives
		// the sequence.
		if(m_currentPanel != null) {
			m_currentPanel.GetComponent<GUILite>().SetAlpha(1);
		// If we're currently fading out, hide all panels
		} else if(m_isFadingOut) {
			foreach(GameObject panel in m_screenPanels) {
				panel.GetComponent<GUILite>().SetAlpha(0);
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		Messenger.Update(Time.deltaTime);
		
		// Run first update
 		if(!m_IsInit) {
			// Start stays pending until the bundles load and m_IsInit is set.
			if(DDAssetBundleManager.Instance.HasLoaded)
 				Start();
			else
 				return;
 		}
	}
}
