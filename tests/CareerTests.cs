/*
 * Jobs C1–C10 on the hub side: a career as the menu saves it (M8: `chinf`, with the menu's first-run
 * `fxl`, `chrbnx`, `chrtrx`, `chrspx` and `chachv`), then the portal hubs, the story pages and the
 * credits; and PortalManager's portal states.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class CareerTests
{
	/// <summary>Starts level with a saved career: chinf = character, trophies, money, world, power-up, tickets.</summary>
	static void Career(string level, int trophies, int money, int tickets, int character = 0, System.Action more = null)
	{
		Host.Fresh();
		PlayerPrefsX.SetFloatArray("fxl", new float[] { 1, 3, 1, 1, 1, 5, 0, 1, 0, 0 });
		PlayerPrefsX.SetBoolArray("chrbnx", Enumerable.Range(0, 40).Select(i => i < 8).ToArray());
		PlayerPrefsX.SetBoolArray("chrtrx", Enumerable.Range(0, 40).Select(i => i < 5).ToArray());
		PlayerPrefsX.SetBoolArray("chrspx", Enumerable.Range(0, 20).Select(i => i < 7).ToArray());
		PlayerPrefsX.SetStringArray("chachv", Enumerable.Repeat("null", 40).ToArray());
		int[] chinf = new int[40];
		chinf[0] = chinf[4] = character;
		chinf[1] = trophies;
		chinf[2] = money;
		chinf[5] = tickets;
		PlayerPrefsX.SetIntArray("chinf", chinf);
		more?.Invoke();
		Engine.Start(level);
	}

	static bool[] Flags(params int[] set) => Enumerable.Range(0, 50).Select(set.Contains).ToArray();

	static PortalManager Portal(string name) => (PortalManager)GameObject.Find(name).GetComponent(typeof(PortalManager));

	[Fact]
	public void C1_ArrivalSpawnsTheKartPlaysTheCutsceneThenShowsTheCareer()
	{
		Career("sac_portal", 6, 250, 1, character: 4);
		Host.Do("wait 0.5");
		Assert.True(GameObject.Find("ArrivalCutscene"));
		Host.Do("wait 3.5");
		Assert.False(GameObject.Find("ArrivalCutscene"));
		Assert.True(GameObject.Find("Kart4(Clone)"));
		Assert.True(Host.Logged("GUI: x 6") && Host.Logged("GUI: x 250") && Host.Logged("GUI: x 1"));
		Assert.Equal(1, PlayerPrefsX.GetIntArray("chinf")[3]);
		Host.NoErrors();
	}

	[Fact]
	public void C2_AnOpenPortalLoadsItsStoryRace()
	{
		Career("sft_portal", 0, 0, 0);
		Host.Do("wait 3.5", "enter Portal1", "enter Portal1/Match", "wait 3");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join the race."));
		Assert.True(Host.Logged("Loaded level: sft_td"));
		Assert.False(PlayerPrefs.HasKey("chrchx") || PlayerPrefs.HasKey("chrchm"));
		Host.NoErrors();
	}

	[Fact]
	public void C3_TheBossTalksAfterTheArrivalAndGoAheadLoadsTheBossRace()
	{
		Career("sft_portal", 5, 0, 0);
		Host.Do("wait 9", "click Go Ahead!", "wait 3");
		Assert.True(Host.Logged("GUI: So you beat every race here. Let's see you beat me!"));
		Assert.True(Host.Logged("Loaded level: sft_boss"));
		Host.NoErrors();
	}

	[Fact]
	public void C4_WithSixTicketsAPortalStartsItsChallenge()
	{
		Career("sft_portal", 30, 0, 6);
		Host.Do("wait 3.5", "enter Portal2", "enter Portal2/Match", "wait 3");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join GreenDiamond Challenge"));
		Assert.Equal(new[] { 1, 2, 3 }, PlayerPrefsX.GetIntArray("chrchx").Take(3));
		Assert.True(Host.Logged("Loaded level: sft_rr"));
		Host.NoErrors();
	}

	[Fact]
	public void C5_TheChampionshipOpensWhenItsFiveChallengesAreDone()
	{
		Career("sft_portal", 30, 0, 6, more: () => PlayerPrefsX.SetBoolArray("chrchl", Flags(0, 5, 12, 18, 24)));
		Host.Do("wait 3.5", "enter Championship", "enter Championship/Match", "wait 3");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join Hummingbird Championship"));
		Assert.Equal(new[] { 0, 0, 400, 8 }, PlayerPrefsX.GetIntArray("chrchm").Take(4));
		Assert.Equal(new[] { "sft_td", "sac_gc", "shh_at", "stj_ck", "spn_pn", "sft_portal" }, PlayerPrefsX.GetStringArray("chrcooh"));
		Assert.True(Host.Logged("Loaded level: sft_td"));
		Host.NoErrors();
	}

	[Fact]
	public void C6_WithItsTicketsTheTransporterPlaysTheExitAndLoadsTheNextWorld()
	{
		Career("sft_portal", 0, 0, 1);
		Host.Do("wait 3.5", "enter Transporter", "key E", "wait 5");
		Assert.True(Host.Logged("GUI: [E], [Space], [Enter] to go to Frosted Wolf"));
		Assert.True(Host.Logged("Sound: ExitCutscene"));
		Assert.True(Host.Logged("Loaded level: sac_portal"));
		Host.NoErrors();
	}

	[Fact]
	public void C7_PeterSellsOnlyWhatTheMoneyPaysFor()
	{
		Career("sft_portal", 0, 1000, 0);
		Host.Do("wait 3.5", "enter Peter", "key E", "wait 4", "click Rechargeable Powerups", "click >", "click Buy ($ 1500)");
		Assert.Equal(1000, PlayerPrefsX.GetIntArray("chinf")[2]);
		Assert.False(PlayerPrefsX.GetBoolArray("chrskl")[1]);
		Host.Do("click Return", "click Upgrade Engine", "click Buy NOS 300 @ $ 1000");
		int[] chinf = PlayerPrefsX.GetIntArray("chinf");
		Assert.Equal(0, chinf[2]);
		Assert.Equal(300, chinf[9]);
		Host.NoErrors();
	}

	[Fact]
	public void C7_InTheLastWorldPeterSellsTheFlashdriveAndReleasesRico()
	{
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
	public void C8_KyleTypesHisTextThenGoAheadLoadsHisDestinationUntilHeIsUnlocked()
	{
		Career("sft_portal", 0, 0, 0);
		Host.Do("wait 3.5", "enter Kyle", "key E", "wait 5", "click Go Ahead!", "wait 3");
		Assert.True(Host.Logged("GUI: Beat my drift score of 100,000 in the arcade and I'll race for you."));
		Assert.True(Host.Logged("Loaded level: Main"));
		Host.NoErrors();
		Career("sft_portal", 0, 0, 0, more: () => PlayerPrefsX.SetBoolArray("chrbnx", Flags(19)));
		Host.Do("wait 0.1");
		Assert.False(GameObject.Find("Kyle"));
	}

	[Fact]
	public void C9_StoryPagesTurnAndTheLastPageReturnsToTheFirstHub()
	{
		Career("Awake", 0, 0, 0);
		for (int i = 0; i < 6; i++) Host.Do("key RightArrow", "wait 0.3");
		Host.Do("key LeftArrow", "wait 0.3", "key RightArrow", "wait 0.3");
		Assert.Equal("page5", GameObject.Find("TXT").guiTexture.texture.name);
		Host.Do("click Return", "wait 4");
		Assert.True(Host.Logged("Loaded level: sft_portal"));
		Host.NoErrors();
	}

	[Fact]
	public void C10_TheLastTransporterLeadsToTheCreditsWhichReturnToTheS64Hub()
	{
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
		Host.Do("wait 3.5");
		Assert.True(Portal("Portal1").played && !Portal("Portal1").playable);
		Assert.True(Portal("Portal2").playable && !Portal("Portal3").unlocked && !Portal("Championship").unlocked);
		Host.Do("enter Portal3", "enter Portal1", "enter Portal1/Match", "enter Transporter", "key E", "wait 3");
		Assert.True(Host.Logged("GUI: You need 2 Gold coins, to enter this race"));
		Assert.True(Host.Logged("GUI: Come back again for more races."));
		Assert.True(Host.Logged("GUI: You need 1 Tickets to go to Frosted Wolf"));
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Loaded level: sft_rr") || line.StartsWith("Loaded level: sac"));

		// Six tickets: races become challenges, a done one locks; four of five keep the championship shut.
		PlayerPrefsX.SetIntArray("chinf", new[] { 0, 30, 0, 0, 0, 6 }.Concat(new int[34]).ToArray());
		PlayerPrefsX.SetBoolArray("chrchl", Flags(0, 5, 12, 18));
		Application.LoadLevel("sft_portal");
		Host.Do("wait 3.5", "enter Portal1/Match", "enter Championship/Match", "wait 3");
		Assert.False(Portal("Portal1").unlocked);
		Assert.False(PlayerPrefs.HasKey("chrchx") || PlayerPrefs.HasKey("chrchm"));

		// The last world's race portal never turns into a challenge.
		Application.LoadLevel("s32_portal");
		Host.Do("wait 3.5", "enter Portal1");
		Assert.True(Host.Logged("GUI: Drive towards the portal to join the race."));
		Host.NoErrors();
	}
}
