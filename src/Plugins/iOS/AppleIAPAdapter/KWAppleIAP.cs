/*
 * Bridges Apple in-app purchases between game code and natively linked iOS functions.
 * KWAppleIAP.Init creates a hidden, persistent GameObject holding a KWAppleIAPWrapper, and the
 * static methods forward to that wrapper. Native results come back as strings through
 * IAPMessageReceiver, which decodes them with KWNativeMessage and routes them by message ID. Each
 * result is parsed into a product or transaction struct and handed to the matching delegate. Init
 * must be called before delegates are assigned, because the static setters drop values while no
 * wrapper exists.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public struct KWAppleIAPProductData
{
	public string productId;
	public bool valid;
	public string localizedPrice;
	public string localizedTitle;
	public string localizedDescription;

	public void Decode(KWNativeMessage message)
	{
		productId = message.GetElement("ProductId");

		string value = message.GetElement("Valid");
		if (value != null)
		{
			// Only the exact string "1" counts as valid; a missing element or any other text
			// yields false.
			valid = value.Equals("1");
		}
		else
		{
			valid = false;
		}

		localizedPrice = message.GetElement("LocalizedPrice");
		localizedTitle = message.GetElement("LocalizedTitle");
		localizedDescription = message.GetElement("LocalizedDescription");
	}
}

public struct KWAppleIAPPaymentTransaction
{
	public KWAppleIAPPaymentTransactionState transactionState;
	public string productId;
	public string transactionIdentifier;

	public void Decode(KWNativeMessage message)
	{
		string value = message.GetElement("TransactionState");
		if (value != null)
		{
			// int.Parse throws on non-numeric text. When the element is absent, transactionState
			// keeps its default zero value.
			transactionState = (KWAppleIAPPaymentTransactionState)(int.Parse(value));
		}

		productId = message.GetElement("ProductId");
		transactionIdentifier = message.GetElement("TransactionId");
	}
}

public class KWAppleIAPWrapper : MonoBehaviour
{
	/// <summary>
	/// "__Internal" binds these externs to native code linked statically into the iOS player.
	/// </summary>
	[DllImport("__Internal")]
    private static extern void KWAppleIAP_Init();
	
	[DllImport("__Internal")]
    private static extern bool KWAppleIAP_CanMakePurchase();
	
	[DllImport("__Internal")]
    private static extern void KWAppleIAP_RequestProductData(string productId);
	
	[DllImport("__Internal")]
    private static extern void KWAppleIAP_PurchaseProduct(string productId, int quantity);  

	private ProductRequestCallback m_productRequestDelegate;
	private PurchaseProductCallback m_purchaseProductDelegate;

	public ProductRequestCallback productRequestDelegate
	{
		get { return m_productRequestDelegate; }
		set { m_productRequestDelegate = value; }
	}

	public PurchaseProductCallback purchaseProductDelegate
	{
		get { return m_purchaseProductDelegate; }
		set { m_purchaseProductDelegate = value; }
	}

	void Start()
	{
        // Native symbols exist only in the iOS build, so other platforms and the editor skip the
        // call.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
		    KWAppleIAP_Init();
        }
	}

	// Callback from KWAppleIAPAdapter
	void IAPMessageReceiver(string message)
	{
		Debug.Log("IAP message received: " + message);
		KWNativeMessage nativeMessage = new KWNativeMessage();
		// A message with no "##" after its two-character prefix is dropped after being logged.
		if (!nativeMessage.Decode(message))
		{
			return;
		}
		
		if (nativeMessage.messageId.Equals("ProductRequestResponse"))
		{
			// With no delegate assigned, the response is neither decoded nor delivered.
			if (m_productRequestDelegate != null)
			{
				KWAppleIAPProductData data = new KWAppleIAPProductData();
				data.Decode(nativeMessage);
				m_productRequestDelegate(data);
			}
		}
		else if (nativeMessage.messageId.Equals("PurchaseProductResponse"))
		{
			if (m_purchaseProductDelegate != null)
			{
				KWAppleIAPPaymentTransaction transaction = new KWAppleIAPPaymentTransaction();
				transaction.Decode(nativeMessage);
				m_purchaseProductDelegate(transaction);
			}
		}
	}
	
	public bool CanMakePurchase()
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
		    return KWAppleIAP_CanMakePurchase();
        }
        else
        {
            // Purchases are reported as unavailable anywhere other than an iOS device.
            return false;
        }
	}
	
	public void RequestProductData(string productId)
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
		    KWAppleIAP_RequestProductData(productId);
        }
	}
	
	public void PurchaseProduct(string productId, int quantity)
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
		    KWAppleIAP_PurchaseProduct(productId, quantity);
        }
	}
}

public static class KWAppleIAP
{
	private static GameObject iapGameObject;
	private static KWAppleIAPWrapper wrapper;

	public static ProductRequestCallback productRequestDelegate
	{
		get {return wrapper == null ? null : wrapper.productRequestDelegate;}
		// Before Init, or on non-iOS platforms, the assigned delegate is silently discarded.
		set {if (wrapper != null) {wrapper.productRequestDelegate = value;}}
	}
	
	public static PurchaseProductCallback purchaseProductDelegate
	{
		get {return wrapper == null ? null : wrapper.purchaseProductDelegate;}
		set {if (wrapper != null) {wrapper.purchaseProductDelegate = value;}}
	}

	public static void Init()
	{
	    // The wrapper == null check makes repeated Init calls create only one object.
	    if (Application.platform == RuntimePlatform.IPhonePlayer && wrapper == null)
	    {
		    iapGameObject = new GameObject("KWAppleIAPObject");
		    // HideAndDontSave keeps the object out of the hierarchy and out of saved scenes, and
		    // it survives scene loads.
		    iapGameObject.hideFlags = HideFlags.HideAndDontSave;
		    // The wrapper's Start then performs the native initialization.
		    wrapper = iapGameObject.AddComponent<KWAppleIAPWrapper>();
	    }
	}
	
	public static bool CanMakePurchase()
	{
		if (wrapper != null)
		{
			return wrapper.CanMakePurchase();
		}

		// Returns false when Init was never called or did not create a wrapper.
		return false;
	}
	
	public static void RequestProductData(string productId)
	{
		if (wrapper != null)
		{
			// Calls made without a wrapper are ignored, so no response ever reaches the delegates.
			wrapper.RequestProductData(productId);
		}
	}
	
	public static void PurchaseProduct(string productId, int quantity)
	{
		if (wrapper != null)
		{
			wrapper.PurchaseProduct(productId, quantity);
		}
	}
}
