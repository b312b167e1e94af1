/*
 * Passes one of several textures, chosen by index, to the sibling sprite animator.
 */
using UnityEngine;

[RequireComponent(typeof(ComponentUISpriteAnimator))]
public class ComponentSpritesFromMultipleTextures : MonoBehaviour 
{
    public Texture2D[] Textures;
    
    public void LoadTexture(int index)
    {
        // Indices outside the array are ignored, with an error logged only in debug builds.
        if(index < 0 || index >= Textures.Length)
        {
            if(Debug.isDebugBuild)
            {
                Debug.LogError("Texture index out of array");
            }
            return;
        }
        
        GetComponent<ComponentUISpriteAnimator>().LoadSprite(Textures[index]);
    } 
}
