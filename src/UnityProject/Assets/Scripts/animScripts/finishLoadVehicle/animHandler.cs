/*
 * Forwards finishedAnim to loadVehicle.finishLoading, which ends the tractor-loading sequence.
 */
using System;
using UnityEngine;

[System.Serializable]
public class animHandler : MonoBehaviour
{
	public loadVehicle loadHandler;
	
	public virtual void finishedAnim()
	{
		loadHandler.finishLoading();
	}
}
