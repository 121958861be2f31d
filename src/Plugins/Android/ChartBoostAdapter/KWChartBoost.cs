/*
 * Static entry points for interstitial and more-apps ads; each parameterless overload passes a
 * null location to its string overload.
 */
using UnityEngine;

public static class KWChartBoost
{
    private static AndroidJavaClass _chartboost;

    public static void Init(string appId, string appSignature) 
    {
    }

    public static void ShowInterstitial() 
    {
        ShowInterstitial(null);
    }

    public static void ShowInterstitial(string location) 
    {
    }

    public static void CacheInterstitial() 
    {
        CacheInterstitial(null);
    }

    public static void CacheInterstitial(string location) 
    {
    }

    public static void ShowMoreApps() 
    {
    }

    public static void CacheMoreApps() 
    {
    }
}
