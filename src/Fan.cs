/*
 * Spins the object about its own right axis, speed degrees per second.
 */
using UnityEngine;

public class Fan : MonoBehaviour {

    public float speed = 2100;

    void FixedUpdate() {
		transform.Rotate(Vector3.right, speed * Time.deltaTime); //rotate on right.
	}

}
