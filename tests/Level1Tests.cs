// Each test builds level1 with the example's class and plays one thing the game does, as the example does.
using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share static state (the scene list, GameVars, Time, Input, PlayerPrefs, the AdMob ready
/// flag), so parallel runs are switched off, and the constructor resets part of that state before
/// building a new level.
/// </summary>
public class Level1Tests
{
	/// <summary>
	/// Engine.Call prints a script's exception instead of throwing it, so Play checks this captured
	/// output for "Exception" to catch script errors.
	/// </summary>
	private StringWriter printed = new StringWriter();
	private Level1 level;
	private static readonly string[] enterTractor1 = { "send Farmer OnTriggerEnter Tractor1/playerTrigger", "click enter" };
	/// <summary>
	/// Nine commands: 0–1 enter Tractor1, 2 attaches the trailer, 3–6 put wheel0–wheel3 on the
	/// platform, 7 waits 2 s and 8 sends finishedAnim. Tests slice it at these indices.
	/// </summary>
	private static readonly string[] loadTractor1 = enterTractor1.Append("send Tractor1/hitch OnTriggerEnter Tractor1Holder/milkTrailer").Concat(Four("send platform OnTriggerEnter Tractor1/WheelColliders/wheel{0}")).Concat(new[] { "wait 2", "send trailerBack finishedAnim" }).ToArray();
	private static readonly string[] enterTractor = { "send Farmer OnTriggerEnter Tractor/playerTrigger", "click enter" };

	public Level1Tests()
	{
		// Each test gets its own writer, so assertions see only the current test's output.
		Console.SetOut(printed);
		GameVars.isTrailerAttached = false;
		GameVars.timesFailed = 0;
		level = new Level1();
	}

	/// <summary>
	/// Fills {0} with 0 to 3, e.g. Tractor/corner0 to Tractor/corner3.
	/// </summary>
	private static string[] Four(string command) => Enumerable.Range(0, 4).Select(i => string.Format(command, i)).ToArray();

	/// <summary>
	/// Returns everything printed since the test began, not only what these commands printed.
	/// </summary>
	private string Play(params string[] commands)
	{
		foreach (string command in commands) level.Run(command);
		Assert.DoesNotContain("Exception", printed.ToString());
		return printed.ToString();
	}

	/// <summary>
	/// GameObject.Find skips inactive objects and returns null, so asking for an inactive or
	/// missing name throws here.
	/// </summary>
	private static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	[Fact]
	public void LevelStartRequestsAnAdShowsTheTutorialAndReadsTheLeaderboard()
	{
		// Clears the static ready flag that an earlier test may have left set.
		AdMobAndroid.displayInterstitial();
		level = new Level1();
		Assert.Contains("interstitial YOUR_ADMOB_INTERSTITIAL_ID requested", printed.ToString());
		Assert.True(level.gui.tutorialScreen.activeSelf);
		level.gui.fireDone();
		Assert.Contains("reported to LEADERBOARD_LEVEL1_ID", printed.ToString());
	}

	[Fact]
	public void TutorialFollowsTheFiveSteps()
	{
		// Step 0 is empty, so it checks the opening text. Steps 1 and 2 split loadTractor1 after
		// the trailer is attached.
		string[][] steps = { new string[0], loadTractor1.Take(3).ToArray(), loadTractor1.Skip(3).ToArray(), enterTractor, new[] { "send Tractor/hitch OnTriggerEnter TrailerLow" } };
		string[] texts = { "Walk to the tractor", "red arrows", "walk to the other tractor", "green arrows", "yellow parking space" };
		for (int i = 0; i < steps.Length; i++) {
			Play(steps[i]);
			Assert.Contains(texts[i], level.gui.tutorialText.text);
		}
	}

	[Fact]
	public void FarmerEntersAndLeavesTractor1ButNotTractorBeforeLoading()
	{
		characterHandler farmer = level.gui.charHandler;
		// Tractor can't be entered before Tractor1 is loaded, so its trigger leaves the enter
		// button hidden.
		Play("send Farmer OnTriggerEnter Tractor/playerTrigger");
		Assert.False(farmer.btnEnterVehicleObj.activeSelf);
		Play(enterTractor1);
		Assert.True(farmer.tractor1MainCam.activeSelf && farmer.vehicleControls.activeSelf && farmer.steering.activeSelf && farmer.tractor1Farmer.activeSelf);
		Assert.False(farmer.joystick.activeSelf || farmer.characterMesh.activeSelf || farmer.characterCam.activeSelf || farmer.GetComponent<ThirdPersonController>().enabled || farmer.GetComponent<ThirdPersonCamera>().enabled);
		Assert.False(level.gui.vehicle.stopForLoading);
		// Set away from the centre so that the check after leaving shows the stick was reset.
		farmer.joystick.GetComponent<UltimateJoystickJAVA>().stickPosition = new Vector2(5, 5);
		Play("click enter");
		Assert.True(farmer.joystick.activeSelf && farmer.characterCam.activeSelf && farmer.GetComponent<CharacterController>().enabled);
		Assert.Equal(0, farmer.joystick.GetComponent<UltimateJoystickJAVA>().stickPosition.x);
		Assert.Equal(farmer.tractor1ExitPoint.transform.position.x, farmer.transform.position.x);
		Assert.True(level.gui.vehicle.stopForLoading);
	}

	[Fact]
	public void PedalsAndGearDriveForwardReverseBrakeAndParked()
	{
		DriveScript tractor1 = level.gui.vehicle;
		Play(enterTractor1);
		Play("send GUI gasPedalDown");
		// 500 is gasInput 1 × motorTorque 500. After the gear button, -500 means gasInput is -1.
		Assert.Equal(500, tractor1.rearWheels[0].motorTorque);
		Play("send GUI gasPedalUp", "click gear", "send GUI gasPedalDown");
		Assert.Equal("reverse", Get<Image>("gear").sprite.name);
		Assert.Equal(-500, tractor1.rearWheels[1].motorTorque);
		Play("send GUI brakePedalDown");
		// DriveScript keeps motor torque while braking unless stopForLoading is set, so 0 shows
		// the brake pedal zeroed gasInput. 1500 is brakeTorque.
		Assert.Equal(0, tractor1.rearWheels[0].motorTorque);
		Assert.Equal(1500, tractor1.frontWheels[0].brakeTorque);
		Play("send GUI brakePedalUp", "click enter", "send GUI gasPedalDown");
		// Leaving the cab sets stopForLoading, which cuts the motor and brakes even with the gas
		// pedal down.
		Assert.Equal(0, tractor1.rearWheels[0].motorTorque);
		Assert.Equal(1500, tractor1.rearWheels[0].brakeTorque);
	}

	[Fact]
	public void SteeringWheelGripsTurnsToItsLimitAndComesBack()
	{
		Play(enterTractor1);
		TouchSteering wheel = Get<TouchSteering>("steering");
		// This touch begins off the wheel, so its move does not turn it.
		Play("touch began 500 500", "touch moved 250 150 100 -100");
		Assert.Equal(0, wheel.normalizedTurn);
		Play("touch began 150 200", "touch moved 200 150 50 -50", "wait 0.02");
		// The move from (150,200) to (200,150) sweeps a quarter turn: 90 of maxTurn's 180 gives
		// 0.5, and 0.5 × maxSteerAngle 35 gives 17.5.
		Assert.Equal(0.5, wheel.normalizedTurn, 3);
		Assert.Equal(17.5, level.gui.vehicle.frontWheels[0].steerAngle, 3);
		Assert.NotEqual(0, Get<cabSteering>("Tractor1/steeringWheel").transform.localRotation.y);
		Play("touch moved 150 50 -100 -100", "touch moved 50 150 -100 100");
		// Further turning is clamped at maxTurn, so the value stops at 1.
		Assert.Equal(1, wheel.normalizedTurn);
		// A second finger (id 1) moves and then ends while the gripping finger 0 stays still.
		// TouchSteering matches on fingerId, so neither touch changes or releases the grip.
		Input.touches = new[] { new Touch { phase = TouchPhase.Stationary, position = new Vector2(50, 150) }, new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(500, 500), deltaPosition = new Vector2(0, 100) } };
		Play("wait 0.02");
		Input.touches = new[] { new Touch { fingerId = 1, phase = TouchPhase.Ended, position = new Vector2(500, 500) } };
		Play("wait 0.02");
		Assert.Equal(1, wheel.normalizedTurn);
		// Released at 180 degrees, the wheel returns at 360 degrees a second, so it reaches 0
		// after 0.5 s, well within the 1 s wait.
		Play("touch ended 50 150", "wait 1");
		Assert.Equal(0, wheel.normalizedTurn);
	}

	[Fact]
	public void CameraButtonOrbitAndHeadCameraLook()
	{
		// Set directly so that Tractor can be entered without playing the loading.
		level.gui.isTractor1Loaded = true;
		Play(enterTractor);
		Play("click camera");
		Assert.True(level.gui.headCamera.gameObject.activeSelf && level.gui.mirrors.gameObject.activeSelf);
		Assert.False(level.gui.mainCamera.gameObject.activeSelf);
		Transform head = level.gui.headCamera.transform;
		Vector3 before = head.position;
		Play("touch moved 700 100 30 30");
		Assert.Equal(before.x, head.position.x);
		Play("touch moved 500 500 30 30");
		Assert.NotEqual(before.x, head.position.x);
		Assert.InRange(head.position.y, 2.8f, 5.29f);
		Play("click camera");
		Assert.False(level.gui.mirrors.gameObject.activeSelf);
		cameraRotation orbit = level.gui.mainCamera.GetComponent<cameraRotation>();
		// Finger b moves from (600,0) to (100,0), so the gap shrinks from 600 to 100. The distance
		// grows by 500 × 0.05 = 25 and is clamped to max.
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(0, 0) }, new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 0), deltaPosition = new Vector2(-500, 0) } };
		Play("wait 0.02");
		Assert.Equal(orbit.max, orbit.distance);
		// Rotating (0,0,-distance) keeps its length, so the camera sits exactly distance from the
		// target.
		Assert.Equal(orbit.max, (orbit.transform.position - orbit.target.position).magnitude, 3);
	}

	[Fact]
	public void HitchAttachesTheTrailerOnce()
	{
		string attach = "send Tractor1/hitch OnTriggerEnter Tractor1Holder/milkTrailer";
		// Sent twice to show the second trigger does nothing: one joint and one sound.
		Play(attach, attach);
		GameObject hitch = GameObject.Find("Tractor1/hitch");
		Assert.Same(Get<Rigidbody>("milkTrailer"), hitch.GetComponent<CharacterJoint>().connectedBody);
		Assert.False(Get<Rigidbody>("milkTrailer").isKinematic || GameObject.Find("milkTrailer/support") != null);
		Assert.Single(printed.ToString().Split('\n'), line => line.Contains("plays sound"));
		cameraRotation orbit = level.gui.mainCamera.GetComponent<cameraRotation>();
		Assert.Equal((12, 12, 14), (orbit.distance, orbit.min, orbit.max));
		Assert.True(GameVars.isTrailerAttached);
		Play("wait 1");
		// The hitch's AudioSource has been destroyed within the second.
		Assert.Null(hitch.GetComponent<AudioSource>());
	}

	[Fact]
	public void FourWheelsOnThePlatformLoadTractor1()
	{
		// Take(6) stops after wheel2, with three wheels on the platform, so loading must not start
		// yet.
		Play(loadTractor1.Take(6).ToArray());
		Assert.DoesNotContain("backAnim", printed.ToString());
		Play(loadTractor1[6]);
		Assert.Contains("trailerBack plays backAnim", printed.ToString());
		Assert.Same(Get<DriveScript>("Tractor"), level.gui.vehicle);
		Assert.Null(Get<DriveScript>("Tractor1"));
		// Skip(7) runs the 2 s wait and finishedAnim.
		Play(loadTractor1.Skip(7).ToArray());
		Assert.True(level.gui.isTractor1Loaded && level.gui.vehicle.enabled && level.gui.charHandler.characterMesh.activeSelf);
		Assert.Null(GameObject.Find("Tractor1Holder"));
		Play("send TrailerLow OnCollisionEnter Fence");
		Assert.Contains("failedUpAnimation", printed.ToString());
	}

	[Fact]
	public void ParkingWithTractor1LoadedFinishesTheLevel()
	{
		PlayerPrefs.SetInt("level1_time", 1);
		level.gui.lastLevel = true;
		// Before Tractor1 is loaded, parking all four corners must not finish the level. The exits
		// then clear the corners for the second try.
		Play(Four("send ParkingSpace OnTriggerEnter Tractor/corner{0}"));
		Assert.DoesNotContain("doneUpAnimation", printed.ToString());
		Play(Four("send ParkingSpace OnTriggerExit Tractor/corner{0}"));
		Play(loadTractor1.Concat(enterTractor).Concat(Four("send ParkingSpace OnTriggerEnter Tractor/corner{0}")).ToArray());
		Assert.Contains("hudHolder plays doneUpAnimation", printed.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("level2"));
		// The stored 1 set above is what the time text shows.
		Assert.Equal("Best time: 1 sec", level.gui.timeText.text);
		Assert.False(Get<Button>("gas").interactable);
		Assert.True(GameVars.gameDone);
		Assert.Contains("ACHIEVEMENT_LEVEL1_ID at 100%", Play("wait 1"));
		Assert.Contains("interstitial shown", printed.ToString());
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void CollisionFailsTheLevelWithAVideoOnTheThirdFailure()
	{
		// timesFailed is static and reset only by the test's constructor, so each new Level1 adds
		// to the count, and only the third failure shows a video.
		for (int failure = 1; failure <= 3; failure++) {
			printed.GetStringBuilder().Clear();
			level = new Level1();
			// Touching Ground is not a failure.
			Play("send Tractor1 OnCollisionEnter Ground");
			Assert.DoesNotContain("failedUpAnimation", printed.ToString());
			Play("send Tractor1 OnCollisionEnter Fence", "wait 1");
			Assert.Contains("failedUpAnimation", printed.ToString());
			Assert.False(Get<Button>("camera").interactable);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal(failure == 3, printed.ToString().Contains("Advertisement: video played"));
		}
	}

	[Fact]
	public void PauseStopsTimeOnceThePanelIsUpAndResumeStartsIt()
	{
		// Resuming straight after pausing leaves time running. A pause takes hold only once its
		// panel is up, after the 0.5 s wait.
		Play("click pause", "click resume", "wait 0.5");
		Assert.Equal(1, Time.timeScale);
		Play("click pause");
		Assert.False(Get<Button>("pause").interactable);
		Assert.Equal(1, Time.timeScale);
		Play("wait 0.5");
		Assert.Equal(0, Time.timeScale);
		Play("click resume");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Get<Button>("gear").interactable);
	}

	[Fact]
	public void MenuButtonsLoadLevelsAndCloseTheMessage()
	{
		Assert.Contains("hudHolder plays textUp", Play("click close"));
		foreach (string button in new[] { "restart", "menu", "next" }) {
			level = new Level1();
			// Each button is clicked on a fresh level, since a load clears the scene.
			Play("click " + button);
		}
		Assert.Contains("LoadLevel 2\n", printed.ToString().Replace("\r", ""));
		Assert.Contains("LoadLevel 1\n", printed.ToString().Replace("\r", ""));
		level = new Level1();
		PlayerPrefs.SetInt("level2", 0);
		// Skip stores level2 as 1 and loads it by name, unlike restart, menu and next, which load
		// by index.
		Assert.Contains("LoadLevel level2", Play("click skip"));
		Assert.Equal(1, PlayerPrefs.GetInt("level2"));
		Assert.Equal("level2", Application.loadedLevelName);
	}

	[Fact]
	public void WheelModelsFollowTheirCollidersAndTheMassCentreIsSet()
	{
		// Reads the Rigidbody's centre of mass as built with the level, before any frame runs.
		Assert.Equal(-0.5f, Get<Rigidbody>("Tractor1").centerOfMass.y);
		Get<DriveScript>("Tractor1").steerInput = 1;
		Get<WheelCollider>("Tractor1/WheelColliders/wheel0").rpm = 100;
		Get<WheelCollider>("milkTrailer/wheelCollider0").rpm = 100;
		Play("wait 0.1");
		// steerInput 1 gives a steerAngle of 35. A wheel model yawed 35 degrees about y maps right
		// (1,0,0) to (cos 35, 0, -sin 35), so its z is -sin 35.
		Assert.Equal(-MathF.Sin(35 / Mathf.Rad2Deg), (GameObject.Find("Tractor1/Wheels/wheel0").transform.rotation * Vector3.right).z, 3);
		// rpm 100 makes the model spin, so its forward vector gains a y part.
		Assert.NotEqual(0, (GameObject.Find("Tractor1/Wheels/wheel0").transform.rotation * new Vector3(0, 0, 1)).y);
		Assert.Equal(-MathF.Sin(35 / Mathf.Rad2Deg), (GameObject.Find("Tractor1/Fenders/fender0").transform.rotation * Vector3.right).z, 3);
		Assert.NotEqual(0, (GameObject.Find("milkTrailer/Wheels/wheel0").transform.rotation * new Vector3(0, 0, 1)).y);
	}
}
