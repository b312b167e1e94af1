using UnityEngine;
using System.Collections.Generic; //needed to access the list class

/// <summary>
/// Per-level state machine for the three tutorial levels, driven by the owner calling Update every
/// frame. The constructor, CleanUp and Update all branch on LevelManager.Instance.CurrentLevel, so
/// that level must not change between construction and CleanUp or listeners will be left
/// registered.
/// </summary>
public class TutorialHelper
{
	/// <summary>
	/// Seconds of unpaused, dialogue-free time after the first dialogue before HEARTSPOTTED fires;
	/// only time when DialogueManager is inactive is counted.
	/// </summary>
	const float HEART_SPAWN_TOTAL_DELAY = 2.5f;


	//various member variables

	//used to determine weapons and other such things
	private bool  m_isPaused; //used to determine if the game is paused, so that certain functions can be turned off from running without unpausing
    private bool  m_hasWon;

    private bool m_endDialogue;
	private float m_prevCamY;
	private bool m_topDialogueActivated;
	private bool m_hasCameraStartedMoving; //used to start the game once the camera starts
	private GameObject m_lvlOneFireBoss; //used to store the reference to a Boss so they can be moved during the level
	private GameObject m_lvlOneAmbushChar;
	private bool m_isWeaponsLive; //used to determine if a deactivated weapons enabled bool should be set to true (or vice versa) when the game continues

	private bool m_hasGameStarted;
	private bool m_hasAmbushCharLeft;
	private bool m_hasAmbushFired;

	private bool m_hasDotDied;
	private bool m_hasShownDeathDialogue;
	/// <summary>
	/// Seconds after an agent-dead message before DOTDEATH is triggered, so 0.175 is roughly ten
	/// frames at 60 fps.
	/// </summary>
	private float DOT_DEATH_TOTAL_DELAY = 0.175f;
	private float m_dotDeathDelay;
	
	private bool m_hasHeartSpawned;
	private float m_heartDialogueDelay;
	private bool m_hasShownHeartDialogue;

	/// <summary>
	/// Starts true so OnElemButtonMessage shows no pointers until HEIGHTTRIGGER_436 sets it false
	/// on level 2.
	/// </summary>
	private bool m_hasElementChanged = true;

	private GameObject m_tutorialOverlay;
	private GameObject m_tutorial1_drag;
	private GameObject m_tutorial2_pinch;
	private GameObject m_tutorial2_twist;
	private GameObject m_tutorial5_charger;

	public bool IsDrawReady;

	#region MoveTutorial

	public bool	m_isMoveTutorial;
	public bool m_isMoveTutorialComplete;

	#endregion MoveTutorial

	#region PowerTutorial

	public bool		m_isPowerTutorial;
	private bool	m_hasShownFirstDialogue;
	
	#endregion PowerTutorial

	#region ShapeChangeTutorialVariables

	private int m_lvlTwoNumItemsCollected;
	private int m_lvlTwoNumEnemiesKilled;
	private float m_goldDropTimeDelay;
	
	#endregion ShapeChangeTutorialVariables

	#region LevelThreeVariables

	/// <summary>
	/// A y threshold used against the ambush character's position: once it drops below 159,
	/// AMBUSHFIRES triggers once.
	/// </summary>
	private const float m_lvlOneAmbushDialogueTriggerY = 159f;
	/// <summary>
	/// Once the ambush character rises above this y, it counts as gone and the camera is no longer
	/// held at zero speed.
	/// </summary>
	private const float m_lvlOneAmbushClearY = 370f;
	private const float m_lvlOneFireBossLeaveSpeed = 50f;
	/// <summary>
	/// Matches the y the fire boss is instantiated at in the constructor; keep the two in step.
	/// </summary>
	private const float m_lvlOneFireBossStartY = 545f;
	/// <summary>
	/// Once the boss passes this y, ENDDIALOGUE fires once. At 50 units per second from 545 that
	/// takes about 3.1 seconds of unpaused time.
	/// </summary>
	private const float m_lvlOneFireBossEndY = 700f;
	
	#endregion LevelThreeVariables

	#region DarknessBreak

	private bool	m_hasCollectedCharge;
	private bool	m_hasDarknessStopped;
	private bool	m_isWaitingForDB;
	private bool 	m_isFiringDB;
	private bool	m_hasDarkPointer;
	private int		m_numTimesDarknessBreakFired;
	private int		m_numChargesCollected;
	private float	m_chargerDelay;
	private float	m_power;

