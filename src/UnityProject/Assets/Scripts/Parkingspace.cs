/*
 * Counts the colliders tagged ParkingTrigger that overlap this space. On an entry that brings the
 * count to exactly four, while the first tractor is loaded, it reports the level as done.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Parkingspace : MonoBehaviour
{
	private int parkingTriggerCount;
	public string nextLevelName;
	public controlScript controllerGui;
	
	public virtual void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "ParkingTrigger") {
			parkingTriggerCount++;
			if (parkingTriggerCount == 4 && controllerGui.isTractor1Loaded) {
				controllerGui.fireDone();
			}
		}
	}

	public virtual void OnTriggerExit(Collider coll)
	{
		if (coll.tag == "ParkingTrigger") parkingTriggerCount--;
	}
}
