using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class setMass : MonoBehaviour
{
	public Transform centerOfMass;

	public virtual void Start()
	{
		this.GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
	}

	public virtual void Main()
	{
	}
}
