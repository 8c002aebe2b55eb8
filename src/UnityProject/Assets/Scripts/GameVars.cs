using System;
using UnityEngine;

[System.Serializable]
public class GameVars : MonoBehaviour
{
	[NonSerialized]
	public static bool isTrailerAttached;
	[NonSerialized]
	public static bool isLoggedIn;
	[NonSerialized]
	public static bool gameDone;
	[NonSerialized]
	public static int timesFailed;

	public virtual void Main()
	{
	}
}
