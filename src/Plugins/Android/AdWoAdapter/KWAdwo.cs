/*
 * Static calls for ad setup, banner and full-screen display, and a display interval in hours. Each
 * body here is empty.
 */
using UnityEngine;

public static class KWAdwo
{
    public static void Init(string appId, bool isReleaseMode)
    {
    }

    public static void ShowBanner(Vector2 topLeft, KWAdwoBannerSize size)
    {
    }
    
    public static void ShowFullScreen()
    {
    }

    public static void HideFullScreen()
    {
    }

    public static void SetFullScreenDispInterval(float timeIntervalHour)
    {
    }
}
