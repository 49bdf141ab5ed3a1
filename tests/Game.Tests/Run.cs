using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as the player does, with the engine stand-in set back first and
/// save files in a folder of the test's own.</summary>
static class Run
{
	public static string Start(string saves = null)
	{
		Engine.Reset();
		Engine.Out = TextWriter.Null;
		saves = saves ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saves);
		Scenes.Register();
		Engine.LoadFirstScene(Scenes.LOGO);
		return saves;
	}

	/// <summary>Runs typed commands, one a line.</summary>
	public static void Commands(params string[] lines)
	{
		foreach (string line in lines) Engine.Command(line);
	}

	public static bool Active(string path)
	{
		Transform t = Engine.FindPath(path);
		return t != null && t.gameObject.activeInHierarchy;
	}
}
