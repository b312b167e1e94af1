/*
 * Fills a darklet info card from one DarkletInstance: rank border, thumbnail, name, element icons,
 * a localized element label and rank stars. The thumbnail comes from GachaThumbnailManager and
 * depends on whether the save game records the darklet type as collected. The label joins the
 * localized names of the first element and, when present, the second element with a slash.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DarkletInfoComp : MonoBehaviour 
{
	//--------------------------------------------------------------------------
	//  Fields
	//--------------------------------------------------------------------------
	
	[SerializeField] private ItemBorderSpriteComp mBorder;
	/// <summary>
	/// Shows the darklet's own thumbnail, or the placeholder at index 0 when the type is
	/// uncollected.
	/// </summary>
	[SerializeField] private Image mThumbnail;
	[SerializeField] private GUILiteText mName;
	[SerializeField] private ElemSpriteComp mFirstElem;
	[SerializeField] private ElemSpriteComp mSecondElem;
	[SerializeField] private GUILiteText mElemName;
	/// <summary>
	/// Indexed 0 to 3 by Init, so at least four entries are required.
	/// </summary>
	[SerializeField] private SpriteListComp[] mStars;
	
	//--------------------------------------------------------------------------
	//  Methods
	//--------------------------------------------------------------------------
	
	public void Init(DarkletInstance darklet)
	{
		mBorder.SetBorder(darklet.Rank);

		// Darklets not yet collected show thumbnail 0 instead of their own, so index 0 of the
		// thumbnail array serves as the placeholder for every uncollected type.
		if (Singleton<SaveGameManager>.Instance.SaveGame.IsDarkletCollected(darklet.DarkletTypeID))
			mThumbnail.sprite = SingletonBehavior<GachaThumbnailManager>.Instance.GetThumbnail(darklet.DarkletTypeID);
		else
			mThumbnail.sprite = SingletonBehavior<GachaThumbnailManager>.Instance.GetThumbnail(0);

		mName.SetText(darklet.Name);
		// Both icons are set unconditionally, even when the second element is None.
		mFirstElem.SetIcon(darklet.FirstElement);
		mSecondElem.SetIcon(darklet.SecondElement);
		
		// Elements with no case here, such as None, leave the label empty.
		string name = string.Empty;
		switch (darklet.FirstElement)
		{
		case DarkletLocalData.Elements.Air:
			name = SceneText.Localized.Element_Air;
			break;
		case DarkletLocalData.Elements.All:
			name = SceneText.Localized.Element_All;
			break;
		case DarkletLocalData.Elements.Dark:
			name = SceneText.Localized.Element_Dark;
			break;
		case DarkletLocalData.Elements.Earth:
			name = SceneText.Localized.Element_Earth;
			break;
		case DarkletLocalData.Elements.Fire:
			name = SceneText.Localized.Element_Fire;
			break;
		case DarkletLocalData.Elements.Ice:
			name = SceneText.Localized.Element_Ice;
			break;
		case DarkletLocalData.Elements.Lightning:
			name = SceneText.Localized.Element_Lightning;
			break;
		case DarkletLocalData.Elements.Magma:
			name = SceneText.Localized.Element_Magma;
			break;
		case DarkletLocalData.Elements.Mud:
			name = SceneText.Localized.Element_Mud;
			break;
		case DarkletLocalData.Elements.Sand:
			name = SceneText.Localized.Element_Mud;
			break;
		case DarkletLocalData.Elements.Steam:
			name = SceneText.Localized.Element_Water;
			break;
		case DarkletLocalData.Elements.Water:
			name = SceneText.Localized.Element_Water;
			break;
		case DarkletLocalData.Elements.Heal:
			name = SceneText.Localized.Attribute_Heal;
			break;
		case DarkletLocalData.Elements.Shield:
			name = SceneText.Localized.Attribute_Shield;
			break;
		case DarkletLocalData.Elements.Breaker:
			name = SceneText.Localized.Attribute_Breaker;
			break;
		}
		
		// The second name is appended only when a second element exists; with Fire first and Ice
		// second, the label reads the Fire text, a slash, then the Ice text.
		if (darklet.SecondElement != DarkletLocalData.Elements.None)
		{
			string secondElemName = string.Empty;
			switch (darklet.SecondElement)
			{
			case DarkletLocalData.Elements.Air:
				secondElemName = SceneText.Localized.Element_Air;
				break;
			case DarkletLocalData.Elements.All:
				secondElemName = SceneText.Localized.Element_All;
				break;
			case DarkletLocalData.Elements.Dark:
				secondElemName = SceneText.Localized.Element_Dark;
				break;
			case DarkletLocalData.Elements.Earth:
				secondElemName = SceneText.Localized.Element_Earth;
				break;
			case DarkletLocalData.Elements.Fire:
				secondElemName = SceneText.Localized.Element_Fire;
				break;
			case DarkletLocalData.Elements.Ice:
				secondElemName = SceneText.Localized.Element_Ice;
				break;
			case DarkletLocalData.Elements.Lightning:
				secondElemName = SceneText.Localized.Element_Lightning;
				break;
			case DarkletLocalData.Elements.Magma:
				secondElemName = SceneText.Localized.Element_Magma;
				break;
			case DarkletLocalData.Elements.Mud:
				secondElemName = SceneText.Localized.Element_Mud;
				break;
			case DarkletLocalData.Elements.Sand:
				secondElemName = SceneText.Localized.Element_Mud;
				break;
			case DarkletLocalData.Elements.Steam:
				secondElemName = SceneText.Localized.Element_Water;
				break;
			case DarkletLocalData.Elements.Water:
				secondElemName = SceneText.Localized.Element_Water;
				break;
			case DarkletLocalData.Elements.Heal:
				secondElemName = SceneText.Localized.Attribute_Heal;
				break;
			case DarkletLocalData.Elements.Shield:
				secondElemName = SceneText.Localized.Attribute_Shield;
				break;
			case DarkletLocalData.Elements.Breaker:
				secondElemName = SceneText.Localized.Attribute_Breaker;
				break;
			}
			
			// If the first element matched no case, the first part is empty and the result starts
			// with the slash.
			name = name + "/" + secondElemName;
			// Only two-element darklets move the first icon to (195, -82.5); single-element ones
			// leave it wherever the prefab or an earlier Init placed it.
			mFirstElem.GetComponent<RectTransform>().anchoredPosition = new Vector2(195f, -82.5f);
		}
		mElemName.SetText(name);
		
		// Lit stars equal rank plus one: rank 0 lights star 0, rank 2 lights stars 0 to 2 and dims
		// star 3, and rank 3 or higher lights all four.
		int num = (int)(darklet.Rank + 1);
		for (int i = 0; i < 4; i++)
		{
			if (i < num)
				mStars[i].SetSprite(1);
			else
				mStars[i].SetSprite(0);
		}
	}
}
