using UnityEngine;

// Umeng analytics events, forwarded to the Java side of the game box (the same
// activity class KWFlurry talks to). Umeng is an Android SDK here, so other
// platforms drop the events.
public static class KWUmeng {
	
	private static AndroidJavaClass umengAgent;
	
	public static void Event(string eventId)
	{
		CallJava("umengEvent", eventId);
	}
	
	public static void Event(string eventId, string para, string paraValue)
	{
		CallJava("umengEventWithParam", eventId, para, paraValue);
	}
	
	public static void EventWithLabel(string eventId, string label)
	{
		CallJava("umengEventWithLabel", eventId, label);
	}
	
	private static void CallJava(string method, params object[] args)
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if(umengAgent == null)
			umengAgent = new AndroidJavaClass("com.brivaren.kwgameboxunity.KWGameBoxUnityActivity");
		umengAgent.CallStatic(method, args);
	}
}
