/*
 * Static wrappers around KWUmeng.Event and KWUmeng.EventWithLabel. The numbered overloads build
 * the event id by joining names and numbers with no separator.
 */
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
		// No separator is added: ("Level", 3) gives "Level3".
		string eventId = eventName + level.ToString();
		
		KWUmeng.Event(eventId);
	}
	public static void LogEvent(string fatherName, int fatherLevel, string eventName, int level)
	{
		string fatherPart = fatherName + fatherLevel.ToString();
		
		string eventPart = eventName + level.ToString();
		
		// The father part comes first: ("Chapter", 2, "Level", 13) gives "Chapter2Level13".
		string eventId = fatherPart + eventPart;
		KWUmeng.Event(eventId);
	}
	public static void LogEventWithLabel(string eventId, string label)
	{
		KWUmeng.EventWithLabel(eventId, label);
	}
	
	public static void LogEventWithLabel(string eventName, int level, string label)
	{
		// Same id as the unlabeled overload; the label is passed through separately.
		string eventId = eventName + level.ToString();
		
		KWUmeng.EventWithLabel(eventId, label);
	}
	public static void LogEventWithLabel(string fatherName, int fatherLevel, string eventName, int level, string label)
	{
		string fatherPart = fatherName + fatherLevel.ToString();
		
		string eventPart = eventName + level.ToString();
		
		string eventId = fatherPart + eventPart;
		KWUmeng.EventWithLabel(eventId, label);
	}
}
