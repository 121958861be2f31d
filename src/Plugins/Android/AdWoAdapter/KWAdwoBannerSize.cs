// Banner sizes for KWAdwo.ShowBanner.
public enum KWAdwoBannerSize
{
    /// <summary>
    /// Implicit values 0, 1, 2; reordering changes what callers receive.
    /// </summary>
    Size320x50,
    Size480x75,
    Size720x110
}