	#endregion DarknessBreak
	private GameObject guiPanelDarkButton;
	private bool m_hasShownElementDialogue;
	private bool m_isSelectShowing;

	//great big constructor time
	public TutorialHelper()
	{
		//reset camera value for checking movement
		m_prevCamY = 0f;
		
		//state initialising methods
		m_topDialogueActivated = false;
		m_hasWon = false;
		m_endDialogue = false;
        m_hasCameraStartedMoving = false;
		m_hasShownFirstDialogue = false;

		// The overlay is created for every level so the null checks in OnUnpause pass, then hidden
		// until a hint needs it.
		m_tutorialOverlay = SceneManager.Instance.CreatePanel(
			"GUI-TutorialHelperOvelay-BlackBg",
			Vector2.zero,
            "Textures/GUI/common/common_ui_1x1_black",
			1,
			GUIStretchType.FILL,
			GUIAnchorPoint.BOTTOM_LEFT,
			false,
			false);

		//set transparency
		m_tutorialOverlay.GetComponent<GUILiteImage>().GUIImage.color = new Color(1f, 1f, 1f, 0.65f);
		m_tutorialOverlay.SetActive(false);

		//fetch any relevant gameobjects from the scene for level one
		if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
		{
            //Level specific
            switch (LevelManager.Instance.CurrentLevel)
            {
                case 1: //Swiping Tutorial
                    //set up level specific things
                    m_isMoveTutorial = false;
                    m_isMoveTutorialComplete = false;

					//add the text and graphic for the tutorial
                    m_tutorial1_drag = SceneManager.Instance.CreateAnimatedPanel(
                        "GUI-Panel-Tut1Drag",
                        new Vector2(0, 250f),
                        new List<string>() { 
                        "Textures/Hints/Move/tutorial_move0",
                        "Textures/Hints/Move/tutorial_move1",
                        "Textures/Hints/Move/tutorial_move2",
                        "Textures/Hints/Move/tutorial_move3",
                        "Textures/Hints/Move/tutorial_move4",
                        "Textures/Hints/Move/tutorial_move5",
                        "Textures/Hints/Move/tutorial_move6",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7",
                        "Textures/Hints/Move/tutorial_move7" 
                          },
                        12, //framesPerSecond
                        2, //states
                    GUIStretchType.SQUARE_RATIO,
                    GUIAnchorPoint.BOTTOM_MIDDLE,
                    false);

					//hide until it's time to move
					m_tutorial1_drag.SetActive(false);

					UnityEngine.GameObject textObject = SceneManager.Instance.CreateText("GUI-Text.Tut1Text",
              		SceneText.Localized.DrawStart_MoveHere,
						new Vector2(0, -50), 
                    SceneText.DefaultFont,
              		1,
              		48,
              		GUIAnchorPoint.TOP_MIDDLE,
              		false,
              		false);

                    m_tutorial1_drag.GetComponent<GUILite>().AddChild(textObject);
                    

					//spawn the boss we need
					m_lvlOneFireBoss = (GameObject) GameObject.Instantiate(DDAssetBundleManager.Instance.LoadAssetFromBundle<GameObject>(("Prefabs/EnemyFire_SmallShooter")), new Vector3(160f, 545f, 50f), new Quaternion());
					// The boss is active but its enemy controller is disabled, so it stays in
					// place and is moved only by Update on level 1.
					m_lvlOneFireBoss.SetActive(true);
					m_lvlOneFireBoss.GetComponent<ComponentEnemyController>().enabled = false;
					

					// Causes the first level-1 Update to switch off every player weapon and start
					// the heart timer.
					m_isWeaponsLive = true;


					//add all the pinch/twist animations, they help with the later parts of the tutorial
					m_tutorial2_pinch = SceneManager.Instance.CreateAnimatedPanel(
						"GUI-Panel-Pinch",
						new Vector2(0, 500f),
						new List<string>()
						{
							"Textures/Hints/Pinch/tutorial_pinch0",
							"Textures/Hints/Pinch/tutorial_pinch1",
							"Textures/Hints/Pinch/tutorial_pinch2",
							"Textures/Hints/Pinch/tutorial_pinch2",
							"Textures/Hints/Pinch/tutorial_pinch2"
						},

						5, //framesPerSecond
						72, //states
						GUIStretchType.SQUARE_RATIO,
						GUIAnchorPoint.BOTTOM_MIDDLE,
						false);
					// Pinch and twist hints are built hidden here and shown later by
					// height-trigger messages in OnTutorialMessage.
					m_tutorial2_pinch.GetComponent<GUILiteAnimatedPanel>().SetControl(AnimatedPanelControl.LOOP);
					m_tutorial2_pinch.SetActive(false);

					m_tutorial2_twist = SceneManager.Instance.CreateAnimatedPanel(
						"GUI-Panel-Twist",
						new Vector2(0, 500f),
						new List<string>()
						{
							"Textures/Hints/Rotate/hint_rotate0",
							"Textures/Hints/Rotate/hint_rotate1",
							"Textures/Hints/Rotate/hint_rotate2",
							"Textures/Hints/Rotate/hint_rotate3",
							"Textures/Hints/Rotate/hint_rotate4",
							"Textures/Hints/Rotate/hint_rotate5",
							"Textures/Hints/Rotate/hint_rotate6",
							"Textures/Hints/Rotate/hint_rotate6",
							"Textures/Hints/Rotate/hint_rotate6",
							"Textures/Hints/Rotate/hint_rotate6",
							"Textures/Hints/Rotate/hint_rotate6",
							"Textures/Hints/Rotate/hint_rotate6"
						},
						12, //framesPerSecond
						72, //states
						GUIStretchType.SQUARE_RATIO,
						GUIAnchorPoint.BOTTOM_MIDDLE,
						false);
					m_tutorial2_twist.GetComponent<GUILiteAnimatedPanel>().SetControl(AnimatedPanelControl.LOOP);
					m_tutorial2_twist.SetActive(false);


                    //messages to listen to
                    Messenger.Listen(typeof(MessageTutorialString), OnTutorialMessage);
                    // OnUnpause is listened to here for levels 1 and 2. Level 3 adds it on its
                    // first Update instead.
                    Messenger.Listen(typeof(MessageGameGUI), OnUnpause);
                    Messenger.Listen(typeof(MessageAgentDead), OnAgentDisabled);
                    Messenger.Listen(typeof(MessageEnemySpawned), OnEnemySpawned);
					
                    break;
                case 2: //Button And Shape Change Tutorial
                    
                    //messages to listen to
                    Messenger.Listen(typeof(MessageTutorialString), OnTutorialMessage);
                    Messenger.Listen(typeof(MessageGameGUI), OnUnpause);
                    
                    break;

                case 3: //Charger
                    Messenger.Listen(typeof(MessageGameGUI), OnGameMessage);

					// Assumes the current scene is SceneInGame; the cast throws otherwise.
					var sceneInGame = (SceneInGame)SceneManager.Instance.CurrentScene;
					guiPanelDarkButton = sceneInGame.BreakButton;
                	
					m_tutorial5_charger = SceneManager.Instance.CreatePanel(
				   		"GUI-Panel-Charger",
			   			new Vector2(0, 350f),
					    "Textures/Hints/tutorial_chargers",
			    		71,
			    		GUIStretchType.SQUARE_RATIO,
			    		GUIAnchorPoint.BOTTOM_MIDDLE,
			    		false,
			    		false);
					
					m_tutorial5_charger.SetActive(false);
                    break;
            }
        }
    }


