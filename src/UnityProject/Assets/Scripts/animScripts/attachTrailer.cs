/*
 * Hitches a trailer when this trigger touches a collider tagged Trailer. It frees the trailer's
 * rigidbody, joins it with a CharacterJoint and plays the hitch sound. It then moves the camera
 * pivot back and widens the orbit distance to fit the longer rig. The global attached flag it sets
 * is read by the tutorial text and cleared by loadVehicle.finishLoading.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class attachTrailer : MonoBehaviour
{
	private CharacterJoint trailerJoint;
	public GameObject trailerModel;
	public bool isAttached;
	public GameObject support;
	public GameObject attachPointTrailer;
	public GameObject midPoint;
	public GameObject mainCam;

	public virtual IEnumerator OnTriggerEnter(Collider other)
	{
		// isAttached lets the hitch happen once per component, and nothing here resets it.
		if (other.tag == "Trailer" && !isAttached) {
			isAttached = true;
			GameVars.isTrailerAttached = true;
			support.SetActive(false);
			trailerModel.GetComponent<Rigidbody>().isKinematic = false;
			trailerJoint = this.gameObject.AddComponent<CharacterJoint>();
			trailerJoint.connectedBody = trailerModel.GetComponent<Rigidbody>();
			trailerJoint.connectedAnchor = attachPointTrailer.transform.position;
			this.GetComponent<AudioSource>().PlayOneShot(this.GetComponent<AudioSource>().clip, 1f);
			// Under Tractor1 the pivot moves back 3 units and the camera orbits at 12–14. Under
			// any other parent it moves back 12.5 units and orbits at 20–23.
			if (gameObject.transform.parent.gameObject.name == "Tractor1") {
				Vector3 midPosition = midPoint.transform.localPosition;
				midPosition.z = midPoint.transform.localPosition.z - 3;
				midPoint.transform.localPosition = midPosition;
				mainCam.GetComponent<cameraRotation>().distance = 12;
				mainCam.GetComponent<cameraRotation>().min = 12;
				mainCam.GetComponent<cameraRotation>().max = 14;
			} else {
				Vector3 midPosition = midPoint.transform.localPosition;
				midPosition.z = midPoint.transform.localPosition.z - 12.5f;
				midPoint.transform.localPosition = midPosition;
				mainCam.GetComponent<cameraRotation>().distance = 20;
				mainCam.GetComponent<cameraRotation>().min = 20;
				mainCam.GetComponent<cameraRotation>().max = 23;
			}	
			// The one-second wait lets the one-shot sound play before its AudioSource is removed.
			yield return new WaitForSeconds(1);
			Destroy(this.GetComponent<AudioSource>());
		}
	}
}
