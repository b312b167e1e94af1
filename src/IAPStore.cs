/*
 * Wraps Unity Purchasing in one shared store. Init registers every pack id from
 * IAPSettings.IAPAetherPacks as a consumable and starts Unity Purchasing with the nested IAP
 * listener. When the store answers, OnInitialized keeps the controller in static fields and fills
 * mItemList with each purchasable product's localized data, which the buy methods and
 * ConfirmPurchase then rely on. ProcessPurchase grants the premium currency but always leaves the
 * transaction pending, so a purchase stays open until ConfirmPurchase finds its item in mItemList
 * and confirms it with the controller.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

public class IAPStore
{
	/// <summary>
	/// Created once when the class is first used; the private constructor keeps every caller on
	/// this shared instance through Instance.
	/// </summary>
	private static readonly IAPStore instance = new IAPStore();

	/// <summary>
	/// Holds one product's localized store data as strings; ID is the store-specific id and is the
	/// key ConfirmPurchase searches on.
	/// </summary>
	public class PurchaseItem
	{
		public string title;
		public string description;
		
		public string currencycode;
        public string price_numerical;
        public string price;
		public string ID;
	}
	
	/// <summary>
	/// Non-null from the moment Init creates it, and that is the whole test IsInitialized makes.
	/// </summary>
	IAP mIAPListener;
	public List<PurchaseItem> mItemList;
	
	public static IAPStore Instance
	{
		get { return instance; }
	}
	

	IAPStore()
	{
		this.Awake();
	}
	
	void Awake()
	{
		
	}
	
	/// <summary>
	/// A repeated call returns at once after the listener exists. Errors while building the
	/// configuration or starting Unity Purchasing go to AWSNetworkManager, with the exception
	/// message stored as mErrorCode, and no exception leaves this method.
	/// </summary>
	public void Init()
	{
		if (IsInitialized()) { return; }
		
        StandardPurchasingModule module;
        ConfigurationBuilder builder;
		
		try
		{
			module = StandardPurchasingModule.Instance();
			
			// Create listener object to receive in-app messaging events from store
			mIAPListener = new IAP();
			// Create a list object of items for the game
			mItemList = new List<PurchaseItem>();

			builder = ConfigurationBuilder.Instance(module);
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		}
		catch (System.Exception exception)
		{
			AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(exception);
			AWSNetworkManager.Instance.mErrorCode = exception.Message;
			return;
		}

		foreach (string _s in IAPSettings.IAPAetherPacks)
		{
			// Each pack id becomes a consumable whose Mac store id is the same id with ".mac"
			// appended, so a pack id p is sold there as p.mac.
			builder.AddProduct(_s, ProductType.Consumable, new IDs { { _s + ".mac", MacAppStore.Name } });
		}
		
		try
		{
			// Initialization finishes asynchronously; the result arrives later through
			// OnInitialized or OnInitializeFailed on mIAPListener.
			UnityPurchasing.Initialize(mIAPListener, builder);
		}
		catch (System.Exception exception)
		{
			AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(exception);
			AWSNetworkManager.Instance.mErrorCode = exception.Message;
		}
	}
	
	/// <summary>
	/// True once Init has created the listener, which happens before the store has answered;
	/// IAP.m_StoreController is assigned only later, in OnInitialized.
	/// </summary>
	private bool IsInitialized()
	{	
		return (mIAPListener != null);
	}
	
	public void BuyProduct_Aether(int product_index)
	{
		if (IsInitialized() == false) { return; }
		
		// The product id joins the package name, the first number in row product_index of
		// PremiumPurchaseNumbers, and the suffix aether, with dots between them.
		string name = IAPSettings.IAPPackageName + "." + ItemSettings.PremiumPurchaseNumbers[product_index][0] + ".aether";
		IAP.m_StoreController.InitiatePurchase(name);
	}

    public void BuyKingBundle()
    {
        if (IsInitialized() == false) { return; }

		// Index 5 of the pack list is the king bundle; ProcessPurchase treats a purchase found at
		// the same index as the bundle.
		string name = IAPSettings.IAPAetherPacks[5];
        IAP.m_StoreController.InitiatePurchase(name);
    }
	
	/// <summary>
	/// Finishes a purchase that ProcessPurchase left pending. The product is matched by
	/// store-specific id against mItemList, so only products that were purchasable when the store
	/// initialized can be confirmed; any other stays pending and is only logged in debug builds.
	/// </summary>
	public void ConfirmPurchase(Product theproduct)
	{
		PurchaseItem theitem = instance.mItemList.Find(x => x.ID.Equals(theproduct.definition.storeSpecificId));
		if (theitem != null) 
		{
			// price_numerical was filled from the localized price in OnInitialized and is parsed
			// back to a decimal for the revenue report.
			UnityEngine.Analytics.Analytics.Transaction(theitem.ID, decimal.Parse(theitem.price_numerical), theitem.currencycode, theproduct.receipt, null);

			var eventValues = new Dictionary<string, string>();
			eventValues.Add("af_content_type", "Aether: " + theitem.ID);
			eventValues.Add("af_currency", theitem.currencycode);
			eventValues.Add("af_revenue", theitem.price_numerical);
			eventValues.Add("af_quantity", "1");
			AnalyticsManager.Instance.EventDictionary(AnalyticsSettings.Event.currency_purchase, eventValues);

			// Confirmation comes last, after both analytics reports have been sent.
			IAP.m_StoreController.ConfirmPendingPurchase(theproduct);
		}
		else
		{
			if (Debug.isDebugBuild) { Debug.LogError("Confirm purchase failed : " + theproduct.definition.storeSpecificId); }
		}
	}
	
	public List<PurchaseItem> GetItemsList()
	{
		return mItemList;
	}
	
	public void RestorePurchases()
	{
		
	}
	
	public class IAP : IStoreListener
	{
		public static IStoreController m_StoreController;          // The Unity Purchasing system.
		public static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		
		// Product identifiers for all products capable of being purchased
		// "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
		// counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
		// also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

		const string kConsumable = "items_all";
		const string kGooglePlayConsumable = "com.inzenstudio.DarkDot.shop.items_all";
		
		public static string kItem = kConsumable;
		public static string kGooglePlayItems = kGooglePlayConsumable;
		
		


		/// <summary>
		/// Called by Unity Purchasing after Init succeeds. The controller and extensions are kept
		/// in static fields that the buy methods and ConfirmPurchase use.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
		    m_StoreController = controller;           // Overall Purchasing system, configured with products for this application.
		    m_StoreExtensionProvider = extensions;    // Store specific subsystem, for accessing device-specific store features.
			
		    // Only products available to purchase enter mItemList; the list is appended to here
		    // and never cleared.
		    foreach (Product _p in controller.products.all)
		    {
		    	if (_p.availableToPurchase)
		    	{
					PurchaseItem purchase = new PurchaseItem();
					purchase.title = _p.metadata.localizedTitle;
					purchase.description = _p.metadata.localizedDescription;
					purchase.currencycode = _p.metadata.isoCurrencyCode;
					purchase.price_numerical = _p.metadata.localizedPrice.ToString();
					purchase.price = _p.metadata.localizedPriceString;
					purchase.ID = _p.definition.storeSpecificId;
					instance.mItemList.Add(purchase);
		    	}
		   	}
			
		    // Deferred purchases on Apple stores are only logged, through OnDeferred.
		    var apple = extensions.GetExtension<IAppleExtensions>();
            apple.RegisterPurchaseDeferredListener(OnDeferred);
			
			// The first listed product's currency code stands for the whole store in analytics.
			if (instance.mItemList.Count > 0)
			{
				AnalyticsManager.Instance.SetIAPStoreParameters(instance.mItemList[0].currencycode);
			}
		}
		
		/// <summary>
		/// Failure only logs in debug builds; the listener stays set, so IsInitialized still
		/// reports true and Init will not start again.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			if (Debug.isDebugBuild) { Debug.LogWarning("Billing failed to initialize!"); }
			switch (error)
			{
				case InitializationFailureReason.AppNotKnown:
					if (Debug.isDebugBuild) { Debug.LogError("Is your App correctly uploaded on the relevant publisher console?"); }
					break;
				case InitializationFailureReason.PurchasingUnavailable:
					if (Debug.isDebugBuild) { Debug.LogWarning("Billing disabled!"); }
					break;
				case InitializationFailureReason.NoProductsAvailable:
					if (Debug.isDebugBuild) { Debug.LogWarning("No products available for purchase!"); }
					break;
				default:
					break;
			}
		}
		

		/// <summary>
		/// Grants the currency for a completed purchase. add_count ends as the index of the
		/// purchased id in IAPAetherPacks; for an unknown id no reward is given.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			bool valid = false;

			int add_count = 0;
			foreach (string _s in IAPSettings.IAPAetherPacks)
			{
				if (string.Equals(args.purchasedProduct.definition.id, _s, StringComparison.Ordinal))
		        {
		        	valid = true;
					break;
		        }
				add_count++;
			}
		    if (valid)
		    {
		    	// save some user info
		    	UserDataManager.Instance.SavePlayerPurchase(args.purchasedProduct);

				// Index 5 is the king bundle: it reads row 6 of PremiumPurchaseNumbers, marks the
				// bundle redeemed and records the purchase in analytics.
				if (add_count == 5)
				{
					int king_count = Mathf.RoundToInt(ItemSettings.PremiumPurchaseNumbers[add_count + 1][0]);
					SaveGameManager.Instance.SaveGame.IsKingBundleRedeemed = true;
					SaveGameManager.Instance.SaveGame.AddPremium(king_count, true, true);

					AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.purchase_kingbundle, "Is_Purchase: true");
                    AnalyticsManager.Instance.CustomEvent(AnalyticsSettings.Event.purchase_kingbundle, new Dictionary<string, object>() { { "Is_Purchase", true } });
				}
				else
				{
					// Other packs read row add_count + 1. For example, the pack at index 2 reads
					// row 3; if that row holds 100 and this is the first purchase of pack 3, the
					// player gets 200 and the first-purchase flag for 3 is cleared.
					int aether_count = Mathf.RoundToInt(ItemSettings.PremiumPurchaseNumbers[add_count + 1][0]);
					if (SaveGameManager.Instance.SaveGame.IsFirstPremiumPurchase(add_count + 1) == true)
					{
						aether_count *= 2;
						SaveGameManager.Instance.SaveGame.SetFirstPremiumPurchase(add_count + 1, false);
					}
					SaveGameManager.Instance.SaveGame.AddPremium(aether_count, true, true);
				}
		    	
		    	// notify the current GameGUIManager so it knows to update rewards if it's open
				new MessageGameGUI(GameGUIEvents.REWARDS_REFRESH);
		
		        if (Debug.isDebugBuild) { Debug.Log(string.Format("ProcessPurchase: Receipt: '{0}'", args.purchasedProduct.receipt)); }
		    }
		    else
		    {
		    	if (Debug.isDebugBuild) { Debug.LogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id)); }
		    }
		    // Pending is returned in every case, so Unity Purchasing keeps the transaction open
		    // until ConfirmPurchase calls ConfirmPendingPurchase.
		    return PurchaseProcessingResult.Pending;
		}
		

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			if (Debug.isDebugBuild) { Debug.LogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.id, failureReason)); }
		}
		

		private void OnTransactionsRestored(bool success)
		{
			if (Debug.isDebugBuild) { Debug.Log("Transactions restored."); }
		}
		private void OnDeferred(Product item)
		{
			if (Debug.isDebugBuild) { Debug.Log("Purchase deferred: " + item.definition.id); }
		}
	}
}
