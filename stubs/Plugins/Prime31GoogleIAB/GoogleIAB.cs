// Stands in for the Prime31 Google in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// Billing answers unpaid: init reports billing not supported, an inventory query fails, a purchase fails
// with "unpaid". Only a test's own call (GoogleIAB.succeedNextPurchase) makes the next purchase succeed;
// a purchase so made is owned until consumeProduct consumes it.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId, originalJson, signature;
	}

	public class GoogleSkuInfo { }

	public static class GoogleIAB
	{
		public const int UNPAID = 1;
		public static string publicKey;
		static GooglePurchase s_NextPurchase;
		static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();

		public static void init(string publicKey)
		{
			GoogleIAB.publicKey = publicKey;
			GoogleIABManager.OnBillingNotSupported("billing not available");
		}

		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.OnQueryInventoryFailed("billing not available");
		}

		public static void purchaseProduct(string sku)
		{
			GooglePurchase p = s_NextPurchase;
			s_NextPurchase = null;
			if (p == null)
			{
				GoogleIABManager.OnPurchaseFailed("unpaid", UNPAID);
				return;
			}
			p.productId = sku;
			s_Owned.Add(p);
			GoogleIABManager.OnPurchaseSucceeded(p);
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase p = s_Owned.Find(x => x.productId == sku);
			if (p == null)
			{
				GoogleIABManager.OnConsumePurchaseFailed("not owned: " + sku);
				return;
			}
			s_Owned.Remove(p);
			GoogleIABManager.OnConsumePurchaseSucceeded(p);
		}

		// For tests only: the next purchaseProduct succeeds with a purchase carrying this receipt.
		public static void succeedNextPurchase(string originalJson, string signature)
		{
			s_NextPurchase = new GooglePurchase { originalJson = originalJson, signature = signature };
		}
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void OnBillingNotSupported(string error) { billingNotSupportedEvent?.Invoke(error); }
		internal static void OnQueryInventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }
		internal static void OnPurchaseSucceeded(GooglePurchase p) { purchaseSucceededEvent?.Invoke(p); }
		internal static void OnPurchaseFailed(string error, int code) { purchaseFailedEvent?.Invoke(error, code); }
		internal static void OnConsumePurchaseSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
		internal static void OnConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
	}
}
