/*
 * Plain value type bundling a coin package's name, coin count, price text and store product id.
 */
using UnityEngine;

public struct CoinPackageInfo
{
    public string m_packageName;
    public int m_quantity;
    /// <summary>
    /// Price is stored as text, not a number.
    /// </summary>
    public string m_priceUSD;
    public string m_appStoreProductId;
    public CoinPackageInfo(string packageName, int quantity, string priceUSD, string appStoreProductId)
    {
        m_packageName = packageName;
        m_quantity = quantity;
        m_priceUSD = priceUSD;
        m_appStoreProductId = appStoreProductId;
    }
}
