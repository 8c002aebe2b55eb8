/*
 * At start, moves the rigidbody's centre of mass to a marker transform's local position.
 */
using System;
using UnityEngine;

[System.Serializable]
public class setMass : MonoBehaviour
{
	public Transform centerOfMass;

	public virtual void Start()
	{
		this.GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
	}
}
