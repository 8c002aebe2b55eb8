/*
 * Runs the sequence in which the first tractor and its milk trailer are driven onto the low
 * trailer. When four loadTrigger colliders overlap, Update hands the controls to the main tractor.
 * It then strips the driving and physics components off the first tractor and its trailer so they
 * become static cargo, and plays the ramp animation. finishLoading, reached through animHandler,
 * then flags the load, returns control to the walking character and removes this component.
 */
using System;
using UnityEngine;

[System.Serializable]
public class loadVehicle : MonoBehaviour
{
	public controlScript controlHandler;
	public characterHandler character;
	public GameObject trailerBack;
	public GameObject[] tractor1Parts;
	/// <summary>
	/// Number of loadTrigger colliders currently inside this trigger; the loading step starts when
	/// it equals four.
	/// </summary>
	private int loadTriggerCount;
	private bool startLoading;
	private bool setSettings;
	private GameObject tractor1Main;
	private GameObject tractor1Holder;
	private GameObject tractor1WheelColliders;
	private GameObject tractor1Fenders;
	private GameObject trailerSecond;
	private GameObject trailerSecondWheels;
	private GameObject trailerMain;
	private hitSomething hitTrailer;
	public TouchSteering steeringScript;
	public GameObject tractorMain;
	public Camera tractorMainCam;
	public Camera tractorHeadCam;
	public GameObject loadCam;
	public GameObject tractorLoaded;

	public virtual void Start()
	{
		// These objects are looked up by name and path only once, so renaming them in the scene
		// breaks the sequence.
		tractor1Holder = GameObject.Find("Tractor1Holder");
		tractor1Main = GameObject.Find("Tractor1");
		tractor1WheelColliders = GameObject.Find("Tractor1/WheelColliders");
		tractor1Fenders = GameObject.Find("Tractor1/Fenders");
		trailerMain = GameObject.Find("TrailerLow");
		trailerSecond = GameObject.Find("Tractor1Holder/milkTrailer");
		trailerSecondWheels = GameObject.Find("Tractor1Holder/milkTrailer/Wheels");
	}

	public virtual void OnTriggerEnter(Collider coll)
	{
		if (coll.tag == "loadTrigger") loadTriggerCount++;
	}

	public virtual void OnTriggerExit(Collider coll)
	{
		if (coll.tag == "loadTrigger") loadTriggerCount--;
	}

	public virtual void Update()
	{
		// startLoading makes this block run at most once, and the count is never checked again
		// afterwards.
		if (loadTriggerCount == 4 && !startLoading) {
			if (!setSettings) {
				character.switchToChar(true);
				character.btnEnterVehicleObj.SetActive(false);
				controlHandler.vehicle = tractorMain.GetComponent<DriveScript>();
				controlHandler.mainCamera = tractorMainCam;
				controlHandler.headCamera = tractorHeadCam;
				steeringScript.vehicleScript = tractorMain.GetComponent<DriveScript>();
				// Controls and steering are already pointed at the main tractor. Removing the
				// driving script, wheel colliders and rigidbodies leaves the first tractor and
				// milk trailer unable to move on their own.
				Destroy(tractor1Main.GetComponent<DriveScript>());
				foreach (Transform fender in tractor1Fenders.transform) {
					Destroy(fender.GetComponent<wheelBoardAlignment>());
				}
				foreach (Transform trailerWheel in trailerSecondWheels.transform) {
					Destroy(trailerWheel.GetComponent<trailerWheelAlignment>());
				}
				foreach (Transform wheelCollider in tractor1WheelColliders.transform) {
					Destroy(wheelCollider.GetComponent<WheelCollider>());
				}
				int partIndex = 0;
				while (partIndex < tractor1Parts.Length) {
					Destroy(tractor1Parts[partIndex]);
					partIndex++;
				}
				Destroy(trailerSecond.GetComponent<Rigidbody>());
				Destroy(tractor1Main.GetComponent<Rigidbody>());
				Destroy(tractor1Main.GetComponent<AudioSource>());
				character.resetTractor1Vars();
				setSettings = true;
				// Nothing here waits for the animation. finishLoading runs later, through
				// animHandler.finishedAnim.
				trailerBack.GetComponent<Animation>().Play("backAnim");
			}
			startLoading = true;
		}
	}
	
	public virtual void finishLoading()
	{
		// Parkingspace needs this flag before it can report the level done, and the tutorial text
		// switches on it.
		controlHandler.isTractor1Loaded = true;
		Destroy(tractor1Holder);
		// Clearing the attached flag lets the tutorial ask for the second trailer and lets a new
		// hitch be counted.
		GameVars.isTrailerAttached = false;
		tractorLoaded.SetActive(true);
		tractorMain.GetComponent<DriveScript>().enabled = true;
		// From here on, any collision of the low trailer with something not tagged noHit fails the
		// level.
		hitTrailer = trailerMain.AddComponent<hitSomething>();
		hitTrailer.guiController = controlHandler;
		loadCam.SetActive(false);
		character.characterCam.SetActive(true);
		character.gameObject.GetComponent<ThirdPersonController>().enabled = true;
		character.gameObject.GetComponent<ThirdPersonCamera>().enabled = true;
		character.gameObject.GetComponent<CharacterController>().enabled = true;
		character.joystick.SetActive(true);
		character.characterMesh.SetActive(true);
		// Destroying this object stops Update and the trigger counting for good.
		Destroy(this.gameObject);
	}
}
