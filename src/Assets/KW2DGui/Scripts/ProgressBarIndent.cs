/// the side a KWProgressBar's bar is cropped from
public enum ProgressBarIndent
{
	Left,
	Right,
	Top,
	Bottom
}
