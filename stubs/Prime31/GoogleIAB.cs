// Stand-in for the Prime31 Google In-App Billing plug-in (Google Play billing on Android).
// No store is reached and no money is taken. Like the plug-in, it answers through the static
// events of GoogleIABManager, one frame after the call (from the manager's Update):
// - init answers billingSupportedEvent;
// - queryInventory answers queryInventorySucceededEvent with the purchases handed out and not
//   yet consumed (none, unless a test paid for one) and no sku details;
// - purchaseProduct answers purchaseFailedEvent (the player did not pay), unless a test set
//   GoogleIAB.nextPurchasePaid: then purchaseSucceededEvent with a made-up receipt for the sku;
// - consumeProduct answers consumePurchaseSucceededEvent for a purchase it handed out,
//   consumePurchaseFailedEvent otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;

		public override string ToString()
		{
			return "<GooglePurchase> productId: " + productId + ", originalJson: " + originalJson;
		}
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string description;
		public string price;
		public string priceCurrencyCode;
	}

	public static class GoogleIAB
	{
		// Test hook: when set, the next purchaseProduct is paid (then it resets to false).
		public static bool nextPurchasePaid = false;

		// Google Play's BILLING_RESPONSE_RESULT_USER_CANCELED
		const int ResponseUserCanceled = 1;

		static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();
		static int s_orderNumber;

		public static void init(string publicKey)
		{
			Debug.Log("GoogleIAB: init");
			GoogleIABManager.AnswerBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			Debug.Log("GoogleIAB: queryInventory(" + string.Join(", ", skus) + ")");
			GoogleIABManager.AnswerQueryInventory(new List<GooglePurchase>(s_owned), new List<GoogleSkuInfo>());
		}

		public static void purchaseProduct(string sku)
		{
			if (!nextPurchasePaid)
			{
				Debug.Log("GoogleIAB: purchaseProduct(" + sku + ") not paid");
				GoogleIABManager.AnswerPurchaseFailed("User canceled: the stand-in store takes no payment", ResponseUserCanceled);
				return;
			}

			nextPurchasePaid = false;
			s_orderNumber++;
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.originalJson = "{\"orderId\":\"STANDIN." + s_orderNumber + "\",\"productId\":\"" + sku
				+ "\",\"purchaseState\":0,\"purchaseToken\":\"standin-token." + sku + "." + s_orderNumber + "\"}";
			purchase.signature = "standin-signature." + sku + "." + s_orderNumber;
			s_owned.Add(purchase);
			Debug.Log("GoogleIAB: purchaseProduct(" + sku + ") paid, order STANDIN." + s_orderNumber);
			GoogleIABManager.AnswerPurchaseSucceeded(purchase);
		}

		public static void consumeProduct(string sku)
		{
			for (int i = 0; i < s_owned.Count; i++)
			{
				if (s_owned[i].productId == sku)
				{
					GooglePurchase purchase = s_owned[i];
					s_owned.RemoveAt(i);
					Debug.Log("GoogleIAB: consumeProduct(" + sku + ") consumed");
					GoogleIABManager.AnswerConsumeSucceeded(purchase);
					return;
				}
			}
			Debug.Log("GoogleIAB: consumeProduct(" + sku + ") not owned");
			GoogleIABManager.AnswerConsumeFailed("Item not owned: " + sku);
		}
	}

	// Holds the plug-in's events and delivers the answers queued by GoogleIAB in its Update,
	// from a GameObject of its own that survives level loads.
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		// the stand-in store never answers with these three
#pragma warning disable 0067
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 0067
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager s_instance;
		static readonly List<Action> s_answers = new List<Action>();

		internal static void AnswerBillingSupported()
		{
			Post(delegate { if (billingSupportedEvent != null) billingSupportedEvent(); });
		}

		internal static void AnswerQueryInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Post(delegate { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); });
		}

		internal static void AnswerPurchaseSucceeded(GooglePurchase purchase)
		{
			Post(delegate { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); });
		}

		internal static void AnswerPurchaseFailed(string error, int response)
		{
			Post(delegate { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); });
		}

		internal static void AnswerConsumeSucceeded(GooglePurchase purchase)
		{
			Post(delegate { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); });
		}

		internal static void AnswerConsumeFailed(string error)
		{
			Post(delegate { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); });
		}

		static void Post(Action answer)
		{
			s_answers.Add(answer);
			// the object also counts as gone when its GameObject was destroyed (StandIn.Reset)
			if (s_instance == null || s_instance.gameObject == null)
			{
				GameObject managerObject = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(managerObject);
				s_instance = managerObject.AddComponent<GoogleIABManager>();
			}
		}

		void Update()
		{
			// answers queued while these run (e.g. consumeProduct from purchaseSucceededEvent)
			// wait for the next frame
			Action[] answers = s_answers.ToArray();
			s_answers.Clear();
			for (int i = 0; i < answers.Length; i++)
				answers[i]();
		}
	}
}
