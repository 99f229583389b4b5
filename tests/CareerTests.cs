/*
 * From a career as the menu saves it (`chinf`, with the menu's first-run `fxl`,
 * `chrbnx`, `chrtrx`, `chrspx` and `chachv`): the portal hubs and the story, boss, challenge and
 * championship races they load, the story pages and the credits; then PortalManager's portal
 * states, and GM.Finished's career rules (story losses, each challenge's rule, championship points).
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test writes a saved career into PlayerPrefsX through Career, starts a hub or race level
/// with Engine.Start, then drives the game with Host.Do command strings: waits, key presses, clicks
/// on GUI text and entering named objects. Results are checked in three places: engine log lines
/// (loaded levels, sounds and GUI texts, through Host.Logged), the PlayerPrefsX arrays the game
/// writes back, and the PortalManager fields on hub objects. Some tests rewrite prefs and call
/// Application.LoadLevel mid-test instead of calling Career again. Most tests call Host.NoErrors
/// after their runs.
/// </summary>
public class CareerTests
{
	/// <summary>Starts level with a saved career: chinf = character, trophies, money, world, power-up, tickets.</summary>
	static void Career(string level, int trophies, int money, int tickets, int character = 0, System.Action more = null)
	{
		Host.Fresh();
		// Default first-run arrays; in chrbnx the first 8 of 40 flags are true (indexes 0 to 7),
		// so index 8 and index 9 start false, which the championship tests rely on.
		PlayerPrefsX.SetFloatArray("fxl", new float[] { 1, 3, 1, 1, 1, 5, 0, 1, 0, 0 });
		PlayerPrefsX.SetBoolArray("chrbnx", Enumerable.Range(0, 40).Select(i => i < 8).ToArray());
		PlayerPrefsX.SetBoolArray("chrtrx", Enumerable.Range(0, 40).Select(i => i < 5).ToArray());
		PlayerPrefsX.SetBoolArray("chrspx", Enumerable.Range(0, 20).Select(i => i < 7).ToArray());
		PlayerPrefsX.SetStringArray("chachv", Enumerable.Repeat("null", 40).ToArray());
		// chinf is 40 ints with indexes 0 and 4 both set to character, 1 to trophies, 2 to money
		// and 5 to tickets; every other index, 3 included, starts at 0.
		int[] chinf = new int[40];
		chinf[0] = chinf[4] = character;
		chinf[1] = trophies;
		chinf[2] = money;
		chinf[5] = tickets;
		PlayerPrefsX.SetIntArray("chinf", chinf);
		// Runs after the defaults so its writes replace them, as when a test sets chrbnx to
		// Flags(19) and every default character flag is gone.
		more?.Invoke();
		// The level is loaded directly, so a test can start inside a race such as sft_td instead
		// of a hub.
		Engine.Start(level);
	}

	/// <summary>
	/// 50 flags, true only at the given indexes; Flags(1, 7) is true at 1 and 7 and false
	/// everywhere else.
	/// </summary>
	static bool[] Flags(params int[] set) => Enumerable.Range(0, 50).Select(set.Contains).ToArray();

	/// <summary>
	/// The tests check the played, playable and unlocked fields of this component.
	/// </summary>
	static PortalManager Portal(string name) => (PortalManager)GameObject.Find(name).GetComponent(typeof(PortalManager));

	[Fact]
	public void ArrivalSpawnsTheKartPlaysTheCutsceneThenShowsTheCareer()
	{
		// Character 4 must spawn Kart4(Clone); 6, 250 and 1 come back as the GUI's "x 6", "x 250"
		// and "x 1".
		Career("sac_portal", 6, 250, 1, character: 4);
		Host.Do("wait 0.5");
		Assert.True(GameObject.Find("ArrivalCutscene"));
		Host.Do("wait 3.5");
		Assert.False(GameObject.Find("ArrivalCutscene"));
		Assert.True(GameObject.Find("Kart4(Clone)"));
		Assert.True(Host.Logged("GUI: x 6") && Host.Logged("GUI: x 250") && Host.Logged("GUI: x 1"));
		// chinf[3] was written as 0 by Career, so reaching 1 shows the hub saved it.
		Assert.Equal(1, PlayerPrefsX.GetIntArray("chinf")[3]);
		Host.NoErrors();
	}

	/// <summary>The commands that drive the player kart (or OBJ) through its checkpoints for laps laps.</summary>
	static string[] Laps(int laps, string by = "") =>
		Enumerable.Range(0, laps).SelectMany(_ => new[] { "Waypoint1", "Waypoint2", "Waypoint3", "Waypoint4", "Waypoint_Start" }).Select(w => "enter " + w + by).ToArray();

	/// <summary>Drives into a hub portal, skips the race's cutscene and runs the countdown.</summary>
	static void Join(string portal) => Host.Do("wait 3.5", "enter " + portal, "enter " + portal + "/Match", "wait 3", "key Space", "wait 4");

	/// <summary>
	/// Reads chinf afresh on each call, since the game rewrites it while a test runs.
	/// </summary>
	static int[] Info() => PlayerPrefsX.GetIntArray("chinf");

	[Fact]
	public void AStoryRaceWonGivesATrophyMoneyAndMarksThePortalPlayed()
	{
		Career("sft_portal", 0, 0, 0);
		Join("Portal1");
		Host.Do(Laps(3));
		Host.Do("wait 1", "click Back to the Portal", "wait 7");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join the race.") && Host.Logged("Loaded level: sft_td") && Host.Logged("GUI: x 100"));
		// From 0 trophies and 0 money, one win gives 1 trophy and 100 money.
		Assert.Equal((1, 100), (Info()[1], Info()[2]));
		Assert.True(PlayerPrefsX.GetBoolArray("chfrk")[0] && Portal("Portal1").played && Portal("Portal2").playable);
		Host.NoErrors();
	}

	[Fact]
	public void TheBossRaceLostIsOfferedAgainAndWonGivesATicketMoneyAndFlags()
	{
		// Five trophies make the boss offer appear after the 9 second wait without entering a
		// portal.
		Career("sft_portal", 5, 0, 0);
		Host.Do("wait 9", "click Go Ahead!", "wait 3", "key Space", "wait 4");
		// AI_Kart8 finishes its three laps first, so the player's own laps come second and lose.
		Host.Do(Laps(3, " by AI_Kart8(Clone)"));
		Host.Do(Laps(3));
		Host.Do("wait 1", "click Back to the Portal", "wait 12");
		Assert.True(Host.Logged("GUI: So you beat every race here. Let's see you beat me!") && Host.Logged("Sound: lose"));
		// The lost boss race leaves tickets at 0; the win after the retry raises them to 1 and
		// money from 0 to 260.
		Assert.Equal(0, Info()[5]);
		Host.Do("click Go Ahead!", "wait 3", "key Space", "wait 4");
		Host.Do(Laps(3));
		Host.Do("wait 1");
		Assert.Equal(2, Engine.Log.Count(line => line == "Loaded level: sft_boss"));
		Assert.Equal((1, 260), (Info()[5], Info()[2]));
		Assert.Equal(new[] { true, true, false }, PlayerPrefsX.GetBoolArray("chrbbs").Take(3));
		Host.NoErrors();
	}

	[Fact]
	public void WithSixTicketsAPortalIsAChallengeThatLocksOnceDone()
	{
		// With six tickets Portal1 is a challenge; it writes chrchx, whose first three values the
		// next lines check.
		Career("sft_portal", 30, 500, 6);
		Join("Portal1");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join Hummingbird Challenge") && Host.Logged("GUI: Beat Vertex's time @ 01:00.00"));
		Assert.Equal(new[] { 0, 2, 3 }, PlayerPrefsX.GetIntArray("chrchx").Take(3));
		Host.Do(Laps(3));
		Host.Do("wait 1", "click Back to the Portal", "wait 7");
		Assert.True(Host.Logged("GUI: Mission Success! ") && Host.Logged("GUI: x 0"));
		// The finished challenge sets chrchl[0], and that flag locks Portal1.
		Assert.True(PlayerPrefsX.GetBoolArray("chrchl")[0] && !Portal("Portal1").unlocked);
		Host.NoErrors();
	}

	[Fact]
	public void TheChampionshipRacesItsFiveTracksAndEnoughPointsUnlockItsCharacter()
	{
		// Five chrchl flags are set here, enough to open this hub's championship portal.
		Career("sac_portal", 30, 0, 6, more: () => PlayerPrefsX.SetBoolArray("chrchl", Flags(1, 7, 11, 16, 26)));
		Join("Championship");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join GreenDiamond Championship"));
		Assert.Equal(new[] { "sft_rr", "sac_kt", "shh_gv", "stj_nf", "s64_cb", "sac_portal" }, PlayerPrefsX.GetStringArray("chrcooh"));
		// Five races won in a row; each of the first four offers Next Race and the fifth returns
		// to the hub, giving 5 x 100 = 500 points against the 400 needed.
		for (int race = 0; race < 5; race++)
		{
			Host.Do(Laps(3));
			Host.Do("wait 1", race < 4 ? "click Next Race" : "click Back to the Portal", "wait 4", "key Space", "wait 4");
		}
		Assert.True(Host.Logged("GUI: Championship Score : 500 / 400") && Host.Logged("GUI: Neville Has joined you!"));
		// chrbnx[9] started false, so it shows the championship unlocked a new character.
		Assert.True(Host.Logged("Loaded level: s64_cb") && PlayerPrefsX.GetBoolArray("chrbnx")[9]);
		Assert.False(Portal("Championship").unlocked);
		Host.NoErrors();
	}

	[Fact]
	public void WithItsTicketsTheTransporterPlaysTheExitAndLoadsTheNextWorld()
	{
		// One ticket is enough for the transporter here; with 0 tickets the same trip is refused.
		Career("sft_portal", 0, 0, 1);
		Host.Do("wait 3.5", "enter Transporter", "key E", "wait 5");
		Assert.True(Host.Logged("GUI: [E], [Space], [Enter] to go to Frosted Wolf"));
		Assert.True(Host.Logged("Sound: ExitCutscene"));
		Assert.True(Host.Logged("Loaded level: sac_portal"));
		Host.NoErrors();
	}

	[Fact]
	public void PeterSellsOnlyWhatTheMoneyPaysFor()
	{
		// Money traces as 3000, minus 2000 for the engine, leaves 1000; the 1500 power-up is then
		// too dear and not bought, and the 1000 NOS brings money to 0 with chinf[9] at 300.
		Career("sft_portal", 0, 3000, 0);
		Host.Do("wait 3.5", "enter Peter", "key E", "wait 4", "click Upgrade Engine", "wait 0.02");
		Assert.Contains("Speed : 11 HP", HostGui.LastFrameTexts);
		Host.Do("click Buy Bored Engine @ $ 2000", "wait 0.02");
		Assert.Contains("Speed : 13 HP", HostGui.LastFrameTexts);
		Host.Do("click Return", "click Rechargeable Powerups", "click >", "click Buy ($ 1500)");
		Assert.Equal(1000, PlayerPrefsX.GetIntArray("chinf")[2]);
		Assert.False(PlayerPrefsX.GetBoolArray("chrskl")[1]);
		Host.Do("click Return", "click Upgrade Engine", "click Buy NOS 300 @ $ 1000");
		int[] chinf = PlayerPrefsX.GetIntArray("chinf");
		Assert.Equal(0, chinf[2]);
		Assert.Equal(300, chinf[9]);
		Host.NoErrors();
	}

	[Fact]
	public void InTheLastWorldPeterSellsTheFlashdriveAndReleasesRico()
	{
		// The flashdrive costs 20000 of the 30000 and raises tickets from 6 to 7; the remaining
		// 10000 pays for Rico's release.
		Career("s32_portal", 30, 30000, 6);
		Host.Do("wait 3.5", "enter Peter", "key E", "wait 4", "click Buy Flashdrive of Wisdom @ $20,000");
		int[] chinf = PlayerPrefsX.GetIntArray("chinf");
		Assert.Equal(7, chinf[5]);
		Assert.Equal(10000, chinf[2]);
		Host.Do("click Release Rico Phalanx @ $10,000", "wait 12");
		Assert.True(Host.Logged("Loaded level: s32_rico"));
		Host.NoErrors();
	}

	[Fact]
	public void KyleTypesHisTextThenGoAheadLoadsHisDestinationUntilHeIsUnlocked()
	{
		Career("sft_portal", 0, 0, 0);
		Host.Do("wait 3.5", "enter Kyle", "key E", "wait 0.5", "key E", "wait 5");
		Assert.Contains("Beat my drift score of 100,000 in the arcade and I'll race for you.", HostGui.LastFrameTexts);
		Host.Do("click Go Ahead!", "wait 3");
		Assert.True(Host.Logged("Loaded level: Main"));
		Host.NoErrors();
		// Career runs again inside the test; with only chrbnx[19] set, Kyle is no longer in the
		// hub.
		Career("sft_portal", 0, 0, 0, more: () => PlayerPrefsX.SetBoolArray("chrbnx", Flags(19)));
		Host.Do("wait 0.1");
		Assert.False(GameObject.Find("Kyle"));
	}

	[Fact]
	public void StoryPagesTurnAndTheLastPageReturnsToTheFirstHub()
	{
		Career("Awake", 0, 0, 0);
		for (int i = 0; i < 6; i++) Host.Do("key RightArrow", "wait 0.3");
		// Turning back and forward again checks both arrows before Return; the page shown must end
		// as page5.
		Host.Do("key LeftArrow", "wait 0.3", "key RightArrow", "wait 0.3");
		Assert.Equal("page5", GameObject.Find("TXT").guiTexture.texture.name);
		Host.Do("click Return", "wait 4");
		Assert.True(Host.Logged("Loaded level: sft_portal"));
		Host.NoErrors();
	}

	[Fact]
	public void TheLastTransporterLeadsToTheCreditsWhichReturnToTheS64Hub()
	{
		// Seven tickets take the last transporter to the credits rather than another world.
		Career("s32_portal", 30, 0, 7);
		Host.Do("wait 3.5", "enter Transporter", "key E", "wait 5");
		Assert.True(Host.Logged("Loaded level: Credits"));
		Host.Do("wait 24");
		Assert.True(Host.Logged("Loaded level: s64_portal"));
		Assert.True(Host.Logged("Sound: AlternativeCutscene"));
		Assert.False(PlayerPrefs.HasKey("altv"));
		Host.NoErrors();
	}

	[Fact]
	public void PortalsAreLockedPlayedChallengesOrChampionshipsByTheCareer()
	{
		// One trophy, the first race played, no tickets.
		Career("sft_portal", 1, 0, 0, more: () => PlayerPrefsX.SetBoolArray("chfrk", Flags(0)));
		// With chfrk[0] set Portal1 is played and no longer playable, while one trophy opens only
		// Portal2.
		Host.Do("wait 3.5");
		Assert.True(Portal("Portal1").played && !Portal("Portal1").playable);
		Assert.True(Portal("Portal2").playable && !Portal("Portal3").unlocked && !Portal("Championship").unlocked);
		Host.Do("enter Portal3", "enter Portal1", "enter Portal1/Match", "enter Transporter", "key E", "wait 3");
		Assert.True(Host.Logged("GUI: You need 2 Gold coins, to enter this race"));
		Assert.True(Host.Logged("GUI: Come back again for more races."));
		Assert.True(Host.Logged("GUI: You need 1 Tickets to go to Frosted Wolf"));
		// The refused portals and transporter must load neither sft_rr nor any sac level.
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Loaded level: sft_rr") || line.StartsWith("Loaded level: sac"));

		// Six tickets: races become challenges, a done one locks; four of five keep the championship shut.
		PlayerPrefsX.SetIntArray("chinf", new[] { 0, 30, 0, 0, 0, 6 }.Concat(new int[34]).ToArray());
		PlayerPrefsX.SetBoolArray("chrchl", Flags(0, 5, 12, 18));
		Application.LoadLevel("sft_portal");
		Host.Do("wait 3.5", "enter Portal1/Match", "enter Championship/Match", "wait 3");
		Assert.False(Portal("Portal1").unlocked);
		// Locked portals start nothing, so neither challenge nor championship settings are
		// written.
		Assert.False(PlayerPrefs.HasKey("chrchx") || PlayerPrefs.HasKey("chrchm"));

		// Firefly's championship waits for its own five challenges.
		PlayerPrefsX.SetBoolArray("chrchl", Flags(3, 6, 10, 15, 20));
		Application.LoadLevel("stj_portal");
		Host.Do("wait 3.5");
		Assert.True(Portal("Championship").unlocked);

		// The last world's race portal never turns into a challenge.
		Application.LoadLevel("s32_portal");
		Host.Do("wait 3.5", "enter Portal1");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join the race."));
		Host.NoErrors();
	}

	[Fact]
	public void StoryAndChallengeRacesPayOnlyForWhatTheirRuleAsks()
	{
		// A story race lost pays nothing and leaves the track unplayed.
		Career("sft_td", 2, 500, 0);
		// AI_Kart1 finishes first, so the player's laps lose the story race.
		Host.Do("key Space", "wait 4");
		Host.Do(Laps(3, " by AI_Kart1(Clone)"));
		Host.Do(Laps(3));
		Host.Do("wait 1");
		// Trophies and money stay at the 2 and 500 that Career wrote.
		Assert.Equal((2, 500), (Info()[1], Info()[2]));
		Assert.False(PlayerPrefsX.GetBoolArray("chfrk")[0]);
		Host.NoErrors();

		// chrchx = [challenge, difficulty, laps]: each challenge by its own rule, on one lap.
		void Challenge(string level, int type, params string[] commands)
		{
			// Each call starts over through Career, so money is back at 500 and chrchx holds this
			// challenge's type with difficulty 2 and 1 lap.
			Career(level, 5, 500, 6, more: () => PlayerPrefsX.SetIntArray("chrchx", new[] { type, 2, 1 }));
			Host.Do("key Space", "wait 4");
			Host.Do(commands);
			Host.Do("wait 1");
			Host.NoErrors();
		}
		// Reads chrchl after each challenge; a flag that stays false means no pay.
		bool Done(int id) => PlayerPrefsX.GetBoolArray("chrchl")[id];
		Challenge("sft_ft", 3, "wait 67");
		Assert.True(Host.Logged("GUI: Mission Fail! ") && !Done(3));
		// Thirty GreenDiamond objects are entered and no lap is driven, which still succeeds, and
		// no lap0 sound is logged.
		Challenge("sft_rr", 1, Enumerable.Range(0, 30).Select(i => "enter GreenDiamond" + i).ToArray());
		Assert.True(Host.Logged("GUI: Mission Success! ") && Done(1) && !Host.Logged("Sound: lap0"));
		Challenge("sft_as", 4, Enumerable.Range(0, 4).Select(i => "enter Blu" + i).Concat(Laps(1)).ToArray());
		Assert.True(Host.Logged("GUI: Collect 5 Crystals and get into first place") && Host.Logged("GUI: Mission Fail! ") && !Done(4));
		Assert.Equal(MainPowerUp.Dash, ((Kart)Object.FindObjectOfType(typeof(Kart))).rechargeablePowerUp);
		Challenge("sft_cvr", 2, Laps(1));
		Assert.True(Host.Logged("GUI: Mission Success! ") && Done(2));
		Challenge("shh_cod", 5, Laps(1, " by AI_Kart13(Clone)").Concat(Laps(1)).ToArray());
		Assert.True(Host.Logged("GUI: Mission Fail! ") && !Done(13));
		// Reflects only the last, failed challenge, which left Career's 500 untouched.
		Assert.Equal(500, Info()[2]);
	}

	[Fact]
	public void ChampionshipScoresEachRankAndUnlocksItsCharacterOnlyWithEnoughPoints()
	{
		// chrchm = [points, race, points needed, character, laps x5, difficulty x5]; the kart ahead of the player finishes first.
		void Race(int points, int race, int rank)
		{
			Career("sft_td", 30, 0, 6, more: () =>
			{
				PlayerPrefsX.SetIntArray("chrchm", new[] { points, race, 400, 8, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2 });
				PlayerPrefsX.SetStringArray("chrcooh", new[] { "sft_td", "sac_gc", "shh_at", "stj_ck", "spn_pn", "sft_portal" });
			});
			Host.Do("key Space", "wait 4");
			// AI karts 1 to rank - 1 finish first, so the player places at rank; rank 3 means
			// AI_Kart1 and AI_Kart2 finish ahead.
			for (int ai = 1; ai < rank; ai++) Host.Do(Laps(1, " by AI_Kart" + ai + "(Clone)"));
			Host.Do(Laps(1));
			Host.Do("wait 1");
			Host.NoErrors();
		}
		// Points by finishing rank, falling by 12 from 100 for first to 16 for eighth.
		int[] score = { 100, 88, 76, 64, 52, 40, 28, 16 };
		for (int rank = 1; rank <= 8; rank++)
		{
			Race(0, 0, rank);
			// After race 0 the first two values become that rank's points and a race index of 1.
			Assert.Equal(new[] { score[rank - 1], 1 }, PlayerPrefsX.GetIntArray("chrchm").Take(2));
			Assert.True(Host.Logged("GUI: Next Race"));
		}
		// 311 + 88 for second place is 399, one short of 400, so the last race unlocks no one.
		Race(311, 4, 2);
		Assert.True(Host.Logged("GUI: Back to the Portal") && !Host.Logged("Has joined you!"));
		Assert.False(PlayerPrefsX.GetBoolArray("chrbnx")[8]);
		// 312 + 88 reaches exactly 400 and sets chrbnx[8], the character 8 that chrchm names.
		Race(312, 4, 2);
		Assert.True(Host.Logged("GUI: Luke Has joined you!") && PlayerPrefsX.GetBoolArray("chrbnx")[8]);
		Host.Do("click Back to the Portal", "wait 4");
		Assert.True(Host.Logged("Loaded level: sft_portal"));
	}
}
