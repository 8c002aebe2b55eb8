/*
 * Drives a level's HUD and game state. Touch buttons feed gas, brake and direction into the
 * current DriveScript, and Update shows tutorial text from the character and trailer flags.
 * fireDone, called from Parkingspace, and fireFailed, called from hitSomething, freeze the
 * cameras, disable the buttons and start waitTime. After the HUD animation, waitTime toggles
 * Time.timeScale and may show an ad. A finished level unlocks the next one in PlayerPrefs, keeps
 * the best whole-second time and reports it through the Social API when logged in.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Prime31;

[System.Serializable]
public class controlScript : MonoBehaviour
{
	public DriveScript vehicle;
	public characterHandler charHandler;
	public GameObject hudHolder;
	public GameObject tutorialScreen;
	public Text tutorialText;
	private bool isTutorial;
	private bool reverse;
	private bool isPause;
	public Image transmissionControl;
	private Sprite forwardControl;
	public Sprite reverseControl;
	public Text timeText;
	public bool lastLevel;
	public Camera mainCamera;
	public Camera headCamera;
	public Transform mirrors;
	public Transform mirrorsT;
	public bool displayMirrors;
	private GameObject[] controlBtns;
	public Parkingspace parkingScript;
	/// <summary>
	/// Limits waitTime to one ad per loaded scene.
	/// </summary>
	private bool oneTimeDisplay;
	private string leaderBoardID;
	private bool firstLevel;
	public bool isTractor1Loaded;
	private bool failed;
	private bool finished;
	
	public virtual void Start()
	{
		// The interstitial is requested up front so it is ready to show when the level is
		// finished.
		if (!AdMobAndroid.isInterstitialReady()) AdMobAndroid.requestInterstitial("YOUR_ADMOB_INTERSTITIAL_ID");
		// Time and audio are reset because the previous scene may have been left through restart
		// or menu buttons while frozen.
		Time.timeScale = 1;
		AudioListener.pause = false;
		forwardControl = transmissionControl.sprite;
		// Only buttons carrying this tag at start are collected, and these are the ones that the
		// pause and end screens disable and enable.
		controlBtns = GameObject.FindGameObjectsWithTag("controlButton");
		if (GameVars.isLoggedIn) {
			var levelDataFile = Resources.Load("levelData") as TextAsset;
			if (levelDataFile != null) {
				var xmlReader = new XmlTextReader(new StringReader(levelDataFile.text));
				// A null resolver stops the reader from fetching external entities or DTDs.
				xmlReader.XmlResolver = null;
				while (xmlReader.Read()) {
					// The inner text of a level element whose id matches the scene name becomes
					// the leaderboard ID. If several elements match, the last one wins.
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "level" && xmlReader.GetAttribute("id") == Application.loadedLevelName) {
						leaderBoardID = xmlReader.ReadElementString();
					}
				}			
			}
		}
		// Only level1 runs the tutorial; level5 and level15 slide in a message instead.
		if (Application.loadedLevelName == "level1") {
			tutorialScreen.SetActive(true);
			isTutorial = true;
			firstLevel = true;
		} else if (Application.loadedLevelName == "level5") {
			hudHolder.GetComponent<Animation>().Play("textDown");
			isTutorial = false;
		} else if (Application.loadedLevelName == "level15") {
			hudHolder.GetComponent<Animation>().Play("textDown");
			isTutorial = false;
		}
	}
	
	public virtual void Update()
	{
		// The checks are independent, so later ones win. When the tractor is loaded, the player is
		// in the vehicle and nothing is attached, the walk text is set first and then replaced by
		// the green-arrow text.
		if (isTutorial && firstLevel) {
			if (!isTractor1Loaded && !charHandler.enteredVehicle) tutorialText.text = "Walk to the tractor using the joystick, click the 'tractor button' " +
															"which appears in the right top.";
			if (!isTractor1Loaded && charHandler.enteredVehicle) tutorialText.text = "Now follow the red arrows and attach the trailer. After that follow " +
															"the blue arrows and drive the tractor onto the trailer.";
			if (isTractor1Loaded && !GameVars.isTrailerAttached) tutorialText.text = "Well done! Now walk to the other tractor and enter it using the 'tractor " +
															"button'";
			if (isTractor1Loaded && charHandler.enteredVehicle && !GameVars.isTrailerAttached) tutorialText.text = "Now follow the green arrows and attach the trailer.";
			if (isTractor1Loaded && charHandler.enteredVehicle && GameVars.isTrailerAttached) tutorialText.text = "Well done! Now follow the yellow arrows and drive into the yellow " +
															"parking space!";
		} else if (isTutorial && !firstLevel && charHandler.enteredVehicle) {
			tutorialScreen.SetActive(false);
			isTutorial = false;
		}
	}

	public virtual void transmissionControlClick()
	{
		// Toggling direction does not change a gas input already held; the new direction applies
		// on the next gasPedalDown.
		if (!reverse) {
			reverse = true;
			transmissionControl.sprite = reverseControl;
		} else {
			reverse = false;
			transmissionControl.sprite = forwardControl;
		}
	}
	
	public virtual void gasPedalDown()
	{
		if (reverse) vehicle.gasInput = -1; else vehicle.gasInput = 1;
	}
	
	public virtual void gasPedalUp()
	{
		vehicle.gasInput = 0;
	}
	
	public virtual void brakePedalDown()
	{
		// Braking clears gas, and releasing the brake does not restore it, so the gas pedal must
		// be pressed again.
		vehicle.brakeInput = true;
		vehicle.gasInput = 0;
	}
	
	public virtual void brakePedalUp()
	{
		vehicle.brakeInput = false;
	}

	public virtual void pauseBtn()
	{
		AudioListener.pause = true;
		foreach (GameObject controlBtn in controlBtns) {
			controlBtn.GetComponent<Button>().interactable = false;	
		}
		hudHolder.GetComponent<Animation>().Play("pauseUpAnimation");
		// Time freezes only after waitTime has waited the length of the Animation's default clip.
		this.StartCoroutine(this.waitTime(hudHolder.GetComponent<Animation>().clip.length, false, false));
	}

	public virtual void pauseResumeBtn()
	{
		AudioListener.pause = false;
		// If waitTime is still counting down from pauseBtn, stopping it cancels the freeze.
		// Otherwise waitTime(0) toggles the frozen time back to 1. StopAllCoroutines stops every
		// coroutine on this component.
		if (isPause && Time.timeScale == 1) {
			this.StopAllCoroutines();
			isPause = false;
		} else this.StartCoroutine(this.waitTime(0, false, false));
		hudHolder.GetComponent<Animation>().Play("pauseDownAnimation");
		foreach (GameObject controlBtn in controlBtns) {
			controlBtn.GetComponent<Button>().interactable = true;	
		}
	}
	
	public virtual void closeMessage()
	{
		hudHolder.GetComponent<Animation>().Play("textUp");
	}
	
	public virtual void restartBtn()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public virtual void mainBtn()
	{
		Application.LoadLevel(1);
	}
	
	public virtual void fireDone()
	{
		// The two flags make done and failed mutually exclusive, and each fires only once.
		if (!failed && !finished) {
			// Removing the orbit scripts stops camera input behind the end screen.
			Destroy(mainCamera.GetComponent<cameraRotation>());
			Destroy(headCamera.GetComponent<cameraRotation>());
			hudHolder.GetComponent<Animation>().Play("doneUpAnimation");
			finished = true;
			this.StartCoroutine(this.waitTime(hudHolder.GetComponent<Animation>().clip.length, false, true));
			AudioListener.pause = true;
			foreach (GameObject controlBtn in controlBtns) {
				controlBtn.GetComponent<Button>().interactable = false;	
			}
			// The next level is unlocked by storing 1 under its scene name.
			PlayerPrefs.SetInt(parkingScript.nextLevelName, 1);
			var newTime = Time.timeSinceLevelLoad;
			// Best time is kept in whole seconds, and 0 means none yet. A 42.7 s clear stores 42,
			// a later 38.2 s run replaces it with 38, and a 40 s run leaves it. A run under one
			// second stores 0 and counts as none next time.
			if (PlayerPrefs.GetInt(Application.loadedLevelName + "_time", 0) == 0) PlayerPrefs.SetInt(Application.loadedLevelName + "_time", (int)newTime);
			if (PlayerPrefs.GetInt(Application.loadedLevelName + "_time", 0) > newTime) PlayerPrefs.SetInt(Application.loadedLevelName + "_time", (int)newTime);
			timeText.text = "Best time: " + PlayerPrefs.GetInt(Application.loadedLevelName + "_time") + " sec";
			if (lastLevel) GameVars.gameDone = true;
			if (GameVars.isLoggedIn) {
				// The score reported is the stored best time, not the time of this run.
				Social.ReportScore(PlayerPrefs.GetInt(Application.loadedLevelName + "_time"), leaderBoardID, OnSubmitScore); 
				if (Application.loadedLevelName == "level1") {
					Social.ReportProgress("ACHIEVEMENT_LEVEL1_ID", 100f, OnSubmitAchievement);	
				} else if (Application.loadedLevelName == "level3") {
					Social.ReportProgress("ACHIEVEMENT_LEVEL3_ID", 100f, OnSubmitAchievement);	
				} else if (Application.loadedLevelName == "level5") {
					Social.ReportProgress("ACHIEVEMENT_LEVEL5_ID", 100f, OnSubmitAchievement);	
				} else if (Application.loadedLevelName == "level10") {
					Social.ReportProgress("ACHIEVEMENT_LEVEL10_ID", 100f, OnSubmitAchievement);
				} else if (Application.loadedLevelName == "level15") {
					Social.ReportProgress("ACHIEVEMENT_LEVEL15_ID", 100f, OnSubmitAchievement);
				}
			}
		}
	}
	
	public virtual void nextBtn()
	{
		Application.LoadLevel(parkingScript.nextLevelName);
	}
	
	public virtual void fireFailed()
	{
		if (!finished && !failed) {
			Destroy(mainCamera.GetComponent<cameraRotation>());
			Destroy(headCamera.GetComponent<cameraRotation>());
			hudHolder.GetComponent<Animation>().Play("failedUpAnimation");
			failed = true;
			// Same freeze as fireDone, but waitTime is told the level failed, so the failure
			// counter and video ad apply.
			this.StartCoroutine(this.waitTime(hudHolder.GetComponent<Animation>().clip.length, true, false));
			AudioListener.pause = true;
			foreach (GameObject controlBtn in controlBtns) {
				controlBtn.GetComponent<Button>().interactable = false;	
			}
		}
	}
	
	public virtual void cameraBtn()
	{
		if (mainCamera.gameObject.activeSelf) {
			mainCamera.gameObject.SetActive(false);
			headCamera.gameObject.SetActive(true);
			// Mirrors appear only with the head camera, and only when displayMirrors is set.
			if (displayMirrors) {
				mirrors.gameObject.SetActive(true);
				mirrorsT.gameObject.SetActive(true);
			}
		} else {
			mirrors.gameObject.SetActive(false);
			mirrorsT.gameObject.SetActive(false);
			headCamera.gameObject.SetActive(false);
			mainCamera.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Inside this method, failed and finished are the parameters, which hide the fields of the
	/// same name. While one call is waiting, isPause makes any further call do nothing. After the
	/// wait it toggles Time.timeScale between 0 and 1 rather than setting a fixed value.
	/// </summary>
	private IEnumerator waitTime(float time, bool failed, bool finished)
	{
		if (!isPause) {
			isPause = true;
			yield return new WaitForSeconds(time);
			if (Time.timeScale == 0) Time.timeScale = 1; else Time.timeScale = 0;
			if (failed) {
				if (!oneTimeDisplay) {
					// Successive failures raise timesFailed from 0 to 1 to 2. The next failure
					// sees 2 > 1, shows a video ad and resets the counter, so every third failure
					// gets an ad.
					if (GameVars.timesFailed > 1) {
						Advertisement.Show();
						GameVars.timesFailed = 0;
					} else GameVars.timesFailed++;
					oneTimeDisplay = true;
				}
			} else if (finished && !oneTimeDisplay) {
				AdMobAndroid.displayInterstitial();
				oneTimeDisplay = true;
			}
			isPause = false;
		}
	}
	
	public virtual void skipBtn()
	{
		ShowOptions options = new ShowOptions();
        options.resultCallback = handleShowResult;
        Advertisement.Show("rewardedVideo", options);
	}
	
	private void handleShowResult(ShowResult result)
    {
        // Only a fully watched rewarded video unlocks and loads the next level; skipped or failed
        // views change nothing.
        if (result == ShowResult.Finished) {
            PlayerPrefs.SetInt(parkingScript.nextLevelName, 1);
			Application.LoadLevel(parkingScript.nextLevelName);
        }
    }

	public virtual void OnSubmitScore(bool result)
	{
	}
	
	public virtual void OnSubmitAchievement(bool result)
	{
	}
}
