/*
 * Shrinks this object's local scale once on screens narrower than 9:16, in proportion to how far
 * the aspect falls short.
 */
using UnityEngine;

public class GUILiteUltraWidescreenScaler : MonoBehaviour {
	private bool mIsInit;

	public void Start()
	{
		// Start is public, so this guard stops repeated calls from compounding the scale.
		if(mIsInit)
			return;

		//We need to scale the graphics based on aspect ratio
        {
            //w/h
            float aspect = (float)Screen.width / (float)Screen.height;
            float threshold = 9f / 16f;
            if (aspect < threshold)
            {
                // Example: 1080x2400 gives 0.45/0.5625 = 0.8; since 0.45 < .52, the next step
                // yields about 0.863.
                transform.localScale *= (aspect / threshold);
                if (aspect < .52f)
                {
                    transform.localScale /= (.9275f);
                }
            }
        }
		mIsInit = true;
	}
}
