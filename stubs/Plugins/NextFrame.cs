// Helper of the plug-in stand-ins (no product's class): runs a native callback's answer on the next frame.
// It runs from a hidden object that removes itself afterwards.
using System;
using System.Collections;
using UnityEngine;

namespace Plugins
{
	internal class NextFrame : MonoBehaviour
	{
		/// <summary>Calls <paramref name="action"/> on the next frame; scene loads do not cancel it.</summary>
		internal static void Run(string name, Action action)
		{
			var go = new GameObject(name);
			DontDestroyOnLoad(go);
			NextFrame runner = go.AddComponent<NextFrame>();
			runner.StartCoroutine(runner.After(action));
		}

		IEnumerator After(Action action)
		{
			yield return null;
			Destroy(gameObject);
			action();
		}
	}
}
