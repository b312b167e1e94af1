/*
 * Holds references to an item panel's icon image, amount text and border component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemPanelComponent : MonoBehaviour
{
    public Image mImage;
    public TextMeshProUGUI mAmountText;
    public ItemBorderSpriteComp mBorder;
}