    /// <summary>
    /// Removes the listeners added for the current level. The level-2 element listeners are added
    /// only after HEIGHTTRIGGER_436, so removal may run for handlers that were never added.
    /// </summary>
    public void CleanUp()
    {
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
        {
            //Level specific
            switch (LevelManager.Instance.CurrentLevel)
            {
                case 1: //Swiping Tutorial
                    //messages to listen to
                    Messenger.Remove(typeof(MessageTutorialString), OnTutorialMessage);
                    Messenger.Remove(typeof(MessageGameGUI), OnUnpause);
                    Messenger.Remove(typeof(MessageAgentDead), OnAgentDisabled);
                    Messenger.Remove(typeof(MessageEnemySpawned), OnEnemySpawned);
                    break;
                case 2: //Button And Shape Change Tutorial   
                    //messages to listen to
                    Messenger.Remove(typeof(MessageTutorialString), OnTutorialMessage);
                    Messenger.Remove(typeof(MessageGameGUI), OnUnpause);
                    
                    //hide pinch and twist animations
                    Messenger.Remove(typeof(MessageShowElemButtons), OnElemButtonMessage);
                    Messenger.Remove(typeof(MessagePublishObjectMessage), OnElemChange);
                    break;
                case 3: //Charger
                    Messenger.Remove(typeof(MessageGameGUI), OnGameMessage);
                    Messenger.Remove(typeof(MessageGameGUI), OnUnpause);
                    break;
            }
        }
    }


