/*
 * The pure rules the game rests on: time strings, weapon ids, recharge times, power-up names, the
 * night-mode tracks and the stage and level names.
 */
using Xunit;

public class RulesTests
{
	[Fact]
	public void TimeStringsShowMinutesAndSecondsOfTheAbsoluteTime()
	{
		// Zero seconds prints as minutes, seconds and hundredths, all zero.
		Assert.Equal("00:00.00", GM.GetTimeString(0));
		// 65.5 seconds is one minute and 5.5 seconds, so it prints as 01:05.50 with hundredths
		// after the point.
		Assert.Equal("01:05.50", GM.GetTimeString(65.5f));
		// A negative time prints as its absolute value, so -123.25 gives 02:03.25.
		Assert.Equal("02:03.25", GM.GetTimeString(-123.25f));
		// 3600 seconds prints as 00:00.00, so the minutes wrap at sixty and no hour field appears.
		Assert.Equal("00:00.00", GM.GetTimeString(3600));
	}

	[Fact]
	public void WeaponIdsAreEvenAndOddAtAFullBattery()
	{
		// With 3 as the second argument the bomb id is 6; at 10 it moves to the odd id 7.
		Assert.Equal(6, AIKart.WeaponIDReturner("Bomb", 3));
		Assert.Equal(7, AIKart.WeaponIDReturner("Bomb", 10));
		Assert.Equal(19, AIKart.WeaponIDReturner("Glue", 10));
		// Banana gives 0 even at 10.
		Assert.Equal(0, AIKart.WeaponIDReturner("Banana", 10));
	}

	[Fact]
	public void RechargeTimesFollowThePowerUp()
	{
		Assert.Equal(30, CoreGUI.InitPowerUpTimeForAI(MainPowerUp.Dash));
		Assert.Equal(180, CoreGUI.InitPowerUpTimeForAI(MainPowerUp.PowerInverse));
		Assert.Equal(150, CoreGUI.InitPowerUpTimeForAI(MainPowerUp.EpicDash));
	}

	[Fact]
	public void PowerUpNamesAreTheShownOnes()
	{
		Assert.Equal("Sticky Cake", Kart.ReturnPowerUpName(MainPowerUp.BigStickyCake));
		Assert.Equal("Windy 301", Kart.ReturnPowerUpName(MainPowerUp.WindyFX));
		Assert.Equal("Lag", Kart.ReturnPowerUpName(MainPowerUp.Lag));
		// StringTable is indexed by number, and entry 16 matches the kart's name for Lag.
		Assert.Equal("Fogging", MenuMan.StringTable(8));
		Assert.Equal("Lag", MenuMan.StringTable(16));
	}

	[Fact]
	public void NightModeIsOfferedBelowTrackTwentyOutsideTheHauntedPlace()
	{
		// Track 12 is refused although it is below twenty, and 20 is the first track past the
		// range.
		Assert.True(MenuMan.CheckNightMode(0));
		Assert.False(MenuMan.CheckNightMode(12));
		Assert.True(MenuMan.CheckNightMode(19));
		Assert.False(MenuMan.CheckNightMode(20));
	}

	[Fact]
	public void StagesAndLevelsAreNamedById()
	{
		Assert.Equal("Firewalker Town", MenuMan.StageStringTable(4));
		Assert.Equal("Frosted Wolf", MenuMan.StageStringTable(5));
		Assert.Equal("Win32 TR Gen", MenuMan.StageStringTable(31));
		// Ids outside either table give null instead of throwing, and level ids stop after 6.
		Assert.Null(MenuMan.StageStringTable(-1));
		Assert.Equal("sft_portal", MenuMan.LevelStringTable(0));
		Assert.Equal("s32_portal", MenuMan.LevelStringTable(6));
		Assert.Null(MenuMan.LevelStringTable(7));
	}

	[Fact]
	public void OrbitAnglesWrapOnceThenClamp()
	{
		// 390 wraps once to 30, inside -5..60; -370 wraps to -10 and is clamped up to -5; 100
		// needs no wrap and is clamped down to 60.
		Assert.Equal(30f, KeyboardOrbitJS.ClampAngle(390, -5, 60));
		Assert.Equal(-5f, KeyboardOrbitJS.ClampAngle(-370, -5, 60));
		Assert.Equal(60f, KeyboardOrbitJS.ClampAngle(100, -5, 60));
	}
}
