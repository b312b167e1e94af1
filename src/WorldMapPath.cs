/*
 * Places a path segment at currPos, sizes its width to the distance to prevPos and rotates it
 * toward prevPos; disabled segments get a grey 40% alpha tint.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class WorldMapPath : MonoBehaviour 
{
	//	Methods
	
	public void Init(Vector2 prevPos, Vector2 currPos, bool isDisabled)
	{
		RectTransform rect = GetComponent<RectTransform>();
		
		Vector2 diff = prevPos - currPos;
		rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, diff.magnitude);
		rect.anchoredPosition = currPos;
		
		// Atan2 measures from +x, so diff (0, 100) gives 90 degrees.
		float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		rect.localRotation = Quaternion.Euler(0f, 0f, angle);
		
		if (isDisabled)
			GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.4f);
	}
}
