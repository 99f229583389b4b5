/*
 * The track scenes: one builder for every race the menus and portals load (MenuMan.LoadTrex's
 * tracks, "s32_rico" and the "<stage>_boss" races). GM reads the race kind from the saved prefs,
 * so the scene only holds Story (or Boss) values. It holds what GM, Kart, AIKart, Waypoint,
 * Ranker, CoreGUI, Speedo, dt and Minimap look up: the main camera with the race scripts, the
 * cutscene camera, a loop of checkpoints, the start grid, the kart, weapon and special prefabs,
 * the starter robot, the go launcher, tribunes, start lines, confetti, the winning camera and
 * music, the night fields, weapon boxes, pickups, a booster pad, trigger zones and the challenge
 * objects.
 */
using UnityEngine;
using StandIn;

public static class TrackScene
{
	/// <summary>MenuMan.LoadTrex's race levels by id; a story race's levelId (and its hub portal's portalId) is its index.</summary>
	public static readonly string[] Tracks = { "sft_td", "sft_rr", "sft_cvr", "sft_ft", "sft_as", "sac_gc", "sac_ri", "sac_kt", "sac_ip", "sac_ff", "shh_hh", "shh_gv", "shh_at", "shh_cod", "shh_ut", "stj_bv", "stj_nf", "stj_bg", "stj_ck", "stj_trf", "spn_sk", "spn_gb", "spn_el", "spn_sb", "spn_pn", "s64_pci", "s64_cb", "s64_fdd", "s64_bt", "s64_usb", "s32_bs", "sac_kt" };
	static readonly string[] stages = { "sft", "sac", "shh", "stj", "spn", "s64" };
	static readonly string[] weaponNames = { "TNT", "NOS", "Cooldown", "Bomb", "Ice", "Fire", "Glitch", "Oil", "FryingPan", "Glue" };
	static readonly ExplosiveTypes[] weaponTypes = { ExplosiveTypes.TNT, ExplosiveTypes.Other, ExplosiveTypes.Other, ExplosiveTypes.Other, ExplosiveTypes.Ice, ExplosiveTypes.Other, ExplosiveTypes.Other, ExplosiveTypes.Oil, ExplosiveTypes.FryingPan, ExplosiveTypes.Glue };
	static readonly string[] specialNames = { "Nitro", "Dropbox", "CubeTire", "StickyCake", "Missile", "Fog", "Blizzard", "Mine", "Mau5", "Nail", "Cannonball" };
	static readonly ExplosiveTypes[] specialTypes = { ExplosiveTypes.Nitro, ExplosiveTypes.Other, ExplosiveTypes.Other, ExplosiveTypes.Cake, ExplosiveTypes.Other, ExplosiveTypes.Other, ExplosiveTypes.Ice, ExplosiveTypes.Other, ExplosiveTypes.BouncyJr, ExplosiveTypes.Other, ExplosiveTypes.Other };
	const int Checkpoints = 4;
	static GameObject[] weapons, specials;
	static GameObject explosion, robbo, launcher, finishLine, disc, box, battery;

