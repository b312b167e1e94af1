/*
 * Each frame, keeps the sprite material's vertical texture tiling equal to the object's local Y
 * scale.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ComponentUpdateChargerLine : MonoBehaviour {
	
	void Update ()
    {
        if (GetComponent<SpriteRenderer>().material.mainTextureScale.y != this.transform.localScale.y) {
            GetComponent<SpriteRenderer>().material.mainTextureScale = new Vector2(1,this.transform.localScale.y);
        }
	}
}
