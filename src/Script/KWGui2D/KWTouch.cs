using UnityEngine;

/// one touch as KWGui2D hands it on: the position has a left-top origin
public class KWTouch
{
	public TouchPhase phase;
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;
}
