using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

// The save store behind Config. A group is one file under
// Application.persistentDataPath, kept in memory as (int ID -> typed value) and
// written back by SaveConfigGroup. The file is plain text, one entry a line:
//     id<TAB>type<TAB>value
// type is I (int), B (bool), L (Int64), S (string) or A (int array, values
// separated by ','). In strings a backslash, tab, CR and LF are written as
// \\, \t, \r and \n.
public static class KWConfig
{
	private class ConfigGroup
	{
		public string fileName;
		public Dictionary<int, object> values = new Dictionary<int, object>();
	}

	private static List<ConfigGroup> groups = new List<ConfigGroup>();

	public static bool ConfigFileExist(string fileName)
	{
		return File.Exists(GetFilePath(fileName));
	}

	// Returns the handle of the group stored in fileName. The file is read if it
	// exists, otherwise the group starts empty. Loading the same name again reuses
	// its handle and reads the file again.
	public static int LoadConfigGroup(string fileName)
	{
		int handle = -1;
		for(int i = 0; i < groups.Count; i++)
		{
			if(groups[i].fileName == fileName)
			{
				handle = i;
				break;
			}
		}
		if(handle < 0)
		{
			ConfigGroup newGroup = new ConfigGroup();
			newGroup.fileName = fileName;
			groups.Add(newGroup);
			handle = groups.Count - 1;
		}

		ConfigGroup group = groups[handle];
		group.values.Clear();
		string path = GetFilePath(fileName);
		if(File.Exists(path))
		{
			string[] lines = File.ReadAllLines(path, Encoding.UTF8);
			for(int i = 0; i < lines.Length; i++)
				ReadEntry(group, lines[i]);
		}
		return handle;
	}

	public static void SaveConfigGroup(int groupHandle)
	{
		ConfigGroup group = GetGroup(groupHandle);

		List<int> ids = new List<int>(group.values.Keys);
		ids.Sort();
		StringBuilder text = new StringBuilder();
		for(int i = 0; i < ids.Count; i++)
		{
			text.Append(ids[i].ToString(CultureInfo.InvariantCulture));
			text.Append('\t');
			text.Append(WriteValue(group.values[ids[i]]));
			text.Append('\n');
		}

		string path = GetFilePath(group.fileName);
		string folder = Path.GetDirectoryName(path);
		if(!string.IsNullOrEmpty(folder))
			Directory.CreateDirectory(folder);
		File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
	}

	public static int GetInteger(int groupHandle, int id, int defaultValue) { return Get(groupHandle, id, defaultValue); }
	public static bool GetBoolean(int groupHandle, int id, bool defaultValue) { return Get(groupHandle, id, defaultValue); }
	public static long GetInt64(int groupHandle, int id, long defaultValue) { return Get(groupHandle, id, defaultValue); }
	public static string GetString(int groupHandle, int id, string defaultValue) { return Get(groupHandle, id, defaultValue); }

	public static void SetInteger(int groupHandle, int id, int value) { GetGroup(groupHandle).values[id] = value; }
	public static void SetBoolean(int groupHandle, int id, bool value) { GetGroup(groupHandle).values[id] = value; }
	public static void SetInt64(int groupHandle, int id, long value) { GetGroup(groupHandle).values[id] = value; }
	// null is stored as an empty string: the text file cannot tell them apart
	public static void SetString(int groupHandle, int id, string value) { GetGroup(groupHandle).values[id] = value == null ? string.Empty : value; }

	// the stored value when it has the type asked for, else the caller's default
	private static T Get<T>(int groupHandle, int id, T defaultValue)
	{
		object value;
		if(GetGroup(groupHandle).values.TryGetValue(id, out value) && value is T)
			return (T)value;
		return defaultValue;
	}

	// Always returns a new array of the given length: missing entries are 0,
	// stored entries beyond the length are dropped.
	public static int[] GetIntArray(int groupHandle, int id, int length)
	{
		int[] result = new int[length];
		object value;
		if(GetGroup(groupHandle).values.TryGetValue(id, out value) && value is int[])
		{
			int[] stored = (int[])value;
			Array.Copy(stored, result, Math.Min(stored.Length, length));
		}
		return result;
	}

	// Stores a copy of the first length values (missing ones as 0).
	public static void SetIntArray(int groupHandle, int id, int[] values, int length)
	{
		int[] stored = new int[length];
		if(values != null)
			Array.Copy(values, stored, Math.Min(values.Length, length));
		GetGroup(groupHandle).values[id] = stored;
	}

	private static string GetFilePath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}

	private static ConfigGroup GetGroup(int groupHandle)
	{
		if(groupHandle < 0 || groupHandle >= groups.Count)
			throw new ArgumentException("KWConfig: unknown config group " + groupHandle);
		return groups[groupHandle];
	}

	// Lines that do not parse are skipped, so a damaged entry falls back to the
	// caller's default value.
	private static void ReadEntry(ConfigGroup group, string line)
	{
		string[] parts = line.Split('\t');
		if(parts.Length != 3)
			return;

		int id;
		if(!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
			return;

		string text = parts[2];
		switch(parts[1])
		{
		case "I":
			int intValue;
			if(int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
				group.values[id] = intValue;
			break;
		case "B":
			if(text == "1")
				group.values[id] = true;
			else if(text == "0")
				group.values[id] = false;
			break;
		case "L":
			long longValue;
			if(long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
				group.values[id] = longValue;
			break;
		case "S":
			group.values[id] = Unescape(text);
			break;
		case "A":
			int[] array = ReadIntArray(text);
			if(array != null)
				group.values[id] = array;
			break;
		}
	}

	private static int[] ReadIntArray(string text)
	{
		if(text.Length == 0)
			return new int[0];

		string[] items = text.Split(',');
		int[] array = new int[items.Length];
		for(int i = 0; i < items.Length; i++)
		{
			if(!int.TryParse(items[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out array[i]))
				return null;
		}
		return array;
	}

	// "type<TAB>value" for one stored value
	private static string WriteValue(object value)
	{
		if(value is int)
			return "I\t" + ((int)value).ToString(CultureInfo.InvariantCulture);
		if(value is bool)
			return "B\t" + ((bool)value ? "1" : "0");
		if(value is long)
			return "L\t" + ((long)value).ToString(CultureInfo.InvariantCulture);
		if(value is int[])
		{
			int[] array = (int[])value;
			StringBuilder text = new StringBuilder("A\t");
			for(int i = 0; i < array.Length; i++)
			{
				if(i > 0)
					text.Append(',');
				text.Append(array[i].ToString(CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}
		return "S\t" + Escape((string)value);
	}

	private static string Escape(string text)
	{
		StringBuilder result = new StringBuilder(text.Length);
		for(int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			switch(c)
			{
			case '\\': result.Append("\\\\"); break;
			case '\t': result.Append("\\t"); break;
			case '\r': result.Append("\\r"); break;
			case '\n': result.Append("\\n"); break;
			default: result.Append(c); break;
			}
		}
		return result.ToString();
	}

	private static string Unescape(string text)
	{
		StringBuilder result = new StringBuilder(text.Length);
		for(int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if(c == '\\' && i + 1 < text.Length)
			{
				i++;
				switch(text[i])
				{
				case 't': result.Append('\t'); break;
				case 'r': result.Append('\r'); break;
				case 'n': result.Append('\n'); break;
				default: result.Append(text[i]); break;
				}
			}
			else
			{
				result.Append(c);
			}
		}
		return result.ToString();
	}
}
