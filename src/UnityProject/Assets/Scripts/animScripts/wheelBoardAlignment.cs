/*
 * Turns a fender with its wheel's steering angle each physics step, without copying the wheel's
 * spin.
 */
using System;
using UnityEngine;

[System.Serializable]
public class wheelBoardAlignment : MonoBehaviour
{
	public WheelCollider CorrespondingCollider;

	public virtual void FixedUpdate()
	{
		transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(0, CorrespondingCollider.steerAngle, 0);
	}
}
