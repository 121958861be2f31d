// Result of the native image picker (KWImagePickResultData.Decode).
public enum KWImagePickResult
{
	/// <summary>
	/// Implicit values OK=0, UseDefault=1, Canceled=2; reordering changes them.
	/// </summary>
	OK,
	UseDefault,
	Canceled
}
