/*
 * Orbits the camera round target after each frame's updates. One moving finger turns it by its
 * drag times turnSpeed, and two fingers pinch the distance, which is clamped to min–max. For
 * example, fingers going from 600 to 100 px apart with zoomSpeed 0.05 add 25 to the distance.
 */
using System;
using UnityEngine;

[System.Serializable]
public class cameraRotation : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float min = 8f;
	public float max = 12f;
	public float turnSpeed = 0.3f;
	public float zoomSpeed = 0.05f;
	private float x;
	private float y = 20f;

	public virtual void LateUpdate()
	{
		if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Moved) {
			x += Input.touches[0].deltaPosition.x * turnSpeed;
			y -= Input.touches[0].deltaPosition.y * turnSpeed;
		} else if (Input.touchCount == 2) {
			Touch a = Input.touches[0];
			Touch b = Input.touches[1];
			float before = ((a.position - a.deltaPosition) - (b.position - b.deltaPosition)).magnitude;
			distance -= ((a.position - b.position).magnitude - before) * zoomSpeed;
		}
		distance = Mathf.Clamp(distance, min, max);
		transform.rotation = Quaternion.Euler(y, x, 0);
		transform.position = target.position + transform.rotation * new Vector3(0, 0, -distance);
	}
}
