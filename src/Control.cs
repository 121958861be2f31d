/*
 * Turns drag input into look angles every frame: yaw sums horizontal motion and spins room around
 * its parent's vertical axis, pitch sums inverted vertical motion, is clamped, and tilts aim about
 * its forward axis, while radar is laid flat and turned by the opposite yaw.
 */
using UnityEngine;

public class Control :MonoBehaviour
{
    public Transform room;
    public Transform  aim;
    public Transform  radar;

    public float rotSpeed = 1f;
    public float rotSpeedMobile = 1f;
    public Vector2 pitchLimit = new Vector2(-89, 0);

    float pitch;
    float yaw;

    void Start()
    {
    }

    void Update()
    {
     

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            // Only the first touch steers, and its per-frame pixel delta is scaled by
            // rotSpeedMobile.
            if (Input.touchCount > 0)
            {
                yaw += rotSpeedMobile * Input.touches[0].deltaPosition.x;
                pitch += -rotSpeedMobile * Input.touches[0].deltaPosition.y;
            }
        }
        else
        {
            yaw += rotSpeed * Input.GetAxis("Mouse X");
            pitch += -rotSpeed * Input.GetAxis("Mouse Y");
        }

        // Clamping the stored sum stops dragging past a limit from building up slack; with the
        // default limits pitch stays between -89 and 0.
        pitch = Mathf.Clamp(pitch, pitchLimit.x, pitchLimit.y);

        room.localRotation = Quaternion.AngleAxis(yaw, Vector3.up);

        aim.localRotation = Quaternion.AngleAxis(pitch, Vector3.forward);


        //for radar 
        radar.rotation = Quaternion.AngleAxis(90f, Vector3.right) * Quaternion.AngleAxis(-yaw, Vector3.up);

    }

 


}
