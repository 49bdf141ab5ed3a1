// Stand-in of Unity's Java class com.unity3d.player.UnityPlayer: currentActivity and UnitySendMessage.
// UnitySendMessage is how the Java side answers a named GameObject's method.
using System.Reflection;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();

		/// <summary>Calls <paramref name="methodName"/> on every script of the active objects named
		/// <paramref name="objectName"/>, as Java's UnitySendMessage does.</summary>
		internal static void UnitySendMessage(string objectName, string methodName, string message)
		{
			bool found = false;
			foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
			{
				if (go.name != objectName) continue;
				found = true;
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				{
					MethodInfo m = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (m == null) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) m.Invoke(mb, null);
					else if (ps.Length == 1 && ps[0].ParameterType == typeof(string)) m.Invoke(mb, new object[] { message });
				}
			}
			if (!found) Engine.Print("UnitySendMessage: no object " + objectName + " for " + methodName);
		}
	}
}
