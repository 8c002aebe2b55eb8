using System;
using UnityEngine;

[System.Serializable]
public class Game : MonoBehaviour
{
	[NonSerialized]
	public static float joystickX;
	[NonSerialized]
	public static float joystickY;
	[NonSerialized]
	public static int parkingTriggerCount;
	[NonSerialized]
	public static string level_name;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
