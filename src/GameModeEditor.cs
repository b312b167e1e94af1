/*
 * A level-editing game mode that announces game start and subscribes to GUI messages in Init,
 * unsubscribes in Deinit, and drives the edit manager on each Update. A GAME_PAUSE message turns
 * the editor off and loads the world map scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameModeEditor : GameModeBase
{
	private bool IsShowingEditor = true;
	
	public GameModeEditor() : base("Level")
	{
		
	}


	#region game mode functions
	
	public override void Init () 
	{
		base.Init ();
		
		new MessageGameGUI(GameGUIEvents.GAME_START);
		
		Messenger.Listen(typeof(MessageGameGUI), this.OnGUIMessage);
	}
	
	public override void Deinit ()
	{
		base.Deinit ();

		// Pairs with the Listen call in Init, so the handler stops receiving messages once the
		// mode ends.
		Messenger.Remove(typeof(MessageGameGUI), this.OnGUIMessage);
	}
	
	
	public void InitEditManager()
	{
		LevelEditManager.IsQuitting = false;
		LevelEditManager.Instance.Init();
		LevelEditManager.Instance.EnableEditor(true);
	}
	
	public override void CleanUp ()
	{
		base.CleanUp();

		LevelEditManager.Instance.CleanUp();
		UpdateManager.Instance.CleanUp();
	}
	
	public void OnGUIMessage(Message m)
	{
		MessageGameGUI message = (MessageGameGUI)m;
		GameGUIEvents guiEvent = message.GameEvent;

		switch(guiEvent)
		{
		case GameGUIEvents.GAME_PAUSE:
			LevelEditManager.Instance.EnableEditor(false);
			SceneManager.Instance.GoToScene("SceneWorldMap", true, false);

			break;

		}
	}
	
	private void ShowAll()
	{
		// A mask of -1 sets every bit, so the camera renders all layers.
		CameraManager.Instance.CameraGameObject.cullingMask = -1;
	}
	
	private void HideUI()
	{
		CameraManager.Instance.CameraGameObject.cullingMask = 1835008;
	}
	
	public override void Update (float deltaTime)
	{
		base.Update(deltaTime);

		//Update the editor
		LevelEditManager.Instance.DoUpdate();
		
		// Reset on every update, so any auto speed set elsewhere never lasts while editing.
		CameraManager.Instance.AutoSpeed = 0;
	}
	
	#endregion
	
}
