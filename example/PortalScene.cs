/*
 * The career's portal hubs: one builder for every `*_portal` level, its values picked by the stage
 * prefix (sft, sac, shh, stj, spn, s64: stages 0–5 with five race portals, a boss and a
 * championship each; s32: the last world, one race portal). The first race portal is the main
 * PortalManager: it spawns the player's kart and plays the arrival (or alternative) cutscene. The
 * camera holds dt, CoreGUI and the portal Minimap; the hub also holds GM (Portal), transporters
 * to the next world and back to the one before, Peter's shop, a talking character (InteractiveNPC)
 * and a LiteAnimation lift.
 */
using UnityEngine;

public static class PortalScene
{
	static readonly string[] stages = { "sft", "sac", "shh", "stj", "spn", "s64", "s32" };

	/// <summary>Each race portal's challenge type, from the five portals each championship waits for.</summary>
	const string challengeOf = "012340312431054315023542041255";

	static GameObject disc;

	public static void Build(string level)
	{
		int stage = System.Array.IndexOf(stages, level.Substring(0, 3));
		string boss = stage < 6 ? GM.ReturnWinnerName((Challenges)stage) : null;

		GameObject cam = Parts.Camera(new Vector3(0, 5, -10), Parts.Clip(level + "_music", 60));

		// Race portals; the first is the main manager, so its Awake spawns the kart before the rest wake.
		int first = stage < 6 ? 5 * stage : 30, count = stage < 6 ? 5 : 1;
		PortalManager main = null;
		for (int j = 0; j < count; j++)
		{
			int id = first + j;
			PortalManager portal = Portal("Portal" + (j + 1), new Vector3(20 * j, 0, 30), TrackScene.Tracks[id], id, id);
			portal.typez = (Challenges)(id < 30 ? challengeOf[id] - '0' : 0);
			portal.challengeData[1] = stage + 2;
			portal.challengeData[2] = 3;
			if (j == 0) main = portal;
		}
		main.isMainManager = true;
		main.mainPortalId = stage;
		main.requiredTicket = stage < 6 ? stage + 1 : 0;
		main.kartPrefab = new GameObject[20];
		for (int i = 0; i < 20; i++) main.kartPrefab[i] = Karts.Player(i);
		main.portalPosition = Parts.Obj("Spawn").transform;
		main.alternativePosition = Parts.Obj("AlternativeSpawn", null, new Vector3(0, 0, -40)).transform;
		GameObject arrival = Cutscene("ArrivalCutscene", 3), alternative = Cutscene("AlternativeCutscene", 3), exit = Cutscene("ExitCutscene", 2);
		main.awakeCutScene = arrival.camera;
		main.awakeAudioSource = arrival.audio;
		main.awakeAnimation = arrival;
		main.alternativeCutScene = alternative.camera;
		main.alternativeAudioSource = alternative.audio;
		main.alternativeAnimation = alternative;
		main.enableAlternative = true;
		Exit(main, exit);

		if (stage < 6)
		{
			// The championship races the five tracks whose challenges open it, then returns here.
			PortalManager champ = Portal("Championship", new Vector3(-20, 0, 30), null, 8 + stage, 0);
			champ.isChampionship = true;
			champ.typez = (Challenges)stage;
			champ.championshipLevels = new string[6];
			for (int id = 0, n = 0; id < 30; id++)
				if (challengeOf[id] - '0' == stage) champ.championshipLevels[n++] = TrackScene.Tracks[id];
			champ.championshipLevels[5] = level;
			champ.portalDestination = champ.championshipLevels[0];
			champ.championshipData[2] = 400;
			for (int i = 0; i < 5; i++) { champ.championshipData[4 + i] = 3; champ.championshipData[9 + i] = stage + 3; }

			GameObject bossKart = Parts.Obj("Boss", null, new Vector3(0, 0, 60));
			bossKart.Mesh();
			bossKart.Add<Animator>();
			bossKart.Add<AudioSource>();
			PortalManager bossPortal = bossKart.Add<PortalManager>();
			bossPortal.isBossLevel = true;
			bossPortal.requiredThropies = 5 * stage + 5;
			bossPortal.requiredTicket = stage + 1;
			bossPortal.transporterDescription = boss;
			bossPortal.skin = Parts.Skin;
			bossPortal.animationForBoss = Cutscene("BossCutscene", 2);
			AnimationController talk = bossPortal.animatorController = bossKart.Add<AnimationController>();
			talk.myName = boss;
			talk.chat = "So you beat every race here. Let's see you beat me!";
			talk.portalDestination = stages[stage] + "_boss";
			talk.sounds = Parts.Clips(boss + "_voice", 2);
			talk.talkingTextures = new Texture[0];
			talk.skin = Parts.Skin;
			main.bossObject = bossKart;
		}

		Transporter("Transporter", -20, stage + 1, stage < 6 ? stages[stage + 1] + "_portal" : "Credits", stage < 6 ? MenuMan.StageStringTable(5 * stage + 5) : "the End", exit).alternativePortal = stage == 6;
		// The way back, to the earlier worlds' challenges and championships.
		if (stage > 0) Transporter("TransporterBack", -40, stage, stages[stage - 1] + "_portal", MenuMan.StageStringTable(5 * stage - 5), exit);

		GM gm = Parts.Obj("GM").Add<GM>();
		gm.sceneType = GameType.Portal;
		gm.portalName = level;
		gm.skin = Parts.Skin;
		gm.opponents = new AIKart[0];
		gm.tribunes = new GameObject[0];
		gm.sfx = Parts.Clips("gm", 11);

		dt pause = cam.Add<dt>();
		pause.skin = Parts.Skin;
		pause.isCareerMode = true;
		pause.isInPortal = true;
		pause.portalName = level;
		CoreGUI hud = cam.Add<CoreGUI>();
		hud.isPortalMode = true;
		hud.show = true;
		hud.skin = Parts.Skin;
		hud.textures = Parts.Texs("hud", 12);
		hud.sfx = Parts.Clips("hud", 4);
		hud.pickupableTexture = Parts.Texs("pickup", 20);
		hud.rechargeableTexture = Parts.Texs("special", 17);
		Minimap map = cam.Add<Minimap>();
		map.isMainMenu = true;
		map.discObject = disc ? disc : disc = Disc();
		map.radarCam = Parts.Obj("RadarCam", null, new Vector3(0, 100, 0)).Add<Camera>();
		map.mainMenuDiscs = Parts.Texs("disc", 5);
		map.playerTextures = Parts.Texs("avatar", 20);

		GameObject peter = Parts.Zone("Peter", null, new Vector3(-20, 0, 0));
		peter.Mesh();
		peter.Add<Animator>();
		peter.Add<AudioSource>();
		PetrMoneybag shop = peter.Add<PetrMoneybag>();
		shop.skin = Parts.Skin;
		shop.sfx = Parts.Clips("shop", 5);
		shop.voices = Parts.Clips("peter", 3);
		shop.textToSay = "Hey, I'm Peter. Money talks, what do you need?";
		shop.talkingTextures = Parts.Texs("peter", 2);
		shop.specialsTextures = Parts.Texs("special", 17);
		shop.specialStrinks = new string[17];
		shop.specialPrizes = new int[17];
		for (int i = 0; i < 17; i++)
		{
			shop.specialStrinks[i] = Kart.ReturnPowerUpName((MainPowerUp)i);
			shop.specialPrizes[i] = 1000 + 500 * i;
		}
		shop.engineStrinks = new[] { "Bored Engine", "Turbo Engine", "Quad Engine", "Sport Tires", "Quad Tires", "Slick Tires", "NOS 300", "NOS 400", "NOS 500" };
		shop.enginePrizes = new[] { 2000, 5000, 10000, 1500, 4000, 8000, 1000, 3000, 6000 };

		GameObject kyle = Parts.Zone("Kyle", null, new Vector3(20, 0, 0));
		kyle.Add<Animator>();
		InteractiveNPC npc = kyle.Add<InteractiveNPC>();
		npc.myName = "Kyle";
		npc.playerId = 19;
		npc.destination = "Main";
		npc.talking = "Beat my drift score of 100,000 in the arcade and I'll race for you.";
		npc.textRate = 0.05f;
		npc.skin = Parts.Skin;

		GameObject lift = Parts.Obj("Lift", null, new Vector3(40, 0, 0));
		LiteAnimation liftAnimation = lift.Add<LiteAnimation>();
		liftAnimation.transformIndex = new[] { Parts.Obj("LiftTop", lift, new Vector3(0, 10, 0)).transform };
		liftAnimation.audioEmitter = lift.Add<AudioSource>();
		Scenery.Portal();
	}

