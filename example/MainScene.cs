/*
 * The Main scene, the menu hub.
 */
using UnityEngine;

public static class MainScene
{
	public static void Build()
	{
	}
}
