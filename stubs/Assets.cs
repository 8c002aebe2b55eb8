// Small replacements for the outside assets that the scripts use: Unity's Standard Assets
// (ThirdPersonController, ThirdPersonCamera, switched on and off) and the Ultimate Joystick asset.
using UnityEngine;

/// <summary>
/// Empty, unlike the Standard Assets script, which moves the character.
/// </summary>
public class ThirdPersonController : MonoBehaviour { }

public class ThirdPersonCamera : MonoBehaviour { }

public class UltimateJoystickJAVA : MonoBehaviour
{
	public Vector2 stickPosition;

	public void resetAllSettings()
	{
		stickPosition = new Vector2();
	}
}
