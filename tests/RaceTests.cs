/*
 * Races on the example's track scenes, started with the prefs the menus leave (Main's fxl,
 * chrbnx and chachv, the arcade chooser's chrac and nhtmd, a career's chinf); then the rules the
 * race rests on: lap counting and ranks, GM.Finished's rewards and unlocks, CoreGUI's roulette
 * and recharge.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Index 2 is the money, 500, which the win tests expect to rise by the purse.
	/// </summary>
	static readonly int[] Career = { 4, 2, 500, 0, 3, 1, 0, 0, 0, 0 };

	// chrac = [character, power-up, laps, mode, difficulty, players]; the cutscene is skipped (or played out) and the countdown run.
	static void Race(string level, int[] chrac, int[] chinf = null, bool night = false, bool skip = true)
	{
		Host.Fresh();
		PlayerPrefsX.SetFloatArray("fxl", new float[] { 1, 3, 0.8f, 1, 1, 5, 0, 1, 0, 0 });
		PlayerPrefsX.SetBoolArray("chrbnx", new bool[40]);
		PlayerPrefsX.SetStringArray("chachv", Enumerable.Repeat("null", 40).ToArray());
		if (chrac != null) PlayerPrefsX.SetIntArray("chrac", chrac);
		PlayerPrefsX.SetBool("nhtmd", night);
		if (chinf != null) { PlayerPrefsX.SetIntArray("chinf", chinf.Concat(new int[30]).ToArray()); PlayerPrefsX.SetBoolArray("chrtrx", new bool[40]); }
		Engine.Start(level);
		// With skip false, a 4 s wait replaces Space, so the cutscene plays out before the
		// countdown.
		Host.Do(skip ? "key Space" : "wait 4", "wait 4");
	}

	static void Laps(int laps, string by = "")
	{
		// One lap is Waypoint1 through Waypoint4, then Waypoint_Start. A by of " by NAME" drives
		// that kart instead of the player.
		for (int i = 0; i < laps; i++)
			Host.Do("enter Waypoint1" + by, "enter Waypoint2" + by, "enter Waypoint3" + by, "enter Waypoint4" + by, "enter Waypoint_Start" + by);
	}

	[Fact]
	public void ArcadeRaceCountsDownOnceLapsFinishesAndQuitsToMain()
	{
		// Players 4 means three opponents. race_sfx1 must sound only once when the cutscene plays
		// out. Quitting to Main removes chrac.
		Race("sft_td", new[] { 3, 0, 2, 0, 2, 4 }, skip: false);
		Assert.True(Host.Logged("GUI: Track 1") && Host.Logged("GUI: 1 / 2"));
		Assert.Equal(1, Host.Count("Sound: race_sfx1"));
		Assert.Contains("opponents = [AI_Kart0(Clone), AI_Kart1(Clone), AI_Kart2(Clone)]", Host.Inspect("Main Camera"));
		Laps(2);
		Host.Do("wait 1");
		Assert.True(Host.Logged("GUI: Times on Track 1") && Host.Logged("GUI: Lap 2 : 00:00.10") && Host.Logged("GUI: Total : "));
		Host.Do("click Quit", "wait 4");
		Assert.True(Host.Logged("Loaded level: Main"));
		Assert.False(PlayerPrefs.HasKey("chrac"));
		Host.NoErrors();
	}

	[Fact]
	public void TimeTrialListsEachLapAloneWithoutPowerUps()
	{
		// Mode 1 is time trial: no opponents and no Pickupable. Each lap is listed as it ends.
		Race("sac_gc", new[] { 5, 0, 2, 1, 2, 4 });
		Assert.Contains("opponents = []", Host.Inspect("Main Camera"));
		Assert.False(GameObject.Find("Pickupable"));
		Laps(1);
		Assert.True(Host.Logged("GUI: Lap 1 : "));
		Laps(1);
		Host.Do("wait 1");
		Assert.True(Host.Logged("GUI: Times on Track 6") && Host.Logged("GUI: x 0"));
		Host.NoErrors();
	}

	[Fact]
	public void DriftScoresSidewaysSpeedAndOverAHundredThousandUnlocksKyle()
	{
		Race("sft_cvr", new[] { 2, 0, 1, 2, 2, 4 });
		Assert.True(Host.Logged("GUI: Gold : 5000 | Silver : 3000 | Bronze : 1500"));
		// Sideways speed 30 for 9 s must score 108000. That is over 100000, so it unlocks
		// chrbnx[19].
		Host.Do("velocity 30 0 0", "wait 9", "velocity 0 0 0");
		Assert.True(Host.Logged("GUI: DRIFT Score : 108000"));
		Laps(1);
		Host.Do("wait 1");
		Assert.True(Host.Logged("Sound: win") && Host.Logged("GUI: Drift score : 108000"));
		Assert.True(PlayerPrefsX.GetBoolArray("chrbnx")[19]);
		Host.NoErrors();
		// The easiest difficulty halves the medal scores instead of zeroing them.
		Race("sft_cvr", new[] { 2, 0, 1, 2, 1, 4 });
		Assert.True(Host.Logged("GUI: Gold : 2500 | Silver : 1500 | Bronze : 750"));
	}

	[Fact]
	public void AxesDriveTheFrontWheelsAndKeysBrakeRespawnSwitchLookAndBurnNitro()
	{
		Race("sft_rr", new[] { 3, 0, 3, 0, 2, 4 });
		// Vertical drives Wheel0, Horizontal steers Wheel1 by 8, and Space brakes Wheel2 with
		// 1000.
		Host.Do("axis Vertical 1", "axis Horizontal 1", "hold Space", "wait 0.1");
		Assert.Contains("motorTorque = 300", Host.Inspect("Wheel0"));
		Assert.Contains("steerAngle = 8", Host.Inspect("Wheel1"));
		Assert.Contains("brakeTorque = 1000", Host.Inspect("Wheel2"));
		// After Waypoint1, R twice puts the kart at (69.1, 15.0, 95.1). Holding L with Alpha2
		// turns AudioPosser to yaw 252 and moves the camera.
		Host.Do("release Space", "enter Waypoint1", "key R", "key R", "key Alpha2", "hold L", "wait 0.1");
		Assert.StartsWith("Kart3(Clone) at (69.1, 15.0, 95.1)", Host.Inspect("Kart3(Clone)"));
		Assert.Contains("rotation (-0.0, 252.0, 0.0)", Host.Inspect("AudioPosser"));
		Assert.Contains("Main Camera at (70.0, 16.5, 95.4)", Host.Inspect("Main Camera"));
		// One second of LeftShift must leave nos at 159.9 and a field of view of 78. Five more
		// seconds drive nos below zero and restore 60, and kart_sfx1 plays once.
		Host.Do("key Alpha1", "release L", "hold LeftShift", "wait 1");
		Assert.Contains("nos = 159.9", Host.Inspect("Kart3(Clone)"));
		Assert.Contains("fieldOfView = 78", Host.Inspect("Main Camera"));
		Host.Do("wait 5");
		Assert.Contains("nos = -", Host.Inspect("Kart3(Clone)"));
		Assert.Contains("fieldOfView = 60", Host.Inspect("Main Camera"));
		Assert.Equal(1, Host.Count("Sound: kart_sfx1"));
		Host.NoErrors();
	}

	[Fact]
	public void HudShowsLapTimeSpeedBatteryNitroAndWrongWay()
	{
		Race("sft_td", new[] { 3, 0, 3, 0, 2, 4 });
		// Forward speed 20 shows 20 Kmh. Driving backwards shows WRONG WAY! and plays hud_sfx2.
		Host.Do("velocity 0 0 20", "wait 0.1");
		Assert.True(Host.Logged("GUI: 1 / 3") && Host.Logged("GUI: 00:00.10") && Host.Logged("GUI: 20 Kmh") && Host.Logged("GUI: 0 x") && Host.Logged("GUI: Nitros"));
		Assert.False(Host.Logged("WRONG WAY!"));
		Host.Do("velocity 0 0 -20", "wait 0.1");
		Assert.True(Host.Logged("GUI: WRONG WAY!") && Host.Logged("Sound: hud_sfx2"));
		// A HUD with 13 textures has no vignette.
		GameObject hud = Engine.Prefab("HUD");
		((CoreGUI)hud.AddComponent(typeof(CoreGUI))).textures = new Texture[13];
		// A HUD given 13 textures must start without logging an error.
		UnityEngine.Object.Instantiate(hud, Vector3.zero, Quaternion.identity);
		Host.NoErrors();
	}

	[Fact]
	public void PauseStopsTimeOffersSettingsAndAsksBeforeLeaving()
	{
		Race("sft_td", null, Career);
		// Escape stops time, and the pause menu offers the career's Back to the portal.
		Host.Do("key Escape", "wait 0.5");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Host.Logged("GUI: Back to the portal") && Host.Logged("GUI: Restart"));
		Host.Do("click Settings", "click Increase", "click Save");
		Assert.Equal(4f, PlayerPrefsX.GetFloatArray("fxl")[1]);
		// Main Menu asks Are you sure ?, No declines, and Escape resumes at time scale 1.
		Host.Do("click Main Menu", "click No", "key Escape");
		Assert.True(Host.Logged("GUI: Are you sure ?"));
		Assert.Equal(1f, Time.timeScale);
		Host.NoErrors();
		// Shadows as saved: on from the start, and kept off by a later save.
		Assert.Equal(LightShadows.Hard, ((Light)GameObject.Find("GI_Light").GetComponent(typeof(Light))).shadows);
		// fxl[3] = 0 turns shadows off. Restarting without Fresh and saving from the pause menu
		// must keep the 0.
		PlayerPrefsX.SetFloatArray("fxl", new float[] { 1, 3, 0.8f, 0, 1, 5, 0, 1, 0, 0 });
		Engine.Reset();
		Engine.Start("sft_td");
		Host.Do("key Space", "wait 4", "key Escape", "wait 0.5", "click Settings", "click Save");
		Assert.Equal(0f, PlayerPrefsX.GetFloatArray("fxl")[3]);
	}

	[Fact]
	public void ScreenshotWritesOnePictureASecondAndFlashes()
	{
		Race("sft_td", new[] { 3, 0, 3, 0, 2, 4 });
		int before = Directory.Exists("DCIM") ? Directory.GetFiles("DCIM").Length : 0;
		// Two presses in the same frame write only one picture, play race_sfx2 once and leave
		// CSader.
		Host.Do("button Take A Picture", "button Take A Picture", "wait 0.6");
		Assert.Equal(before + 1, Directory.GetFiles("DCIM").Length);
		Assert.Equal(1, Host.Count("Sound: race_sfx2"));
		Assert.NotNull(GameObject.Find("CSader"));
		Host.NoErrors();
	}

	[Fact]
	public void NightModeSoundsTheNightAndLightsTheCars()
	{
		// nhtmd true brings crickets, an enabled CarLight, a night reflection and dark blue fog.
		Race("sft_td", new[] { 3, 0, 3, 0, 2, 4 }, null, true);
		Assert.True(Host.Logged("Sound: crickets"));
		Assert.Contains("  Light\n", Host.Inspect("CarLight").Replace("\r", ""));
		Assert.Contains("reflection = night", Host.Inspect("Main Camera"));
		Assert.Equal(new Color(0.05f, 0.05f, 0.2f), RenderSettings.fogColor);
		Host.NoErrors();
	}

	static void Finish(int laps, string by = "")
	{
		Laps(laps, by);
		Host.Do("wait 1");
		Host.NoErrors();
	}

	[Fact]
	public void CheckpointsCountOncePerLapInOrderAndRanksComeFromEachLapsTable()
	{
		// Players 2 gives one opponent. Waypoint1 counts once, and Waypoint_Start or Waypoint3 out
		// of order count nothing, so the kart stays at waypoint 2 on lap 1.
		Race("sft_td", new[] { 3, 0, 3, 0, 2, 2 });
		Host.Do("enter Waypoint1", "enter Waypoint1", "enter Waypoint_Start", "enter Waypoint3");
		string kart = Host.Inspect("Kart3(Clone)");
		Assert.True(kart.Contains("currentWaypoint = 2") && kart.Contains("currentLap = 1") && kart.Contains("nextWaypoint = Waypoint2"));
		Race("sft_td", new[] { 3, 0, 3, 0, 2, 2 });
		Assert.Contains("currentRank = 1", Host.Inspect("Kart3(Clone)"));
		// Pickup entries change the ranks: the AI kart's takes first place and the player's takes
		// it back. After a full lap the player ranks 1 and AI_Kart0 ranks 2.
		Host.Do("enter BatteryPickup by AI_Kart0(Clone)", "wait 0.1");
		Assert.Contains("currentRank = 2", Host.Inspect("Kart3(Clone)"));
		Host.Do("enter NosPickup", "wait 0.1");
		Assert.Contains("currentRank = 1", Host.Inspect("Kart3(Clone)"));
		Host.Do("enter BatteryPickup by AI_Kart0(Clone)", "enter Waypoint1", "enter Waypoint2", "enter Waypoint3", "enter Waypoint4", "enter Waypoint_Start", "wait 0.1");
		Assert.True(Host.Inspect("Kart3(Clone)").Contains("currentRank = 1") && Host.Inspect("AI_Kart0(Clone)").Contains("currentRank = 2"));
		Host.NoErrors();
	}

	[Fact]
	public void ArcadeAndDriftPayTheCareerPurseOnlyForAWin()
	{
		// Race resets the prefs each time, so money starts at 500. A career win pays 24 and leaves
		// 524. A loss plays lose and keeps 500. An arcade win without chinf creates no chinf.
		Race("sft_rr", new[] { 3, 0, 1, 0, 2, 2 }, Career);
		Finish(1);
		Assert.Equal(524, PlayerPrefsX.GetIntArray("chinf")[2]);
		Assert.True(Host.Logged("GUI: x 24"));
		Race("sft_rr", new[] { 3, 0, 1, 0, 2, 2 }, Career);
		Finish(1, " by AI_Kart0(Clone)");
		Finish(1);
		Assert.True(Host.Logged("Sound: lose"));
		Assert.Equal(500, PlayerPrefsX.GetIntArray("chinf")[2]);
		Race("sft_rr", new[] { 3, 0, 1, 0, 2, 2 });
		Finish(1);
		Assert.True(Host.Logged("Sound: win"));
		Assert.False(PlayerPrefs.HasKey("chinf"));
		// Mode 2 drift on sft_cvr with no drifting loses and pays nothing.
		Race("sft_cvr", new[] { 3, 0, 1, 2, 2, 2 }, Career);
		Finish(1);
		Assert.True(Host.Logged("Sound: lose"));
		Assert.Equal(500, PlayerPrefsX.GetIntArray("chinf")[2]);
	}

	[Fact]
	public void CareerRacesGiveTrophiesTracksRicoAndBossTickets()
	{
		Race("sft_as", null, Career);
		// Three laps on sft_as set chinf[1] to 3 and money from 500 to 680, and mark index 4 in
		// chrtrx and chfrk.
		Finish(3);
		int[] info = PlayerPrefsX.GetIntArray("chinf");
		Assert.Equal((3, 680), (info[1], info[2]));
		Assert.True(PlayerPrefsX.GetBoolArray("chrtrx")[4] && PlayerPrefsX.GetBoolArray("chfrk")[4]);
		Assert.True(Host.Logged("GUI: Lap 2 : 00:00.10") && Host.Logged("GUI: Lap 3 : 00:00.10"));
		Race("s32_rico", null, Career);
		Finish(3);
		Assert.True(PlayerPrefsX.GetBoolArray("chrbnx")[14]);
		Race("sft_boss", null, Career);
		// The boss win sets chinf[5] to 2, raises money from 500 to 760, and marks the first two
		// chrbbs entries.
		Finish(3);
		info = PlayerPrefsX.GetIntArray("chinf");
		Assert.Equal((2, 760), (info[5], info[2]));
		Assert.True(PlayerPrefsX.GetBoolArray("chrbbs")[0] && PlayerPrefsX.GetBoolArray("chrbbs")[1]);
	}

	[Fact]
	public void RouletteLetsTheWeaponFireAfterThreeSecondsAndTheSpecialWaitsForTheRecharge()
	{
		Race("sft_td", new[] { 3, 1, 3, 0, 2, 2 });
		// After 44 s the recharge is not done, so Q plays no kart_sfx2. One second later, two Qs
		// play it once.
		Host.Do("key Q", "wait 44");
		Host.Do("key Q");
		Assert.Equal(0, Host.Count("Sound: kart_sfx2"));
		Host.Do("wait 1", "key Q", "key Q");
		Assert.Equal(1, Host.Count("Sound: kart_sfx2"));
		// Entering WeaponBox2 during the roulette picks up nothing. E at 1 s does nothing either,
		// so hud_sfx1 sounds only after the roulette ends. Then E fires and WeaponBox3 is picked
		// up.
		Host.Do("enter WeaponBox1", "wait 1", "key E", "enter WeaponBox2");
		Assert.Equal(1, Host.Count("Sound: pickup_Pickup"));
		Host.Do("wait 2.5");
		Assert.Equal(1, Host.Count("Sound: hud_sfx1"));
		Host.Do("key E", "enter WeaponBox3");
		Assert.Equal(2, Host.Count("Sound: pickup_Pickup"));
		Host.NoErrors();
	}
}
