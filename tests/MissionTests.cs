/*
 * Drives full missions through the test host and checks what the screen, sound log, analytics
 * lines and game state show. Each test boots or starts a mission through the GameTest helpers,
 * then sends input commands or advances time with Host.Run and wait. RightBot is shared by the
 * rule tests to pick right and wrong victims for each scenario. Most timings and thresholds
 * asserted here, such as score ratios, star heights and panic radii, are checked against values
 * the game produces rather than computed in the tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	/// <summary>
	/// Maps each scenario name to a test for whether killing that bot counts toward the mission;
	/// the Target entry casts the current scenario, so it is only valid while a Target mission is
	/// running.
	/// </summary>
	static readonly Dictionary<string, Func<SgBot, bool>> RightBot = new Dictionary<string, Func<SgBot, bool>>
	{
		{ "Women", bot => bot.name == "Woman" },
		{ "Fat", bot => bot.Build == SgBot.BuildType.Fat },
		{ "Skinny", bot => bot.Build == SgBot.BuildType.Skinny },
		{ "Short", bot => bot.Height == SgBot.HeightType.Short },
		{ "Tall", bot => bot.Height == SgBot.HeightType.Tall },
		{ "Runners", bot => bot.IsPanic },
		{ "Target", bot => bot == ((SgScenario_Target)Main.CurrentScenario).CurrentTarget },
	};

	[Fact]
	public void StartingMission_LoadsTheStreetWithBotsTargetPopupAndPotentialStars()
	{
		Boot();
		Host.Command("SgWeaponPopup.StartSelf");
		Assert.True(Main.ScenarioEnabled);
		Host.Run(1.0f);

		var screen = Host.Screen();
		Assert.Contains("--- Street", screen);
		Assert.Contains("Target: Shoot the women", screen);
		Assert.Contains("Alert: 5 targets remain!", screen);
		Assert.Contains("Scenario Women: score 1.00, kills 0/5", screen);
		Assert.DoesNotContain("WeaponTitle", screen);
		Assert.Equal(8, SgBot.AllBots.Count);
		Assert.Equal(3, SgBot.AllBots.Count(bot => bot.name == "Woman"));
		// Potential stars sit at heights 0.2, 0.3 and 0.4; the score decay test relies on losing
		// the 0.4 star first.
		Assert.Equal(new[] { 0.2, 0.3, 0.4 }, SgPotentialStar.AllPotentialStars.Select(star => Math.Round(star.Rect.anchorMin.y, 2)).OrderBy(y => y));
	}

	[Fact]
	public void StartingMission_FreezesWeaponScenarioAndOptions()
	{
		StartMission("Fat");
		// The output read here is discarded so that the Click check below is made against what the
		// three commands print.
		Printed();
		Host.Command("SgMain.NextWeapon");
		Host.Command("SgMain.PrevScenario");
		Host.Command("SgMain.ShowOptions");

		Assert.DoesNotContain("Played sound: Click", Printed());
		Assert.Equal(0, Main.CurrentWeaponIndex);
		Assert.Equal("Fat", Main.CurrentScenario.name);
		Assert.False(Main.OptionsEnabled);
	}

	[Fact]
	public void Aiming_DragTurnsTheView()
	{
		StartMission("Women");
		Host.Command("drag 400 300 460 300");
		// A 60 pixel rightward drag with the saved defaults turns yaw by -4.8, and an upward drag
		// of the same size adds 4.8 pitch.
		Assert.Contains("pitch 0.0, yaw -4.8", Host.Screen());

		Host.Command("drag 400 300 400 240");
		Assert.Contains("pitch 4.8, yaw -4.8", Host.Screen());
	}

	[Fact]
	public void Aiming_SmallDragIgnored_InvertOffTurnsTheOtherWay()
	{
		Saved("Invert", 0);
		StartMission("Women");
		Host.Command("drag 400 300 440 300");
		// A 40 pixel drag leaves the view unchanged, while the 60 pixel drag below turns it, so
		// the ignore threshold lies between them.
		Assert.Contains("pitch 0.0, yaw 0.0", Host.Screen());

		Host.Command("drag 400 300 460 300");
		Assert.Contains("pitch 0.0, yaw 4.8", Host.Screen());
	}

	[Fact]
	public void Aiming_ZoomButtonsAndPinchStayWithinTheWeaponsView()
	{
		StartMission("Women");
		Host.Command("SgMain.ZoomInBegin");
		Host.Command("wait 3");
		// After three seconds the zoom has stopped at its 10 degree limit and the ZoomIn button is
		// no longer listed.
		Assert.False(Main.ZoomingIn);
		Assert.Contains("Camera fov 10.0", Host.Screen());
		Assert.Contains("Showing: NextWeapon, NextScenario, ZoomOut", Host.Screen());

		Host.Command("SgMain.ZoomOutBegin");
		Host.Command("SgMain.ZoomOutEnd");
		var fov = SgPlayer.Instance.CurrentFov;
		Host.Command("wait 1");
		// Ending the zoom-out straight away leaves the field of view between the limits, and it
		// must not keep moving afterwards.
		Assert.InRange(fov, 11.0f, 59.0f);
		Assert.Equal(fov, SgPlayer.Instance.CurrentFov);

		Host.Command("pinch 0.5");
		Host.Command("wait 1");
		// A 0.5 pinch reaches 60 degrees and a 2 pinch from there gives 15, both held within the
		// weapon's range.
		Assert.Contains("Camera fov 60.0", Host.Screen());
		Host.Command("pinch 2");
		Host.Command("wait 1");
		Assert.Contains("Camera fov 15.0", Host.Screen());
	}

	[Fact]
	public void Shooting_BulletKillsTheBotItHits()
	{
		StartMission("Women", 2);
		var woman = Lone(bot => bot.name == "Woman");
		Tap(woman);

		Assert.Contains("Played sound: Shot", Printed());
		// Unity objects compare equal to null once destroyed, so == is used rather than
		// Assert.Null, which checks the raw reference.
		Assert.True(woman == null);
		Assert.Contains("kills 1/5", Host.Screen());
		// The count is still 8 after a kill, so a replacement bot has been added.
		Assert.Equal(8, SgBot.AllBots.Count);
	}

	[Fact]
	public void Shooting_MisfiresDuringTheCooldown()
	{
		StartMission("Women");
		Host.Command("SgMain.Shoot");
		Printed();
		Host.Command("SgMain.Shoot");
		Assert.Contains("Played sound: Misfire", Printed());

		// After 0.7 seconds the cooldown has passed and the next shot fires normally.
		Host.Command("wait 0.7");
		Host.Command("SgMain.Shoot");
		Assert.Contains("Played sound: Shot", Printed());
	}

	[Fact]
	public void Shooting_ShotgunPelletsSpreadOnARing_ABotHitBySeveralDiesOnce()
	{
		Saved("WeaponIndex", 1); Saved("Shotgun", 1);
		StartMission("Fat");
		Host.Command("tap 400 560");
		var pellets = UnityEngine.Object.FindObjectsOfType<SgBullet>().Select(bullet => bullet.transform.forward).ToList();
		var middle = pellets.Aggregate((sum, pellet) => sum + pellet).normalized;
		Assert.Equal(5, pellets.Count);
		// Each of the five pellets lies between 1.4 and 1.6 degrees from their averaged direction,
		// which places them on a ring around the aim.
		Assert.All(pellets, pellet => Assert.InRange(Vector3.Angle(pellet, middle), 1.4f, 1.6f));

		Host.Command("wait 1.5");
		Tap(Lone(bot => bot.Build == SgBot.BuildType.Fat));
		Assert.Equal(1, Main.CurrentScenario.CurrentKills);
		Assert.Equal(8, SgBot.AllBots.Count);
		// Five panic triggers exist, one per pellet, while the kill count is only 1, so the hits
		// are counted once.
		Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<SgPanicNearby>().Length);
	}

	[Theory]
	[InlineData("Women", "Don't shoot innocent people!")]
	[InlineData("Fat", "Only shoot fat people!")]
	[InlineData("Skinny", "Only shoot skinny people!")]
	[InlineData("Short", "Only shoot short people!")]
	[InlineData("Tall", "Only shoot tall people!")]
	[InlineData("Runners", "Only shoot running people!")]
	[InlineData("Target", "Don't shoot innocent people!")]
	public void Rules_RightKillCounts_WrongKillPenalises_KillsRequiredWins(string scenario, string alert)
	{
		StartMission(scenario);
		var mission = Main.CurrentScenario;
		var score = mission.CurrentScore;
		SgBot.AllBots.First(bot => RightBot[scenario](bot) == false).Kill();
		// A wrong kill multiplies the score by 0.75 and adds no kill, compared to four decimals.
		Assert.Equal(score * 0.75f, mission.CurrentScore, 4);
		Assert.Equal(0, mission.CurrentKills);
		Host.Run(0.1f);
		Assert.Contains("Alert: " + alert, Host.Screen());
		Assert.Contains("Played sound: Error", Printed());

		for (var kills = 1; kills <= mission.KillsRequired; kills++)
		{
			SgBot.AllBots.First(RightBot[scenario]).Kill();
			Host.Run(0.1f);
			Assert.Equal(kills, mission.CurrentKills);
			// With five kills required, the fourth kill shows the singular remaining alert, and
			// the Win sound plays only on the last kill.
			if (kills == 4) Assert.Contains("Alert: 1 target remains!", Host.Screen());
			Assert.Equal(kills == mission.KillsRequired, Printed().Contains("Played sound: Win"));
		}
	}

	[Fact]
	public void Rules_ShortMissionForcesHeightsButMixesBuilds()
	{
		StartMission("Short");
		// Short missions still mix builds, so exactly two build types appear among the bots.
		Assert.Equal(2, SgBot.AllBots.Select(bot => bot.Build).Distinct().Count());
	}

	[Fact]
	public void Score_DecaysEachSecond_LosesPotentialStars_AlienAddsTime()
	{
		StartMission("Women", 2);
		var mission = Main.CurrentScenario;
		var score = mission.CurrentScore;
		Host.Command("wait 10");
		// A ratio of 0.904 after ten seconds fits a 1% loss each second, since 0.99 to the tenth
		// power is about 0.904.
		Assert.Equal(0.904, mission.CurrentScore / score, 2);

		while (mission.CurrentScore >= 0.4f) Host.Run(1.0f);
		Host.Run(0.5f);
		Assert.Contains("Played sound: Gone", Printed());
		Assert.Equal(2, SgPotentialStar.AllPotentialStars.Count);

		// Waits at most 200 simulated seconds for an alien to appear before failing.
		for (var seconds = 0; SgBot_Alien.CurrentAlien == null; seconds++)
		{
			Assert.True(seconds < 200, "no alien came");
			Host.Run(1.0f);
		}
		Assert.Contains("Alert: Shoot the alien for bonus time!", Host.Screen());
		score = mission.CurrentScore;
		SgBot_Alien.CurrentAlien.Kill();
		// Killing the alien adds 0.1 to the score and the bot count returns to 8.
		Assert.Equal(score + 0.1f, mission.CurrentScore, 4);
		Assert.Equal(8, SgBot.AllBots.Count);
	}

	[Fact]
	public void Bots_AtTheSplineEndCalmDown_RunnersKeepRunning_AlienLeaves()
	{
		StartMission("Fat", 3);
		var bot = SgBot.AllBots[0];
		// A panicked ordinary bot stops panicking within six seconds, while runners stay panicked
		// over the same time.
		bot.Panic(false);
		Host.Run(6.0f);
		Assert.False(bot.IsPanic);
		Assert.Equal(8, SgBot.AllBots.Count);

		StartMission("Runners", 3);
		var runners = SgBot.AllBots.Where(runner => runner.IsPanic).ToList();
		Host.Run(6.0f);
		Assert.Equal(3, runners.Count(runner => runner.IsPanic));

		var alien = SgBot.CloneBot(SgCache.Instance.Alien);
		Host.Run(8.0f);
		Assert.True(alien == null);
	}

	[Fact]
	public void Finishing_WinPulsesStarsIntoCoinsAndKeepsTheBest_LossScoresZero()
	{
		StartMission("Target");
		var mission = (SgScenario_Target)Main.CurrentScenario;
		for (var i = 0; i < 5; i++)
		{
			Assert.Contains("Target: " + mission.CurrentTarget.Description, Host.Screen());
			mission.CurrentTarget.Kill();
			Host.Run(0.1f);
		}
		// A win after five target kills reports a score near 0.9, then the stars pulse into three
		// coins on the Select screen.
		Assert.Matches(@"Analytics: WinScenario Name=Target, Score=0[.,]9\d*, Weapon=Rifle, Stars=0", Printed());
		Host.Command("wait 4");
		Assert.Contains("--- Select", Host.Screen());
		Assert.Contains("Coins: 3\n", Host.Screen());
		var best = mission.BestScore;
		Assert.InRange(best, 0.9f, 1.0f);

		Host.Command("SgWeaponPopup.StartSelf");
		Host.Run(3.0f);
		while (SgBot.AllBots.Count > 0)
		{
			// Ordering by the equality test puts false first, so every other bot dies before the
			// target and only that last kill counts.
			SgBot.AllBots.OrderBy(bot => bot == mission.CurrentTarget).First().Kill();
			Host.Run(0.1f);
		}
		Assert.Contains("Analytics: LoseScenario Name=Target, Score=", Printed());
		// Losing gives a score of 0, no stars and no extra coins, and it leaves the saved best
		// score from the win unchanged.
		Assert.Contains("Scenario Target: score 0.00, kills 1/5", Host.Screen());
		Host.Command("wait 3");
		Assert.Contains("--- Select", Host.Screen());
		Assert.Empty(SgPotentialStar.AllPotentialStars);
		Assert.DoesNotContain("Played sound: Star", Printed());
		Assert.Equal(3, Main.CurrentCoins);

		// Rebooting reloads the saved best score, and the scenario popup then shows every star
		// full.
		Boot();
		Assert.Equal(best, Main.CurrentScenario.BestScore);
		Assert.All(Main.ScenarioPopup.Stars, star => Assert.Equal("FullStar", star.Image.sprite.name));
	}

	[Fact]
	public void DeathEffects_PiecesPushedAwayFromTheHitThenShrinkAway()
	{
		StartMission("Women");
		Tap(Lone(bot => true));
		Assert.Equal(4, SgShrinkOut.AllShrinkOuts.Count);
		// A killed bot breaks into four pieces, each moving along z at over 0.5, and all shrink
		// away within seven seconds.
		Assert.All(SgShrinkOut.AllShrinkOuts, piece => Assert.True(piece.Rigidbody.velocity.z > 0.5f));

		Host.Run(7.0f);
		Assert.Empty(SgShrinkOut.AllShrinkOuts);
	}

	[Fact]
	public void DeathEffects_AtMostFiveTrailsAtOnce()
	{
		StartMission("Women");
		foreach (var bot in SgBot.AllBots.ToList()) bot.Kill();
		var most = 0;
		for (var frame = 0; frame < 60; frame++)
		{
			Host.Run(Host.FrameTime);
			most = Math.Max(most, SgTrail.TrailCount);
		}
		// Killing every bot at once is traced for 60 frames, and at most five trails may exist in
		// any frame.
		Assert.Equal(5, most);
	}

	[Fact]
	public void DeathEffects_OnlyBotsNearTheHitPanic()
	{
		StartMission("Women", 4);
		Tap(Lone(bot => true));
		var hit = UnityEngine.Object.FindObjectsOfType<SgPanicNearby>().Single().transform.position;
		// The bands below 4.5 and above 5.5 leave a margin around the panic radius so bots right
		// at its edge are not tested.
		var near = SgBot.AllBots.Where(bot => Vector3.Distance(bot.transform.position, hit) < 4.5f).ToList();
		var far = SgBot.AllBots.Where(bot => Vector3.Distance(bot.transform.position, hit) > 5.5f).ToList();

		Assert.NotEmpty(near);
		Assert.All(near, bot => Assert.True(bot.IsPanic));
		Assert.All(far, bot => Assert.False(bot.IsPanic));
		Assert.Contains("Played sound: Scream", Printed());
	}
}
