// Stand-in of the Unity engine's Application: an Android device, files under persistentDataPath, URLs printed.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string version { get { return "1.0"; } }

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The environment variable PERSISTENT_DATA_PATH, else ./persistent; made when first asked for.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = "./persistent";
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Engine.Print("open url: " + url); }

		public static void Quit()
		{
			Engine.Print("quit");
			Engine.SendApplicationEvent("OnApplicationQuit");
			Engine.End();
		}

		/// <summary>Writes a blank PNG of the screen size (times superSize); a relative name is put
		/// under persistentDataPath, as on Android.</summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int scale = Math.Max(1, superSize);
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			Png.WriteBlank(path, Screen.width * scale, Screen.height * scale);
			Engine.Print("screenshot " + path);
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}
}
