/*
 * Sets up a tutorial arrow whose sprite and anchor follow its direction, then loops a 0.4 second
 * lerp of its inset between (0, -195) and (0, -175).
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialArrowComp : MonoBehaviour 
{
	//--------------------------------------------------------------------------
	//  Fields
	//--------------------------------------------------------------------------
	
	public Sprite UpArrow;
	public Sprite DownArrow;
	
	[SerializeField] private Image mImage;
	[SerializeField] private GUILitePanel mGuiPanel;
	
	//--------------------------------------------------------------------------
	//  Methods
	//--------------------------------------------------------------------------
	
	public void InitArrow(bool isPointingUp)
	{
		// The arrow anchors on the side opposite to where it points.
		GUIAnchorPoint point = isPointingUp ?
			GUIAnchorPoint.BOTTOM_MIDDLE : GUIAnchorPoint.TOP_MIDDLE;
		mGuiPanel.SetAnchor(point);
		
		if (isPointingUp)
			mImage.sprite = UpArrow;
		else
			mImage.sprite = DownArrow;
		
		// Starting at the animation's first point avoids a jump when the loop begins.
		mGuiPanel.SetPixelInset(new Vector2(0f, -195f));
		mGuiPanel.AnimationMode = WrapMode.Loop;
		mGuiPanel.AddAnimation(new Vector2(0f, -195f), new Vector2(0f, -175f), 0.4f, Easing.TYPE.LERP);
	}
}
