/*
 * Fails the level through controlScript on any collision except with objects tagged noHit.
 * fireFailed ignores repeated calls.
 */
using System;
using UnityEngine;

[System.Serializable]
public class hitSomething : MonoBehaviour
{
	public controlScript guiController;
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "noHit") return;
		guiController.fireFailed();
	}
}
