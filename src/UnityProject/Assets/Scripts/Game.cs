/*
 * Keeps joystick axes, a parking trigger count and a level name in public static fields; Start and
 * Update are empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Game : MonoBehaviour
{
	public static float joystickX;
	public static float joystickY;
	public static int parkingTriggerCount;
	public static string level_name;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}
}
