/*
 * Price popup for store item 0. Start shows IAPMgr's currency symbol and price and scales the
 * popup in; ClosePopup scales it out and destroys it when scaling ends.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class UnlockGamePopupComp : MonoBehaviour
{
	//--------------------------------------------------------------------------
	//	Fields
	//--------------------------------------------------------------------------
	
	[SerializeField] private GUILiteText mCost;
	
	//--------------------------------------------------------------------------
	//  Unity Methods
	//--------------------------------------------------------------------------
	
	void Start()
	{
		float price = Singleton<IAPMgr>.Instance.GetItemCost(0);
		string currSymbol = Singleton<IAPMgr>.Instance.GetItemCurrencySymbol(0);
		// "0.##" drops trailing zeros, so 5.00 shows as 5 and 4.50 as 4.5.
		mCost.SetText(string.Format("{0}{1}", currSymbol, price.ToString("0.##")));
		// Scales from zero to 0.825 in 0.15 s, then from 0.825 to the resting 0.75 in 0.05 s,
		// giving an overshoot and settle.
		GetComponent<GUILite>().AddScaling(Vector3.zero, new Vector3(0.825f, 0.825f, 0.825f), 0.15f, Easing.TYPE.LERP);
		GetComponent<GUILite>().AddScaling(new Vector3(0.825f, 0.825f, 0.825f),
			new Vector3(0.75f, 0.75f, 0.75f), 0.05f, Easing.TYPE.LERP);
	}
	
	public void ClosePopup()
	{
		GetComponent<GUILite>().AddScaling(new Vector3(0.75f, 0.75f, 0.75f), new Vector3(0.825f, 0.825f, 0.825f), 0.05f, Easing.TYPE.LERP);
		GetComponent<GUILite>().AddScaling(new Vector3(0.825f, 0.825f, 0.825f), Vector3.zero, 0.15f, Easing.TYPE.LERP);
		// Destroying only in the scale-end callback lets the shrink finish first.
		GetComponent<GUILite>().OnScaleEnd(() =>
			{
				Destroy(this.gameObject);
			});
	}
}
