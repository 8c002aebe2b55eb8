using System;
using UnityEngine;

[System.Serializable]
public class TouchInfos
{
	public bool isTouched;
	public RaycastHit hitInfo;
	public Touch touchInfo;
	
	public TouchInfos(bool b, RaycastHit h, Touch t)
	{
		isTouched = b;
		hitInfo = h;
		touchInfo = t;
	}

	public TouchInfos(bool b)
	{
		isTouched = b;
	}
}
