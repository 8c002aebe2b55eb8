/*
 * Static game flags and a failure count, shared between scripts.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GameVars : MonoBehaviour
{
	public static bool isTrailerAttached;
	public static bool isLoggedIn;
	public static bool gameDone;
	public static int timesFailed;
}
