/*
 * Plays the ending as a paged comic: each page opens with a dialogue text, then shows image panels
 * and sometimes extra text, each fading in and loading the next item when its fade ends. When a
 * page runs out of items, all of its panels fade out together and are destroyed, and the next page
 * begins. After the last page the game reveals the ending memories, saves and returns to the
 * lobby. Start builds the background and scaled container once asset bundles are loaded, Update
 * retries Start until then, and a READY scene event starts the fade chain after the first item is
 * shown unfaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneEnding : SceneGUI
{
	private const int COMIC_PIXEL_WIDTH = 614;
	/// <summary>
	/// Items per page after the leading dialogue, so a page shows m_panelCount+1 items. Pages 0, 4
	/// and 7 use one counted slot for an extra dialogue instead of an image.
	/// </summary>
	private int[] m_panelCount = {2,3,1,3,3,2,1,1,0,0};
	//Position of the panels
	private Vector2[][] m_panelPos = new Vector2[][]{
		new Vector2[]{new Vector2(0f,254f)},
		new Vector2[]{new Vector2(-165f,-1f),new Vector2(136.5f,-1f),new Vector2(0f,-254.5f)},
		new Vector2[]{new Vector2(0f,253.5f)},
		new Vector2[]{new Vector2(-99f,-9f),new Vector2(-119.5f,-262.5f),new Vector2(155f,-147.5f)},
		new Vector2[]{new Vector2(-140.5f,67f),new Vector2(132f,67f)},
		new Vector2[]{new Vector2(-145.5f,286.5f),new Vector2(123.5f,286.5f)},
		new Vector2[]{new Vector2(0f,-220f)},
	};
	//Position of the dialogues
	private Rect[] m_textRects = new Rect[]{
		new Rect(0, -25, 572, 248),
		new Rect(0,-273,572,248),
		new Rect(0,254,572,287),
		new Rect(0,-148.5f,572,497),
		new Rect(0,253.5f,572,287),
		new Rect(0,286.5f,572,222),
		new Rect(0,-220,572,354),
		new Rect(0,-116.75f,572,560.5f),
		new Rect(0,184,572,427),
		new Rect(0,204.75f,572,409.5f),
		new Rect(0,-204.75f,572,409.5f),
		new Rect(0,0,572,819),
		new Rect(0,0,572,819),
	};
	/// <summary>
	/// Pages 0 to 9 are shown; reaching page 10 ends the scene.
	/// </summary>
	private int PAGE_COUNT = 10;

	private GameObject m_container;
	/// <summary>
	/// m_panelNum is the index of the next item within the page; m_nextPanel is the 1-based image
	/// file number, counting across all pages.
	/// </summary>
	private int m_pageNum, m_panelNum, m_nextPanel;
	private GameObject m_currentPanel;

	private List<GameObject> m_screenPanels;
	private bool m_isFadingOut;

	public override void OnEnable()
	{
		base.OnEnable();
		Messenger.Listen(typeof(MessageSceneEvent), OnSceneEvent);
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		Messenger.Remove(typeof(MessageSceneEvent), OnSceneEvent);
	}
	
	public override void Start()
	{
		// Before bundles load nothing is built and m_IsInit stays false, so Update calls Start
		// again later.
		if(!DDAssetBundleManager.Instance.HasLoaded)
		{
			return;
		}
		
		AudioManager.Instance.PlayLoop(2, SoundLibrary.GetSoundLayerString(SoundLayers.BGM), false);
		
		//Create black Background first
		m_screenPanels = new List<GameObject>();
		// Example: a width of 1228 gives a container scale of 2, so the 614-pixel comic spans the
		// screen width.
		float width = Screen.width/SceneManager.Instance.XScale;
		m_pageNum = 0;
		m_panelNum = 0;
		m_nextPanel = 1;
		
		// BLACK BACKGROUND
		GameObject panel = SceneManager.Instance.CreatePanel("GUI-Panel-BlackBG", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_black", 1, 
		                                                     GUIStretchType.FILL, GUIAnchorPoint.BOTTOM_LEFT, false);
		// CONTAINER FOR ALL COMIC PANELS
		m_container = SceneManager.Instance.CreatePanelContainer("GUI-Container-Panels", Vector2.zero, 1,
		                                                     GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		panel.GetComponent<GUILite>().AddChild(m_container);

		//scale all panels so they fit perfectly fine
		m_container.transform.localScale *= (width/COMIC_PIXEL_WIDTH);
		
		//play ending sound sfx
		AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		// The first dialogue appears without a fade and sets no fade-end callback; the READY event
		// loads the next item and starts the chain.
		LoadNextPanel(false);
		m_IsInit = true;
	}
	
	// Create the next panel
	private void LoadNextPanel(bool isFadeIn)
	{
		// A page is finished once every item is used. Example: page 1 has count 3, so items 0 to 3
		// are shown and the page ends when m_panelNum reaches 4.
		if(m_panelNum > m_panelCount[m_pageNum])
		{
			//reset the panel
			m_pageNum++;
			m_panelNum = 0;
			// The counters already point at the next page's first item, which FadeOutPanels loads
			// once the old panels are gone.
			if(m_pageNum < PAGE_COUNT)
			{
				//FadeOut the panels first
				FadeOutPanels();
			}
			else
			{
				AudioManager.Instance.PlayOnce(303, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				SaveGameManager.Instance.SaveGame.RevealAllUnlockedMemories(WorldElements.Dark, DarkMemoryType.ENDING);
				SaveGameManager.Instance.SaveGame.Save(true);
				SaveGameManager.Instance.SaveGame.RequiresEndingPrompt = true;
				SceneManager.Instance.GoToScene("SceneLobby", true, false);
			}
			return;
		}
		GameObject panel = null;
		if(m_panelNum == 0)
		{
			// Dialogue indices 1, 6 and 10 belong to the extra dialogues of pages 0, 4 and 7, so
			// later pages skip past them. Example: page 5 gives 5+1+1 = 7.
			int textNum = m_pageNum;
			if(m_pageNum >= 1)
				textNum += 1;
			if(m_pageNum >= 5)
				textNum += 1;
			if(m_pageNum >= 8)
				textNum += 1;
			panel = SceneManager.Instance.CreateText("GUI-Text-PageDialogue-"+m_pageNum, 
			                                         TextManager.Instance.EndingDialogue[textNum], m_textRects[textNum], SceneText.DefaultFont, 1, 48, TextAnchor.MiddleCenter,
			                                         GUIAnchorPoint.MIDDLE_MIDDLE, false);
		}
		else if(m_pageNum == 0 && m_panelNum == 1)
		{
			panel = SceneManager.Instance.CreateText("GUI-Text-PageDialogue-"+m_pageNum, 
			                                         TextManager.Instance.EndingDialogue[(m_pageNum+1)], m_textRects[(m_pageNum+1)], SceneText.DefaultFont, 1, 48, TextAnchor.MiddleCenter,
			                                         GUIAnchorPoint.MIDDLE_MIDDLE, false);
		}
		else if(m_pageNum == 4 && m_panelNum == m_panelCount[m_pageNum]) //always checking for the last panel in the page (the page where it needs dialogue)
		{
			panel = SceneManager.Instance.CreateText("GUI-Text-PageDialogue-"+m_pageNum, 
			                                         TextManager.Instance.EndingDialogue[(m_pageNum+2)], m_textRects[(m_pageNum+2)], SceneText.DefaultFont, 1, 48, TextAnchor.MiddleCenter,
			                                         GUIAnchorPoint.MIDDLE_MIDDLE, false);
		}
		else if(m_pageNum == 7 && m_panelNum == 1)
		{
			panel = SceneManager.Instance.CreateText("GUI-Text-PageDialogue-"+m_pageNum, 
			                                         TextManager.Instance.EndingDialogue[(m_pageNum+3)], m_textRects[(m_pageNum+3)], SceneText.DefaultFont, 1, 48, TextAnchor.MiddleCenter,
			                                         GUIAnchorPoint.MIDDLE_MIDDLE, false);
		}
		else
		{
			// Image numbers 9 and 10 are shown as files 11 and 12, and 11 and 12 as files 9 and
			// 10, which swaps the images of pages 4 and 5.
			int nextPanel = m_nextPanel;
			//adjust panel number because some panels have been re-arranged
			if(m_nextPanel == 9 || m_nextPanel == 10)
			{
				nextPanel += 2;
			}
			else if(m_nextPanel == 11 || m_nextPanel == 12)
			{
				nextPanel -= 2;
			}
			int panelNum = m_panelNum;
			// Item 0 is the dialogue, so item 1 uses position 0; page 0 subtracts one more because
			// its first two items are both dialogue.
			if(m_pageNum == 0)
			{
				panelNum -= 1;
			}
			//create the panel
			panel = SceneManager.Instance.CreatePanel("GUI-Panel-Panel-"+m_panelNum+"-"+m_pageNum,  m_panelPos[m_pageNum][panelNum-1] , "memories/mem-ending/"+nextPanel, 1,
			                                          GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, true);
			m_nextPanel++;
		}
		
		m_container.GetComponent<GUILite>().AddChild(panel);
		panel.transform.localScale = Vector3.one;
		m_panelNum++;
		m_currentPanel = panel;
		m_screenPanels.Add(panel);
		
		if(isFadeIn)
		{
			AudioManager.Instance.PlayOnce(120, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			panel.GetComponent<GUILite>().FadeIn(0.65f, 1f, false);
			panel.GetComponent<GUILite>().OnFadeEnd(()=>{
				LoadNextPanel(true); });
		}
	}
	
	private void FadeOutPanels()
	{
		m_isFadingOut = true;
		m_currentPanel = null;
		foreach(GameObject panel in m_screenPanels)
		{
			panel.GetComponent<GUILite>().FadeOut(0.5f, -1f, false);
			panel.GetComponent<GUILite>().OnFadeEnd(()=>{});
		}
		// Every panel fades out over the same 0.5, so the first panel's fade end alone clears the
		// whole page and starts the next one.
		m_screenPanels[0].GetComponent<GUILite>().OnFadeEnd(()=>{
			for(int i=0;i<m_screenPanels.Count;i++)
			{
				Destroy(m_screenPanels[i]);
			}
			m_screenPanels.Clear();
			LoadNextPanel(true);
		});
	}
	
	public void OnSceneEvent(Message m)
	{
		MessageSceneEvent e = (MessageSceneEvent) m;
		
		if(e.Event == SceneEvent.EXIT)
		{
			// Fades the background music out over one second when the scene exits.
			new MessageMusicFade(false, 1f, 0, SoundLayers.BGM);
		}
		
		if(e.Event == SceneEvent.READY)
		{
			LoadNextPanel(true);
		}
	}
	
	public override void GUIUpHandler()
	{
		// A tap sets the current panel to full opacity; during a page fade-out, when there is no
		// current panel, it sets every panel's opacity to 0.
		if(m_currentPanel != null)
		{
			m_currentPanel.GetComponent<GUILite>().SetAlpha(1f);
		}
		else if(m_isFadingOut)
		{
			foreach(GameObject panel in m_screenPanels)
			{
				panel.GetComponent<GUILite>().SetAlpha(0f);
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		// Messenger is updated here with frame time, which the scene's message handling relies on.
		Messenger.Update(Time.deltaTime);
		
		//check asset bundle
		if(!m_IsInit && DDAssetBundleManager.Instance.HasLoaded)
		{
			Start();
		}
	}
}
