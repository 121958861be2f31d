/*
 * Forwards analytics events to static Java methods on an Android activity class, which is reached
 * through one shared AndroidJavaClass. StartSession must run first: it creates that class handle
 * and sets the session flag that every logging method checks before calling Java. Each
 * parameterized overload falls back to its plain variant when the array is empty. Otherwise it
 * packs the name/value pairs into one escaped string with PackParams.
 */
using UnityEngine;

public static class KWFlurry
{
    private static AndroidJavaClass flurryAgent;
    /// <summary>
    /// Guards both against a repeated StartSession and against logging before a session exists.
    /// </summary>
    private static bool sessionStarted = false;

    public static void StartSession(string apiKey)
    {
        if (sessionStarted)
        {
            return;
        }
        
        // The flag is set before the Java handle is created, so any second call returns early even
        // if this call has not finished.
        sessionStarted = true;

        flurryAgent = new AndroidJavaClass("com.brivaren.kwgameboxunity.KWGameBoxUnityActivity");
        flurryAgent.CallStatic("startFlurrySession", apiKey);
    }

    public static void LogEvent (string eventName)
    {
        if (!sessionStarted)
        {
            Debug.Log("Error: Flurry session not started!");
            return;
        }

        flurryAgent.CallStatic("flurryLogEvent", eventName);
    }

    public static void LogEvent (string eventName, FlurryParameter[] param)
    {
        if (!sessionStarted)
        {
            Debug.Log("Error: Flurry session not started!");
            return;
        }

        // An empty array sends the call down the plain Java method rather than passing a string
        // holding only the leading "##".
        if (param.Length == 0)
        {
            LogEvent(eventName);
            return;
        }

        string paramString = PackParams(param);

        flurryAgent.CallStatic("flurryLogEventWithParams", eventName, paramString);
    }

    public static void LogTimedEvent (string eventName)
    {
        if (!sessionStarted)
        {
            Debug.Log("Error: Flurry session not started!");
            return;
        }

        flurryAgent.CallStatic("flurryLogTimedEvent", eventName);
    }

    public static void LogTimedEvent (string eventName, FlurryParameter[] param)
    {
        if (!sessionStarted)
        {
            Debug.Log("Error: Flurry session not started!");
            return;
        }

        if (param.Length == 0)
        {
            LogTimedEvent(eventName);
            return;
        }

        string paramString = PackParams(param);

        flurryAgent.CallStatic("flurryLogTimedEventWithParams", eventName, paramString);
    }

    public static void EndTimedEvent (string eventName)
    {
        if (!sessionStarted)
        {
            Debug.Log("Error: Flurry session not started!");
            return;
        }

        flurryAgent.CallStatic("flurryEndTimedEvent", eventName);
    }

    public static void EndTimedEvent (string eventName, FlurryParameter[] param)
    {
        if (!sessionStarted)
        {
            Debug.Log("Error: Flurry session not started!");
            return;
        }

        if (param.Length == 0)
        {
            EndTimedEvent(eventName);
            return;
        }

        string paramString = PackParams(param);

        flurryAgent.CallStatic("flurryEndTimedEventWithParams", eventName, paramString);
    }

    /// <summary>
    /// Builds "##name##value##" for each pair, with every "#" in names and values escaped as "#_".
    /// Inside a field this escaping leaves no "##", so "##" only ever marks a boundary. Example:
    /// name "a#b" with value "1" gives "##a#_b##1##".
    /// </summary>
    private static string PackParams(FlurryParameter[] param)
    {
        string paramString = "##";
        for (int i = 0; i < param.Length; i++)
        {
            paramString += param[i].name.Replace("#", "#_");
            paramString += "##";
            paramString += param[i].value.Replace("#", "#_");
            paramString += "##";
        }
        return paramString;
    }
}
