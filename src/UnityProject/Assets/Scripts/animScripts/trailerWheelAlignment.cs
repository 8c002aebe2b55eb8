/*
 * Copies a WheelCollider's pose, steering angle and accumulated spin onto a trailer wheel mesh
 * each physics step, spinning it rpm × 6 degrees per second.
 */
using System;
using UnityEngine;

[System.Serializable]
public class trailerWheelAlignment : MonoBehaviour
{
	public WheelCollider CorrespondingCollider;
	private float RotationValue;

	public virtual void FixedUpdate()
	{
		transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(RotationValue, CorrespondingCollider.steerAngle, 0);
		RotationValue += (CorrespondingCollider.rpm * 6) * Time.deltaTime;
	}
}
