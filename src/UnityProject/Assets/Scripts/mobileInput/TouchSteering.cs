/*
 * Drives DriveScript.steerInput from an on-screen wheel. A touch that begins on the GUITexture
 * grips it, and each move of that finger adds the angle it sweeps about the texture's centre,
 * clockwise positive, clamped to ±maxTurn. Once released, the turn eases back to 0 at returnSpeed
 * degrees a second. steerInput is turn / maxTurn, so 90 of 180 gives 0.5.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TouchSteering : MonoBehaviour
{
	public DriveScript vehicleScript;
	public float maxTurn = 180f;
	public float returnSpeed = 360f;
	public float normalizedTurn;
	private float turn;
	private TouchInfos grip = new TouchInfos(false);

	public virtual void Update()
	{
		foreach (Touch t in Input.touches) {
			if (t.phase == TouchPhase.Began && this.checkTouch(t.position)) {
				grip = new TouchInfos(true, new RaycastHit(), t);
			} else if (grip.isTouched && t.fingerId == grip.touchInfo.fingerId && t.phase == TouchPhase.Moved) {
				Vector2 center = this.GetComponent<GUITexture>().pixelInset.center;
				turn = Mathf.Clamp(turn - Vector2.SignedAngle(t.position - t.deltaPosition - center, t.position - center), -maxTurn, maxTurn);
				grip.touchInfo = t;
			} else if (t.fingerId == grip.touchInfo.fingerId && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)) {
				grip.isTouched = false;
			}
		}
		if (!grip.isTouched) turn = Mathf.MoveTowards(turn, 0, returnSpeed * Time.deltaTime);
		normalizedTurn = turn / maxTurn;
		vehicleScript.steerInput = normalizedTurn;
	}

	public virtual bool checkTouch(Vector2 position)
	{
		return this.GetComponent<GUITexture>().HitTest(position);
	}
}
