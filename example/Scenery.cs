/*
 * The scenery and effects a scene file holds besides the game's own scripts, one
 * builder per scene kind. Every race track: water (WaterMover), a wireframe tower and a glitching
 * sign (Wireframe), start effects that KillYou fades away, switches off or blows up into sparks on
 * time, and a spawner (Instantiator) dropping a short-lived boulder on a timer. Every portal hub:
 * ambient sounds (SoundMan), a hint at the lift (HintText) and a character kart (AnimationController
 * isAnimatorKart) that its animation events drive toward its waypoint. The scenes' own builders
 * already place pickups with ObjectRotator, portal waves with UVMover, the Lift (LiteAnimation) and
 * Minimap on the cameras; LevelLoadFade comes with every FadeAndLoadLevel.
 */
using UnityEngine;
using StandIn;

public static class Scenery
{
	static GameObject sparks, boulder;

	public static void Track()
	{
		if (!sparks)
		{
			sparks = Engine.Prefab("Sparks");
			sparks.Add<AudioSource>().clip = Parts.Clip("firework_bang");
			sparks.Add<KillYou>().lifeTime = 1;
			boulder = Engine.Prefab("Boulder");
			boulder.Mesh();
			boulder.Add<KillYou>().lifeTime = 3;
		}
		Parts.Obj("Water", null, new Vector3(0, -1, 120)).Mesh("FX/Water").gameObject.Add<WaterMover>().reflection = new Cubemap { name = "WaterCube" };

		GameObject tower = Parts.Obj("WireTower", null, new Vector3(-40, 0, 100));
		tower.Add<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up * 20, new Vector3(5, 20, 0), Vector3.right * 5 }, triangles = new[] { 0, 1, 2, 2, 3, 0 } };
		Wireframe wire = tower.Add<Wireframe>();
		wire.lineColor = Color.green;
		wire.backgroundColor = new Color(0, 0, 0, 0.5f);
		GameObject sign = Parts.Obj("GlitchSign", null, new Vector3(40, 5, 100));
		sign.Mesh();
		Wireframe glitch = sign.Add<Wireframe>();
		glitch.isGlitch = glitch.randomGlitch = true;
		glitch.glitchRate = new[] { 0.5f, 2f };

		// Start effects: smoke that fades with its puff, a flash switched off, a firework that bursts.
		KillYou smoke = Parts.Obj("StartSmoke", null, new Vector3(0, 2, 5)).Add<KillYou>();
		smoke.gameObject.Mesh();
		Parts.Obj("Puff", smoke.gameObject, Vector3.up).Mesh();
		smoke.fadeable = smoke.arrayMaterials = true;
		Parts.Obj("StartFlash", null, new Vector3(0, 5, 5)).Add<KillYou>().justDisable = true;
		KillYou firework = Parts.Obj("Firework", null, new Vector3(0, 20, 5)).Add<KillYou>();
		firework.lifeTime = 2;
		firework.explosion = sparks.transform;

		Instantiator spawner = Parts.Obj("BoulderSpawner", null, new Vector3(60, 10, 120)).Add<Instantiator>();
		spawner.objToClone = new[] { boulder };
		spawner.manual = spawner.yolo = false;
		spawner.rate[0] = 4;
	}

	public static void Portal()
	{
		SoundMan ambience = Parts.Obj("Ambience", null, new Vector3(0, 10, 0)).Add<SoundMan>();
		ambience.sounds = Parts.Clips("ambient", 3, 4);
		ambience.interval = new float[] { 6, 12 };
		ambience.random = true;

		HintText hint = Parts.Obj("LiftHint", null, new Vector3(40, 2, -5)).Add<HintText>();
		hint.text = "<b>Drive onto the lift</b> to ride up";
		hint.antiRichText = "Drive onto the lift to ride up";
		hint.duration = 3;
		hint.sound = Parts.Clips("hint", 2);

		// The character kart: its clip's events switch it between driving and braking, make it speak, and
		// move it: TransformTo takes it to a positionChanger's place at 100 m/s.
		GameObject kart = Parts.Obj("CharacterKart", null, new Vector3(-40, 0, 20));
		kart.Add<Rigidbody>();
		kart.Add<Animator>();
		AudioSource engine = kart.Add<AudioSource>();
		engine.clip = Parts.Clip("character_engine", 2);
		engine.loop = true;
		AnimationController driver = kart.Add<AnimationController>();
		driver.isAnimatorKart = true;
		driver.animateableState = -1; // no clip curve keys it to 0 (brake) or 1 (drive): KartStateChanger decides
		driver.wheels = new WheelCollider[4];
		for (int i = 0; i < 4; i++) driver.wheels[i] = Parts.Obj("Wheel" + i, kart, new Vector3(i % 2 == 0 ? -1 : 1, 0, i < 2 ? 1.5f : -1.5f)).Add<WheelCollider>();
		driver.wpObj = Parts.Obj("CharacterWaypoint", null, new Vector3(-35, 0, 80)).transform;
		driver.gearRatio = new[] { 1f, 1f, 1f, 1f, 1f };
		driver.sounds = Parts.Clips("character_voice", 2);
		driver.positionChanger = new[] { Parts.Obj("CharacterSpot0", null, new Vector3(-40, 0, 20)).transform, Parts.Obj("CharacterSpot1", null, new Vector3(-40, 0, 60)).transform };
	}
}
