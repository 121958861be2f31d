/// the area a KWJoystick's handle may move in
public enum JoystickControlArea
{
	Circle,
	Rectangle
}
