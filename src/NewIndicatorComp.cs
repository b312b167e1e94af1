/*
 * Resizes a badge to show a positive count, or an exclamation mark for a negative value.
 */
using TMPro;
using UnityEngine;

public class NewIndicatorComp : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI mText;
    [SerializeField]
    private RectTransform mRectTrans;

    /// <summary>
    /// Zero changes nothing and leaves the previous text and width. ForceUpdateCanvases refreshes
    /// the layout before the text rect width is read; the badge then gets 22 units of padding.
    /// </summary>
    public void SetAmount(int amount)
    {
        if (amount > 0)
        {
            mText.SetText(amount.ToString());
            Canvas.ForceUpdateCanvases();

            float textWidth = mText.rectTransform.rect.width;
            mRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textWidth + 22f);
        }
        else if (amount < 0)
        {
            mText.SetText("!");
            mRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 38f);
        }
    }
}
