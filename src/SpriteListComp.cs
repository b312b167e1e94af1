/*
 * Sets the sibling Image's sprite from an Inspector list by index; a null list or an out-of-range
 * index logs a warning and changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[RequireComponent(typeof(Image))]
public class SpriteListComp : MonoBehaviour 
{
	public Sprite[] Sprites;

	public void SetSprite(int index)
	{
		if (Sprites == null || index < 0 || index >= Sprites.Length) 
		{
			Debug.LogWarning("Sprite List Index Error");
			return;
		}
		GetComponent<Image>().sprite = Sprites[index];
	}
}
