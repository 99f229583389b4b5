/*
 * The scene builders: what each scene file would hold, built in code when the game loads a level.
 * Engine.SceneBuilder calls Build with the level's name.
 */
public static class Scenes
{
	public static void Build(string level)
	{
		if (level == "Main") MainScene.Build();
		else TrackScene.Build(level);
	}
}