    /// <summary>
    /// Order matters within each level branch: later checks read flags set earlier in the same
    /// frame, such as m_hasCameraStartedMoving feeding the first-dialogue check on the next frame.
    /// </summary>
    public void Update()
    {
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
        {
            //Level specific
            switch (LevelManager.Instance.CurrentLevel)
            {
                case 1: //Swiping Tutorial
					if (!m_hasShownDeathDialogue && m_hasDotDied)
					{
						m_dotDeathDelay = m_dotDeathDelay + Time.deltaTime;

						if (m_dotDeathDelay >= DOT_DEATH_TOTAL_DELAY)
						{
							new MessageDialogueTrigger("DOTDEATH");
							m_hasShownDeathDialogue = true;
						}
					}
					// The camera is held still every frame until the ambush character has left,
					// overriding speeds set elsewhere.
					if (!m_hasAmbushCharLeft)
					{
						CameraManager.Instance.AutoSpeed = 0f; //stop the camera while chaps are alive

						if (m_lvlOneAmbushChar != null)
						{
							if (m_lvlOneAmbushChar.transform.position.y > m_lvlOneAmbushClearY )
							{
								//tell the character is gone, so they can talk about the next bit
								new MessageDialogueTrigger("GAMESTART");
								m_hasAmbushCharLeft = true;
							}
						}
					}

					//if we haven't got a character for this bit, keep trying to find them
					if (m_lvlOneAmbushChar == null)
					{
						GameObject[] agents = GameObject.FindGameObjectsWithTag("Enemy");
						foreach (var agent in agents)
						{
							// Any enemy-tagged object other than the boss is taken as the ambush
							// character. If several exist, the last one found wins, and
							// AMBUSHSPAWNED fires once for each.
							if (agent != m_lvlOneFireBoss)
							{
								//it's not the boss so it's the ambush char
								m_lvlOneAmbushChar = agent;
								new MessageDialogueTrigger("AMBUSHSPAWNED");
							}
						}
					}
					else
					{
						if (!m_hasAmbushFired)
						{
							if (m_lvlOneAmbushChar.transform.position.y  < m_lvlOneAmbushDialogueTriggerY )
							{
								new MessageDialogueTrigger("AMBUSHFIRES");
								m_hasAmbushFired = true;
							}
						}
					}


					//return control from the player once they reach the third agent position
					if (m_hasCameraStartedMoving && !m_hasShownFirstDialogue)
					{
						new MessageDialogueTrigger("GAMESTART");
						m_hasShownFirstDialogue = true;

						m_tutorialOverlay.SetActive(true);

						m_tutorial1_drag.SetActive(true);
						m_tutorial1_drag.GetComponent<GUILiteAnimatedPanel>().SetControl(AnimatedPanelControl.LOOP);

						m_isMoveTutorial = true;
						IsDrawReady = true;
					}


					if (m_isMoveTutorial)
					{
						// The camera stays stopped for as long as the move hint is up.
						CameraManager.Instance.AutoSpeed = 0f;
						
						//check if the agents have been moved over
						int[] agentIDList = FlockManager.Instance.GetAgentIDList();
						
						int agentsAboveY = 0;
						for (int i = 0; i < agentIDList.Length; i++)
						{
							Vector3 currPos = FlockManager.Instance.GetAgent(agentIDList[i]).transform.position;
							// The move hint completes when at least 12 flock agents sit above y
							// 160. With fewer than 12 agents alive it can never complete.
							if ( currPos.y > 160f)
							{
								agentsAboveY++;
							}
						}
						
						if ( agentsAboveY >= 12 )
						{
							m_tutorialOverlay.SetActive(false);
							m_tutorial1_drag.SetActive(false);
							m_isMoveTutorial = false;
							CameraManager.Instance.AutoSpeed = 8f;

							//now reenable the attack components
							GameObject[] toFind = GameObject.FindGameObjectsWithTag("Player");

							foreach (var next in toFind)
							{
								// Weapons are re-enabled only for players whose ENABLED attribute
								// is true, so disabled agents stay unarmed.
								bool isEnabled = next.GetComponent<ComponentAttributes>().GetAttribute<bool>(AttributeKeys.ENABLED).Value;
								if ( isEnabled )
								{
									next.GetComponent<ComponentWeaponSingleShot>().weaponEnabled = true;
								}
							}
						}
						
					}

					if (m_isWeaponsLive)
					{
						//disable all attack components because this is tutorial
						GameObject[] toFind = GameObject.FindGameObjectsWithTag("Player");
						
						foreach (var next in toFind)
						{
							next.GetComponent<ComponentWeaponSingleShot>().weaponEnabled = false;
						}
						m_isWeaponsLive = false;
						// Heart tracking starts as soon as weapons are disabled on the first
						// frame, not only when a wind soul spawns.
						m_hasHeartSpawned = true;
					}

					if (m_hasHeartSpawned)
					{
						if (m_hasShownFirstDialogue)
						{
							if(!DialogueManager.Instance.IsActive)
							{
								m_heartDialogueDelay += Time.deltaTime;
							}
						}

						if (m_heartDialogueDelay > HEART_SPAWN_TOTAL_DELAY && !m_hasShownHeartDialogue)
						{
							 
							new MessageDialogueTrigger("HEARTSPOTTED");
							m_hasShownHeartDialogue = true;
						}
					}

					//for draw system tutorial
					//LevelState.Ready is set after this method
					if (m_hasCameraStartedMoving && !m_hasShownFirstDialogue)
					{
						new MessageDialogueTrigger("DRAWREADY");
						m_hasShownFirstDialogue = true;
					}

					//run our check to see when the camera starts moving, so we can initiate the game
                    if (!m_isPaused)
                    {
                        // Skipped while paused, so a paused camera never counts as started and
                        // TOPREACHED waits for unpause.
                        if (CameraManager.Instance.AutoSpeed != 0.0f)
                        {
                            m_hasCameraStartedMoving = true;
                            // This is the top edge of the view: the camera y plus the max ortho
                            // size. TOPREACHED fires once when it passes 560.
                            m_prevCamY = CameraManager.Instance.CameraPosition.y + CameraManager.Instance.MaxOrthoSize;

							if (m_prevCamY > 560f  && !m_topDialogueActivated)
							{
								m_topDialogueActivated = true;
								new MessageDialogueTrigger("TOPREACHED");
							}
                        }
                    }

					//move the boss, so it finally leaves the level
					if (m_lvlOneFireBoss)
					{
						// The boss climbs at 50 units per second only after TOPREACHED and only
						// while not paused.
						if (m_topDialogueActivated && !m_isPaused)
						{
							m_lvlOneFireBoss.transform.position += new Vector3(0f, ((Time.deltaTime * m_lvlOneFireBossLeaveSpeed)), 0f);
						}
						
						if (m_lvlOneFireBoss.transform.position.y > m_lvlOneFireBossEndY && !m_endDialogue)
						{
							m_endDialogue = true;
							new MessageDialogueTrigger("ENDDIALOGUE");
						}
					}

                    break;
                case 2: //Button And Shape Tutorial


                    //fetch the correct panel and pause the game when the camera hits a point
                    if (m_hasCameraStartedMoving && !m_hasShownFirstDialogue)
                    {
                        new MessageDialogueTrigger("GAMESTART");
						IsDrawReady = true;
                        m_hasShownFirstDialogue = true;
                    }

                    //run our check to see when the camera starts moving, so we can initiate the game
                    if (CameraManager.Instance.AutoSpeed != 0.0f)
                    {
                        m_hasCameraStartedMoving = true;
                    }

                    //START WIN CONDITION CHECKING BLOCK
                    if ((m_lvlTwoNumEnemiesKilled == 6) && (!DialogueManager.Instance.IsActive))
                    {
						// The timer must already be above zero so that the drop check runs on at
						// least the second frame, after drops have had a chance to spawn.
						if (m_goldDropTimeDelay > 0f && GameObject.FindGameObjectsWithTag("MobDrop").Length == 0)
                        {
                            m_lvlTwoNumItemsCollected = 6; //no drops left, so count everything as collected
                        }
                        m_goldDropTimeDelay += Time.deltaTime;
                    }

                    if (m_lvlTwoNumItemsCollected == 6)
                    {
                        if (!m_endDialogue)
                        {
                            m_endDialogue = true;
                            new MessageDialogueTrigger("ENDDIALOGUE");
                        }

                        // The win is declared once, on a later frame, when the end dialogue has
                        // finished.
                        if (m_endDialogue && !DialogueManager.Instance.IsActive && !m_hasWon)
                        {
                            m_hasWon = true;
                            new MessageGameState(GameState.WIN);
                        }
                    }
                    break;
                case 3: //Charger
                    // The camera stays still until the first darkness break has fired.
                    if (m_numTimesDarknessBreakFired < 1)
                    {
                        CameraManager.Instance.AutoSpeed = 0.0f;
                    }
                    else
                    {
                        CameraManager.Instance.AutoSpeed = 8.0f;
                    }
                    

                    if (!m_hasShownFirstDialogue)
                    {
						m_hasShownFirstDialogue = true;
                        m_tutorialOverlay.SetActive(true);

						if (m_tutorial5_charger != null)
						{
							m_tutorial5_charger.SetActive(true);					
						}
						// Listening to unpause is delayed to the first Update so the charger hint
						// closes on the next unpause.
						Messenger.Listen(typeof(MessageGameGUI), OnUnpause);
                    }

                    //so that more charges can be collected for the DB
                    if (m_hasCollectedCharge)
                    {
                        if (m_numChargesCollected == 1)
                        {
                            // The delay only has to become positive, so each charge dialogue fires
                            // on the frame after the charge is noticed.
                            if (m_chargerDelay > 0.0f)
                            {
                                new MessageDialogueTrigger("FIRSTCHARGE");

                                //reset the delays and flags
                                m_chargerDelay = 0.0f;
                                m_hasCollectedCharge = false;
                            }
                            else
                            {
                                m_chargerDelay += Time.deltaTime;
                            }
                        }
                        else if (m_numChargesCollected == 2)
                        {
                            if (m_chargerDelay > 0.0f)
                            {
                                new MessageDialogueTrigger("SECONDCHARGE");

                                //reset the delays and flags
                                m_chargerDelay = 0.0f;
                                m_hasCollectedCharge = false;
                            }
                            else
                            {
                                m_chargerDelay += Time.deltaTime;
                            }
                        }
                    }

                    //auto hide pointers when the player taps something they shouldn't yet
                    if (m_isFiringDB || DialogueManager.Instance.IsActive)
                    {
                        // Sent every frame while firing or while dialogue is showing, so pointers
                        // cannot stay visible at those times.
                        new MessageDestroyPointers();
                        m_hasDarkPointer = false;
                    }

                    if (m_isWaitingForDB)
                    {
                        //pause game to allow the user to use the Dark Net.
                        if (m_power < 100f)
                        {
                            m_isWaitingForDB = false;
                            new MessageGameGUI(GameGUIEvents.GAME_UNPAUSE);
                        }
                        if (!m_isPaused && !m_isFiringDB)
                        {
                            new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
                        }

                        // The dark-button pointer is shown once per wait, only when paused, no
                        // dialogue is active and no burst is firing.
                        if (!m_hasDarkPointer && m_isPaused && !DialogueManager.Instance.IsActive && !m_isFiringDB)
                        {
                            m_hasDarkPointer = true;
                            
                            //show pointer
                            guiPanelDarkButton.GetComponent<GUILiteButton>().SetTutorialPointer(false); 
                        }
                    }
                    else if (m_power >= 100f)
                    {
                        m_hasCollectedCharge = true;
                        m_numChargesCollected++;
                        m_isWaitingForDB = true;
                    }
                    if (m_hasDarknessStopped)
                    {
                        if (m_numTimesDarknessBreakFired == 1)//Dark Net burst 1
                        {
                            new MessageDialogueTrigger("FIRSTSHOT");

                            // If no extra charge is pending, clear at once. Otherwise wait for the
                            // dialogue to end. FIRSTSHOT is re-triggered each frame until the flag
                            // clears.
                            if (m_numChargesCollected <= m_numTimesDarknessBreakFired)
                            {
                                m_hasDarknessStopped = false;
                            }
                            else
                            {
                                if (!DialogueManager.Instance.IsActive)
                                {
                                    m_hasDarknessStopped = false;
                                }
                            }
                        }
                        else if (m_numTimesDarknessBreakFired == 2)//Dark Net burst 2
                        {
                            m_endDialogue = true;
                            m_hasDarknessStopped = false;
                        }
                    }

                    // ENDDIALOGUE is triggered every frame from here on. This relies on the
                    // trigger being ignored while that dialogue is active.
                    if (m_endDialogue)
                    {
                        new MessageDialogueTrigger("ENDDIALOGUE");
                    }

                    if (m_endDialogue && !DialogueManager.Instance.IsActive && !m_hasWon)
                    {
                        m_hasWon = true;
                        new MessageGameState(GameState.WIN);
                    }
                    break;

            }
        }
    }

