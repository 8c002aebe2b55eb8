/*
 * Makes a wheel mesh follow its WheelCollider's pose, steering angle and accumulated spin on each
 * physics step.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WheelAlignment : MonoBehaviour
{
	public WheelCollider CorrespondingCollider;
	private float RotationValue;
	private int wheelRotation;

	public virtual void FixedUpdate()
	{
		transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(RotationValue, CorrespondingCollider.steerAngle, wheelRotation);
		// rpm × 6 gives degrees per second, so 100 rpm over a 0.02 s step adds 12° of spin.
		RotationValue += (CorrespondingCollider.rpm * 6) * Time.deltaTime;
	}
}
