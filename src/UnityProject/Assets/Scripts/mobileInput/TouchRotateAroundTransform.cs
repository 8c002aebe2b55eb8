/*
 * Orbits this camera around a pivot in response to touch drags that are not over the pedals,
 * transmission button or steering wheel. It keeps the camera's height between minY and maxY and
 * turns it to face the pivot every frame, so it follows the pivot as it moves.
 */
using System;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Camera))]
public class TouchRotateAroundTransform : MonoBehaviour
{
	public float minY = 2.8f;
	public float maxY = 5.29f;
	public Transform pivotObject;
	public Vector2 sensitivity = new Vector2(0.6f, 0.3f);
	public Vector2 touchPosition;
	public GUITexture gasPedal;
	public GUITexture brakePedal;
	public GUITexture transmissionControl;
	public TouchSteering steeringWheel;
	private Transform myTransform;

	public virtual void Start()
	{
		myTransform = transform;
	}

	public virtual void Update()
	{
		// Each touch is tested separately, and touchPosition holds the current one for guiHit to
		// check.
		foreach (Touch t in Input.touches) {
			touchPosition = t.position;
			if (t.phase == TouchPhase.Moved && !this.guiHit()) {
				Vector2 rotateAngle = FixedTouchDelta(t);
				Quaternion tempRotation = myTransform.rotation;
				Vector3 tempPosition = myTransform.position;
				// Yaw turns about world up and pitch about the camera's own right axis, both
				// through the pivot.
				myTransform.RotateAround(pivotObject.position, Vector3.up, rotateAngle.x * sensitivity.x);
				myTransform.RotateAround(pivotObject.position, myTransform.right, -rotateAngle.y * sensitivity.y);
				// An out-of-range height undoes the whole step, yaw included, rather than clamping
				// it.
				if (myTransform.position.y < minY || myTransform.position.y > maxY) {
					myTransform.position = tempPosition;
					myTransform.rotation = tempRotation;
				}
			}
		}
		myTransform.LookAt(pivotObject.position);
	}

	public virtual Vector2 FixedTouchDelta(Touch aTouch)
	{
		// Scales the drag to this frame's length. A 10 px move over a 0.033 s touch interval in a
		// 0.0167 s frame gives about 5 px. A zero, NaN or infinite ratio falls back to 1.
		float referenceFrameTime = Time.deltaTime / aTouch.deltaTime;
		if (referenceFrameTime == 0 || float.IsNaN(referenceFrameTime) || float.IsInfinity(referenceFrameTime))
			referenceFrameTime = 1;
		return aTouch.deltaPosition * referenceFrameTime;
	}

	public virtual bool guiHit()
	{
		return gasPedal.HitTest(touchPosition) || brakePedal.HitTest(touchPosition) || transmissionControl.HitTest(touchPosition) || steeringWheel.checkTouch(touchPosition);
	}
}
