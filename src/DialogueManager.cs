/*
 * Builds hidden GUI panels for scripted dialogues from XML strings held in
 * TextManager.DialogueXMLs, then plays them one frame at a time in response to messages. A
 * dialogue is a panel keyed by its trigger name, with one child frame per XML child. Each frame
 * can hold a speech box, text, pointers, portraits and a sound. Parallel dictionaries keep each
 * trigger's sounds and tap-to-continue hands, indexed by frame number. Init must register the
 * message handlers, and a load call must build the panels, before a MessageDialogueTrigger can
 * show anything. A trigger pauses the game and shows frame 0; once the input-delay message
 * arrives, each touch hides the current frame and shows the next, and stepping past the last frame
 * ends the dialogue and unpauses.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A plain singleton, not a MonoBehaviour, so Awake and OnDestroy are ordinary methods called from
/// the constructor and finalizer rather than by Unity.
/// </summary>
public class DialogueManager
{
	/// <summary>
	/// Created when the class is first used; the private constructor keeps this the only instance,
	/// reached through Instance.
	/// </summary>
	private static DialogueManager m_instance = new DialogueManager();
	/// <summary>
	/// Key into TextManager.DialogueXMLs for the next load; cleared after each dialogue node is
	/// built so a parameterless LoadDialogue derives the level name again.
	/// </summary>
	private string 		m_filenamePath = string.Empty;

	/// <summary>
	/// Root panel holding every loaded dialogue and the dark overlay; created by the first load and
	/// shown only while a dialogue plays.
	/// </summary>
	private GameObject	m_container = null;
	/// <summary>
	/// Full-screen panel raised over the rest of the GUI while a dialogue is active; only the
	/// parameterless LoadDialogue creates it.
	/// </summary>
	private GameObject	m_buttonCover = null;
	/// <summary>
	/// Shared semi-transparent black backdrop, created once under the container by the first
	/// dialogue built.
	/// </summary>
	private GameObject	m_dialogueOverlay = null;

	/// <summary>
	/// Maps a trigger name to its dialogue panel; DialogueEnded removes the entry, so each trigger
	/// plays once per load.
	/// </summary>
	private Dictionary<string,GameObject>  m_dialogues = null;
	/// <summary>
	/// Per trigger, one sound per frame indexed by frame number; frames with no sound element keep
	/// the enum's default value.
	/// </summary>
	private Dictionary<string,SoundNames[]>	m_dialogueSounds = null;
	/// <summary>
	/// Per trigger, the tap-to-continue hand of each frame, null for frames without a title
	/// attribute.
	/// </summary>
	private Dictionary<string,GameObject[]>	m_tapPointer = null;
	/// <summary>
	/// Hand of the most recently shown frame that had one; ShowFrames shows it at once if input is
	/// already active, otherwise OnDelayEnd does.
	/// </summary>
	private GameObject						m_dialogueTapToContinue = null;
	/// <summary>
	/// Maps the height parsed from each HEIGHTTRIGGER_ trigger name to that trigger; an entry is
	/// removed when its dialogue is shown.
	/// </summary>
	private Dictionary<float,string>		m_heightTriggers = null;

	/// <summary>
	/// Frame rate given to every animated pointer.
	/// </summary>
	private int			m_dialogueFPS = 5;

	/// <summary>
	/// Set when a trigger shows a dialogue and cleared by DialogueEnded; while it is set, further
	/// triggers are dropped.
	/// </summary>
	public bool			m_active = false;
	/// <summary>
	/// Stays false until the input-delay message arrives for the current dialogue, so touches in
	/// that window do not skip frames.
	/// </summary>
	private bool		m_input_active = false;
	/// <summary>
	/// Trigger of the dialogue now playing; DialogueEnded hides this entry and removes it.
	/// </summary>
	private string		m_currentDialogueString = string.Empty;
	/// <summary>
	/// Frame number that OnTouchRelease passes to HideFrames and then increments for ShowFrames;
	/// reset to 0 when a dialogue ends.
	/// </summary>
	private int			m_currentFrame = 0;

	private DialogueManager()										{ Awake(); 				}
	~DialogueManager()												{ OnDestroy(); 			}

	// Properties
	public static DialogueManager Instance							{ get{ return m_instance;	} }
	public GameObject Container										{ get{ return m_container; } }
	public bool IsActive											{ get{ return m_active; } }

	/// <summary>
	/// Creates the empty lookup tables; CleanUp only clears them, so they exist for the instance's
	/// whole life.
	/// </summary>
	private void Awake()
	{
		m_dialogues = new Dictionary<string, GameObject>();
		m_dialogueSounds = new Dictionary<string, SoundNames[]>();
		m_tapPointer = new Dictionary<string, GameObject[]>();
		m_heightTriggers = new Dictionary<float, string>();
		m_dialogueTapToContinue = null;
	}
	
	private void OnDestroy()
	{
	}
	
	public void Init()
	{
		// Must run before any trigger, touch or delay message matters; touch-start messages are
		// what advance frames, through OnTouchRelease.
		Messenger.Listen(typeof(MessageDialogueTrigger), OnDialogueTrigger);
		Messenger.Listen(typeof(MessageTouchStart), OnTouchRelease);	
		Messenger.Listen(typeof(MessageDialogueInputDelay), OnDelayEnd);	
	}
	
	public void CleanUp()
	{
		Messenger.Remove(typeof(MessageDialogueTrigger), OnDialogueTrigger);
		Messenger.Remove(typeof(MessageTouchStart), OnTouchRelease);
		Messenger.Remove(typeof(MessageDialogueInputDelay), OnDelayEnd);	
		// The fields keep pointing at the destroyed objects, but Unity's equality check reports
		// destroyed objects as null, so a later load creates fresh ones.
		GameObject.Destroy(m_container);
		GameObject.Destroy(m_buttonCover);
		m_dialogues.Clear();
		m_heightTriggers.Clear();
		m_dialogueSounds.Clear();
		m_tapPointer.Clear();
	}
	
	public void LoadDialogue(string filePath)
	{
		// Outside the in-game scene the parameterless overload replaces this path with the
		// tutorial key, so the argument only matters in game.
		m_filenamePath = filePath;		
		LoadDialogue();
	}

	// CUSTOM DIALOGUE METHOD FOR TUTORIAL DIALOGUES ONLY
	public void LoadGachaTutorialText()
	{
		// Builds dialogues from the fixed External_Dialogue_Tutorial entry, with no scene or
		// start-mode checks, and returns quietly if the entry is absent. Unlike LoadDialogue, it
		// reads a vertical offset from the trigger name, creates no button cover and registers no
		// height triggers.
		string dialogueString = string.Empty;
        if (!TextManager.Instance.DialogueXMLs.TryGetValue("External_Dialogue_Tutorial", out dialogueString))
        {
            return;
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(dialogueString);
        XmlNodeList BookNodeList = xmlDoc.GetElementsByTagName("dialogue");			// Returns a list of 'dialogue' nodes

		// m_container is shared with LoadDialogue, so whichever load runs first creates it and
		// gives it its name.
		if(m_container == null){
			m_container = SceneManager.Instance.CreatePanelContainer("Dialougues",Vector2.zero,70,GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false);
			m_container.SetActive(false);
		}		
		foreach (XmlNode Node in BookNodeList)											// Iterate each 'dialogue' node
		{	
			string dialogueTrigger = string.Empty;
			float yPos = 100.0f;
			// A trigger such as "INTRO_350" gives trigger "INTRO" and y offset 350; without an
			// underscore the name is kept whole and the panel sits at y 100. Only the first two
			// underscore-separated parts are read, and a non-numeric second part makes float.Parse
			// throw.
			if(Node.Attributes.GetNamedItem("trigger").InnerText.Contains("_")){
				dialogueTrigger = Node.Attributes.GetNamedItem("trigger").InnerText.Split(new char[] {'_'})[0].Trim();
				yPos = float.Parse(Node.Attributes.GetNamedItem("trigger").InnerText.Split(new char[] {'_'})[1].Trim());
			}
			else{
				dialogueTrigger = Node.Attributes.GetNamedItem("trigger").InnerText.Trim();
			}		
			
			// Everything will be in one for to keep all similar user data together
			GameObject dialogue = SceneManager.Instance.CreatePanel(dialogueTrigger+"_dialogue", 
				new Vector2(0,yPos), 
				"Textures/GUI/common/common_ui_1x1_transparent" ,2,
				GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
			
			// Create Frames
			int loop = 1;	
			// One slot per child node, matching one frame per child; slot loop-1 belongs to the
			// frame now being built.
			SoundNames[] dialogueSounds = new SoundNames[Node.ChildNodes.Count];
			GameObject[] tapPointers = new GameObject[Node.ChildNodes.Count];
			foreach (XmlNode Child in Node.ChildNodes)
			{	
				// WARNING !!! Frames are inverted !!! i.e. 2do frame is the last frame!! 
				GameObject frame = SceneManager.Instance.CreatePanel("frame"+loop,Vector2.zero,
					"Textures/GUI/common/common_ui_1x1_transparent",0,
					GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);

				GameObject dialogueContainer = null;
                bool dialogueOnLeft = false;
				// DIALOGUE CONTAINER AKA DARKEST TERRORS DIALOGUE BOX
				XmlNode boxNode = Child.Attributes.GetNamedItem("title");
				if(boxNode!=null){

					// Create the dialogue box given short code for position
					string title = boxNode.InnerText.Trim();
                    // Only the exact title "DARKEST OF TERRORS" puts the box on the left (x 179,
                    // unflipped texture, hand at x 50); any other title uses the flipped box at x
                    // 10 with the hand at x 70.
                    dialogueOnLeft = (title == "DARKEST OF TERRORS");
                    string dialogueBox = dialogueOnLeft ? "Textures/GUI/Dialogue/box_dialogue" : "Textures/GUI/Dialogue/box_dialogue_flipped";
                    float xpos = dialogueOnLeft ? 179 : 10;
                    float tapToContinueX = dialogueOnLeft ? 50 : 70;
					dialogueContainer = SceneManager.Instance.CreatePanel("Dialogue-Box",new Vector2(xpos,225),
						dialogueBox ,5,
						GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
					frame.GetComponent<GUILite>().AddChild(dialogueContainer);

					// Close to continue
					GameObject tapToContinue = SceneManager.Instance.CreateAnimatedPanel("TapToContinue",
						new Vector2(tapToContinueX, 42),	
					    new List<string> {"Textures/GUI/Dialogue/dialogue_hand1" ,
					    "Textures/GUI/Dialogue/dialogue_hand2"},3,1,
						GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_RIGHT,false);
					dialogueContainer.GetComponent<GUILite>().AddChild(tapToContinue);	
					tapToContinue.GetComponent<GUILiteAnimatedPanel>().SetControl(AnimatedPanelControl.LOOP);
					// The hand starts hidden; ShowFrames or OnDelayEnd turns it on once taps are
					// accepted.
					tapToContinue.SetActive(false);
					tapPointers[loop-1] = tapToContinue;
				}

				foreach (XmlNode subChild in Child.ChildNodes)
				{
					switch(subChild.Name){

					case "sound":
						
						string dialogueSound = subChild.Attributes.GetNamedItem("soundname").InnerText.Trim();
						// The soundname must match a SoundNames member name, or Enum.Parse throws.
						dialogueSounds[loop-1] = (SoundNames)((int)System.Enum.Parse(typeof(SoundNames), dialogueSound));
						
						break;
						
					// POINTERS
					case "pointers":
						
						foreach (XmlNode pointerNode in subChild.ChildNodes)
						{								
							
							// Attributes
							string type = pointerNode.Attributes.GetNamedItem("type").InnerText.Trim();
							float x = Convert.ToSingle(pointerNode.Attributes.GetNamedItem("xpos").InnerText.Trim());
							float y = Convert.ToSingle(pointerNode.Attributes.GetNamedItem("ypos").InnerText.Trim());	
							
							// Cretae some container to house the file path names
							List<string> filePaths = new List<string>();
							int pLoop = 1;
							
							// File Paths
							foreach (XmlNode fileNode in pointerNode.ChildNodes)
							{
								// Get File path
								filePaths.Add(fileNode.Attributes.GetNamedItem("filename").InnerText.Trim());
							}

							switch(type)
							{
							// STATIC
							case "STATIC":	
								// The positions are set to be higher than they should be since they will be moved
								GameObject temp = SceneManager.Instance.CreatePanel(
									dialogueTrigger+"_staticPointer_"+pLoop,new Vector2(x,y-30),filePaths[0], 6,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
								frame.GetComponent<GUILite>().AddChild(temp);
								
								// Move the static pointers to make it look like they are animated
								temp.GetComponent<GUILitePanel>().AnimationMode = WrapMode.PingPong;
								// The panel was placed 30 lower in y than the XML position and
								// ping-pongs back to it over 0.3, so a pointer at ypos 200 bobs
								// between 170 and 200; only the first listed file is used.
								temp.GetComponent<GUILitePanel>().AddAnimation(new Vector2(x,y),0.3f,Easing.TYPE.LERP);
								
								break;
								
							// ANIMATED
							case "ANIMATED":
								
								// Calculate FPS
								int fps = m_dialogueFPS;
								
								// Animated pointers cycle through every listed file at
								// m_dialogueFPS.
								temp = SceneManager.Instance.CreateAnimatedPanel(
									dialogueTrigger+"_animatedPointer_"+pLoop,
									new Vector2(x,y),filePaths,fps,6,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false);
								frame.GetComponent<GUILite>().AddChild(temp);
								
								break;
							}
							
							pLoop++;
						}
						
						break;
						
					// HERE for dialouge text
					case "text":
						// The text sits 80 in from the left-hand box and 70 in from the flipped
						// one.
						float shiftValue = dialogueOnLeft ? 80 : 70;
						GameObject dialogueText = SceneManager.Instance.CreateText(
							dialogueTrigger+"_text",TrimDialogueText(subChild.InnerText.Trim()),
							new Rect(shiftValue,45,400,165),SceneText.DefaultFont, 2, 26,
							TextAnchor.UpperLeft,GUIAnchorPoint.TOP_LEFT,false,false);
						// This needs the frame to have a title attribute, since dialogueContainer
						// is only assigned in that branch.
						dialogueContainer.GetComponent<GUILite>().AddChild(dialogueText);
						
						break;
						
					case "portraits":
						
						foreach (XmlNode portraitNode in subChild.ChildNodes)
						{		
							
							// Attributes
							string type = portraitNode.Attributes.GetNamedItem("type").InnerText.Trim();
							float x = Convert.ToSingle(portraitNode.Attributes.GetNamedItem("xpos").InnerText.Trim());
							float y = Convert.ToSingle(portraitNode.Attributes.GetNamedItem("ypos").InnerText.Trim());
							// Portraits draw at depth 1 plus the XML depth, so depth 0 becomes 1
							// and depth 2 becomes 3.
							int depth = Convert.ToInt32(portraitNode.Attributes.GetNamedItem("depth").InnerText.Trim());
							switch(type)
							{
								// STATIC
							case "STATIC":
								
								string filename = portraitNode.Attributes.GetNamedItem("filename").InnerText.Trim();
								GameObject portrait = SceneManager.Instance.CreatePanel(
									dialogueTrigger+"_potrait",new Vector2(x,y),filename,
									1+depth,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
								frame.GetComponent<GUILite>().AddChild(portrait);								
								
								break;
								
								// ANIMATED
							case "ANIMATED":
								
								// Get Filenames
								List<string> filePaths = new List<string>();
								foreach (XmlNode fileNode in portraitNode.ChildNodes)
								{
									// Get File path
									filePaths.Add(fileNode.Attributes.GetNamedItem("filename").InnerText.Trim());
								}								
								
								portrait = SceneManager.Instance.CreateAnimatedPanel(
									dialogueTrigger+"_apotrait",
									new Vector2(x,y),filePaths,18,1+depth,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false);
								frame.GetComponent<GUILite>().AddChild(portrait);
								// Animated portraits run at 18 fps and keep looping.
								portrait.GetComponent<GUILiteAnimatedPanel>().Loop();
								
								break;
							}							
							
						}
						
						break;
					}
				}
				
				// Frames are added in XML order; HideFrames and ShowFrames count frame numbers
				// from the last child, as the warning above says.
				dialogue.GetComponent<GUILite>().AddChild(frame);
				loop++;
			}
			
			// Dialogue Sounds
			if(m_dialogues.ContainsKey(dialogueTrigger))
			{
				// A repeated trigger logs only in debug builds and replaces the earlier entries in
				// all three tables.
				if(Debug.isDebugBuild)
					Debug.LogError("Dialogue trigger "+dialogueTrigger+" duplicate in " +m_filenamePath);
				m_dialogues[dialogueTrigger] = dialogue;
				m_dialogueSounds[dialogueTrigger] = dialogueSounds;
				m_tapPointer[dialogueTrigger] = tapPointers;
			}
			else
			{
				m_dialogues.Add(dialogueTrigger,dialogue);
				m_dialogueSounds.Add(dialogueTrigger,dialogueSounds);
				m_tapPointer.Add(dialogueTrigger,tapPointers);
			}
			
			m_container.GetComponent<GUILite>().AddChild(dialogue);
			
			// New dialogues start hidden with every frame hidden; passing 0 to childCount-1 to
			// HideFrames reaches each child once, because it reverses the index.
			HideDialogue(dialogueTrigger);
			for(int f = 0; f < dialogue.transform.childCount; f++){
				HideFrames(dialogueTrigger,f);
			}	
			
			// ADD a black full screen to cast a shadow on the background scene so the UI will pop		
			if(m_dialogueOverlay == null){
				m_dialogueOverlay = SceneManager.Instance.CreatePanel("GUI-Dialogue-BlackBg",
				                                                 Vector2.zero,
				                                                 "Textures/GUI/common/common_ui_1x1_black",1,
				                                                 GUIStretchType.FILL,GUIAnchorPoint.BOTTOM_LEFT,false,false);
				m_container.GetComponent<GUILite>().AddChild(m_dialogueOverlay);
				// A white tint with alpha 0.65 on the black texture lets 35 percent of the scene
				// behind show through.
				m_dialogueOverlay.GetComponent<GUILiteImage>().GUIImage.color = new Color(1f,1f,1f,0.65f);
			}
			
			m_filenamePath = string.Empty;
		}

	}

	/// <summary>
	/// Loads the new dialogue from XML file
	/// </summary>
	public void LoadDialogue()
	{   
		// Only the in-game scene is gated: there, any start mode other than DRAW posts
		// DIALOGUE_LEVELSTART_ENDED at once and loads nothing, so the level can begin.
		if(SceneManager.Instance.SceneName == "SceneInGame") {
			// Only show level dialogue in the normal game mode
			if(LevelManager.Instance.StartMode != StartModeType.DRAW || LevelManager.Instance.StartMode == StartModeType.PROLOGUE)
			{
				new MessageGameGUI(GameGUIEvents.DIALOGUE_LEVELSTART_ENDED);
				return;
			}
		}


		// Built once and kept hidden until a trigger shows a dialogue.
		if(m_buttonCover == null){
			m_buttonCover = SceneManager.Instance.CreatePanelContainer("GUI-Panel-DialogueButtonCover",Vector2.zero,80,GUIStretchType.FILL,GUIAnchorPoint.MIDDLE_MIDDLE,false);
			m_buttonCover.SetActive(false);
		}	

        // Outside the in-game scene the tutorial entry is always used; in game an empty path
        // becomes "Level3_Dialogue" for level 3, or "Level3_Dialogue_Tutorial" when the world
        // element is Tutorial, since Convert.ToString gives the enum member's name.
        if (SceneManager.Instance.SceneName != "SceneInGame")
        {
            m_filenamePath = "External_Dialogue_Tutorial";
        }
        else if (m_filenamePath == string.Empty)
        {
            if (ManagerSettings.World_CurrentElement != WorldElements.Tutorial)
            {
                m_filenamePath = "Level" + Convert.ToString(LevelManager.Instance.CurrentLevel) + "_Dialogue";
            }
            else
            {
                m_filenamePath = "Level" + Convert.ToString(LevelManager.Instance.CurrentLevel) + "_Dialogue_" + Convert.ToString(ManagerSettings.World_CurrentElement);
            }
        }

        string dialogueString = string.Empty;
        if (!TextManager.Instance.DialogueXMLs.TryGetValue(m_filenamePath, out dialogueString))
        {
            // With no XML for the level, the intro still reports ended so the level can start, and
            // the next parameterless call picks the file name again.
            new MessageGameGUI(GameGUIEvents.DIALOGUE_LEVELSTART_ENDED);
			m_buttonCover.SetActive(false);
            m_filenamePath = string.Empty;
            return;
        }

        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(dialogueString);
        XmlNodeList BookNodeList = xmlDoc.GetElementsByTagName("dialogue");			// Returns a list of 'dialogue' nodes
		
		// Creates the container for all the Dialogue
		int containerYPos = 70;	//offset y pos for banner ad
		if(m_container == null){
			m_container = SceneManager.Instance.CreatePanelContainer("Dialogues",Vector2.zero,containerYPos,GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false);
			m_container.SetActive(false);
		}		
		foreach (XmlNode Node in BookNodeList)											// Iterate each 'dialogue' node
		{	
			// The trigger name is taken whole here; unlike the tutorial loader, no offset is split
			// off, and every dialogue panel sits at (0,-30).
			string dialogueTrigger = Node.Attributes.GetNamedItem("trigger").InnerText.Trim();

			Vector2 containerPos = new Vector2(0,-30);
			GameObject dialogue = SceneManager.Instance.CreatePanel(dialogueTrigger+"_dialogue", 
				containerPos, 
				"Textures/GUI/common/common_ui_1x1_transparent" ,2,
				GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
			
			// Create Frames
			int loop = 1;	
			SoundNames[] dialogueSounds = new SoundNames[Node.ChildNodes.Count];
			GameObject[] tapPointers = new GameObject[Node.ChildNodes.Count];
			// Each frame is built as in LoadGachaTutorialText: a titled frame gets a box and hand,
			// and sound, pointers, text and portraits children fill it.
			foreach (XmlNode Child in Node.ChildNodes)
			{	
				// WARNING !!! Frames are inverted !!! i.e. 2do frame is the last frame!! 
				GameObject frame = SceneManager.Instance.CreatePanel("frame"+loop,Vector2.zero,
					"Textures/GUI/common/common_ui_1x1_transparent",0,
					GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);

				// DIALOGUE CONTAINER AKA DARKEST TERRORS DIALOGUE BOX
				GameObject dialogueContainer = null;
                bool dialogueOnLeft = false;
				XmlNode boxNode = Child.Attributes.GetNamedItem("title");
				if(boxNode!=null){

					// Create the dialogue box given short code for position
					string title = boxNode.InnerText.Trim();
                    dialogueOnLeft = (title == "DARKEST OF TERRORS");
                    string dialogueBox = dialogueOnLeft ? "Textures/GUI/Dialogue/box_dialogue" : "Textures/GUI/Dialogue/box_dialogue_flipped";
                    float xpos = dialogueOnLeft ? 179 : 10;
                    float tapToContinueX = dialogueOnLeft ? 50 : 70;
					dialogueContainer = SceneManager.Instance.CreatePanel("Dialogue-Box",new Vector2(xpos,225),
						dialogueBox ,5,
						GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
					frame.GetComponent<GUILite>().AddChild(dialogueContainer);

					// Close to continue
					GameObject tapToContinue = SceneManager.Instance.CreateAnimatedPanel("TapToContinue",
						new Vector2(tapToContinueX, 42),	
					    new List<string> {"Textures/GUI/Dialogue/dialogue_hand1" ,
					    "Textures/GUI/Dialogue/dialogue_hand2"},3,1,
						GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_RIGHT,false);
					dialogueContainer.GetComponent<GUILite>().AddChild(tapToContinue);	
					tapToContinue.GetComponent<GUILiteAnimatedPanel>().SetControl(AnimatedPanelControl.LOOP);
					tapToContinue.SetActive(false);
					tapPointers[loop-1] = tapToContinue;
				}

				foreach (XmlNode subChild in Child.ChildNodes)
				{
					switch(subChild.Name){

					case "sound":

						string dialogueSound = subChild.Attributes.GetNamedItem("soundname").InnerText.Trim();
						dialogueSounds[loop-1] = (SoundNames)((int)System.Enum.Parse(typeof(SoundNames), dialogueSound));
						
						break;
						
					// POINTERS
					case "pointers":
						
						foreach (XmlNode pointerNode in subChild.ChildNodes)
						{								
							
							// Attributes
							string type = pointerNode.Attributes.GetNamedItem("type").InnerText.Trim();
							float x = Convert.ToSingle(pointerNode.Attributes.GetNamedItem("xpos").InnerText.Trim());
							float y = Convert.ToSingle(pointerNode.Attributes.GetNamedItem("ypos").InnerText.Trim());	
							
							// Cretae some container to house the file path names
							List<string> filePaths = new List<string>();
							int pLoop = 1;
							
							// File Paths
							foreach (XmlNode fileNode in pointerNode.ChildNodes)
							{
								// Get File path
								filePaths.Add(fileNode.Attributes.GetNamedItem("filename").InnerText.Trim());
							}
							
							switch(type)
							{
								// STATIC
							case "STATIC":	
								// The positions are set to be higher than they should be since they will be moved
								GameObject temp = SceneManager.Instance.CreatePanel(
									dialogueTrigger+"_staticPointer_"+pLoop,new Vector2(x,y-30),filePaths[0], 6,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
								frame.GetComponent<GUILite>().AddChild(temp);
								
								// Move the static pointers to make it look like they are animated
								temp.GetComponent<GUILitePanel>().AnimationMode = WrapMode.PingPong;
								temp.GetComponent<GUILitePanel>().AddAnimation(new Vector2(x,y),0.3f,Easing.TYPE.LERP);
								
								break;
								
								// ANIMATED
							case "ANIMATED":

								// Calculate FPS
								int fps = m_dialogueFPS;
								
								temp = SceneManager.Instance.CreateAnimatedPanel(
									dialogueTrigger+"_animatedPointer_"+pLoop,
									new Vector2(x,y),filePaths,fps,6,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false);
								frame.GetComponent<GUILite>().AddChild(temp);
								
								break;
							}
							
							pLoop++;
						}
						
						break;
						
						// HERE for dialouge text
					case "text":
                        float shiftValue = dialogueOnLeft ? 80 : 70;
						GameObject dialogueText = SceneManager.Instance.CreateText(
							dialogueTrigger+"_text",TrimDialogueText(subChild.InnerText.Trim()),
							new Rect(shiftValue,45,400,165),SceneText.DefaultFont, 2, 26,
							TextAnchor.UpperLeft,GUIAnchorPoint.TOP_LEFT,false,false);
						dialogueContainer.GetComponent<GUILite>().AddChild(dialogueText);
						
						break;
						
					case "portraits":
						
						foreach (XmlNode portraitNode in subChild.ChildNodes)
						{		
							
							// Attributes
							string type = portraitNode.Attributes.GetNamedItem("type").InnerText.Trim();
							float x = Convert.ToSingle(portraitNode.Attributes.GetNamedItem("xpos").InnerText.Trim());
							float y = Convert.ToSingle(portraitNode.Attributes.GetNamedItem("ypos").InnerText.Trim());
							int depth = Convert.ToInt32(portraitNode.Attributes.GetNamedItem("depth").InnerText.Trim());
							switch(type)
							{
								// STATIC
							case "STATIC":
								
								string filename = portraitNode.Attributes.GetNamedItem("filename").InnerText.Trim();
								GameObject portrait = SceneManager.Instance.CreatePanel(
									dialogueTrigger+"_potrait",new Vector2(x,y),filename,
									1+depth,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false,false);
								frame.GetComponent<GUILite>().AddChild(portrait);								
								
								break;
								
								// ANIMATED
							case "ANIMATED":
								
								// Get Filenames
								List<string> filePaths = new List<string>();
								foreach (XmlNode fileNode in portraitNode.ChildNodes)
								{
									// Get File path
									filePaths.Add(fileNode.Attributes.GetNamedItem("filename").InnerText.Trim());
								}								
								
								portrait = SceneManager.Instance.CreateAnimatedPanel(
									dialogueTrigger+"_apotrait",
									new Vector2(x,y),filePaths,18,1+depth,
									GUIStretchType.SQUARE_RATIO,GUIAnchorPoint.BOTTOM_LEFT,false);
								frame.GetComponent<GUILite>().AddChild(portrait);
								portrait.GetComponent<GUILiteAnimatedPanel>().Loop();
								
								break;
							}							
							
						}
						
						break;
					}
				}
				
				dialogue.GetComponent<GUILite>().AddChild(frame);
				loop++;
			}
			
			// Dialogue Sounds
			if(m_dialogues.ContainsKey(dialogueTrigger))
			{
				if(Debug.isDebugBuild)
					Debug.LogError("Dialogue trigger "+dialogueTrigger+" duplicate in " +m_filenamePath);
				m_dialogues[dialogueTrigger] = dialogue;
				m_dialogueSounds[dialogueTrigger] = dialogueSounds;
				m_tapPointer[dialogueTrigger] = tapPointers;
			}
			else
			{
				m_dialogues.Add(dialogueTrigger,dialogue);
				m_dialogueSounds.Add(dialogueTrigger,dialogueSounds);
				m_tapPointer.Add(dialogueTrigger,tapPointers);
			}

			// A trigger such as "HEIGHTTRIGGER_250" also registers height 250. The text after the
			// first underscore must parse as a float, and a height already registered makes
			// Dictionary.Add throw.
			if (dialogueTrigger.Contains("HEIGHTTRIGGER_"))
			{
				string heightString = dialogueTrigger.Substring(dialogueTrigger.IndexOf("_")+1);
				float heightTrigger = float.Parse(heightString);
				m_heightTriggers.Add(heightTrigger, dialogueTrigger);
			}
			
			m_container.GetComponent<GUILite>().AddChild(dialogue);
			
			
			HideDialogue(dialogueTrigger);
			for(int k = 0; k < dialogue.transform.childCount; k++){
				HideFrames(dialogueTrigger,k);
			}	
			
			
			// ADD a black full screen to cast a shadow on the background scene so the UI will pop		
			if(m_dialogueOverlay == null){
				m_dialogueOverlay = SceneManager.Instance.CreatePanel("GUI-Dialogue-BlackBg",
				                                                 Vector2.zero,
				                                                 "Textures/GUI/common/common_ui_1x1_black",1,
				                                                 GUIStretchType.FILL,GUIAnchorPoint.BOTTOM_LEFT,false,false);
				m_container.GetComponent<GUILite>().AddChild(m_dialogueOverlay);
				m_dialogueOverlay.GetComponent<GUILiteImage>().GUIImage.color = new Color(1f,1f,1f,0.65f);
			}
			
			m_filenamePath = string.Empty;
		}
	}
	
	/// <summary>
	/// Hides the dialogue.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	public void HideDialogue(string trigger)
	{
		// Missing dialogue
		if(!m_dialogues.ContainsKey(trigger)){
			if(Debug.isDebugBuild)
			Debug.LogError("Dialogue loaded does not contain: " +trigger);		
			return;
		}		
		
		// Only deactivates the panel; the entry stays in m_dialogues, so it can be shown again.
		GameObject dialogueContainer = m_dialogues[trigger];
		dialogueContainer.SetActive(false);
	}
	
	/// <summary>
	/// Shows the dialogue.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	public bool ShowDialogue(string trigger)
	{
		// Missing dialogue
		if(!m_dialogues.ContainsKey(trigger)){
			if(Debug.isDebugBuild)
			Debug.LogError("Dialogue loaded does not contain: " +trigger);		
			return false;
		}		
		
		// Returns true only for a loaded trigger; OnDialogueTrigger uses the result to decide
		// whether to post the input delay.
		GameObject dialogueContainer = m_dialogues[trigger];
		dialogueContainer.SetActive(true);
		return true;
	}
	
	/// <summary>
	/// Hides the frames.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	public void HideFrames(string trigger, int frameNo)
	{
		// Unlike HideDialogue there is no key check, so the trigger must be loaded or the indexer
		// throws KeyNotFoundException.
		GameObject dialogueContainer = m_dialogues[trigger];
		
		// Frame numbers count back from the last child: with 3 frames, 0 maps to child 2 and 2
		// maps to child 0; numbers at or past the count are ignored.
		if(frameNo < dialogueContainer.transform.childCount){			
			dialogueContainer.transform.GetChild(dialogueContainer.transform.childCount - (frameNo+1)).gameObject.SetActive(false);
		}		
	}
	
	/// <summary>
	/// Shows the frames.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	public void ShowFrames(string trigger,int frameNo)
	{
		// Same reverse mapping and precondition as HideFrames. A frame number equal to the child
		// count ends the dialogue: with 2 frames, 0 and 1 show children 1 and 0, and 2 ends it.
		GameObject dialogueContainer = m_dialogues[trigger];
		
		if(frameNo < dialogueContainer.transform.childCount){	
			//Dialogue SOUNDS!!!

			dialogueContainer.transform.GetChild(dialogueContainer.transform.childCount - (frameNo+1)).gameObject.SetActive(true);
			// Sounds and hands are looked up by frame number directly, in the arrays filled in XML
			// order.
			if(m_dialogueSounds[trigger].GetValue(frameNo)!=null)
			{
				AudioManager.Instance.PlayOnce((int)m_dialogueSounds[trigger][frameNo], SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			}

			if(m_tapPointer[trigger].GetValue(frameNo)!=null)
			{
				// Remembered so OnDelayEnd can show it if input is still locked; once input is
				// active, later frames show their hand straight away.
				m_dialogueTapToContinue = m_tapPointer[trigger][frameNo];
				if(m_input_active)
				{
					m_dialogueTapToContinue.SetActive(true);
				}
			}
		}
		else{			
			// A LEVELSTART dialogue also reports the level-start intro as finished, after the
			// panels are hidden and the game unpaused.
			DialogueEnded();
			if(trigger == "LEVELSTART"){
				new MessageGameGUI(GameGUIEvents.DIALOGUE_LEVELSTART_ENDED);
			}
		}
	}
	
	/// <summary>
	/// Hides both panels without touching the flags or tables; both must already exist.
	/// </summary>
	public void KillContainers()
	{
		m_container.SetActive(false);
		m_buttonCover.SetActive(false);
	}
	
	/// <summary>
	/// Clears the play state, hides the panels and removes the finished trigger, so it cannot fire
	/// again until reloaded; its sound and hand entries stay. The UI is re-enabled for every
	/// trigger except CRYSTALCORRUPTED, but the game is always unpaused.
	/// </summary>
	public void DialogueEnded()
	{
		m_active = false;
		m_input_active = false;
		m_container.SetActive(false);
		if(m_buttonCover!=null)
		{
			m_buttonCover.SetActive(false);
		}
		
		HideDialogue(m_currentDialogueString);
		m_dialogues.Remove(m_currentDialogueString);
		m_currentFrame = 0;
		if(m_currentDialogueString != "CRYSTALCORRUPTED")
		{
			new MessageGameGUI(GameGUIEvents.UI_ENABLE);
		}
		new MessageGameGUI(GameGUIEvents.GAME_UNPAUSE);
	}
	
	
	
	//================================================
	//MESSENGER FUNCTIONS
	//================================================

	//==== Dialogue Trigger =====================
	private void OnDialogueTrigger(Message m)
	{
		// Don't do anything if already in a dialogue
		if(m_active)
			return;
		
		// Messages that arrive while m_active is set were dropped above. Three cases follow: a
		// height trigger, a loaded trigger with frames, and a loaded trigger with no frames.
		MessageDialogueTrigger message = (MessageDialogueTrigger) m;
		bool shownDialogue = false;
		// for height triggers
		if(message.TriggerEvent.Contains("HEIGHTTRIGGER_"))
		{
			// Picks the largest registered height strictly below the reported one. With 100, 250
			// and 400 registered, HEIGHTTRIGGER_300 selects 250; only 250 is removed, so 100 can
			// still be chosen by a later report. The value -1 marks "no match yet".
			string heightString = message.TriggerEvent.Substring(message.TriggerEvent.IndexOf("_")+1);
			float heightValue = float.Parse(heightString);
			float currentHighestActivatedHeight = -1;
			string currentHighestHeightTrigger = string.Empty;
			foreach(KeyValuePair<float, string> heightPair in m_heightTriggers){
				if(heightValue > heightPair.Key)
				{
					if(currentHighestActivatedHeight == -1)
					{
						currentHighestActivatedHeight = heightPair.Key;
						currentHighestHeightTrigger = heightPair.Value;
					}
					else if(heightPair.Key > currentHighestActivatedHeight)
					{
						currentHighestActivatedHeight = heightPair.Key;
						currentHighestHeightTrigger = heightPair.Value;
					}
				}
			}	
			// A report with no lower registered height shows nothing, and outside the three listed
			// scenes no input delay is posted.
			if(currentHighestActivatedHeight != -1)
			{
				new MessageGameGUI(GameGUIEvents.UI_DISABLE);
				new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
				m_currentDialogueString = currentHighestHeightTrigger;
				m_container.SetActive(true);
				m_buttonCover.SetActive(true);
				// Removed so the same height never fires twice.
				m_heightTriggers.Remove(currentHighestActivatedHeight);
				shownDialogue = ShowDialogue(m_currentDialogueString);
				// Set before ShowFrames here; if the dialogue has no frames, ShowFrames calls
				// DialogueEnded, which clears the flag again.
				m_active = true;
				ShowFrames(m_currentDialogueString,0);
				// Only height-triggered dialogues post MessageTutorialString with their trigger
				// name.
				new MessageTutorialString(m_currentDialogueString);
			}
		}
		else if(m_dialogues.ContainsKey(message.TriggerEvent) && 
		        m_dialogues[message.TriggerEvent].transform.childCount > 0)
		{	
			// This branch requires at least one frame, so that ShowFrames with 0 displays a frame
			// instead of ending at once.
			new MessageGameGUI(GameGUIEvents.UI_DISABLE);
			new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
			m_currentDialogueString = message.TriggerEvent;
			
			
			m_container.SetActive(true);
			// Only LoadDialogue creates the cover, so after the tutorial loader alone it can still
			// be null.
			if(m_buttonCover!=null)
			{
				m_buttonCover.SetActive(true);
			}
			shownDialogue = ShowDialogue(m_currentDialogueString);

			ShowFrames(m_currentDialogueString,0);
			m_active = true;

		}
		else if(m_dialogues.ContainsKey(message.TriggerEvent))
		{
			// A loaded trigger with no frames shows nothing and only restores the UI and unpauses;
			// LEVELSTART is still reported as ended so the level can start.
			m_active = false;
			m_input_active = false;
			m_container.SetActive(false);
			m_buttonCover.SetActive(false);

			if(m_currentDialogueString != "CRYSTALCORRUPTED")
			{
				new MessageGameGUI(GameGUIEvents.UI_ENABLE);
			}

			new MessageGameGUI(GameGUIEvents.GAME_UNPAUSE);

			if(message.TriggerEvent == "LEVELSTART"){

				new MessageGameGUI(GameGUIEvents.DIALOGUE_LEVELSTART_ENDED);
			}
		}

		// In these three scenes a delay of 0 is posted after every trigger, even one that showed
		// nothing; elsewhere a delay of 1 is posted only after a dialogue was shown. OnDelayEnd,
		// registered for this message type, acts only while m_active is set.
		if( SceneManager.Instance.SceneName == "SceneShop" ||
		   SceneManager.Instance.SceneName == "SceneInventory" ||
		   SceneManager.Instance.SceneName == "SceneEquipment")
		{
			new MessageDialogueInputDelay(0);
		}
		else if(shownDialogue)
		{
			new MessageDialogueInputDelay(1);
		}
	}
	
	private void OnTouchRelease(Message m)
	{
		// Handles touch-start messages. It hides the current frame and shows the next, which ends
		// the dialogue after the last frame, and it does nothing until OnDelayEnd enables input.
		if(m_active && m_input_active){
			HideFrames(m_currentDialogueString,m_currentFrame);
			ShowFrames(m_currentDialogueString,++m_currentFrame);
		}
	}
	
	private void OnDelayEnd(Message m)
	{
		// Enables taps for the playing dialogue and shows the current hand; a delay message with
		// no dialogue active changes nothing.
		if(m_active){
			// A dialogue whose first frame had no title leaves this from an earlier dialogue or
			// null.
			if(m_dialogueTapToContinue != null)
			{
				m_dialogueTapToContinue.SetActive(true);
			}
			m_input_active = true;
		}
	}
	
	private string TrimDialogueText(string text)
	{
		// Trims the whole text and each line, then rejoins the lines with '\n' and adds a trailing
		// one, so "  Hi\r\n   there " becomes "Hi\nthere\n". Trim also removes the '\r' left when
		// CRLF text is split on '\n'.
		string[] lines = text.Trim().Split(new char[] {'\n'});
		string result = string.Empty;
		for(int i = 0; i < lines.Length; i++)
		{
			result += lines[i].Trim()+"\n";
		}
		
		return result;
	}
}