	public void OnTutorialMessage(Message m)
	{
        MessageTutorialString messString = (MessageTutorialString)m;
        if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
        {
            switch (LevelManager.Instance.CurrentLevel)
            {
                case 1: //show the twist at the top of the level

                    // The trigger strings must match the level's height triggers exactly. The
                    // overlay is shown before the hint so it sits underneath it.
                    if (messString.Message == "HEIGHTTRIGGER_750")
                    {
						//activate overlay first before allowing inputs
						//disable player move input feedback
						m_tutorialOverlay.SetActive(true);
						m_tutorial2_twist.SetActive(true);
                    }else if (messString.Message == "HEIGHTTRIGGER_680")
                    {
						//activate overlay first before allowing inputs
						//disable player move feedback
						m_tutorialOverlay.SetActive(true);
						m_tutorial2_pinch.SetActive(true);
                    }


                    break;
                case 2:
                    if (messString.Message == "HEIGHTTRIGGER_436")
                    {
                        //listen for element change to cancel tutorial
                        Messenger.Listen(typeof(MessagePublishObjectMessage), OnElemChange);
                        //listen for element select message to show pointers
                        Messenger.Listen(typeof(MessageShowElemButtons), OnElemButtonMessage);

						//highlight the correct buttons to press for the tutorial
						SceneInGame sceneInGame = (SceneInGame)SceneManager.Instance.CurrentScene;
						// The All button is disabled and given a pointer, and the element flag is
						// cleared so pointers and re-pausing take effect.
						sceneInGame.GetElemButton(ComponentSettings.EnumElements.All).GetComponent<GUILiteButton>().Enable(false);
						 sceneInGame.GetElemButton(ComponentSettings.EnumElements.All).GetComponent<GUILiteButton>().SetTutorialPointer(false);
						 //set flag to false so we know it's been set
						 m_hasElementChanged = false;
                    }
                break;
                case 3:
                break;
            }
        }
	}

