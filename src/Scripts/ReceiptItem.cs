// An Android purchase receipt that waits for server verification (kept in the save by Config).
public struct ReceiptItem
{
	public string productID;
	public string jsonData;
	public string signature;
}
