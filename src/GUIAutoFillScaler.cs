using UnityEngine;

public class GUIAutoFillScaler : MonoBehaviour {
    [SerializeField] private GUIAxis mAxis;
    [SerializeField] private int mHorizontalDivisions = 1;
	[SerializeField] private int mVerticalDivisions = 1;
    [SerializeField] private float mHorizontalScaleOffset;
	[SerializeField] private float mVerticalScaleOffset;
	private bool mIsInit;
	
	// Use this for initialization
	public void Start () 
    {
		// Start is public, so it may be called before Unity does. The guard makes sure the size is
		// applied only once.
		if(mIsInit)
			return;
		
		RectTransform parent = null; //our parent canvas and holder
		
		//Search until we bubble to the top
		GameObject lookingObj = gameObject;
		// The search starts at this object itself, so a Canvas on this object becomes its own
		// reference.
		while(parent == null)
		{
			if(lookingObj.GetComponent<Canvas>() != null ) //When we find our first parent canvas
			{
				parent = lookingObj.GetComponent<RectTransform>();
			}
			if(lookingObj.transform.parent == null)
            {
                break; //we can't go any further
            }
            else
            {
                lookingObj = lookingObj.transform.parent.gameObject;
            }
			
		}
		
		//If we found a canvas
		if(parent != null )
		{
			RectTransform uiRect = GetComponent<RectTransform>();

			if(mAxis == GUIAxis.BOTH || mAxis == GUIAxis.HORIZONTAL)
			{
				// The new size is the parent width divided by the divisions, plus the offset. For
				// example, 1080 / 2 + (-20) = 520. Anchors are kept.
				uiRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parent.rect.width / mHorizontalDivisions + mHorizontalScaleOffset);
			}
			
			if(mAxis == GUIAxis.BOTH || mAxis == GUIAxis.VERTICAL)
			{
				uiRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parent.rect.height / mVerticalDivisions + mVerticalScaleOffset);
			}

        }else
            if (Debug.isDebugBuild)
			Debug.LogWarning("No canvas found!");
		// This is set even when no canvas was found, so later calls never retry.
		mIsInit = true;
	}

}
