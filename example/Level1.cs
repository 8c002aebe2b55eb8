// Builds level1 as its Unity scene would: the objects, names and tags that the scripts look up, and the
// fields that the inspector wires. Run plays one typed command, then a frame, and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Level1
{
	public controlScript gui;
	private List<Camera> cameras = new List<Camera>();

	/// <summary>
	/// Builds the scene in dependency order. Each later Find call only sees objects that are still
	/// active, so every lookup by name or path has to happen before the deactivation loop at the
	/// end. The order also matters for Vehicle, which needs the pedal objects and its trailer's
	/// children to exist already.
	/// </summary>
	public Level1()
	{
		Social.localUser.Authenticate(success => GameVars.isLoggedIn = success);
		Application.LoadLevel("level1");
		Application.loadedLevel = 2; // after the start screen and the menu (mainBtn loads 1)

		GameObject hud = Add("hudHolder", null);
		hud.AddComponent<Animation>().clip = new AnimationClip { length = 0.5f };
		gui = Add("GUI", null).AddComponent<controlScript>();
		gui.hudHolder = hud;
		gui.tutorialScreen = Add("tutorialScreen", hud);
		gui.tutorialText = Add("tutorialText", gui.tutorialScreen).AddComponent<Text>();
		gui.timeText = Add("timeText", hud).AddComponent<Text>();
		GameObject controls = Add("vehicleControls", hud);
		foreach (string name in new[] { "gear", "camera", "pause", "gas", "brake" }) Add(name, controls, "controlButton").AddComponent<Button>();
		foreach (string name in new[] { "resume", "restart", "menu", "next", "skip", "close", "enter" }) Add(name, hud).AddComponent<Button>();
		string[] wired = { "gear", "camera", "pause", "resume", "restart", "menu", "next", "skip", "close" };
		Action[] clicks = { gui.transmissionControlClick, gui.cameraBtn, gui.pauseBtn, gui.pauseResumeBtn, gui.restartBtn, gui.mainBtn, gui.nextBtn, gui.skipBtn, gui.closeMessage };
		// Listeners are paired by index, so the wired and clicks arrays must keep the same order
		// and length (nine each). Buttons not in wired, such as enter, gas and brake, get no
		// listener here.
		for (int i = 0; i < clicks.Length; i++) Find(wired[i]).GetComponent<Button>().onClick.AddListener(clicks[i]);
		string[] pedals = { "gear", "brake", "gas" };
		// The pedal boxes are spaced by index: gear at x 660, brake at 780 and gas at 900. Each is
		// 100 wide, which leaves 20-pixel gaps.
		for (int i = 0; i < pedals.Length; i++) Find(pedals[i]).AddComponent<GUITexture>().pixelInset = new Rect(660 + 120 * i, 50, 100, 100);
		gui.transmissionControl = Find("gear").AddComponent<Image>();
		gui.transmissionControl.sprite = new Sprite { name = "forward" };
		gui.reverseControl = new Sprite { name = "reverse" };
		TouchSteering steering = Add("steering", hud).AddComponent<TouchSteering>();
		steering.gameObject.AddComponent<GUITexture>().pixelInset = new Rect(50, 50, 200, 200);

		characterHandler farmer = Add("Farmer", null).AddComponent<characterHandler>();
		farmer.gameObject.AddComponent<ThirdPersonController>();
		farmer.gameObject.AddComponent<ThirdPersonCamera>();
		farmer.gameObject.AddComponent<CharacterController>();
		farmer.characterMesh = Add("mesh", farmer.gameObject);
		farmer.characterCam = Cam("camera", farmer.gameObject);
		farmer.joystick = Add("Joystick", hud);
		farmer.joystick.AddComponent<UltimateJoystickJAVA>();
		farmer.vehicleControls = controls;
		farmer.steering = steering.gameObject;
		farmer.btnEnterVehicleObj = Find("enter");
		farmer.controlHandler = gui;
		gui.charHandler = farmer;

		// The milk trailer is built before Tractor1 because Vehicle looks up the trailer's support
		// and attachPoint children by path.
		GameObject milkTrailer = Trailer("milkTrailer", Add("Tractor1Holder", null));
		GameObject wheels = Add("Wheels", milkTrailer);
		// Each of the two visual trailer wheels is paired with its own collider, wheelCollider0 or
		// wheelCollider1, which sits directly under the trailer.
		for (int i = 0; i < 2; i++) Add("wheel" + i, wheels).AddComponent<trailerWheelAlignment>().CorrespondingCollider = Add("wheelCollider" + i, milkTrailer).AddComponent<WheelCollider>();
		// Tractor1's wheel colliders carry the loadTrigger tag, while the Tractor's below stay
		// Untagged.
		GameObject tractor1 = Vehicle("Tractor1", Find("Tractor1Holder"), milkTrailer, steering, "loadTrigger");
		GameObject trailerLow = Trailer("TrailerLow", null);
		GameObject tractor = Vehicle("Tractor", null, trailerLow, steering, "Untagged");
		// Only Tractor1 drives at the start: it becomes gui.vehicle, and the Tractor's DriveScript
		// stays off.
		tractor.GetComponent<DriveScript>().enabled = false;
		gui.mirrors = Add("mirrors", tractor).transform;
		gui.mirrorsT = Add("mirrorsT", tractor).transform;
		for (int i = 0; i < 4; i++) Add("corner" + i, tractor, "ParkingTrigger").AddComponent<Collider>();
		gui.vehicle = steering.vehicleScript = tractor1.GetComponent<DriveScript>();
		// These path lookups succeed only because the cameras are still active at this point.
		gui.mainCamera = Find("Tractor1/mainCamera").GetComponent<Camera>();
		gui.headCamera = Find("Tractor1/headCamera").GetComponent<Camera>();
		farmer.tractor = tractor;
		farmer.tractorMainCam = Find("Tractor/mainCamera");
		farmer.tractorHeadCam = Find("Tractor/headCamera");
		farmer.tractorFarmer = Find("Tractor/farmer");
		farmer.tractorExitPoint = Find("Tractor/exitPoint");
		farmer.tractor1 = tractor1;
		farmer.tractor1MainCam = Find("Tractor1/mainCamera");
		farmer.tractor1HeadCam = Find("Tractor1/headCamera");
		farmer.tractor1Farmer = Find("Tractor1/farmer");
		farmer.tractor1ExitPoint = Find("Tractor1/exitPoint");
		farmer.tractor1Steering = Find("Tractor1/steeringWheel");

		loadVehicle loader = Add("platform", trailerLow).AddComponent<loadVehicle>();
		loader.controlHandler = gui;
		loader.character = farmer;
		// The chained assignment gives loader and farmer the same trailerBack object.
		loader.trailerBack = farmer.trailerBack = Add("trailerBack", trailerLow);
		loader.trailerBack.AddComponent<Animation>();
		loader.trailerBack.AddComponent<animHandler>().loadHandler = loader;
		loader.tractor1Parts = new[] { Find("Tractor1/Wheels"), Find("Tractor1/hitch"), Find("Tractor1/playerTrigger") };
		loader.steeringScript = steering;
		loader.tractorMain = tractor;
		loader.tractorMainCam = Find("Tractor/mainCamera").GetComponent<Camera>();
		loader.tractorHeadCam = Find("Tractor/headCamera").GetComponent<Camera>();
		loader.loadCam = farmer.tractor1LoadCam = Cam("loadCam", trailerLow);
		loader.tractorLoaded = Add("tractorLoaded", trailerLow);
		farmer.trailerExitPoint = Add("exitPoint", trailerLow);
		farmer.trailerExitPoint.transform.localPosition = new Vector3(-4, 0, 0);

		gui.parkingScript = Add("ParkingSpace", null).AddComponent<Parkingspace>();
		gui.parkingScript.nextLevelName = "level2";
		gui.parkingScript.controllerGui = gui;
		Add("Fence", null);
		Add("Ground", null, "noHit");
		// Everything listed here is switched off after being wired. From now on Find returns null
		// for these objects, so for example "click enter" reports no active button until something
		// reactivates it.
		foreach (string inactive in new[] { "tutorialScreen", "enter", "steering", "Tractor1/mainCamera", "Tractor1/headCamera", "Tractor1/farmer", "Tractor/mainCamera", "Tractor/headCamera", "Tractor/farmer", "mirrors", "mirrorsT", "loadCam", "tractorLoaded" }) {
			Find(inactive).SetActive(false);
		}
		// One frame runs right after building, before any typed command.
		Engine.Frame();
	}

	/// <summary>
	/// Builds a drivable vehicle under parent. The pedal and steering objects, and trailer's
	/// support and attachPoint children, must already exist and be active. wheelTag goes only on
	/// the four wheel colliders.
	/// </summary>
	private GameObject Vehicle(string name, GameObject parent, GameObject trailer, TouchSteering steering, string wheelTag)
	{
		GameObject vehicle = Add(name, parent);
		vehicle.AddComponent<Rigidbody>();
		vehicle.AddComponent<AudioSource>();
		vehicle.AddComponent<hitSomething>().guiController = gui;
		vehicle.AddComponent<setMass>().centerOfMass = Add("centerOfMass", vehicle).transform;
		// The centre of mass sits half a unit below and 0.4 forward of the vehicle origin.
		vehicle.GetComponent<setMass>().centerOfMass.localPosition = new Vector3(0, -0.5f, 0.4f);
		Add("playerTrigger", vehicle, "playerTrigger").AddComponent<Collider>();
		GameObject colliders = Add("WheelColliders", vehicle), wheels = Add("Wheels", vehicle), fenders = Add("Fenders", vehicle);
		WheelCollider[] all = new WheelCollider[4];
		for (int i = 0; i < 4; i++) {
			all[i] = Add("wheel" + i, colliders, wheelTag).AddComponent<WheelCollider>();
			Add("wheel" + i, wheels).AddComponent<WheelAlignment>().CorrespondingCollider = all[i];
			// Colliders 0 and 1 are the front wheels, as Take(2) below shows, so only the front
			// wheels get fenders.
			if (i < 2) Add("fender" + i, fenders).AddComponent<wheelBoardAlignment>().CorrespondingCollider = all[i];
		}
		DriveScript drive = vehicle.AddComponent<DriveScript>();
		drive.frontWheels = all.Take(2).ToArray();
		// Wheels 0 and 1 steer and wheels 2 and 3 are rear; Run reads frontWheels[0] and
		// rearWheels[0] to report the vehicle's state.
		drive.rearWheels = all.Skip(2).ToArray();
		GameObject midPoint = Add("MidPoint", vehicle);
		midPoint.transform.localPosition = new Vector3(0, 1.5f, 0);
		GameObject mainCamera = Cam("mainCamera", vehicle);
		mainCamera.AddComponent<cameraRotation>().target = midPoint.transform;
		GameObject cabFarmer = Add("farmer", vehicle);
		cabFarmer.transform.localPosition = new Vector3(0, 3, 0);
		TouchRotateAroundTransform look = Cam("headCamera", vehicle).AddComponent<TouchRotateAroundTransform>();
		// The head camera starts half a unit above the cab farmer (y 3) and one unit behind it,
		// and rotates around that farmer.
		look.transform.localPosition = new Vector3(0, 3.5f, -1);
		look.pivotObject = cabFarmer.transform;
		look.gasPedal = Find("gas").GetComponent<GUITexture>();
		look.brakePedal = Find("brake").GetComponent<GUITexture>();
		look.transmissionControl = Find("gear").GetComponent<GUITexture>();
		look.steeringWheel = steering;
		Add("exitPoint", vehicle).transform.localPosition = new Vector3(-3, 0, 0);
		Add("steeringWheel", vehicle).AddComponent<cabSteering>().wheelDegree = steering;
		attachTrailer hitch = Add("hitch", vehicle).AddComponent<attachTrailer>();
		hitch.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "hitch" };
		hitch.trailerModel = trailer;
		hitch.support = Find(trailer.name + "/support");
		hitch.attachPointTrailer = Find(trailer.name + "/attachPoint");
		hitch.midPoint = midPoint;
		hitch.mainCam = mainCamera;
		return vehicle;
	}

	/// <summary>
	/// Gives the trailer the Trailer tag and a kinematic body, plus the support and attachPoint
	/// children that Vehicle looks up.
	/// </summary>
	private GameObject Trailer(string name, GameObject parent)
	{
		GameObject trailer = Add(name, parent, "Trailer");
		trailer.AddComponent<Rigidbody>().isKinematic = true;
		trailer.AddComponent<Collider>();
		Add("support", trailer);
		Add("attachPoint", trailer);
		return trailer;
	}

	/// <summary>
	/// Records each camera so that Run can list the active ones. Run prints a camera as
	/// parent/name, so every call here passes a non-null parent.
	/// </summary>
	private GameObject Cam(string name, GameObject parent)
	{
		GameObject camera = Add(name, parent);
		cameras.Add(camera.AddComponent<Camera>());
		return camera;
	}

	/// <summary>
	/// With a null parent the object stays at the scene root; without a tag argument it is
	/// Untagged.
	/// </summary>
	private static GameObject Add(string name, GameObject parent, string tag = "Untagged")
	{
		GameObject gameObject = new GameObject(name) { tag = tag };
		gameObject.transform.parent = parent?.transform;
		return gameObject;
	}

	private static GameObject Find(string name) => GameObject.Find(name);

	// One typed command (README), then a frame, or the frames of a wait; then what the screen shows.
	public void Run(string line)
	{
		// Removing empty entries lets repeated spaces pass. A blank line yields no words, so
		// FirstOrDefault gives null and the line counts as an unknown command.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		switch (word.FirstOrDefault()) {
		case "click":
			// A missing button name throws on word[1]; Program catches it and prints the message.
			Button button = Find(word[1])?.GetComponent<Button>();
			if (button == null) Console.WriteLine("no active button " + word[1]);
			else if (button.interactable) button.onClick.Invoke();
			break;
		case "send":
			// The form is "send target message [other]". For example, "send ParkingSpace
			// OnTriggerEnter corner0" delivers corner0's Collider, while any OnCollision message
			// gets a Collision that wraps the other object instead.
			GameObject target = Find(word[1]), other = word.Length > 3 ? Find(word[3]) : null;
			// A named other object that is inactive or missing stops the command before any frame
			// runs.
			if (target == null || other == null && word.Length > 3) {
				Console.WriteLine("no active object " + (target == null ? word[1] : word[3]));
				return;
			}
			target.SendMessage(word[2], word[2].StartsWith("OnCollision") ? new Collision { gameObject = other } : other?.GetComponent<Collider>());
			break;
		case "touch":
			// The phase name is matched case-insensitively. "touch began 100 120" touches at
			// (100,120) with zero delta; "touch moved 100 120 5 0" adds delta (5,0). deltaTime
			// matches the 0.02 frame step.
			Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(word[1], true), position = Point(word, 2), deltaPosition = word.Length > 4 ? Point(word, 4) : new Vector2(), deltaTime = 0.02f } };
			break;
		case "wait":
			// The wait is converted to whole 0.02-second frames: "wait 0.5" runs 25 frames. "wait
			// 0" runs none and only prints the screen, which is how Program shows the opening
			// state.
			frames = (int)Math.Round(float.Parse(word[1]) / 0.02f);
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			return;
		}
		for (int i = 0; i < frames; i++) {
			Engine.Frame();
			// Touches are cleared after every frame, so a typed touch lasts exactly one frame.
			Input.touches = new Touch[0];
		}
		if (Find("GUI") == null) {
			Console.WriteLine("level1 was unloaded: this example holds level1 only");
			return;
		}
		// gui.vehicle is read after the frames have run, so the report follows whichever vehicle
		// it now holds.
		DriveScript vehicle = gui.vehicle;
		Console.WriteLine(Application.loadedLevelName + " | timeScale " + Time.timeScale + " | camera " + string.Join(",", cameras.Where(c => c.gameObject.activeInHierarchy).Select(c => c.transform.parent.name + "/" + c.name))
			+ (gui.tutorialScreen.activeInHierarchy ? " | tutorial: " + gui.tutorialText.text : "") + " | time: " + gui.timeText.text
			+ " | " + vehicle.name + ": gas " + vehicle.gasInput + ", brake " + vehicle.brakeInput + ", steer " + vehicle.steerInput.ToString("0.00")
			+ " (wheels: torque " + vehicle.rearWheels[0].motorTorque + ", brake " + vehicle.rearWheels[0].brakeTorque + ", angle " + vehicle.frontWheels[0].steerAngle.ToString("0.0") + ")");
	}

	/// <summary>
	/// Reads two consecutive words starting at index i as x and y; a missing or non-numeric word
	/// throws, and Program prints the error.
	/// </summary>
	private static Vector2 Point(string[] word, int i) => new Vector2(float.Parse(word[i]), float.Parse(word[i + 1]));
}
