/*
 * Sets the Image on this object to a border sprite from the scene manager's GUI stats by darklet
 * rank: C uses CommonBorder, B uses BronzeBorder, A uses SilveBorder and S uses GoldBorder.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ItemBorderSpriteComp : MonoBehaviour
{
    public void SetBorder(DarkletLocalData.Ranks rank)
    {
        Image img = GetComponent<Image>();
        // Any rank not listed here leaves the current sprite unchanged.
        switch (rank)
        {
            case DarkletLocalData.Ranks.C:
                img.sprite = SingletonBehavior<SceneManager>.Instance.mGuiStats.CommonBorder;
                break;
            case DarkletLocalData.Ranks.B:
                img.sprite = SingletonBehavior<SceneManager>.Instance.mGuiStats.BronzeBorder;
                break;
            case DarkletLocalData.Ranks.A:
                img.sprite = SingletonBehavior<SceneManager>.Instance.mGuiStats.SilveBorder;
                break;
            case DarkletLocalData.Ranks.S:
                img.sprite = SingletonBehavior<SceneManager>.Instance.mGuiStats.GoldBorder;
                break;
        }
    }
}
