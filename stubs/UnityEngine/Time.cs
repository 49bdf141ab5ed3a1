// Stand-in of the Unity engine's Time: simulated, advanced by Engine one frame (1/60 s) at a time.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameSeconds = 1f / 60f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}
}
