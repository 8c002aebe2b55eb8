/*
 * Turns the input fields into wheel forces on each physics step. Front wheels steer by steerInput
 * × maxSteerAngle, and rear wheels get gasInput × motorTorque. brakeInput or stopForLoading puts
 * brakeTorque on every wheel, and stopForLoading also cuts the motor.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DriveScript : MonoBehaviour
{
	public WheelCollider[] frontWheels;
	public WheelCollider[] rearWheels;
	public float motorTorque = 500f;
	public float brakeTorque = 1500f;
	public float maxSteerAngle = 35f;
	public int gasInput;
	public bool brakeInput;
	public bool stopForLoading = true;
	public float steerInput;

	public virtual void FixedUpdate()
	{
		float brake = brakeInput || stopForLoading ? brakeTorque : 0;
		foreach (WheelCollider wheel in frontWheels) {
			wheel.steerAngle = steerInput * maxSteerAngle;
			wheel.brakeTorque = brake;
		}
		foreach (WheelCollider wheel in rearWheels) {
			wheel.motorTorque = stopForLoading ? 0 : gasInput * motorTorque;
			wheel.brakeTorque = brake;
		}
	}
}
