/*
 * Turns this object by minus 100 degrees per second about z.
 */
using UnityEngine;

public class RotateEffect : MonoBehaviour {

    float rotateSpeed = 100.0f;

	void Update ()
    {
        transform.Rotate(-Vector3.forward * rotateSpeed * Time.deltaTime);
	}
}
