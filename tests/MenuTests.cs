/*
 * The menu hub (scene Main), driven by the example's commands as typed.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// Main after its first frame, as the example shows it, then the commands.
	static void Hub(params string[] commands)
	{
		Host.Start("Main");
		// One 0.02 s frame lets the hub draw once before the commands run.
		Host.Do("wait 0.02");
		Host.Do(commands);
	}

	/// <summary>
	/// Entering SettingsPortal and pressing E opens the settings menu. The given commands run
	/// inside it.
	/// </summary>
	static void Settings(params string[] commands) => Hub(new[] { "enter SettingsPortal", "key E" }.Concat(commands).ToArray());

	/// <summary>
	/// Only the last GUI frame's texts are searched, so after a click that changes screens the
	/// tests wait 0.02 s before calling Shown.
	/// </summary>
	static bool Shown(string text) => HostGui.LastFrameTexts.Any(t => t.Contains(text));

	[Fact]
	public void SettingsSaveWritesTheQualityAndReturnDoesNot()
	{
		// Increase raises the quality from 3 to 4 and Save writes it. Reopening with E, two
		// Decreases and Return must leave the saved 4.
		Settings("click Increase", "click Save");
		Assert.Equal(4f, PlayerPrefsX.GetFloatArray("fxl")[1]);
		Host.Do("key E", "click Decrease", "click Decrease", "click Return");
		Assert.Equal(4f, PlayerPrefsX.GetFloatArray("fxl")[1]);
		Host.NoErrors();
	}

	[Fact]
	public void InformationShowsEachTabAndReturnsToSettings()
	{
		Settings("click Information", "click Help");
		Assert.True(Shown("[Space] to handbrake"));
		Host.Do("click System Info");
		Assert.True(Shown("Shader Model : Pixel Shader 3"));
		Host.Do("click Credits");
		Assert.True(Shown("Casts"));
		Host.Do("click Return", "wait 0.02");
		Assert.True(Shown("Quality"));
		Host.NoErrors();
	}

	[Fact]
	public void DeleteUserDataAsksThenDeletesTheSaveAndQuits()
	{
		// No returns to the settings screen without quitting. Yes removes fxl, chrbnx and chrtrx
		// and requests a quit.
		Settings("click Delete User Data", "click No", "wait 0.02");
		Assert.True(Shown("Quality"));
		Assert.False(Engine.QuitRequested);
		Host.Do("click Delete User Data", "click Yes");
		Assert.True(Engine.QuitRequested);
		Assert.False(PlayerPrefs.HasKey("fxl") || PlayerPrefs.HasKey("chrbnx") || PlayerPrefs.HasKey("chrtrx"));
		Host.NoErrors();
	}

	[Fact]
	public void MusicPlayerPicksPlaysAndStops()
	{
		// After >>, choosing Song 2 plays music1. After Stop and << twice, Song 3 is shown, and
		// Return plays music0.
		Settings("click Musics", "click >>", "click Song 2");
		Assert.Equal("Sound: music1", Engine.Log.Last(l => l.StartsWith("Sound: music")));
		Host.Do("click Stop", "click <<", "click <<", "wait 0.02");
		Assert.True(Shown("Song 3"));
		Host.Do("click Return");
		Assert.Equal("Sound: music0", Engine.Log.Last(l => l.StartsWith("Sound: music")));
		Host.NoErrors();
	}

	[Fact]
	public void ExitAsksNoPutsTheKartBackAndYesQuits()
	{
		// Answering No puts the kart back at Spawn, enabled again.
		Hub("enter ExitPortal", "wait 1", "click No");
		Kart kart = (Kart)Object.FindObjectOfType(typeof(Kart));
		Assert.True(kart.enabled);
		Assert.Equal(GameObject.Find("Spawn").transform.position, kart.transform.position);
		Host.Do("enter ExitPortal", "wait 1", "click Yes");
		Assert.True(Engine.QuitRequested);
		Host.NoErrors();
	}

	[Fact]
	public void ArcadeSkipsLockedCharactersSavesTheChoiceAndLoadsTheTrack()
	{
		// The second start, which counts the tracks that the first saved.
		Hub();
		// Engine.Reset without Fresh keeps the prefs that the first start wrote, which the arcade
		// chooser needs to show 20 / 20.
		Engine.Reset();
		Engine.Start("Main");
		Host.Do("wait 0.02", "enter ArcadePortal", "wait 1", "axis Horizontal 1", "wait 0.2", "axis Horizontal 0", "key Return", "wait 2.5");
		Assert.True(Shown("20 / 20") && Shown("Win Drift Challenge"));
		Assert.False(Host.Logged("Choose your powerup!"));
		// Left once more, then Return, opens the next choice, and the < click shows Cube Tires.
		// The two > clicks and Return confirm, and chrac must then begin 0, 1, 3, 0, 2, 8.
		Host.Do("axis Horizontal -1", "wait 0.2", "axis Horizontal 0", "key Return", "wait 2.5", "axis Horizontal -1", "wait 0.2", "axis Horizontal 0", "click <", "wait 0.02");
		Assert.True(Shown("Cube Tires"));
		Host.Do("click >", "click >", "key Return", "wait 4");
		Assert.Equal(new[] { 0, 1, 3, 0, 2, 8 }, PlayerPrefsX.GetIntArray("chrac").Take(6));
		Assert.True(Host.Logged("Loaded level: sft_as"));
		Host.NoErrors();
	}

	[Fact]
	public void TimeTrialSavesModeOneAndLoadsTheTrack()
	{
		// Choosing time trial must save 1 at chrac index 3, the mode.
		Hub("enter TimeTrialPortal", "wait 1", "key Return", "wait 2.5", "axis Horizontal 1", "wait 0.2", "axis Horizontal 0", "key Return", "wait 4");
		Assert.Equal(1, PlayerPrefsX.GetIntArray("chrac")[3]);
		Assert.True(Host.Logged("Loaded level: sft_rr"));
		Host.NoErrors();
	}

	[Fact]
	public void CareerStartsWithACharacterThenGoesToTheSavedPortal()
	{
		// Starting a career sets chinf[0] and chinf[4] to 1 and loads Awake. A second start from
		// the same prefs goes to sft_portal instead.
		Hub("enter StartPortal", "wait 1", "axis Horizontal -1", "wait 0.2", "axis Horizontal 0", "key Return", "wait 3");
		int[] info = PlayerPrefsX.GetIntArray("chinf");
		Assert.Equal((1, 1), (info[0], info[4]));
		Assert.True(Host.Logged("Loaded level: Awake"));
		Host.NoErrors();
		Engine.Reset();
		Engine.Start("Main");
		Host.Do("wait 0.02", "enter StartPortal", "wait 3");
		Assert.True(Host.Logged("Loaded level: sft_portal"));
		Host.NoErrors();
	}

	[Fact]
	public void CarViewOrbitsAndCloses()
	{
		// Alpha3 turns the orbit camera on. A scroll of 1 moves it in by zoomSpd, and a scroll of
		// 100 is clamped at minDistance from the target.
		Hub("enter ArcadePortal", "wait 1", "key Alpha3");
		GameObject camera = GameObject.Find("Main Camera");
		KeyboardOrbitJS orbit = (KeyboardOrbitJS)camera.GetComponent(typeof(KeyboardOrbitJS));
		Assert.True(orbit.enabled);
		float far = orbit.distance;
		Host.Do("axis Mouse ScrollWheel 1", "wait 0.02", "axis Mouse ScrollWheel 0");
		Assert.Equal(far - orbit.zoomSpd, orbit.distance, 3);
		Host.Do("axis Horizontal 1", "axis Mouse ScrollWheel 100", "wait 0.5", "axis Horizontal 0");
		Assert.Equal(orbit.minDistance, orbit.distance);
		Assert.Equal(orbit.minDistance, Vector3.Distance(camera.transform.position, orbit.target.position), 2);
		// Alpha2 turns the orbit off and SmoothFollow back on.
		Host.Do("key Alpha2");
		Assert.False(orbit.enabled);
		Assert.True(((SmoothFollow)camera.GetComponent(typeof(SmoothFollow))).enabled);
		Host.NoErrors();
	}
}
