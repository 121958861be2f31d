/*
 * On the iPhone player, KWImagePicker creates one hidden wrapper object the first time it is used,
 * stores the callback and calls the native KWShowImagePicker. A reply string arriving at
 * ImagePickerMessageReceiver is decoded with KWNativeMessage, and if its ID is ImagePickResult it
 * is turned into a KWImagePickResultData for the stored callback. On other platforms nothing is
 * shown and the callback is never called.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public struct KWImagePickResultData
{
	public KWImagePickResult result;

	/// <summary>
	/// "OK" and "UseDefault" map to matching results, and anything else, including a missing Result
	/// element, becomes Canceled.
	/// </summary>
	public void Decode(KWNativeMessage message)
	{
		string value = message.GetElement("Result");
		if (value != null && value.Equals("OK"))
		{
			result = KWImagePickResult.OK;
		}
		else if (value != null && value.Equals("UseDefault"))
		{
			result = KWImagePickResult.UseDefault;
		}
		else
		{
			result = KWImagePickResult.Canceled;
		}
	}
}

public class KWImagePickerWrapper : MonoBehaviour
{
	/// <summary>
	/// "__Internal" binds to native code linked statically into the iOS player.
	/// </summary>
	[DllImport("__Internal")]
    private static extern void KWShowImagePicker(int expectedSize, float buttonX, float buttonY, float buttonWidth, float buttonHeight);

	private KWImagePickerCallback m_imagePickerDelegate;

	public KWImagePickerCallback imagePickerDelegate
	{
		get { return m_imagePickerDelegate; }
		set { m_imagePickerDelegate = value; }
	}

	public void PickImage(int expectedSize, Rect buttonRect)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			KWShowImagePicker(expectedSize, buttonRect.x, buttonRect.y, buttonRect.width, buttonRect.height);
		}
	}

	// Callback from KWImagePickerAdapter
	void ImagePickerMessageReceiver(string message)
	{
		// Messages that fail to decode, carry another ID, or arrive while no callback is set are
		// ignored.
		Debug.Log("Image Picker message received: " + message);
		KWNativeMessage nativeMessage = new KWNativeMessage();
		if (!nativeMessage.Decode(message))
		{
			return;
		}

		if (nativeMessage.messageId.Equals("ImagePickResult"))
		{
			if (m_imagePickerDelegate != null)
			{
				KWImagePickResultData data = new KWImagePickResultData();
				data.Decode(nativeMessage);
				m_imagePickerDelegate(data);
			}
		}
	}
}

public static class KWImagePicker
{
	private static GameObject pickerGameObject;
	private static KWImagePickerWrapper wrapper;

	public static void PickImage(int expectedSize, KWImagePickerCallback callback)
	{
		// A zero rectangle is passed when the caller gives no button area.
		PickImage(expectedSize, callback, new Rect(0, 0, 0, 0));
	}

	public static void PickImage(int expectedSize, KWImagePickerCallback callback, Rect buttonRect)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (wrapper == null)
			{
				pickerGameObject = new GameObject("KWImagePickerObject");
				// The object is hidden from the hierarchy and is not saved with the scene. The
				// same wrapper is reused on later calls.
				pickerGameObject.hideFlags = HideFlags.HideAndDontSave;
				wrapper = pickerGameObject.AddComponent<KWImagePickerWrapper>();
			}

			// Each call replaces the stored callback, so only the most recent caller receives the
			// next result.
			wrapper.imagePickerDelegate = callback;
			wrapper.PickImage(expectedSize, buttonRect);
		}
	}
}
