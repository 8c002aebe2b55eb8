/*
 * Bundles whether a touch hit something with its raycast result and Touch data. The one-argument
 * constructor leaves the hit and touch at their default values.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TouchInfos
{
	public bool isTouched;
	public RaycastHit hitInfo;
	public Touch touchInfo;
	
	public TouchInfos(bool touched, RaycastHit hit, Touch touch)
	{
		isTouched = touched;
		hitInfo = hit;
		touchInfo = touch;
	}

	public TouchInfos(bool touched)
	{
		isTouched = touched;
	}
}