	/// <summary>A race (or championship) portal: trigger, hint text, "PortalWave" and its Match zone.</summary>
	static PortalManager Portal(string name, Vector3 at, string destination, int id, int trophies)
	{
		GameObject go = Parts.Zone(name, null, at);
		PortalManager portal = go.Add<PortalManager>();
		portal.portalDestination = destination;
		portal.portalId = id;
		portal.requiredThropies = trophies;
		portal.skin = Parts.Skin;
		portal.lockedTexture = Parts.Tex("Locked");
		portal.enterSFX = Parts.Clips("portal_enter", 1);
		portal.textToDisplay = Parts.Obj("Hint", go, new Vector3(0, 5, 0));
		Parts.Obj("PortalWave", go).Mesh().gameObject.Add<UVMover>().isBooster = false;
		Parts.Zone("Match", go, new Vector3(0, 0, 2)).Add<OnTriggerEvent>().eventType = Evenner.Match;
		Arrays(portal);
		return portal;
	}

	static PortalManager Transporter(string name, float z, int tickets, string destination, string readable, GameObject exit)
	{
		PortalManager transporter = Parts.Zone(name, null, new Vector3(0, 0, z)).Add<PortalManager>();
		transporter.isTransporter = true;
		transporter.requiredTicket = tickets;
		transporter.transporterDescription = tickets + " Tickets";
		transporter.portalDestination = destination;
		transporter.readableDestination = readable;
		transporter.skin = Parts.Skin;
		Arrays(transporter);
		Exit(transporter, exit);
		return transporter;
	}

	static void Arrays(PortalManager portal) =>
		portal.objectToEnable = portal.objectToDisable = portal.disableAfterEnd = portal.alternativeDisabler = new GameObject[0];

	static void Exit(PortalManager portal, GameObject exit)
	{
		portal.endCutScene = exit.camera;
		portal.endAudioSource = exit.audio;
		portal.endAnimation = exit;
	}

	/// <summary>A cutscene, off until played: its camera, its sound and its animation clip.</summary>
	static GameObject Cutscene(string name, float length)
	{
		GameObject go = Parts.Obj(name);
		go.Add<Camera>();
		AudioSource sound = go.Add<AudioSource>();
		sound.clip = Parts.Clip(name, length);
		sound.playOnAwake = false;
		go.Add<Animation>().clip = new AnimationClip(name, length);
		go.SetActive(false);
		return go;
	}

	static GameObject Disc()
	{
		GameObject go = StandIn.Engine.Prefab("Disc");
		go.Mesh();
		return go;
	}
}
