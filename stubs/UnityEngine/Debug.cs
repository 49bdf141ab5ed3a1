// Stand-in of the Unity engine's Debug: messages go to the run's output.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log: " + message); }
		public static void LogWarning(object message) { Engine.Print("warning: " + message); }
		public static void LogError(object message) { Engine.Print("error: " + message); }
	}
}
