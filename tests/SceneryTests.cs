/*
 * The scenery and effect scripts where the scenes place them, in a race track
 * (arcade prefs as the menu saves them) or in the first portal hub (a career), driven by frames and
 * by `send` in place of animation events.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class SceneryTests
{
	/// <summary>
	/// Every test starts from a cleared host and the same saved effect prefs, so results don't
	/// depend on test order.
	/// </summary>
	static void Fresh()
	{
		Host.Fresh();
		PlayerPrefsX.SetFloatArray("fxl", new float[] { 1, 3, 1, 1, 1, 5, 0, 1, 0, 0 });
	}

	/// <summary>
	/// Starts the race track with the arcade choices stored the way the menu saves them.
	/// </summary>
	static void Track()
	{
		Fresh();
		PlayerPrefsX.SetIntArray("chrac", new[] { 0, 0, 3, 0, 2, 3 });
		Engine.Start("sft_td");
	}

	/// <summary>
	/// Starts the first portal hub as a career, with the given trophy count in slot 1 and all
	/// unlocks and achievements empty; the 3.5 second wait runs before any assertion.
	/// </summary>
	static void Hub(int trophies = 0)
	{
		Fresh();
		int[] chinf = new int[40];
		chinf[1] = trophies;
		PlayerPrefsX.SetIntArray("chinf", chinf);
		PlayerPrefsX.SetBoolArray("chrtrx", new bool[40]);
		PlayerPrefsX.SetBoolArray("chrspx", new bool[20]);
		PlayerPrefsX.SetBoolArray("chrbnx", new bool[40]);
		PlayerPrefsX.SetStringArray("chachv", Enumerable.Repeat("null", 40).ToArray());
		Engine.Start("sft_portal");
		Host.Do("wait 3.5");
	}

	/// <summary>
	/// Reads the live material's shader, which is what the glitch swaps back and forth.
	/// </summary>
	static string Shader(string name) => GameObject.Find(name).renderer.material.shader.name;

	[Fact]
	public void ObjectRotatorSpinsAndBobs()
	{
		Track();
		Transform coin = GameObject.Find("GoldCoin").transform;
		// After one second the coin's yaw is about 90, which is a spin of roughly 90 degrees a
		// second, and its height sits near 2.5 as it bobs.
		Host.Do("wait 1");
		Assert.InRange(coin.eulerAngles.y, 88f, 92f);
		Assert.InRange(coin.position.y, 2.4f, 2.6f);
		Host.NoErrors();
	}

	[Fact]
	public void PortalWavesAndWaterScrollTheirTextures()
	{
		Hub();
		Host.Do("wait 0.5");
		Assert.Contains("shader Diffuse, offset (0.0, -1.0)", Host.Inspect("Portal1/PortalWave"));
		Track();
		Host.Do("wait 2");
		Assert.Contains("shader FX/Water, offset (0.0, -0.5)", Host.Inspect("Water"));
		Assert.Equal("WaterCube", GameObject.Find("Water").renderer.sharedMaterial.GetTexture("_Cube").name);
		Host.NoErrors();
	}

	[Fact]
	public void WireframeDrawsLinesAndTheSignGlitches()
	{
		Track();
		Host.Do("wait 0.1");
		Assert.Contains("material = Lines/Background (shader Lines/Background, offset (0.0, 0.0), color RGBA(0.000, 0.000, 0.000, 0.500))", Host.Inspect("WireTower"));
		// Over 200 frames the sign shows exactly two shaders, so it keeps switching between its
		// own shader and the glitch shader.
		var seen = Enumerable.Range(0, 200).Select(_ => { Engine.Frame(); return Shader("GlitchSign"); }).Distinct();
		Assert.Equal(new[] { "Diffuse", "FX/Glitch" }, seen.OrderBy(s => s));
		// A glitch over all materials gives each its own shader back.
		GameObject sign = new GameObject("TwoMaterials");
		sign.AddComponent(typeof(MeshRenderer));
		sign.renderer.materials = new[] { new Material("") { shader = UnityEngine.Shader.Find("Diffuse") }, new Material("") { shader = UnityEngine.Shader.Find("Specular") } };
		Wireframe both = (Wireframe)sign.AddComponent(typeof(Wireframe));
		both.isGlitch = both.allMaterials = true;
		// Each material gets its own original shader back, not the first material's.
		Host.Do("wait 0.04");
		Assert.Equal(new[] { "Diffuse", "Specular" }, sign.renderer.sharedMaterials.Select(m => m.shader.name));
		Host.NoErrors();
	}

	[Fact]
	public void EffectsFadeSwitchOffAndBurstOnTime()
	{
		Track();
		// At 1.5 seconds the smoke has faded to alpha 0.4 something, the puff fades in step with
		// it, and the flash is already destroyed.
		Host.Do("wait 1.5");
		Assert.Contains("shader Transparent/Diffuse, offset (0.0, 0.0), color RGBA(1.000, 1.000, 1.000, 0.4", Host.Inspect("StartSmoke"));
		Assert.Equal(GameObject.Find("StartSmoke").renderer.material.color.a, GameObject.Find("Puff").renderer.material.color.a);
		Assert.False(GameObject.Find("StartFlash"));
		Assert.True(GameObject.Find("Firework") && !Host.Logged("Sound: firework_bang"));
		// By 2.1 seconds the firework has been replaced by its sparks and the bang sound has
		// played.
		Host.Do("wait 0.6");
		Assert.True(!GameObject.Find("Firework") && GameObject.Find("Sparks(Clone)") && Host.Logged("Sound: firework_bang"));
		// By 3.1 seconds both the smoke and the sparks have been removed.
		Host.Do("wait 1");
		Assert.False(GameObject.Find("StartSmoke") || GameObject.Find("Sparks(Clone)"));
		Host.NoErrors();
	}

	[Fact]
	public void TheSpawnerDropsABoulderEveryFourSeconds()
	{
		Track();
		// A boulder exists at 3.5 seconds, is gone by 6.5 and a new one exists by 7.5.
		Host.Do("wait 3.5");
		Assert.Contains("Boulder(Clone) at (60.0, 10.0, 120.0)", Host.Inspect("Boulder(Clone)"));
		Host.Do("wait 3");
		Assert.False(GameObject.Find("Boulder(Clone)"));
		Host.Do("wait 1");
		Assert.True(GameObject.Find("Boulder(Clone)"));
		Host.NoErrors();
	}

	[Fact]
	public void AmbienceKeepsPlayingClips()
	{
		Hub();
		// Twenty seconds of ambience should play between two and five clips, so clips follow one
		// another instead of looping one.
		Host.Do("wait 20");
		Assert.InRange(Engine.Log.Count(l => l.StartsWith("Sound: ambient")), 2, 5);
		Host.NoErrors();
	}

	[Fact]
	public void TheHintShowsOnShowTimeThenFadesAway()
	{
		Hub();
		Assert.False(Host.Logged("Sound: hint0"));
		// ShowTime plays the first hint sound at once, and the second sound and the text only
		// after three seconds.
		Host.Do("send LiftHint ShowTime");
		Assert.True(Host.Logged("Sound: hint0") && !Host.Logged("Sound: hint1"));
		Host.Do("wait 3");
		Assert.True(Host.Logged("Sound: hint1") && Host.Logged("GUI: Drive onto the lift to ride up"));
		// Four seconds later the hint object has destroyed itself.
		Host.Do("wait 4");
		Assert.False(GameObject.Find("LiftHint"));
		Host.NoErrors();
	}

	[Fact]
	public void TheLiftMovesParentsFreezesAndCarriesThePlayer()
	{
		Hub();
		// The three messages put the kart on the lift top at (40, 10, 0), make it a child of
		// LiftTop and switch it to kinematic.
		Host.Do("send Lift MovePlayer 0", "send Lift FreezePlayer 1", "send Lift SetChild 0");
		Assert.Contains("Kart0(Clone) at (40.0, 10.0, 0.0)", Host.Inspect("Lift/LiftTop/Kart0(Clone)"));
		Assert.Contains("isKinematic = True", Host.Inspect("Kart0(Clone)"));
		// After unparenting, the aggressive position update keeps the kart in place for a second
		// even with a velocity of 50 pushing it.
		Host.Do("send Lift RemoveChild", "send Lift UpdatePositionAgressively 0", "velocity 0 0 50", "wait 1");
		Assert.Contains("Kart0(Clone) at (40.0, 10.0, 0.0)", Host.Inspect("Kart0(Clone)"));
		Host.NoErrors();
	}

	[Fact]
	public void TheCharacterKartDrivesToItsWaypointSpeaksAndMovesToAPlace()
	{
		Hub();
		Assert.Contains("brakeTorque = 5000", Host.Inspect("CharacterKart/Wheel0"));
		// State 1 releases the brakes, drives the motor and turns the wheels toward the waypoint.
		Host.Do("send CharacterKart KartStateChanger 1");
		string wheel = Host.Inspect("CharacterKart/Wheel0");
		Assert.Contains("motorTorque = 1079", wheel);
		Assert.Contains("brakeTorque = 0", wheel);
		Assert.Contains("steerAngle = 1.66", wheel);
		GameObject kart = GameObject.Find("CharacterKart");
		((AnimationController)kart.GetComponent(typeof(AnimationController))).animateableSound = 1;
		Host.Do("wait 0.5");
		Assert.Equal(1, Host.Count("Sound: character_engine"));
		((AnimationController)kart.GetComponent(typeof(AnimationController))).animateableSound = 0;
		// The voice clip plays, TransformTo 1 puts the kart at (-40, 0, 60), and state 0 stops it
		// there.
		Host.Do("send CharacterKart PlayAudio 1", "send CharacterKart TransformTo 1", "wait 1", "send CharacterKart KartStateChanger 0");
		Assert.True(Host.Logged("Sound: character_voice1"));
		Assert.Contains("CharacterKart at (-40.0, 0.0, 60.0)", Host.Inspect("CharacterKart"));
		// Once stopped, a moved kart stays where it was put and its brakes are back at 5000.
		kart.transform.position = new Vector3(-40, 0, 70);
		Host.Do("wait 0.1");
		Assert.Contains("CharacterKart at (-40.0, 0.0, 70.0)", Host.Inspect("CharacterKart"));
		Assert.Contains("brakeTorque = 5000", Host.Inspect("CharacterKart/Wheel0"));
		Host.NoErrors();
	}

	[Fact]
	public void DiscsFollowTheKartsAndMarkThePortals()
	{
		// With two trophies, the avatar disc sits under the kart and seven portal discs lie at y
		// -100, with disc0, disc2 and disc4 textures by portal.
		Hub(2);
		string[] marks = UnityEngine.Object.FindObjectsOfType(typeof(MeshRenderer)).Cast<MeshRenderer>()
			.Where(r => r.name == "Disc(Clone)").Select(r => r.material.mainTexture.name + " " + r.transform.position).ToArray();
		Assert.Equal(new[] { "avatar0 (0.0, -30.0, 0.0)", "disc0 (0.0, -100.0, 30.0)", "disc0 (20.0, -100.0, 30.0)", "disc0 (40.0, -100.0, 30.0)",
			"disc2 (60.0, -100.0, 30.0)", "disc2 (80.0, -100.0, 30.0)", "disc2 (-20.0, -100.0, 30.0)", "disc4 (0.0, -100.0, -20.0)" }, marks);
		Track();
		// In the race the kart's disc follows it to the second waypoint at height -30.
		Host.Do("key Space", "wait 4", "enter Waypoint2");
		Assert.Contains("Disc(Clone) at (180.9, -30.0, 58.8)", Host.Inspect("Disc(Clone)"));
		Host.NoErrors();
	}

	[Fact]
	public void EveryLevelChangeFadesOutAndIn()
	{
		Hub();
		// Half a second into the second of fading, alpha is near 0.5; the new level is loaded by
		// 2.1 seconds while the screen is still nearly covered.
		Host.Do("enter Portal1", "enter Portal1/Match", "wait 1");
		Assert.InRange(GameObject.Find("Fade").guiTexture.color.a, 0.4f, 0.6f);
		Host.Do("wait 1.1");
		Assert.True(Host.Logged("Loaded level: sft_td"));
		Assert.InRange(GameObject.Find("Fade").guiTexture.color.a, 0.8f, 1f);
		Host.Do("wait 1");
		// After the fade back in, the fade object removes itself.
		Assert.False(GameObject.Find("Fade"));
		// With a texture, the level loads once the fade has covered the screen.
		LevelLoadFade.FadeAndLoadLevel("sft_rr", new Texture2D(1, 1), 1);
		Host.Do("wait 0.5");
		Assert.False(Host.Logged("Loaded level: sft_rr"));
		Host.Do("wait 0.6");
		Assert.True(Host.Logged("Loaded level: sft_rr"));
		Host.NoErrors();
	}
}
