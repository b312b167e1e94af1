/*
 * Scene singleton that returns a thumbnail sprite from an Inspector-assigned array by unchecked
 * index.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GachaThumbnailManager
    : SingletonBehavior<GachaThumbnailManager>
{
	[SerializeField]
    private Sprite[] mThumbnails;

    public Sprite GetThumbnail(int index) { return mThumbnails[index]; }
}
