using UnityEngine;

public class GUIAutoFillPositioning : MonoBehaviour{
	
	public GUIAxis mAxis;
	/// <summary>
	/// Should we use the immediate parent instead of the nearest Canvas?
	/// </summary>
	public bool mIsImmediateParent;
	public int mNumHorizontalSections = 1;
	public int mNumVerticalSections = 1;
	public int mHorizontalPosition;
	public int mVerticalPosition;

	/// <summary>
	/// Runs only once here, so call ResetPosition again if the parent's size changes.
	/// </summary>
	void Start(){
		ResetPosition();
	}

	public void ResetPosition(){

		RectTransform parent = null; //our parent canvas and holder
		
		//Search until we bubble to the top
		GameObject lookingObj = transform.parent.gameObject;
		// Walks up from the parent and stops at the first Canvas found. If mIsImmediateParent is
		// set, it stops at the direct parent. If the root is reached without a match, parent stays
		// null.
		while(parent == null)
		{
			if(lookingObj.GetComponent<Canvas>() != null || mIsImmediateParent) //When we find our first parent canvas
			{
				parent = lookingObj.GetComponent<RectTransform>();
			}
			if(lookingObj.transform.parent == null)
			{
				break; //we can't go any further
			}else
			{
				lookingObj = lookingObj.transform.parent.gameObject;
			}
			
		}
		
		//If we found a parent
		if(parent != null )
		{


			RectTransform uiRect = GetComponent<RectTransform>();

			// Anchors and pivot are set to the middle, so x is measured from the parent's centre.
			// With width 900, 3 sections and position 0, the section width is 300 and x = -450 +
			// 300*0.5 = -150. Positions 0 to count-1 fill the sections.
			if(mAxis == GUIAxis.BOTH || mAxis == GUIAxis.HORIZONTAL)
			{
				//Position the primary anchor to the middle
				uiRect.anchorMin = new Vector2(.5f, uiRect.anchorMin.y);
				uiRect.anchorMax = new Vector2(.5f, uiRect.anchorMax.y);
				
				//Calculate the roughly correct width and scale it to fit it
				float width = parent.rect.width/mNumHorizontalSections;

				//Position the pivot for what we to be in the middle
				uiRect.pivot = new Vector2(.5f, uiRect.pivot.y);

				
				//Calculate the position
				//Using center of objects first position
				uiRect.anchoredPosition = new Vector2(-parent.rect.width / 2f + width *(mHorizontalPosition + .5f), uiRect.anchoredPosition.y);
			}
			
			
			// Positive y points up in anchoredPosition, so vertical position 0 is the bottom
			// section.
			if(mAxis == GUIAxis.BOTH || mAxis == GUIAxis.VERTICAL)
			{
				
				//Position the primary anchor to the middle
				uiRect.anchorMin = new Vector2(uiRect.anchorMin.x, .5f);
				uiRect.anchorMax = new Vector2(uiRect.anchorMax.x, .5f);
				//Calculate the roughly correct height and scale it to fit it

				float height = parent.rect.height/mNumVerticalSections;

				//Position the pivot for what we to be in the middle
				uiRect.pivot = new Vector2(uiRect.pivot.x, .5f);
				
				//Calculate the position
				//Using center of objects first position
				uiRect.anchoredPosition = new Vector2(uiRect.anchoredPosition.x, -parent.rect.height / 2f + height * (mVerticalPosition + .5f));
				
			}
			
		}else if (Debug.isDebugBuild)
			Debug.LogWarning("No canvas found!");
		
	}//ResetPosition()


}
