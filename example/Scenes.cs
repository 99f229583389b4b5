/*
 * The scene builders: what each scene file would hold, built in code when the game loads a level.
 * Engine.SceneBuilder calls Build with the level's name; every other name is a race track.
 */
public static class Scenes
{
	public static void Build(string level)
	{
		if (level == "Main") MainScene.Build();
		else if (level.EndsWith("_portal")) PortalScene.Build(level);
		else if (level == "Awake") StoryScenes.Awake();
		else if (level == "Credits") StoryScenes.Credits();
		else TrackScene.Build(level);
	}
}
