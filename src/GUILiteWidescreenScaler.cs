using UnityEngine;

public class GUILiteWidescreenScaler : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
        //We need to scale the graphics based on aspect ratio
        {
            //w/h
            float aspect = (float)Screen.width / Screen.height;
            // With the clamp, the factor is never below 0.75 (9:16 gives 0.5625/0.75). At 3:4 the
            // factor is 1, and it is above 1 for wider screens.
            if (aspect < 9f / 16f)
                aspect = 9f / 16f;
            transform.localScale *= (aspect / (3f / 4f));
        }
    }

	
	
}