	public void OnUnpause(Message m)
	{
        MessageGameGUI messString = (MessageGameGUI)m;
		if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial && messString.GameEvent == GameGUIEvents.GAME_UNPAUSE)
		{
            if (m_tutorialOverlay != null)
            {
                switch (LevelManager.Instance.CurrentLevel)
                {

                    case 1: //move and tilt overlay
                        //hide glowed sprites
                        //reenable stuff in game
                        //disable overlay
						if (m_tutorial1_drag.activeSelf == false)
						{
							m_tutorialOverlay.SetActive(false);
						}
						m_tutorial2_twist.SetActive(false);
						m_tutorial2_pinch.SetActive(false);
                        break;

                    case 2: //element button pointers
						// Until an element is chosen, every unpause is answered with a new pause.
						if (!m_hasElementChanged)
						{
							//repause the game to wait for player to press correct button
							new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
						}
                        break;
                    case 3: //charger overlay
						m_tutorialOverlay.SetActive(false);
						m_tutorial5_charger.SetActive(false);
                        break;
                }
            }
		}
	}

	public void OnElemButtonMessage(Message m)
	{
		//don't show pointers if the element has already changed
		if (m_hasElementChanged)
		{
			return;
		}
		
		MessageShowElemButtons mess = (MessageShowElemButtons) m;

		//destroy the pointer on each message, reduces repetition and bad business having to control it elsewhere
		new MessageDestroyPointers();

		// The first element with damage above zero in this fixed order gets the pointer. If no
		// element has damage, no pointer is shown.
		if (mess.IsActive) //get pointers
		{

			GameObject buttonWithPointer = null;
			//show pointers
			SceneInGame sceneInGame = (SceneInGame)SceneManager.Instance.CurrentScene;
			if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Earth) > 0.0f)
			{
				buttonWithPointer = sceneInGame.GetElemButton(ComponentSettings.EnumElements.Earth);
			}
			else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Fire) > 0.0f)
			{
				buttonWithPointer = sceneInGame.GetElemButton(ComponentSettings.EnumElements.Fire);
			}
			else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice) > 0.0f)
			{
				buttonWithPointer = sceneInGame.GetElemButton(ComponentSettings.EnumElements.Ice);
			}
			else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Lightning) > 0.0f)
			{
				buttonWithPointer = sceneInGame.GetElemButton(ComponentSettings.EnumElements.Lightning);
			}
			else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Magma) > 0.0f)
			{
				buttonWithPointer = sceneInGame.GetElemButton(ComponentSettings.EnumElements.Magma);
			}
			else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Mud) > 0.0f)
			{
				buttonWithPointer = sceneInGame.GetElemButton(ComponentSettings.EnumElements.Mud);
			}
			else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Water) > 0.0f)
			{
				buttonWithPointer = sceneInGame.GetElemButton(ComponentSettings.EnumElements.Water);
			}
			else if (DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Wind) > 0.0f)
			{
				buttonWithPointer =sceneInGame.GetElemButton(ComponentSettings.EnumElements.Wind);
			}

            if (buttonWithPointer != null)
            {
                buttonWithPointer.GetComponent<GUILiteButton>().SetTutorialPointer(false);
            }
		}
		else //remove them
		{
			//show pointers
			SceneInGame sceneInGame = (SceneInGame)SceneManager.Instance.CurrentScene;            
            sceneInGame.GetElemButton(ComponentSettings.EnumElements.All).GetComponent<GUILiteButton>().SetTutorialPointer(false); 
		}
	}

	/// <summary>
	/// Used when an element is chosen: this clears pointers and lifts the level-2 pause.
	/// </summary>
	private void DisablePointers()
	{
		new MessageDestroyPointers();
		new MessageGameGUI(GameGUIEvents.GAME_UNPAUSE);
	}

	//used to check whether the game is in a state of pause or not within the tutorial singleton class
	public void SetPause(bool pause)
	{
		m_isPaused = pause;
	}

    public void OnItemCollect(Message m)
    {
        MessageGameGold mess = (MessageGameGold)m;
        if (LevelManager.Instance.CurrentLevel == 2)
        {
            // Gold values are summed, and the win check needs exactly 6, so an overshoot would
            // never match.
            m_lvlTwoNumItemsCollected = m_lvlTwoNumItemsCollected + mess.Value;
        }
    }

    public void OnEnemyDead(Message m)
    {
        if (LevelManager.Instance.CurrentLevel == 2)
        {
            m_lvlTwoNumEnemiesKilled++;
            if (m_lvlTwoNumEnemiesKilled == 1)
            {
                new MessageDialogueTrigger("ENEMIESDEAD");
            }
        }
    }

    public void OnGameMessage(Message m)
    {
        MessageGameGUI mess = (MessageGameGUI)m;

        switch (mess.GameEvent)
        {
            case GameGUIEvents.DBURST_START :
                    // Darkness-break bursts are counted on start; level 3 ends after the second
                    // burst stops.
                    ++m_numTimesDarknessBreakFired;
                    m_isFiringDB = true;

                break;

            case GameGUIEvents.DBURST_STOP :

                m_isFiringDB = false;
                m_hasDarknessStopped = true;


                break;
        }
    }

	public void OnEnemySpawned(Message m)
	{
		MessageEnemySpawned mess = (MessageEnemySpawned) m;

		GameObjectType type = mess.Type;

		switch (type)
		{
			case GameObjectType.AGENT_ENEMY_WIND_SOUL:
				m_hasHeartSpawned = true;
				break;
		}
	}

	public void OnElemChange(Message m)
	{
		MessagePublishObjectMessage mess = (MessagePublishObjectMessage) m;
		
		switch (mess.ComponentMessageToPublish)
		{
			case ComponentMessages.ELEMENTCHANGE_EARTH:
			case ComponentMessages.ELEMENTCHANGE_FIRE:
			case ComponentMessages.ELEMENTCHANGE_WIND:
			case ComponentMessages.ELEMENTCHANGE_WATER:
			case ComponentMessages.ELEMENTCHANGE_MUD:
			case ComponentMessages.ELEMENTCHANGE_ICE:
			case ComponentMessages.ELEMENTCHANGE_MAGMA:
			case ComponentMessages.ELEMENTCHANGE_LIGHTNING:
				
				//destroy pointers but also tell game to unpause...
				
				m_hasElementChanged = true;
				DisablePointers();
				break;
		}
	}

	void OnAgentDisabled(Message m)
	{
		m_hasDotDied = true;
	}

	public void SetPower(float power)
	{
		m_power = power;
	}
}
