/*
 * Forwards a URL to Unity's Application.OpenURL.
 */
using UnityEngine;

public static class KWWebView
{
    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
