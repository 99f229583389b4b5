/*
 * The Main scene, the menu hub: the player's kart at "Spawn", the main camera (SmoothFollow, the
 * orbit camera for the car view, the "Speedo"), the hub HUD (CoreGUI isMainMenu), "Musicer", "TV",
 * "HalObj", the podium with the 20 characters, the track board, and five portals sharing one set of
 * inspector values. The settings portal's own trigger is "SettingsPortal"; each driving portal
 * ("StartMenu", "ArcadeMenu", "TimeTrialMenu", "ExitMenu") opens when the kart nears it and has a
 * child zone ("StartPortal", …) with OnTriggerEvent MainMenu that starts it.
 */
using UnityEngine;

public static class MainScene
{
	public static void Build()
	{
		GameObject spawn = Parts.Obj("Spawn", null, new Vector3(0, 1, 0));
		GameObject kart = (GameObject)Object.Instantiate(Karts.Player(0), spawn.transform.position, Quaternion.identity);
		GameObject podium = Parts.Obj("Podium", null, new Vector3(0, 0, 80));
		GameObject board = Parts.Obj("TrackBoard", null, new Vector3(20, 2, 80));

		GameObject camera = Parts.Obj("Main Camera", null, new Vector3(0, 6, -15));
		camera.tag = "MainCamera";
		camera.Add<Camera>();
		camera.Add<SmoothFollow>().target = kart.transform.FindChild("AudioPosser");
		KeyboardOrbitJS orbit = camera.Add<KeyboardOrbitJS>();
		orbit.target = podium.transform;
		orbit.enabled = false;
		Parts.Obj("Speedo", camera).Add<Speedo>();
		CoreGUI hud = Parts.Obj("HUD").Add<CoreGUI>();
		hud.isMainMenu = hud.isPortalMode = hud.show = true;
		hud.skin = Parts.Skin;
		hud.textures = Parts.Texs("hud", 4);

		AudioClip[] musics = { Parts.Clip("music0", 120), Parts.Clip("music1", 90), Parts.Clip("music2", 100) };
		AudioSource music = Parts.Obj("Musicer").Add<AudioSource>();
		music.clip = musics[0];
		music.loop = true;
		Parts.Obj("TV", null, new Vector3(-20, 2, 80)).Mesh();
		Parts.Obj("HalObj");
		Parts.Obj("HALLIGHT", null, new Vector3(0, 20, 0)).Add<Light>().type = LightType.Directional;

		GameObject[] characters = new GameObject[20], standing = new GameObject[20];
		for (int i = 0; i < 20; i++)
		{
			characters[i] = Parts.Obj("Character" + i, podium);
			characters[i].Add<ObjectRotator>().vectors = new Vector3(0, 30, 0);
			characters[i].SetActive(false);
			standing[i] = Parts.Obj("Standing" + i, podium, new Vector3(3, 0, 0));
			standing[i].Add<Animator>();
		}
		string[] trackNames = new string[32], distances = new string[32], descriptions = new string[17];
		for (int i = 0; i < 32; i++)
		{
			trackNames[i] = "Track " + (i + 1);
			distances[i] = (800 + 50 * i) + " m";
		}
		for (int i = 0; i < 17; i++) descriptions[i] = "About " + MenuMan.StringTable(i);
		Texture[] characterTextures = Parts.Texs("character", 20), trackTextures = Parts.Texs("track", 32), specials = Parts.Texs("special", 17);
		Transform[] positioner = { null, podium.transform, board.transform };
		AudioClip[] sfx = Parts.Clips("menu", 9);
		ParticleSystem confetti = Parts.Obj("Confetti", podium).Add<ParticleSystem>();
		Renderer trackMesh = board.Mesh();
		Texture locked = Parts.Tex("locked");

		for (int i = 0; i < 5; i++)
		{
			MenuTypes type = (MenuTypes)i;
			GameObject portal = Parts.Zone(type == MenuTypes.Settings ? "SettingsPortal" : type + "Menu", null, new Vector3(i * 30 - 60, 0, 40));
			portal.Add<AudioSource>();
			portal.Add<Animator>();
			MenuMan menu = portal.Add<MenuMan>();
			menu.menuType = type;
			menu.positioner = positioner;
			menu.shuriken = Parts.Obj("Shuriken", portal).Add<ParticleSystem>();
			menu.confetti = confetti;
			menu.characters = characters;
			menu.standingCharacters = standing;
			menu.trackMesh = trackMesh;
			menu.lockedTexture = locked;
			menu.characterTexture = characterTextures;
			menu.trackTextures = menu.additionalTrackTextures = menu.trackPreview = trackTextures;
			menu.specialTextures = specials;
			menu.trackNames = trackNames;
			menu.trackDistances = distances;
			menu.specialDescription = descriptions;
			menu.musics = musics;
			menu.musicName = new[] { "Song 1", "Song 2", "Song 3" };
			menu.skin = Parts.Skin;
			menu.sfx = sfx;
			menu.spawnPosition = spawn.transform;
			if (type != MenuTypes.Settings) Parts.Zone(type + "Portal", portal, new Vector3(0, 0, 10)).Add<OnTriggerEvent>().eventType = Evenner.MainMenu;
		}
	}
}
