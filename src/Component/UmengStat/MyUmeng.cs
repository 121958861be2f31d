using UnityEngine;

public static class MyUmeng {
	
	public static void LogEvent(string eventId, string para, string paraValue)
	{
		KWUmeng.Event(eventId, para, paraValue);  	
	}
	public static void LogEvent(string eventId)
	{
		KWUmeng.Event(eventId);
	}
	public static void LogEvent(string eventName, int level)
	{
		string temp = level.ToString();
		string eventId = eventName + temp;
		
		KWUmeng.Event(eventId);
	}
	public static void LogEvent(string fatherName, int fatherLevel, string eventName, int level)
	{
		string temp1 = fatherLevel.ToString();
		string temp2 = fatherName + temp1;
		
		string temp3 = level.ToString();
		string temp4 = eventName + temp3;
		
		string eventId = temp2 + temp4;
		KWUmeng.Event(eventId);
	}
	public static void LogEventWithLabel(string eventId, string label)
	{
		KWUmeng.EventWithLabel(eventId, label);
	}
	
	public static void LogEventWithLabel(string eventName, int level, string label)
	{
		string temp = level.ToString();
		string eventId = eventName + temp;
		
		KWUmeng.EventWithLabel(eventId, label);
	}
	public static void LogEventWithLabel(string fatherName, int fatherLevel, string eventName, int level, string label)
	{
		string temp1 = fatherLevel.ToString();
		string temp2 = fatherName + temp1;
		
		string temp3 = level.ToString();
		string temp4 = eventName + temp3;
		
		string eventId = temp2 + temp4;
		KWUmeng.EventWithLabel(eventId, label);
	}
}
