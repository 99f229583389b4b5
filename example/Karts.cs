/*
 * The kart prefabs, made once and kept outside the scenes: the player's Kart for each of the 20
 * characters and the AI karts for characters 0–13 (8–13 are the bosses). A kart holds what Kart,
 * AIKart, Ranker, GM and the menus look up: four wheels with WheelAligment, the "AudioPosser" that
 * the camera follows, a body and a steering wheel with its "LCD", the nitro object, the head the
 * second camera sits on, a "CarLight" and the placeholder clips and textures.
 */
using UnityEngine;

public static class Karts
{
	static readonly GameObject[] players = new GameObject[20], opponents = new GameObject[14];

	public static GameObject Player(int id) => players[id] ? players[id] : players[id] = Make(id, false);

	public static GameObject Opponent(int id) => opponents[id] ? opponents[id] : opponents[id] = Make(id, true);

	static GameObject Make(int id, bool ai)
	{
		GameObject root = StandIn.Engine.Prefab((ai ? "AI_Kart" : "Kart") + id);
		root.tag = ai ? "Opponent" : "Player";
		root.Add<BoxCollider>();
		root.Add<Animator>();
		WheelCollider[] wheels = new WheelCollider[4];
		Transform[] wheelMeshes = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject wheel = Parts.Obj("Wheel" + i, root, new Vector3(i % 2 == 0 ? -1 : 1, 0, i < 2 ? 1.5f : -1.5f));
			wheels[i] = wheel.Add<WheelCollider>();
			wheel.Add<WheelAligment>();
			wheelMeshes[i] = Parts.Obj("WheelMesh" + i, wheel).transform;
		}
		Renderer bodyMesh = Parts.Obj("Body", root).Mesh();
		Renderer steer = Parts.Obj("Steer", root, new Vector3(0, 1, 0.5f)).Mesh();
		Parts.Obj("LCD", steer.gameObject).Add<TextMesh>();
		GameObject nos = Parts.Obj("NOS", root, new Vector3(0, 0, -2));
		nos.Add<AudioSource>();
		nos.SetActive(false);
		AudioSource posser = Parts.Obj("AudioPosser", root, new Vector3(0, 1, 0)).Add<AudioSource>();
		Transform head = Parts.Obj("Head", root, new Vector3(0, 1.5f, 0)).transform;
		Light carLight = Parts.Obj("CarLight", root, new Vector3(0, 0.5f, 2)).Add<Light>();
		carLight.enabled = false;
		Ranker ranker = root.Add<Ranker>();
		ranker.isPlayer = !ai;
		float[] gears = { 4f, 3f, 2.2f, 1.6f, 1.2f };
		if (ai)
		{
			AIKart kart = root.Add<AIKart>();
			kart.carId = id;
			kart.wheels = wheels;
			kart.wheelRenderers = wheelMeshes;
			kart.hitFXAudioObject = posser;
			kart.bodyMesh = bodyMesh;
			kart.steerObject = steer;
			kart.nosObject = nos;
			kart.gearRatio = gears;
			kart.sfx = Parts.Clips("ai_sfx", 10);
			kart.hitFX = Parts.Clips("hit", 3);
			kart.tauntSFX = Parts.Clips("taunt" + id + "_", 2);
			kart.loseSFX = Parts.Clips("lose" + id + "_", 2);
			kart.rechargeablePowerUp = (MainPowerUp)(id % 17);
			kart.handling = 7 + id % 4;
		}
		else
		{
			Kart kart = root.Add<Kart>();
			kart.carId = id;
			kart.wheels = wheels;
			kart.wheelRenderers = wheelMeshes;
			kart.hitFXAudioObject = posser;
			kart.bodyMesh = bodyMesh;
			kart.steerObject = steer;
			kart.nosObject = nos;
			kart.headBones = head;
			kart.gearRatio = gears;
			kart.speedStages = new[] { 20, 60, 100 };
			kart.sfx = Parts.Clips("kart_sfx", 8);
			kart.hitFX = Parts.Clips("hit", 3);
			kart.tauntSFX = Parts.Clips("taunt" + id + "_", 2);
			kart.loseSFX = Parts.Clips("lose" + id + "_", 2);
			kart.lightTexture = Parts.Texs("light", 2);
			kart.steerTexture = Parts.Texs("steer", 2);
			kart.acceleration = 1.2f + id % 3 * 0.1f;
			kart.handling = 8 + id % 3;
		}
		root.rigidbody.mass = 200; // a kart with its driver, in kg
		return root;
	}
}
