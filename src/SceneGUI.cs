using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This is the base screen for a scene. Derived screens override the button and input handlers.
/// </summary>
public class SceneGUI : MonoBehaviour
{
	protected bool					m_IsInit;
	protected bool					m_BackButtonPressed;

	[Header("Canvas")]
	public		GameObject			CanvasGob = null;

	public bool IsInit
	{
		get { return m_IsInit; }
	}

	// Use this for initialization
	public virtual void Awake()
	{
		// Set this SceneGUI to be the scene manager's SceneGUI
		SceneManager.Instance.Init(this);

		// Initiailize Input Manager
		InputManager.Instance.Init();

		//Initialize camera in Play state
		CameraManager.Instance.SceneInit();
	}
	
	// Use this for initialization
	public virtual void Start()
	{
	}
	
	/// <summary>
	/// Listeners are added on enable and removed on disable, so a disabled screen receives no
	/// touch, drag or confirm messages.
	/// </summary>
	public virtual void OnEnable()
	{
		Messenger.Listen(typeof(MessageTouchStart), InputClickHandler);
		Messenger.Listen(typeof(MessageTouchStop), InputReleasedHandler);
		Messenger.Listen(typeof(MessageDragStart), InputDragStartHandler);
		Messenger.Listen(typeof(MessageDragStop), InputDragStopHandler);
		Messenger.Listen(typeof(MessageConfirmBoxConfirm), OnConfirmBox);
	}
	
	public virtual void OnDisable()
	{
		Messenger.Remove(typeof(MessageTouchStart), InputClickHandler);
		Messenger.Remove(typeof(MessageTouchStop), InputReleasedHandler);
		Messenger.Remove(typeof(MessageDragStart), InputDragStartHandler);
		Messenger.Remove(typeof(MessageDragStop), InputDragStopHandler);
		Messenger.Remove(typeof(MessageConfirmBoxConfirm), OnConfirmBox);
	}
	
	public void OnDestroy()
	{
		Messenger.Remove(typeof(MessageTouchStart), InputClickHandler);
		Messenger.Remove(typeof(MessageTouchStop), InputReleasedHandler);
		Messenger.Remove(typeof(MessageDragStart), InputDragStartHandler);
		Messenger.Remove(typeof(MessageDragStop), InputDragStopHandler);
	}

	public virtual void OnConfirmBox(Message m)
	{
	}

	// Update is called once per frame
	public virtual void Update()
	{
		// The back button is only handled on Android, and is ignored while the scene is loading or
		// exiting.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) != false 
		   && m_BackButtonPressed == false 
		   && SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_LOADING 
		   && SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_EXITING)
		{
			// released when drag stop, closes everything in SceneGUI
			new MessageTouchStart(InputManager.Instance.MouseGUIID, new Vector2(0, 0));
			new MessageTouchStop(InputManager.Instance.MouseGUIID, new Vector2(0, 0));

			// Check if in a specific state and do somepn - may not push backs here!! as this will be processed 
			// before SceneGUI LateUpdate
			if(SceneManager.Instance.IsAnnouncementsShowing == true && SceneManager.Instance.IsAnnouncementAnimating == false)
			{
				// If announcements is showing and user pressed back, go to next page 
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				StartCoroutine(SceneManager.Instance.CreateAnnouncementNextPage());			
				m_BackButtonPressed = true;
			}
			else if(SceneManager.Instance.ConfirmBox != null && SceneManager.Instance.ConfirmBox.CancelButton.GetComponent<Button>().interactable == true)
			{
				// Pressing the cancel button is simulated by calling the down handler and then the
				// up handler, so a derived screen handles it like a real tap. The base handlers do
				// nothing.
				GUIButtonDownHandler(SceneManager.Instance.ConfirmBox.CancelButton);
				GUIButtonUpHandler(SceneManager.Instance.ConfirmBox.CancelButton);
				m_BackButtonPressed = true;
			}
		}

		// Input and the scene are updated after the back-button check, every frame, whatever the
		// platform.
		InputManager.Instance.DoUpdate(Time.deltaTime);

		SceneManager.Instance.DoUpdate();
	}

	public virtual void LateUpdate()
	{
		// Clearing the flag here, after every Update has run, lets the back button act at most
		// once per frame and again on the next press.
		m_BackButtonPressed = false;
	}

	// TO BE OVERRIDEN BY DERIVED CLASSES TO HANDLE THE VARIOUS ACTIONS
	public virtual bool GUIButtonDownHandler(GameObject obj)
	{
		return false;
	}
	
	public virtual bool GUIButtonUpHandler(GameObject obj)
	{
		return false;
	}

	public virtual bool GUIButtonHoldHandler(GameObject obj)
	{
		return false;
	}

	public virtual void GUIDownHandler()
	{
	}

	public virtual void GUIUpHandler()
	{
	}
	
	public virtual void InputDragStartHandler(Message msg)
	{
		// The cast assumes only MessageDragStart is routed here. Any other message type throws
		// InvalidCastException.
		MessageDragStart m = (MessageDragStart)msg;
		new MessageGameDragStart(m.ID, m.Position);
	}

	public virtual void InputDragStopHandler(Message msg)
	{
		MessageDragStop m = (MessageDragStop)msg;
		new MessageGameDragStop(m.ID);
	}

	public virtual void InputClickHandler(Message msg)
	{

		// Touches reach the screen only while the scene is playing. Touches during loading or
		// exiting are dropped.
		if (SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_PLAYING)
		{
			GUIDownHandler();
		}
	}

	public virtual void InputReleasedHandler(Message msg)
	{

		if (SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_PLAYING)
		{
			GUIUpHandler();
		}
	}
}
