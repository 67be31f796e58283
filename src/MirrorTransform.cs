/*
 * Flips the object about its y axis on each Mirror call; enabling resets the rotation.
 */
using UnityEngine;

public class MirrorTransform : MonoBehaviour
{
	private void OnEnable()
	{
		transform.localRotation = Quaternion.identity;
	}

	public void Mirror()
	{
		transform.localEulerAngles = (transform.localEulerAngles.y == 0.0f) ? (Vector3.up * 180.0f) : Vector3.zero;
	}
}
