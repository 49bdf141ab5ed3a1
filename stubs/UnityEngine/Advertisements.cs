// Stand-in of the Unity Ads service (legacy 2.x API), no network: an ad is ready once initialized, and a shown
// ad reports Finished to its resultCallback on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed = 0,
		Skipped = 1,
		Finished = 2
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

		public static bool IsReady() { return isInitialized; }

		public static bool IsReady(string placementId) { return isInitialized; }

		/// <summary>Prints the ad; Finished (Failed when not ready) comes on the next frame.</summary>
		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
			Engine.Print("ad " + placementId + (result == ShowResult.Finished ? " shown" : " not ready"));
			Engine.AtNextFrame("ad " + placementId, () => showOptions?.resultCallback?.Invoke(result));
		}

		internal static void Reset() { isInitialized = false; }
	}
}
