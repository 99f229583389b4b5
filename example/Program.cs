/*
 * The start: the host's part that Unity plays for the game. It registers the scene builders, loads
 * the saved PlayerPrefs, loads Main and runs its first frame (so Start comes before any typed
 * contact), prints the player log as it grows and runs the commands typed on standard input (see
 * Commands) until `quit`, Application.Quit or the end of the input.
 */
using System;
using StandIn;

public static class Program
{
	public const string PrefsPath = "player.prefs";

	public static void Main()
	{
		PrefsFile.Load(PrefsPath);
		Engine.SceneBuilder = Scenes.Build;
		Engine.Logged += Console.WriteLine;
		Engine.Start("Main");
		Engine.Frame();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			if (!Commands.Run(line)) break;
		PrefsFile.Save(PrefsPath);
	}
}
