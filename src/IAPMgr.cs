/*
 * Runs Unity IAP for the consumable packs listed in IAPSettings.IAPAetherPacks. Init registers
 * each pack and starts asynchronous setup. The store replies to OnInitialized, which keeps the
 * controller and Apple extensions and copies metadata of purchasable products into mItemList, or
 * to OnInitializeFailed. BuyProduct shows a network load screen and starts a purchase. The store
 * then calls ProcessPurchase, which checks product and receipt, or OnPurchaseFailed; both remove
 * the load screen.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using System.Collections.Generic;

using Debug = UnityEngine.Debug;

public class IAPMgr : Singleton<IAPMgr>, IStoreListener
{
	#region OLD IAP
	public static string kItem = "items_all"; // general starter pack / title
	public static string kGooglePlayItems = "com.GaldavelStudio.TapVoyager.shop.items_all";

	private IExtensionProvider m_StoreExtensionProvider;
	/// <summary>
	/// Set only in OnInitialized; IsInitialized reports whether it is non-null.
	/// </summary>
	private IStoreController m_Controller;
	/// <summary>
	/// Set in OnInitialized; RestorePurchases needs it.
	/// </summary>
	private IAppleExtensions m_AppleExtensions;

	/// <summary>
	/// The argument is the pack's index in IAPSettings.IAPAetherPacks.
	/// </summary>
	public delegate void IAPSucessDelegate(int productId);
	public IAPSucessDelegate OnPurchaseSuccess;

	/// <summary>
	/// Snapshot of one product's store metadata; ID is the store-specific ID that lookups compare
	/// with IAPAetherPacks entries.
	/// </summary>
	public class PurchaseItem
	{
		public string title = null;
		public string description = null;
		public string currencycode = null;
		public string price_numerical = null;
		public string price = null;
		public string ID = null;
	}

	/// <summary>
	/// Created in Init and filled in OnInitialized; null until Init gets that far.
	/// </summary>
	public List<PurchaseItem> mItemList;

	private bool mIsRestoringPurchases;

	#region Initialization methods

	public void Init()
	{
		// Returns early only once OnInitialized has stored a controller.
		if (IsInitialized)
		{
			//Already init, why are we calling init twice?
			return;
		}

		StandardPurchasingModule purchasingModule;
		ConfigurationBuilder builder;

		// If the builder can't be set up, Init logs and returns, and no products are registered.
		try
		{
			purchasingModule = StandardPurchasingModule.Instance();
			mItemList = new List<PurchaseItem>();
			builder = ConfigurationBuilder.Instance(purchasingModule);

			builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		}
		catch (Exception ex)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError("IAPmgr init : " + ex.Message);
			}
			return;
		}

        foreach (string iapID in IAPSettings.IAPAetherPacks)
        {   
            // Each pack is a consumable; for the Mac App Store its ID gets a ".mac" suffix, e.g.
            // "x" becomes "x.mac".
            builder.AddProduct(iapID, ProductType.Consumable, new IDs() { { iapID + ".mac", "MacAppStore" } });
        }

        try
		{
			// Initialization is asynchronous; the result comes back through OnInitialized or
			// OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}
		catch (Exception ex)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError("Unity IAP init : " + ex.Message);
			}
		}

	}

	// Overrided from IStoreListener
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		// OnDeferred will be called when a purchase is deferred.
		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);


		// Create a list of purchasable items from the apple store.
		foreach(var product in controller.products.all){
			// Only products the store marks available go into mItemList, so lookups for other
			// packs return their empty defaults.
			if (product.availableToPurchase)
			{
				PurchaseItem item = new PurchaseItem();
				item.title = product.metadata.localizedTitle;
				item.description = product.metadata.localizedDescription;
				item.currencycode = product.metadata.isoCurrencyCode;
				// Converted with the current culture; GetItemCost parses it back with the same
				// culture, e.g. 0.99 as "0,99" under a comma-decimal culture.
				item.price_numerical = product.metadata.localizedPrice.ToString();
				item.price = product.metadata.localizedPriceString;
				item.ID = product.definition.storeSpecificId;

				mItemList.Add(item);
			}
		}
	}

	// Overrided from IStoreListener
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has failed.
		if (Debug.isDebugBuild)
		{
			Debug.LogWarning("Billing failed to initialize!");
		}
		// Each case only logs in debug builds; other reasons get just the general warning.
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				if (Debug.isDebugBuild)
				{
					Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				}
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				if (Debug.isDebugBuild)
				{
					Debug.LogWarning("Billing disabled!");
				}
				break;
			case InitializationFailureReason.NoProductsAvailable:
				if (Debug.isDebugBuild)
				{
					Debug.LogWarning("No products available for purchase!");
				}
				break;
		}
	}
	#endregion

	#region Methods called by external classes

	public void Destroy()
	{

	}

	public bool IsInitialized
	{
		get { return m_Controller != null; }
	}

	/// <summary>
	/// Returns the live list, not a copy, so a caller's changes alter the manager's list.
	/// </summary>
	public List<PurchaseItem> GetItemsList()
	{
		return mItemList;
	}

	/// <summary>
	/// The index must be valid for IAPSettings.IAPAetherPacks, or it throws. An unlisted product returns 0.
	/// The price string is parsed with the current culture.
	/// </summary>
	public float GetItemCost(int index)
	{
		string iapID = IAPSettings.IAPAetherPacks[index];
		foreach (var item in mItemList)
		{
			if (item.ID == iapID)
			{
				return float.Parse(item.price_numerical);
			}
		}

		return 0f;
	}

    /// <summary>
    /// Linear search by pack index; an invalid index throws, and an unlisted product gives an empty
    /// string.
    /// </summary>
    public string GetItemCurrencySymbol(int index)
    {
        string iapID = IAPSettings.IAPAetherPacks[index];
        foreach (var item in mItemList)
        {
            if (item.ID == iapID)
            {
                return CurrencyCodeToSymbol(item.currencycode);
            }
        }

        return string.Empty;
    }

    public string GetItemCurrencyCode(int index)
    {
        string iapID = IAPSettings.IAPAetherPacks[index];
        foreach (var item in mItemList)
        {
            if (item.ID == iapID)
            {
                return item.currencycode;
            }
        }

        return string.Empty;
    }

	/// <summary>
	/// Unknown codes come back as given, e.g. "INR" returns "INR"; a null code matches no case and
	/// returns null through default.
	/// </summary>
	private string CurrencyCodeToSymbol(string code)
	{
		switch (code)
		{
			case "USD":
				return "US$";
			case "AUD":
				return "A$";
			case "EUR":
				return "€";
			case "BOB":
				return "$b";
			case "BRL":
				return "R$";
			case "BGN":
				return "лв";
			case "CAD":
				return "C$";
			case "CLP":
				return "CLP$";
			case "COP":
				return "COL$";
			case "CRC":
				return "₡";
			case "HRK":
				return "kn";
			case "CZK":
				return "Kč";
			case "DKK":
				return "kr";
			case "EGP":
				return "E£";
			case "HKD":
				return "HK$";
			case "HUF":
				return "Ft";
			case "IDR":
				return "Rp";
			case "ILS":
				return "₪";
			case "JPY":
				return "¥";
			case "CHF":
				return "Fr";
			case "MYR":
				return "RM";
			case "MXN":
				return "Mex$";
			case "MAD":
				return "MAD";
			case "NZD":
				return "NZ$";
			case "NGN":
				return "₦";
			case "NOK":
				return "kr";
			case "PKR":
				return "₨";
			case "PEN":
				return "S/";
			case "PHP":
				return "₱";
			case "RON":
				return "lei";
			case "SAR":
				return "SR";
			case "SGD":
				return "S$";
			case "ZAR":
				return "R";
			case "KRW":
				return "₩";
			case "SEK":
				return "kr";
			case "TWD":
				return "NT$";
			case "UAH":
				return "₴";
			case "GBP":
				return "£";
			case "VND":
				return "₫";
			default:
				return code;

		}
	}

	public void BuyProduct(int iap_pack_index)
	{
		// Does nothing before initialization, so no load screen appears.
		if (!IsInitialized)
		{
			return;
		}
		// The load screen stays up until ProcessPurchase or OnPurchaseFailed removes it.
		SingletonBehavior<SceneManager>.Instance.CreateNetworkLoadScreen();
		string iapID = IAPSettings.IAPAetherPacks[iap_pack_index];
		m_Controller.InitiatePurchase(iapID);
	}
	#endregion

	#region IStoreListener

	// Overrided from IStoreListener
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// A purchase counts as valid only if its product ID is in IAPSettings.IAPAetherPacks and its
		// receipt passes validation.
		bool validPurchase = false;

		int iap_index = 0;
		// Ordinal match against each pack ID; the first match sets the index used below.
		for (int i=0; i<IAPSettings.IAPAetherPacks.Length; i++)
		{
			if (string.Equals(args.purchasedProduct.definition.id, IAPSettings.IAPAetherPacks[i], StringComparison.Ordinal))
			{
				validPurchase = true;
				iap_index = i;
				break;
			}
		}

		if (validPurchase)
		{
			Debug.Log("Validating purchase");

			// Validate throws IAPSecurityException on a bad receipt; only that type is caught
			// here.
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			try
			{
				var receipts = validator.Validate(args.purchasedProduct.receipt);
				// For informational purposes, we list the receipt(s)
				Debug.Log("Receipt count: " + receipts.Length);
				// The loop only logs receipts; validity rests on Validate not throwing.
				foreach (IPurchaseReceipt receipt in receipts)
				{
					Debug.Log("Receipt ID: " + receipt.productID + ", " + string.Equals(receipt.productID, IAPSettings.IAPAetherPacks[iap_index], StringComparison.Ordinal));
					if (string.Equals(receipt.productID, IAPSettings.IAPAetherPacks[iap_index], StringComparison.Ordinal))
					{
						// Our product.

						break;
					}
				}
			}
			catch (IAPSecurityException ex)
			{
				Debug.Log("Validation failed: " + ex);
				validPurchase = false;
			}
		}


		if (validPurchase)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log(string.Format("ProcessPurchase: Receipt: '{0}'", args.purchasedProduct.receipt));
				Debug.Log(string.Format("ProcessPurchase: Transaction ID: '{0}'", args.purchasedProduct.transactionID));
			}
			// Pack 0 also unlocks the game in the save data.
			if (iap_index == 0)
			{
				Singleton<SaveGameManager>.Instance.SaveGame.UnlockGame();
			}

			// One-shot: the callback is cleared after it fires, so callers set it before each
			// purchase.
			if (OnPurchaseSuccess != null)
			{
				OnPurchaseSuccess(iap_index);
				OnPurchaseSuccess = null;
			}
		}
		else
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
		}

		// Both branches reach here and report Complete, so the store treats the transaction as
		// finished even when it was rejected.
		SingletonBehavior<SceneManager>.Instance.RemoveNetworkLoadScreen();
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Clears the load screen first; only the three listed reasons show a message box, and other
	/// reasons show nothing.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		SingletonBehavior<SceneManager>.Instance.RemoveNetworkLoadScreen();

		switch (failureReason)
		{
			case PurchaseFailureReason.PaymentDeclined:
				ConfirmationBox confirmBox1 = new ConfirmationBox("Purchase failed. Payment was declined.", false, "Purchase Failed");
				break;
			case PurchaseFailureReason.ExistingPurchasePending:
				ConfirmationBox confirmBox2 = new ConfirmationBox("Purchase failed. Existing purchase still pending.", false, "Purchase Failed");
				break;
			case PurchaseFailureReason.DuplicateTransaction:
				ConfirmationBox confirmBox4 = new ConfirmationBox("Purchase Failed. Duplicate transaction detected.", false, "Purchase Failed");
				break;
		}
	}

	public void RestorePurchases()
	{
		// The Apple extensions exist only after OnInitialized; without them a failure box appears
		// at once.
		if (m_AppleExtensions != null)
		{
			mIsRestoringPurchases = true;
			SingletonBehavior<SceneManager>.Instance.CreateNetworkLoadScreen();
			// The callback's bool tells whether restoration succeeded; either way it removes the
			// load screen and clears the restoring flag.
			m_AppleExtensions.RestoreTransactions((result) =>
			{
				if (result)
				{
					ConfirmationBox confirmBox4 = new ConfirmationBox("Purchase Restoration Successful.", false, "Restore Purchases");
				}
				else
				{
					ConfirmationBox confirmBox3 = new ConfirmationBox("Purchase Restoration Failed.", false, "Restore Purchases");
				}
				SingletonBehavior<SceneManager>.Instance.RemoveNetworkLoadScreen();
				mIsRestoringPurchases = false;
			});
		}
		else
		{
			ConfirmationBox confirmBox2 = new ConfirmationBox("Purchase Restoration Failed.", false, "Restore Purchases");
		}
	}

	//This is when using iOS-specific Extension
	private void OnDeferred(Product item)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log("Purchase deferred: " + item.definition.id);
		}
	}
	#endregion
	#endregion
}
