/*
 * Configures a tooltip: Init sets its text and picks background sprite 0 when centred or 1
 * otherwise, SetReflectState mirrors it horizontally, and SetSizeState caps the text's auto-size
 * font.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class TooltipComp : MonoBehaviour 
{
	//--------------------------------------------------------------------------
	//  Fields
	//--------------------------------------------------------------------------
	
	[SerializeField] private SpriteListComp mSpriteList;
	[SerializeField] private TextMeshProUGUI mText;
	
	//--------------------------------------------------------------------------
	//  Methods
	//--------------------------------------------------------------------------
	
	public void Init(string text, bool isCentered)
	{
		mText.text = text;
		
		if (isCentered)
			mSpriteList.SetSprite(0);
		else
			mSpriteList.SetSprite(1);
	}
	
	public void SetReflectState(bool isReflected)
	{
		if (isReflected)
		{
			Vector3 scale = this.transform.localScale;
			// Only a positive x is negated, so repeated calls keep the tooltip mirrored instead of
			// flipping it back. The text's own -1 x scale cancels the parent's mirror so it still
			// reads left to right.
			if (scale.x > 0) scale.x *= -1;
			this.transform.localScale = scale;
			
			mText.rectTransform.localScale = new Vector3(-1f, 1f, 1f);
		}
		else
		{
			Vector3 scale = this.transform.localScale;
			if (scale.x < 0) scale.x *= -1;
			this.transform.localScale = scale;
			
			mText.rectTransform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
	
	public void SetSizeState(bool isFullSized)
	{
		mText.fontSizeMax = isFullSized ? 26f : 38f;
	}
}
