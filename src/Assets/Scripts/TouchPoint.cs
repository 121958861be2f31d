using UnityEngine;

// one flick sample of the war room wall
public class TouchPoint
{
    /// <summary>
    /// Position of this sample; time records when it was taken.
    /// </summary>
    public Vector2 pos;
    public float time;
}
