// Banner sizes for KWAdwo.ShowBanner. No caller names a size; these are plain banner sizes.
public enum KWAdwoBannerSize
{
    Size320x50,
    Size480x75,
    Size720x110
}
