/// <summary>
/// Delegate that receives the image picker's result data and returns nothing.
/// </summary>
public delegate void KWImagePickerCallback(KWImagePickResultData resultData);
