// Stand-in of the Unity engine's Screen and QualitySettings: a landscape phone screen of the game's 1334x750 base size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1334;
		public static int height { get; private set; } = 750;

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
