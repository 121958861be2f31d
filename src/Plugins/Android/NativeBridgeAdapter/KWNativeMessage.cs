using UnityEngine;

/* A structure of native message.
 * The first two characters are a prefix; the message ID
 * follows and is ended by "##", then the message body. */

 public struct KWNativeMessage
{
	public string messageId;
	public string messageBody;

	// Decode a message to message ID and key-value pairs for message body parsing
	// Return false if decoding fails
	public bool Decode(string message)
	{
		int idStart = 2;
		int idEnd = message.IndexOf("##",idStart);
		
		if (idEnd > idStart)
		{
			messageId = RemoveSeparator(message.Substring(idStart, idEnd - idStart));
		}
		else
		{
			return false;
		}
		
		messageBody = message.Substring(idEnd);
		return true;
	}
	
	private string RemoveSeparator(string str)
	{
		return str.Replace("#_", "#");
	}

	// Get value according to key from message body.
	// Return null if element not found.
	public string GetElement(string elementId)
	{
		string element = null;
		
		string seekStr = "##" + elementId + "##";
		int seekStart = messageBody.IndexOf(seekStr);
		if (seekStart >= 0) {
			seekStart += seekStr.Length;
			int seekEnd = messageBody.IndexOf("##", seekStart);
			if (seekEnd > 0) {
				element = RemoveSeparator(messageBody.Substring(seekStart, seekEnd - seekStart));
			}
		}

		return element;
	}
}
