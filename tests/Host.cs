/*
 * Test helpers: a fresh engine with empty prefs and the example's scene builders, the example's
 * commands, and the player log.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
	public static void Fresh()
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Engine.SceneBuilder = Scenes.Build;
	}

	public static void Start(string level)
	{
		Fresh();
		Engine.Start(level);
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Commands.Run(command);
	}

	public static bool Logged(string text) => Engine.Log.Any(line => line.Contains(text));

	public static void NoErrors() => Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Error"));
}
