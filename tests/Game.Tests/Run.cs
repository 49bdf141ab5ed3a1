using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as the player does, with the engine stand-in set back first.</summary>
static class Run
{
	public static void Start()
	{
		Engine.Reset();
		Engine.Out = TextWriter.Null;
		Scenes.Register();
		Engine.LoadFirstScene(Scenes.LOGO);
	}
}
