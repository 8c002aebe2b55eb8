/*
 * Switches the player between walking on foot and driving one of two tractors. Trigger callbacks
 * record which vehicle the character stands beside and show or hide an enter button. A click runs
 * switchToCab, which disables third-person movement, hands the vehicle's DriveScript to
 * controlHandler and turns on that tractor's cameras, steering and controls. switchToChar undoes
 * this and places the character at the tractor's exit point, or, when loading the second tractor,
 * keeps the character hidden and shows a load camera. The enteredVehicle and leavedVehicle flags
 * stop either switch from running twice in a row.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class characterHandler : MonoBehaviour
{
    /// <summary>
    /// Receives the active vehicle, its cameras and the mirror flag, and its isTractor1Loaded value
    /// decides whether "Tractor" can be entered.
    /// </summary>
    public controlScript controlHandler;
    public GameObject characterMesh;
    public GameObject characterCam;
    public GameObject joystick;

    public GameObject vehicleControls;

    public GameObject tractor;
    public GameObject tractorMainCam;
    public GameObject tractorHeadCam;
    public GameObject tractorFarmer;
    public GameObject tractorExitPoint;

    public GameObject tractor1;
    public GameObject tractor1MainCam;
    public GameObject tractor1HeadCam;
    public GameObject tractor1Farmer;
    public GameObject tractor1ExitPoint;
    public GameObject tractor1LoadCam;
    public GameObject tractor1Steering;
    public GameObject steering;

    public GameObject btnEnterVehicleObj;
    public GameObject trailerExitPoint;
    public GameObject trailerBack;

    /// <summary>
    /// Parent name of the last trigger entered. Exactly "Tractor" selects the first tractor's
    /// objects, and any other name selects the tractor1 set.
    /// </summary>
    private string vehicleName;

    private Button btnEnterVehicle;

    private DriveScript vehicleScript;

    public bool canEnterVehicle;
    public bool enteredVehicle;
    public bool leavedVehicle;

    public virtual void Start()
    {
        btnEnterVehicle = btnEnterVehicleObj.GetComponent<Button>();
        // The first click calls switchToCab directly. Later clicks go through switchFunction,
        // which switchToCab registers.
        btnEnterVehicle.onClick.AddListener(() => switchToCab());
    }

    public virtual void OnTriggerEnter(Collider coll)
    {
        if (coll.tag == "playerTrigger")
        {
            vehicleName = coll.transform.parent.name;
            // The vehicle is looked up by the trigger parent's name, so that name must match a
            // scene object carrying a DriveScript.
            vehicleScript = GameObject.Find(vehicleName).GetComponent<DriveScript>();
            // "Tractor" stays locked until the first tractor is loaded. The Tractor1 branch and
            // the fallback branch behave the same way.
            if (vehicleName == "Tractor" && !controlHandler.isTractor1Loaded)
            {
                canEnterVehicle = false;
                btnEnterVehicleObj.SetActive(false);
            }
            else if (vehicleName == "Tractor1")
            {
                canEnterVehicle = true;
                btnEnterVehicleObj.SetActive(true);
            }
            else
            {
                canEnterVehicle = true;
                btnEnterVehicleObj.SetActive(true);
            }
        }
    }

    public virtual void OnTriggerExit(Collider coll)
    {
        // Leaving the trigger hides the button, but vehicleName and vehicleScript keep their last
        // values.
        if (coll.tag == "playerTrigger")
        {
            canEnterVehicle = false;
            btnEnterVehicleObj.SetActive(false);
        }
    }

    public virtual void switchToCab()
    {
        if (!enteredVehicle)
        {
            // Clears the loading stop that switchToChar sets on every exit, and zeroes the
            // throttle so the vehicle does not move as soon as it is entered.
            vehicleScript.stopForLoading = false;
            vehicleScript.gasInput = 0;

            // Start's listener is still attached at this point. On the next click that listener
            // runs switchToCab, which does nothing while enteredVehicle is true, and then
            // switchFunction toggles back.
            btnEnterVehicle.onClick.AddListener(() => switchFunction());

            controlHandler.vehicle = vehicleScript;

            gameObject.GetComponent<ThirdPersonController>().enabled = false;
            gameObject.GetComponent<ThirdPersonCamera>().enabled = false;
            gameObject.GetComponent<CharacterController>().enabled = false;

            joystick.SetActive(false);
            characterCam.SetActive(false);
            characterMesh.SetActive(false);

            if (vehicleName == "Tractor")
            {
                // Mirrors are displayed only for "Tractor".
                controlHandler.displayMirrors = true;
                controlHandler.mainCamera = tractorMainCam.GetComponent<Camera>();
                controlHandler.headCamera = tractorHeadCam.GetComponent<Camera>();
                tractorMainCam.SetActive(true);
                steering.SetActive(true);
                vehicleControls.SetActive(true);
                tractorFarmer.SetActive(true);
            }
            else
            {
                controlHandler.displayMirrors = false;
                controlHandler.mainCamera = tractor1MainCam.GetComponent<Camera>();
                controlHandler.headCamera = tractor1HeadCam.GetComponent<Camera>();
                tractor1MainCam.SetActive(true);
                steering.SetActive(true);
                vehicleControls.SetActive(true);
                tractor1Farmer.SetActive(true);
            }

            enteredVehicle = true;
            leavedVehicle = false;
        }
    }

    /// <summary>
    /// When loadTractor1 is true, the character's movement components stay disabled and the
    /// character stays hidden. The tractor1 load camera is shown instead.
    /// </summary>
    public virtual void switchToChar(bool loadTractor1)
    {
        if (!leavedVehicle)
        {
            btnEnterVehicle.onClick.AddListener(() => switchFunction());
            joystick.GetComponent<UltimateJoystickJAVA>().resetAllSettings();
            controlHandler.mirrors.gameObject.SetActive(false);
            controlHandler.mirrorsT.gameObject.SetActive(false);

            if (!loadTractor1)
            {
                gameObject.GetComponent<ThirdPersonController>().enabled = true;
                gameObject.GetComponent<ThirdPersonCamera>().enabled = true;
                gameObject.GetComponent<CharacterController>().enabled = true;
            }

            // The character is moved to the exit point of whichever tractor vehicleName selects.
            if (vehicleName == "Tractor")
            {
                gameObject.transform.position = tractorExitPoint.transform.position;
                tractorMainCam.SetActive(false);
                tractorHeadCam.SetActive(false);
                steering.SetActive(false);
                vehicleControls.SetActive(false);
                tractorFarmer.SetActive(false);
            }
            else
            {
                gameObject.transform.position = tractor1ExitPoint.transform.position;
                tractor1MainCam.SetActive(false);
                tractor1HeadCam.SetActive(false);
                steering.SetActive(false);
                vehicleControls.SetActive(false);
                tractor1Farmer.SetActive(false);
            }

            if (!loadTractor1)
            {
                joystick.SetActive(true);
                characterCam.SetActive(true);
                characterMesh.SetActive(true);
            }
            else
            tractor1LoadCam.SetActive(true);
            // Set on both paths, so the vehicle is held for loading after every exit until
            // switchToCab clears it.
            vehicleScript.stopForLoading = true;
            leavedVehicle = true;
            enteredVehicle = false;
        }
    }

    /// <summary>
    /// Clears the tractor1 references, removes the cabSteering component from tractor1Steering and
    /// moves the character to the trailer exit point. tractor1Steering itself is not cleared, so it
    /// must still be assigned when this runs.
    /// </summary>
    public virtual void resetTractor1Vars()
    {
        tractor1 = null;
        tractor1MainCam = null;
        tractor1HeadCam = null;
        tractor1Farmer = null;
        tractor1ExitPoint = null;
        tractor1LoadCam = null;
        Destroy(tractor1Steering.GetComponent<cabSteering>());
        gameObject.transform.position = trailerExitPoint.transform.position;
    }

    private void switchFunction()
    {
        // Removes every listener, including Start's. The switch called next adds switchFunction
        // again, so one listener remains after the toggle.
        btnEnterVehicle.onClick.RemoveAllListeners();

        if (!enteredVehicle)
            switchToCab();
        else
            switchToChar(false);
    }
}
