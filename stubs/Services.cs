// Stand-ins for the services that can't be had here: Unity Ads (UnityEngine.Advertisements), Prime31's
// AdMob plugin (AdMobAndroid) and the sign-in and leaderboards of Social. Each prints a line when used.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static LocalUser localUser = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("Social: score " + score + " reported to " + board);
			callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("Social: achievement " + achievementID + " at " + progress + "%");
			callback(true);
		}
	}

	public class LocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			Console.WriteLine("Social: signed in");
			callback(true);
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Show() => Show("video", null);

		// The video plays to its end.
		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("Advertisement: " + placementId + " played");
			options?.resultCallback(ShowResult.Finished);
		}
	}
}

namespace Prime31
{
	public static class AdMobAndroid
	{
		private static bool interstitialReady;

		public static bool isInterstitialReady() => interstitialReady;

		public static void requestInterstitial(string adUnitId)
		{
			Console.WriteLine("AdMob: interstitial " + adUnitId + " requested");
			interstitialReady = true;
		}

		public static void displayInterstitial()
		{
			if (interstitialReady) Console.WriteLine("AdMob: interstitial shown");
			interstitialReady = false;
		}
	}
}
