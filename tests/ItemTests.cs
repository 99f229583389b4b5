/*
 * On the example's track scenes: weapon boxes and the weapons fired, specials, hits,
 * the AI karts' driving, pickups, the booster pad and the trigger zones; then the rules they rest
 * on: Pickupable per type, OnColliderDamage per explosion type, GotHitBy's names, UseWeapon by
 * battery, each special, and the boss's throws. Random.seed picks the weapon a box gives (5: Bomb,
 * 14: TNT) and the special that Receive launches (6: Triple Missile).
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds its race afresh through Race, and tests never run side by side because the
/// assembly attribute disables parallelization, so the static engine, prefs and Random.seed are
/// never shared between two running tests.
/// </summary>
public class ItemTests
{
	// Kart3 with Triple Missile against AI_Kart0 (Dash) and AI_Kart1 (Big Nitro).
	static readonly int[] Arcade = { 3, 5, 3, 0, 2, 3 }, Career = { 0, 5, 500, 0, 0, 0 };

	/// <summary>
	/// Writes every pref a track scene reads, then starts the level. Pass chrac for an arcade race,
	/// or null chrac with chinf for a career race, as PickupsGiveNitroBatteryMoneyAndDiamonds and
	/// the boss test do. challenge is written to chrchx only when given.
	/// </summary>
	static void Race(string level, int[] chrac, int[] chinf = null, int[] challenge = null)
	{
		Host.Fresh();
		// Index 1 is the quality level that the settings menu raises from 3 to 4, and index 3 is
		// the shadow flag that RaceTests turns off with 0.
		PlayerPrefsX.SetFloatArray("fxl", new float[] { 1, 3, 0.8f, 1, 1, 5, 0, 1, 0, 0 });
		PlayerPrefsX.SetBoolArray("chrbnx", new bool[40]);
		PlayerPrefsX.SetStringArray("chachv", Enumerable.Repeat("null", 40).ToArray());
		if (chrac != null) PlayerPrefsX.SetIntArray("chrac", chrac);
		// chinf is padded with 30 zeros so that indices past the given ones read as 0. chrtrx is
		// reset only for career races.
		if (chinf != null) { PlayerPrefsX.SetIntArray("chinf", chinf.Concat(new int[30]).ToArray()); PlayerPrefsX.SetBoolArray("chrtrx", new bool[40]); }
		if (challenge != null) PlayerPrefsX.SetIntArray("chrchx", challenge);
		Engine.Start(level);
		// Space skips the cutscene and the 4 s wait lets the countdown end, so the karts can drive
		// when the test body starts.
		Host.Do("key Space", "wait 4");
	}

	/// <summary>
	/// GameObject.Find returns null for an absent name, so a wrong name fails here with a
	/// NullReferenceException. The cast through object lets T be a script or an engine component
	/// such as WheelCollider.
	/// </summary>
	static T Of<T>(string name) => (T)(object)GameObject.Find(name).GetComponent(typeof(T));

	/// <summary>
	/// Objects lists the live OnColliderDamage components, and Weapons turns them into names. Tests
	/// therefore compare names such as "Bomb" or "NK_NukeKart3(Clone)", and a clone's "(Clone)"
	/// suffix matters.
	/// </summary>
	static Object[] Objects() => Object.FindObjectsOfType(typeof(OnColliderDamage));

	static string[] Weapons() => Objects().Select(d => d.name).ToArray();

	[Fact]
	public void ABoxGivesAWeaponThatEFiresStrongerAtAFullBatteryAndTheBoxComesBack()
	{
		Race("sft_td", Arcade);
		// Seed 5 makes the box give a Bomb. The 3.5 s wait outlasts the three-second roulette, so
		// E fires it.
		UnityEngine.Random.seed = 5;
		Host.Do("enter WeaponBox1", "wait 3.5", "key E");
		Assert.Equal(new[] { "Bomb" }, Weapons());
		Assert.Equal(1, Host.Count("Sound: kart_sfx3"));
		// A battery of 10 makes the same seed fire BigBomb instead. The box has come back under
		// the name WeaponBox(Clone).
		Of<Kart>("Kart3(Clone)").battery = 10;
		UnityEngine.Random.seed = 5;
		Host.Do("enter WeaponBox(Clone)", "wait 3.5", "key E");
		Assert.Contains("BigBomb", Weapons());
		// A projectile flies along its own forward when the kart faces +x.
		Kart kart = Of<Kart>("Kart3(Clone)");
		// Yaw 90 turns the kart's forward to +x. With battery 0, Cooldown spawns
		// NK_NukeKart3(Clone), and after 0.5 s it must lie more than 60 units along x and within 1
		// unit on z.
		kart.transform.rotation = Quaternion.Euler(0, 90, 0);
		kart.battery = 0;
		kart.AddWeapon("Cooldown");
		kart.StartCoroutine(kart.UseWeapon("Cooldown"));
		Host.Do("wait 0.5");
		Vector3 way = GameObject.Find("NK_NukeKart3(Clone)").transform.position - kart.transform.position;
		Assert.True(way.x > 60 && Mathf.Abs(way.z) < 1, way.ToString());
		Host.NoErrors();
	}

	[Fact]
	public void QFiresTheSpecialOnlyOnceTheBarIsFull()
	{
		Race("sft_td", Arcade);
		// After 44 s the bar is not yet full, so Q fires nothing. One more second fills it, and
		// power-up 5 launches three NK_NukeKart3(Clone).
		Host.Do("key Q", "wait 44", "key Q");
		Assert.DoesNotContain("NK_NukeKart3(Clone)", Weapons());
		Host.Do("wait 1", "key Q");
		Assert.Equal(3, Weapons().Count(n => n == "NK_NukeKart3(Clone)"));
		Host.NoErrors();
	}

	[Fact]
	public void TntSticksToTheKartItTouchesCountsDownAndThrowsItUp()
	{
		Race("sft_td", Arcade);
		// Seed 14 gives TNT. It sticks to AI_Kart0, rides along through MoverZone, and ticks TNT0
		// three times before the boom. The kart is then held kinematic above y 20 and is dynamic
		// again 4 s later.
		UnityEngine.Random.seed = 14;
		Host.Do("enter WeaponBox1", "wait 3.5", "key E", "hit TNT by AI_Kart0(Clone)", "enter MoverZone by AI_Kart0(Clone)", "wait 5");
		Assert.Equal(3, Host.Count("Sound: TNT0"));
		Assert.True(Host.Logged("Sound: boom"));
		AIKart ai = Of<AIKart>("AI_Kart0(Clone)");
		Assert.True(ai.rigidbody.isKinematic && ai.transform.position.y > 20);
		Host.Do("wait 4");
		Assert.False(ai.rigidbody.isKinematic);
		// An explosion's spawn object puts its clone in 30 s later.
		GM gm = Of<GM>("Main Camera");
		// A Spawner carrying an Instantiator whose objToClone is weaponPrefab[0] is given to a
		// Bomb as instantiateObj. The hit, plus a 30.5 s wait (30 s plus slack), must leave a
		// TNT(Clone).
		GameObject spawner = Engine.Prefab("Spawner");
		((Instantiator)spawner.AddComponent(typeof(Instantiator))).objToClone = new[] { gm.weaponPrefab[0] };
		GameObject bomb = Object.Instantiate(gm.weaponPrefab[6], new Vector3(0, 0, 300), Quaternion.identity) as GameObject;
		bomb.name = "Bomb";
		((OnColliderDamage)bomb.GetComponent(typeof(OnColliderDamage))).instantiateObj = spawner;
		Host.Do("hit Bomb by AI_Kart1(Clone)", "wait 30.5");
		Assert.Contains("TNT(Clone)", Weapons());
		// A translator that waits for a contact starts moving, without its rigidbody, on the first.
		GameObject tnt = Object.Instantiate(gm.weaponPrefab[0], new Vector3(0, 0, 400), Quaternion.Euler(0, 90, 0)) as GameObject;
		// With useTranslator and onColliderGo set, the clone stays at z 400 for 0.2 s. A hit by
		// Wall makes it drop its rigidbody and move past x 10, which is its forward at yaw 90.
		tnt.name = "Waiting";
		OnColliderDamage waiting = (OnColliderDamage)tnt.GetComponent(typeof(OnColliderDamage));
		waiting.useTranslator = waiting.onColliderGo = true;
		Host.Do("wait 0.2");
		Assert.Equal(new Vector3(0, 0, 400), tnt.transform.position);
		Host.Do("hit Waiting by Wall", "wait 0.2");
		Assert.True(!tnt.rigidbody && tnt.transform.position.x > 10);
		Host.NoErrors();
	}

	[Fact]
	public void OpponentsSteerBurnNitroFireWhatTheyTakeUseTheirSpecialAndRespawn()
	{
		Race("sft_td", Arcade);
		WheelCollider wheel = Of<WheelCollider>("AI_Kart0(Clone)/Wheel0");
		// AI wheels already have positive torque and steering. ai_sfx1 is counted twice in
		// Arcade's race by this point.
		Assert.True(wheel.motorTorque > 0 && wheel.steerAngle > 0);
		Assert.Equal(2, Host.Count("Sound: ai_sfx1"));
		UnityEngine.Random.seed = 5;
		// An AI kart fires what a box gives without any key press, so the Bomb exists right after
		// the entry.
		Host.Do("enter WeaponBox1 by AI_Kart0(Clone)");
		Assert.Equal(new[] { "Bomb" }, Weapons());
		AIKart ai = Of<AIKart>("AI_Kart1(Clone)");
		// Rolled upside down, the AI kart must be upright at exactly y 10 within 0.1 s.
		ai.transform.rotation = Quaternion.Euler(0, 0, 180);
		Host.Do("wait 0.1");
		Assert.True(ai.transform.up.y > 0 && ai.transform.position.y == 10);
		float speed = ai.maxSpeed;
		// InitJerkiness(-1) must lower maxSpeed below its race value.
		ai.InitJerkiness(-1);
		Assert.True(ai.maxSpeed < speed);
		// A hit by Wall respawns the AI kart with this exact log line. Within the 45 s, a Nitro
		// object also appears.
		Host.Do("hit AI_Kart0(Clone) by Wall", "wait 45");
		Assert.True(Host.Logged("AI_Kart0(Clone) | FUCKING AI RESPAWNED DUE TO KISSES Wall"));
		Assert.Contains("Nitro", Weapons());
		Host.NoErrors();
	}

	[Fact]
	public void PickupsGiveNitroBatteryMoneyAndDiamonds()
	{
		Race("sft_td", null, Career);
		Kart kart = Of<Kart>("Kart0(Clone)");
		// nos starts at 100 so that a gain of more than 50 shows the NosPickup. The GoldCoin must
		// raise charInfo[2] from Career's 500 by 10 to 49.
		kart.nos = 100;
		Host.Do("enter NosPickup", "enter BatteryPickup", "enter GoldCoin");
		Assert.True(kart.nos > 150 && kart.battery > 0);
		Assert.InRange(Of<GM>("Main Camera").charInfo[2], 510, 549);
		// The challenge array for sft_rr brings in the green diamonds, and entering two makes
		// inspect show diamonds = 2.
		Race("sft_rr", null, Career, new[] { 1, 2, 3 });
		Host.Do("enter GreenDiamond0", "enter GreenDiamond1");
		Assert.Contains("diamonds = 2", Host.Inspect("Kart0(Clone)"));
		Host.NoErrors();
	}

	[Fact]
	public void TheBoosterPadGivesNitroToTheKartThatEnters()
	{
		Race("sft_td", Arcade);
		AIKart ai = Of<AIKart>("AI_Kart0(Clone)");
		int nos = ai.nos;
		Host.Do("enter BoosterPad", "enter BoosterPad by AI_Kart0(Clone)");
		// The player's nos must be exactly 300 after the pad, while the AI kart gains 98 on what
		// it had.
		Assert.Equal(300, Of<Kart>("Kart3(Clone)").nos);
		Assert.Equal(nos + 98, ai.nos);
		Host.NoErrors();
	}

	[Fact]
	public void ZonesRespawnTeleportToggleAndHintOnce()
	{
		Race("sft_td", Arcade);
		Host.Do("enter MoverZone");
		// MoverZone moves a kart to (190, 0, 0) and DeathZone puts the player back at (-5, 20,
		// -18). Both zones also act on AI karts.
		Assert.StartsWith("Kart3(Clone) at (190.0, 0.0, 0.0)", Host.Inspect("Kart3(Clone)"));
		Host.Do("enter DeathZone", "enter DeathZone by AI_Kart0(Clone)", "enter MoverZone by AI_Kart1(Clone)");
		Assert.StartsWith("Kart3(Clone) at (-5.0, 20.0, -18.0)", Host.Inspect("Kart3(Clone)"));
		Assert.StartsWith("AI_Kart1(Clone) at (190.0, 0.0, 0.0)", Host.Inspect("AI_Kart1(Clone)"));
		// GateSwitch toggles the Gate, while GateOff turns it off and a second entry keeps it off.
		Host.Do("enter GateSwitch");
		Assert.False(GameObject.Find("Gate"));
		Host.Do("enter GateSwitch");
		Assert.True(GameObject.Find("Gate"));
		Host.Do("enter GateOff", "enter GateOff");
		Assert.False(GameObject.Find("Gate"));
		// The hint text shows within 3.9 s. Entering again after it has shown plays hint0 no more,
		// and the OnTriggerEvent component is gone from HintZone.
		Host.Do("enter HintZone", "wait 3.9");
		Assert.True(Host.Logged("GUI: Hold Left Shift to burn nitro"));
		Host.Do("wait 0.2", "enter HintZone");
		Assert.Equal(1, Host.Count("Sound: hint0"));
		Assert.DoesNotContain("OnTriggerEvent", Host.Inspect("HintZone"));
		Host.NoErrors();
	}

	[Fact]
	public void OpponentsTakeBoxesNitroAndBatteriesButNoCoinsAndBossesNoBatteries()
	{
		Race("sft_td", Arcade);
		AIKart ai = Of<AIKart>("AI_Kart0(Clone)");
		// nos is set to 100 so that a gain of more than 50 shows the pickup. The coin must still
		// be in the scene at z 80 and y between 2 and 3, so the AI kart did not take it.
		int nos = ai.nos = 100;
		Host.Do("enter NosPickup by AI_Kart0(Clone)", "enter BatteryPickup by AI_Kart0(Clone)", "enter GoldCoin by AI_Kart0(Clone)", "wait 0.5");
		Assert.True(ai.nos > nos + 50 && ai.battery > 0);
		Vector3 coin = GameObject.Find("GoldCoin").transform.position;
		Assert.Equal(80, coin.z);
		Assert.InRange(coin.y, 2, 3);
		Race("sft_boss", null, Career);
		// After AI_Kart8 enters the battery pickup on the boss track, its battery must read
		// exactly 10.
		Host.Do("enter BatteryPickup by AI_Kart8(Clone)");
		Assert.Equal(10, Of<AIKart>("AI_Kart8(Clone)").battery);
		Host.NoErrors();
	}

	// Each explosion type, put at the kart and touched by it: what the kart shows afterwards.
	static readonly (string weapon, string contact, int touches, float wait, string shows)[] Hits =
	{
		("TNT", "hit", 1, 5, "thrown"), ("Nitro", "hit", 1, 0.5f, "thrown"), ("Bomb", "hit", 1, 0.5f, "thrown"),
		("Mau5", "hit", 12, 0.5f, "thrown"), ("Ice", "hit", 1, 0.5f, "isKinematic = True"), ("FryingPan", "hit", 1, 0.5f, " (disabled)"),
		("StickyCake", "hit", 1, 5.5f, "maxSpeed = 1250"), ("Glue", "enter", 1, 0.5f, "maxSpeed = 1500"), ("Oil", "enter", 1, 0.5f, " (disabled)"),
	};

	[Fact]
	public void EachExplosionTypeActsOnThePlayerAndOnAnAIKart()
	{
		// Each pair of kart and Hits row starts a new race, so effects never stack. The 10.5 s
		// wait comes before the weapon is placed at the kart.
		foreach (string kart in new[] { "Kart3(Clone)", "AI_Kart0(Clone)" })
			foreach (var (weapon, contact, touches, wait, shows) in Hits)
			{
				Race("sft_td", Arcade);
				Host.Do("wait 10.5");
				GM gm = Of<GM>("Main Camera");
				// The prefab is looked up by name across both prefab lists. Mau5 is renamed mau5,
				// the spelling the contact and GotHitBy use.
				GameObject prefab = gm.weaponPrefab.Concat(gm.rechargeablePrefab).First(p => p.name == weapon);
				GameObject go = GameObject.Find(kart);
				float y = go.transform.position.y;
				(Object.Instantiate(prefab, go.transform.position, Quaternion.identity) as GameObject).name = weapon == "Mau5" ? "mau5" : weapon;
				Host.Do("wait 0.1");
				// Mau5 needs 12 touches and every other row one. Glue and Oil act on trigger
				// entry, the rest on a collision.
				for (int i = 0; i < touches; i++) Host.Do(contact + " " + (weapon == "Mau5" ? "mau5" : weapon) + " by " + kart);
				Host.Do("wait " + wait);
				if (shows == "thrown") Assert.True(go.transform.position.y > y + 10, weapon + " on " + kart);
				else Assert.True(Host.Inspect(kart).Contains(shows == " (disabled)" ? (kart.StartsWith("AI") ? "  AIKart" : "  Kart") + shows : shows), weapon + " on " + kart);
				// Slowdowns must wear off: 11 s later the maxSpeed text is gone.
				if (shows.StartsWith("maxSpeed"))
				{
					Host.Do("wait 11");
					Assert.DoesNotContain(shows, Host.Inspect(kart));
				}
				Host.NoErrors();
			}
	}

	[Fact]
	public void GotHitByThrowsForExplosiveNamesAndTheAIKartAlsoForThePlayersOwn()
	{
		Race("sft_td", Arcade);
		Kart kart = Of<Kart>("Kart3(Clone)");
		AIKart ai = Of<AIKart>("AI_Kart0(Clone)");
		string[] thrown = { "TNT", "Nitro", "Bomb", "BigBomb", "Fire", "BigFire", "NK_Nuke", "Mines", "Needles", "mau5" };
		foreach (string name in thrown.Concat(new[] { "Ice", "Dropbox(Clone)", "NK_NukeKart3(Clone)", "BigFireKart3(Clone)", "FireKart3(Clone)" }))
		{
			// Both bodies are made dynamic before each hit, so a kinematic body afterwards means
			// GotHitBy threw that kart. Ice and Dropbox(Clone) throw neither kart. The AI kart is
			// also thrown by the player's own names ending in Kart3(Clone).
			kart.rigidbody.isKinematic = ai.rigidbody.isKinematic = false;
			kart.GotHitBy(name);
			ai.GotHitBy(name);
			Assert.Equal(thrown.Contains(name), kart.rigidbody.isKinematic);
			Assert.Equal(thrown.Contains(name) || name.EndsWith("Kart3(Clone)"), ai.rigidbody.isKinematic);
		}
		Host.Do("wait 5");
		Host.NoErrors();
	}

	[Fact]
	public void UseWeaponSpawnsEachWeaponAndTheStrongerOneAtAFullBattery()
	{
		// Each row covers one shooter and battery pair: the kart at 0, the kart at 10, the AI at
		// 0, the AI at 10. Each weapon becomes the names it spawned, then "+n" for the nitro
		// gained, "glitch" if the other kart went kinematic, and " far" if any spawn sits over 50
		// units away. For example, NOS gives "+3" at battery 0 and "+7" at 10.
		string[] weapons = { "TNT", "NOS", "Cooldown", "Bomb", "Ice", "Fire", "Glitch", "Oil", "FryingPan", "Glue" };
		string[] expected =
		{
			"TNT;+3;NK_NukeKart3(Clone);Bomb;Ice;Fire;glitch;Oil(Clone);FryingPan(Clone);Glue(Clone)",
			"Nitro;+7;NK_NukeKart3(Clone);BigBomb;IceMax(Clone);BigFireKart3(Clone);glitch;OilMax(Clone);FryingPanMax(Clone);GlueMax(Clone)",
			"TNT;+3;NK_Nuke;Bomb;Ice;Fire;glitch;Oil(Clone);FryingPan(Clone);Glue(Clone)",
			"Nitro;+7;NK_Nuke;BigBomb;IceWall;BigFire;glitch;OilMax(Clone);FryingPanMax(Clone);GlueMax(Clone)",
		};
		Race("sft_td", Arcade);
		Kart kart = Of<Kart>("Kart3(Clone)");
		AIKart ai = Of<AIKart>("AI_Kart0(Clone)");
		int row = 0;
		foreach (MonoBehaviour shooter in new MonoBehaviour[] { kart, ai })
			foreach (int battery in new[] { 0, 10 })
				Assert.Equal(expected[row++], string.Join(";", weapons.Select(weapon =>
				{
					// dynamic reaches battery, nos, AddWeapon and UseWeapon on both Kart and
					// AIKart by name.
					dynamic it = shooter;
					Rigidbody other = shooter == kart ? ai.rigidbody : kart.rigidbody;
					Object[] before = Objects();
					other.isKinematic = false;
					it.battery = battery;
					it.AddWeapon(weapon);
					float nos = it.nos;
					// nos is read straight after StartCoroutine, so only what the coroutine does
					// before its first yield counts toward "+n".
					shooter.StartCoroutine((IEnumerator)it.UseWeapon(weapon));
					float more = it.nos - nos;
					Object[] spawned = Objects().Except(before).ToArray();
					bool far = spawned.Any(o => Vector3.Distance(((Component)o).transform.position, shooter.transform.position) > 50);
					return string.Join(",", spawned.Select(o => o.name).Distinct()) + (more > 0 ? "+" + more : "") + (other.isKinematic ? "glitch" : "") + (far ? " far" : "");
				})));
		Host.Do("wait 7");
		Host.NoErrors();
	}

	/// <summary>
	/// Snapshots the weapon names, whether Vader exists, and for each kart its nos, enabled,
	/// inverseMode, isKinematic and, for AI karts, retardnessOffset. A special passes when any of
	/// these has changed.
	/// </summary>
	static string State() => string.Join(",", Weapons()) + (GameObject.Find("Vader") ? "Vader" : "") + string.Join(",",
		Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b is Kart || b is AIKart).Select(b =>
		{
			dynamic k = b;
			return (int)k.nos + " " + k.enabled + k.inverseMode + b.rigidbody.isKinematic + (b is AIKart ? k.retardnessOffset : 0);
		}));

	[Fact]
	public void EverySpecialActsForThePlayerAndForAnAIKart()
	{
		foreach (string name in new[] { "Kart3(Clone)", "AI_Kart0(Clone)" })
			for (int special = 0; special < 17; special++)
			{
				Race("sft_td", Arcade);
				Host.Do("wait 10.5");
				dynamic kart = GameObject.Find(name).GetComponent(name.StartsWith("AI") ? typeof(AIKart) : typeof(Kart));
				// The values 0 to 16 are cast to MainPowerUp. Seed 6 is set just before UseSpecial
				// so a random special picks the same way each run.
				kart.rechargeablePowerUp = (MainPowerUp)special;
				string before = State();
				UnityEngine.Random.seed = 6;
				kart.UseSpecial();
				Host.Do("wait 0.1");
				Assert.True(before != State(), name + " " + special);
				// The 12 s wait lets the special's effects finish before the error check.
				Host.Do("wait 12");
				Host.NoErrors();
			}
	}

	[Fact]
	public void TheBossThrowsOneOfItsWeaponsEveryThrowRateSeconds()
	{
		Race("sft_boss", null, Career);
		int first = Weapons().Length;
		// The loop polls every 0.02 s, for up to 6 s, until the first throw. Then nothing may be
		// thrown in 4.9 s, and another throw must come within 0.2 s more, which places the gap
		// near 5 s.
		for (int i = 0; i < 300 && Weapons().Length == first; i++) Host.Do("wait 0.02");
		int second = Weapons().Length;
		Host.Do("wait 4.9");
		Assert.Equal(second, Weapons().Length);
		Host.Do("wait 0.2");
		Assert.True(first > 0 && second > first && Weapons().Length > second);
		Host.NoErrors();
	}
}
