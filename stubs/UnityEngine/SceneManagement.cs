// Stand-in of the Unity engine's scene loading: scene content is what the player registered under the name.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
	}
}
