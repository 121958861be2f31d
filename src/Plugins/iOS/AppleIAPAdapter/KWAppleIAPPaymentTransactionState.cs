// Cast from the native int, so the values are StoreKit's SKPaymentTransactionState.
public enum KWAppleIAPPaymentTransactionState
{
	Purchasing = 0,
	Purchased = 1,
	Failed = 2,
	Restored = 3
}