	public static void Build(string level)
	{
		MakePrefabs();
		int bossId = System.Array.IndexOf(stages, level.Split('_')[0]);
		bool isBoss = level.EndsWith("_boss");
		int levelId = isBoss ? 8 + bossId : level == "s32_rico" ? 14 : System.Array.IndexOf(Tracks, level);

		GameObject cam = Parts.Camera(new Vector3(0, 5, -60), Parts.Clip("race_music", 90));
		GM gm = cam.Add<GM>();
		CoreGUI hud = cam.Add<CoreGUI>();
		dt pause = cam.Add<dt>();
		Minimap map = cam.Add<Minimap>();

		GameObject cut = Parts.Obj("CutSceneCam", null, new Vector3(40, 30, -40));
		cut.Add<Camera>();
		cut.Add<Animation>().clip = new AnimationClip("flyover", 4);
		Parts.Obj("GI_Light", null, new Vector3(0, 50, 0)).Add<Light>().type = LightType.Directional;

		// The checkpoints lie on a circle of radius 100 that starts at the start line heading +z.
		Waypoint[] wps = new Waypoint[Checkpoints + 1];
		for (int i = 0; i <= Checkpoints; i++)
		{
			float a = i * 2 * Mathf.PI / (Checkpoints + 1);
			GameObject wp = Parts.Zone(i == 0 ? "Waypoint_Start" : "Waypoint" + i, null, new Vector3(100 - 100 * Mathf.Cos(a), 0, 100 * Mathf.Sin(a)));
			wp.transform.rotation = Quaternion.LookRotation(new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)));
			wps[i] = wp.Add<Waypoint>();
			wps[i].isStart = i == 0;
			wps[i].waypointLength = Checkpoints;
			wps[i].sfx = Parts.Clips("lap", 1);
		}
		for (int i = 0; i <= Checkpoints; i++) wps[i].next = wps[(i + 1) % (Checkpoints + 1)].transform;
		Transform[] grid = new Transform[8];
		for (int i = 0; i < 8; i++) grid[i] = Parts.Obj("StartPosition" + i, null, new Vector3(i % 2 == 0 ? -5 : 5, 0, -10 - 8 * (i / 2))).transform;

		GameObject[] tribunes = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			tribunes[i] = Parts.Obj("Tribune" + i, null, new Vector3(i == 0 ? -30 : 30, 0, 0));
			for (int j = 0; j < 5; j++) Parts.Obj("Fan" + j, tribunes[i]).Add<Animation>().clip = new AnimationClip("cheer", 2);
		}
		GameObject winning = Parts.Obj("WinningCam", null, new Vector3(0, 10, 20));
		winning.Add<Camera>();
		winning.SetActive(false);
		GameObject nightSound = Parts.Obj("NightSound");
		nightSound.Add<AudioSource>().clip = Parts.Clip("crickets", 30);
		nightSound.SetActive(false);
		map.radarCam = Parts.Obj("RadarCam", null, new Vector3(100, 300, 0)).Add<Camera>();
		map.discObject = disc;
		map.playerTextures = Parts.Texs("disc", 20);

		// Weapon boxes and pickups under "Pickupable", which time trials and drift races remove.
		GameObject pickups = Parts.Obj("Pickupable");
		for (int i = 1; i <= Checkpoints; i++) Place(Object.Instantiate(box, wps[i].transform.position + wps[i].transform.forward * 30, Quaternion.identity) as GameObject, "WeaponBox" + i, pickups);
		Pickup(Parts.Obj("NosPickup", pickups, new Vector3(10, 0, 60)), PickupableType.NOS);
		Place(Object.Instantiate(battery, new Vector3(-10, 0, 60), Quaternion.identity) as GameObject, "BatteryPickup", pickups);
		Pickupable coin = Pickup(Parts.Obj("GoldCoin", pickups, new Vector3(0, 0, 80)), PickupableType.GoldCoin);
		coin.amount = new[] { 10, 50 };
		coin.GetComponent<ObjectRotator>().bounce = true;
		// A booster pad, a wall of the track, and trigger zones off the track: Death, Mover (to
		// ShortcutEnd), Enabler toggling Gate, Enabler setting Gate off, and a hint.
		GameObject pad = Parts.Zone("BoosterPad", null, new Vector3(200, 0, 30));
		pad.Mesh();
		pad.Add<UVMover>().boost = 100;
		Parts.Obj("Wall", null, new Vector3(-20, 0, 40)).Add<BoxCollider>().tag = "Environtment";
		GameObject gate = Parts.Obj("Gate", null, new Vector3(-80, 0, 60)), shortcut = Parts.Obj("ShortcutEnd", null, new Vector3(190, 0, 0));
		string[] zoneNames = { "DeathZone", "MoverZone", "GateSwitch", "GateOff", "HintZone" };
		Evenner[] zoneEvents = { Evenner.Death, Evenner.Mover, Evenner.Enabler, Evenner.Enabler, Evenner.Hins };
		for (int i = 0; i < 5; i++)
		{
			OnTriggerEvent zone = Parts.Zone(zoneNames[i], null, new Vector3(-60, 0, 30 * i)).Add<OnTriggerEvent>();
			zone.eventType = zoneEvents[i];
			zone.objectsToEnable = new[] { i == 1 ? shortcut : gate };
			zone.stateToEnable = new[] { false };
			zone.oneTimeEnabler = i == 3;
			zone.textToWrite = "Hold Left Shift to burn nitro";
			zone.sfx = Parts.Clips("hint", 1);
			zone.skin = Parts.Skin;
		}
		// The challenge objects: their children wait inactive until GM.Awake switches them on.
		string[] challenges = { "GreenDiamond", "NitroX", "Blu" };
		for (int c = 0; c < 3; c++)
		{
			GameObject holder = Parts.Obj(challenges[c]);
			for (int i = 0; i < (c == 0 ? 30 : 5); i++)
			{
				float a = i * 2 * Mathf.PI / (c == 0 ? 30 : 5) + c * 0.1f;
				Pickup(Parts.Obj(challenges[c] + i, holder, new Vector3(100 - 90 * Mathf.Cos(a), 0, 90 * Mathf.Sin(a))), c == 1 ? PickupableType.NOS : PickupableType.Diamond).gameObject.SetActive(false);
			}
		}

		gm.sceneType = isBoss ? GameType.Boss : GameType.Story;
		gm.trackName = isBoss ? MenuMan.StageStringTable(bossId * 5) + " Boss" : level == "s32_rico" ? "Rico's Run" : "Track " + (levelId + 1);
		gm.levelId = levelId;
		gm.bossId = isBoss ? bossId : 0;
		gm.unlockBoss = level == "s32_rico";
		gm.portalName = level.Substring(0, level.IndexOf('_') + 1) + "portal";
		gm.rewards = 100 + 20 * Mathf.Max(levelId, 0);
		gm.vertexTime = 60 + 2 * Mathf.Max(levelId, 0);
		gm.bossWeapons = new[] { "Bomb", "Ice", "Fire" };
		gm.bossBattery = 10;
		gm.throwRate = 5;
		gm.opponents = new AIKart[0];
		gm.waypoints = new Waypoint[0];
		gm.cutSceneEnabler = new GameObject[0];
		gm.initPosition = grid;
		gm.playerPrefab = new GameObject[20];
		for (int i = 0; i < 20; i++) gm.playerPrefab[i] = Karts.Player(i);
		gm.opponentPrefab = new GameObject[14];
		for (int i = 0; i < 14; i++) gm.opponentPrefab[i] = Karts.Opponent(i);
		gm.weaponPrefab = weapons;
		gm.rechargeablePrefab = specials;
		gm.sfx = Parts.Clips("race_sfx", 11);
		gm.skin = Parts.Skin;
		gm.winningCam = winning.camera;
		gm.winningMusic = new[] { Parts.Clip("win", 3), Parts.Clip("lose", 3), Parts.Clip("results", 60), Parts.Clip("final_lap", 2) };
		gm.confetti = new[] { explosion.transform };
		gm.robboStarter = robbo;
		gm.robboTextures = Parts.Texs("robbo", 2);
		gm.goLauncher = launcher;
		gm.tribunes = tribunes;
		gm.startLines = new[] { Parts.Obj("StartLine"), finishLine };
		gm.startLines[0].Mesh();
		gm.finishTexture = Parts.Tex("finish");
		gm.reflection = new Cubemap { name = "day" };
		gm.nightReflection = new Cubemap { name = "night" };
		gm.nightSkyBox = new Material("") { name = "NightSky" };
		gm.nightFogColor = new Color(0.05f, 0.05f, 0.2f);
		gm.nightSound = nightSound;
		gm.skidParticle = gm.skidParticle2 = explosion;

		hud.skin = pause.skin = Parts.Skin;
		hud.pickupableTexture = Parts.Texs("pickup", 20);
		hud.rechargeableTexture = Parts.Texs("special", 17);
		hud.avatars = Parts.Texs("avatar", 20);
		hud.textures = Parts.Texs("hud", 14);
		hud.rankTextures = Parts.Texs("rank", 8);
		hud.sfx = Parts.Clips("hud_sfx", 4);
		hud.powerUpTime = 30;
		hud.show = true;
		hud.levelId = levelId;
		pause.portalName = gm.portalName;
		pause.isCareerMode = true;
		pause.textures = Parts.Texs("pause", 2);
		Scenery.Track();
	}

	static Pickupable Pickup(GameObject go, PickupableType type)
	{
		go.Add<BoxCollider>().isTrigger = true;
		go.Mesh();
		go.Add<ObjectRotator>().vectors = new Vector3(0, 90, 0);
		Pickupable pickup = go.Add<Pickupable>();
		pickup.whatIsThis = type;
		pickup.sound = Parts.Clip("pickup_" + type);
		return pickup;
	}

	static void Place(GameObject go, string name, GameObject parent)
	{
		go.name = name;
		go.transform.parent = parent.transform;
	}

	// The prefabs, made once: weapons [20] (a pair per weapon, the odd one at a full battery),
	// specials [11], the explosion, the starter robot, the go launcher, the finish line, the
	// minimap disc, and the weapon box and battery with their respawners.
	static void MakePrefabs()
	{
		if (explosion) return;
		explosion = Engine.Prefab("Explosion");
		explosion.Add<AudioSource>().clip = Parts.Clip("boom", 2);
		explosion.Add<ParticleSystem>();
		explosion.Add<KillYou>();
		weapons = new GameObject[20];
		for (int i = 0; i < 20; i++)
		{
			weapons[i] = Weapon(weaponNames[i / 2] + (i % 2 == 1 ? "Max" : ""), i == 1 ? ExplosiveTypes.Nitro : weaponTypes[i / 2]);
			OnColliderDamage damage = (OnColliderDamage)weapons[i].GetComponent(typeof(OnColliderDamage));
			damage.powerPan = i == 17;
			damage.powerGlue = i == 19;
			damage.isMissile = i == 5;
			damage.useTranslator = i == 4;
		}
		specials = new GameObject[11];
		for (int i = 0; i < 11; i++) specials[i] = Weapon(specialNames[i], specialTypes[i]);
		((OnColliderDamage)specials[4].GetComponent(typeof(OnColliderDamage))).useTranslator = true;
		((OnColliderDamage)specials[6].GetComponent(typeof(OnColliderDamage))).isBlizzard = true;
		robbo = Engine.Prefab("Robbo4Start");
		robbo.Mesh();
		robbo.Add<Animator>();
		Parts.Obj("Traffic Light_01", Parts.Obj("RHand", Parts.Obj("Root", robbo))).Mesh();
		launcher = Engine.Prefab("GOLauncherEX");
		launcher.Mesh();
		finishLine = Engine.Prefab("FinishLine");
		finishLine.Mesh();
		disc = Engine.Prefab("Disc");
		disc.Mesh();
		box = Respawning("WeaponBox", PickupableType.Pickup);
		battery = Respawning("BatteryPickup", PickupableType.Battery);
	}

	// A pickup prefab that its respawner (an Instantiator) puts back a second after it is taken.
	static GameObject Respawning(string name, PickupableType type)
	{
		GameObject prefab = Engine.Prefab(name), respawner = Engine.Prefab(name + "Respawner");
		respawner.Add<Instantiator>().objToClone = new[] { prefab };
		Pickup(prefab, type).instantiateObj = respawner;
		return prefab;
	}

	static GameObject Weapon(string name, ExplosiveTypes type)
	{
		GameObject go = Engine.Prefab(name);
		go.Mesh();
		go.Add<BoxCollider>();
		go.Add<Rigidbody>();
		go.Add<AudioSource>();
		OnColliderDamage damage = go.Add<OnColliderDamage>();
		damage.explosionType = type;
		damage.explosion = explosion.transform;
		damage.radius = 20;
		damage.sfx = Parts.Clips(name, 2);
		damage.countDownTextures = Parts.Texs("countdown", 3);
		return go;
	}
}
