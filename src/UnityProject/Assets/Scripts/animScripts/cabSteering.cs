/*
 * Turns the cab's steering wheel about its local Y axis, relative to its rotation at start, by one
 * full turn per unit of normalised turn: 0.25 gives 90°.
 */
using System;
using UnityEngine;

[System.Serializable]
public class cabSteering : MonoBehaviour
{
	private Quaternion origRotation;
	public TouchSteering wheelDegree;

	public virtual void Start()
	{
		origRotation = transform.localRotation;
	}

	public virtual void Update()
	{
		transform.localRotation = origRotation * Quaternion.Euler(origRotation.x, wheelDegree.normalizedTurn * 360f, origRotation.z);
	}
}
