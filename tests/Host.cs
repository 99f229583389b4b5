/*
 * Test helpers: a fresh engine with empty prefs and the example's scene builders, the example's
 * commands and what `inspect` prints, and the player log.
 */
using System;
using System.IO;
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

	/// <summary>What `inspect NAME` prints.</summary>
	public static string Inspect(string name)
	{
		StringWriter text = new StringWriter();
		Commands.Out = text;
		Commands.Run("inspect " + name);
		Commands.Out = Console.Out;
		return text.ToString();
	}

	public static int Count(string line) => Engine.Log.Count(l => l == line);

	public static void NoErrors() => Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Error"));
}
