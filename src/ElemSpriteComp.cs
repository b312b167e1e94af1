/*
 * Picks the sprite for an element from the GUIStats held by the scene's SceneManager singleton and
 * puts it on this object's Image, turning the whole object off when the element has no icon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the icon of an element on its Image; with no element the icon is hidden.
/// </summary>
[RequireComponent(typeof(Image))]
public class ElemSpriteComp : MonoBehaviour
{
    public void SetIcon(DarkletLocalData.Elements element)
    {
        GUIStats stats = SingletonBehavior<SceneManager>.Instance.mGuiStats;
        Sprite icon = null;
        // Any element not listed here leaves icon null, as does a listed case whose GUIStats field
        // is unset.
        switch (element)
        {
            case DarkletLocalData.Elements.Dark: icon = stats.DarkElemIcon; break;
            case DarkletLocalData.Elements.Air: icon = stats.WindElemIcon; break;
            case DarkletLocalData.Elements.Lightning: icon = stats.ElecElemIcon; break;
            case DarkletLocalData.Elements.Fire: icon = stats.FireElemIcon; break;
            case DarkletLocalData.Elements.Magma: icon = stats.MagmaElemIcon; break;
            case DarkletLocalData.Elements.Earth: icon = stats.EarthElemIcon; break;
            case DarkletLocalData.Elements.Mud: icon = stats.MudElemIcon; break;
            case DarkletLocalData.Elements.Water: icon = stats.WaterElemIcon; break;
            case DarkletLocalData.Elements.Ice: icon = stats.IceElemIcon; break;
            case DarkletLocalData.Elements.All: icon = stats.AllElemIcon; break;
            case DarkletLocalData.Elements.Breaker: icon = stats.BreakerElemIcon; break;
            case DarkletLocalData.Elements.Heal: icon = stats.HealElemIcon; break;
            case DarkletLocalData.Elements.Shield: icon = stats.ShieldIcon; break;
        }
        // Hiding is done by deactivating the object, so a later call with an element that has an
        // icon turns it back on.
        gameObject.SetActive(icon != null);
        GetComponent<Image>().sprite = icon;
    }
}
