// The order is fixed: WarRoom indexes its mission and scene wall textures by (int)SkyboxType.
public enum SkyboxType
{
	Daylight,
	Raining,
	Morning,
	DawnDust,
	MoonNight,
	Moon,
	Mars,
	DarkLightning,
	Fogging
}
