/*
 * Boots the game through Host on a fresh prefs file, drives the menu with SgMain and SgWeaponPopup
 * commands, taps and held keys, and checks Host.Screen text, printed output and SgMain state. A
 * second Boot stands for a restart, so checks after it show what was saved rather than what was
 * only held in memory.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void Start_LoadsSavedCoinsWeaponScenarioAndSettings_PopupsShow()
	{
		// Prefs are written before Boot so the game starts from them; Tall goes through
		// PlayerPrefs directly because Saved takes only ints, so it needs its own Save.
		Saved("Coins", 120); Saved("WeaponIndex", 9); Saved("Sniper", 1); Saved("ScenarioIndex", 4);
		Saved("Sound", 0); Saved("Shadow", 1); Saved("Invert", 0);
		PlayerPrefs.SetFloat("Tall", 0.35f); PlayerPrefs.Save();

		Boot();

		var screen = Host.Screen();
		Assert.Contains("Coins: 120", screen);
		Assert.Contains("WeaponTitle: SNIPER", screen);
		Assert.Contains("ScenarioTitle: TALL PEOPLE", screen);
		Assert.Contains("Sound: SOUND = OFF", screen);
		Assert.Contains("Shadows: SHADOWS = ON", screen);
		Assert.Contains("Invert: INVERT CONTROLS = OFF", screen);
		Assert.Contains("Showing: PrevWeapon, PrevScenario, NextScenario,", screen);
		Assert.DoesNotContain("CostFader", screen);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(new[] { "Blank", "FullStar", "FullStar" }, System.Array.ConvertAll(Main.ScenarioPopup.Stars, star => star.Image.sprite.name));
	}

	[Fact]
	public void WeaponChoice_ClampedAtBothEnds_Saved()
	{
		Boot();
		// At the first weapon, PrevWeapon still clicks but stays on RIFLE.
		Host.Command("SgMain.PrevWeapon");
		Assert.Contains("Played sound: Click", Printed());
		Assert.Contains("WeaponTitle: RIFLE", Host.Screen());

		// From index 0 two steps reach 2 and the third is clamped there, so SHOTGUN is passed
		// over.
		for (var i = 0; i < 3; i++) Host.Command("SgMain.NextWeapon");
		Assert.Equal(2, Main.CurrentWeaponIndex);
		Assert.Contains("WeaponTitle: SNIPER\nCost: 200", Host.Screen());
		Assert.DoesNotContain("SHOTGUN", Host.Screen());

		// The restart reads WeaponIndex back, though SNIPER was never bought.
		Boot();
		Assert.Contains("WeaponTitle: SNIPER", Host.Screen());
	}

	[Fact]
	public void ScenarioChoice_ClampedAtBothEnds_Saved()
	{
		Boot();
		Host.Command("SgMain.PrevScenario");
		Assert.Contains("ScenarioTitle: WOMEN", Host.Screen());

		// Seven steps from index 0 end at 6, so the last one is clamped at the final scenario.
		for (var i = 0; i < 7; i++) Host.Command("SgMain.NextScenario");
		Assert.Equal(6, Main.CurrentScenarioIndex);
		Assert.Contains("ScenarioTitle: TARGETS", Host.Screen());

		Boot();
		Assert.Contains("ScenarioTitle: TARGETS", Host.Screen());
	}

	[Fact]
	public void Buying_SpendsCoinsKeepsTheWeaponAndSendsBuyWeapon_NextTapStarts()
	{
		// 60 coins less the 10 asserted below makes the next weapon cost 50, which is why 49 is
		// too few in the next test.
		Saved("Coins", 60);
		Boot();
		Host.Command("SgMain.NextWeapon");
		Assert.Contains("CostFader", Host.Screen());

		// The first StartSelf only buys: no scenario starts and the coins drop at once.
		Host.Command("SgWeaponPopup.StartSelf");
		Assert.Contains("Analytics: BuyWeapon Name=Shotgun", Printed());
		Assert.False(Main.ScenarioEnabled);
		Assert.Contains("Coins: 10", Host.Screen());

		// After a restart the bought weapon shows no price, and StartSelf starts Street without
		// spending more.
		Boot();
		Assert.DoesNotContain("CostFader", Host.Screen());
		Host.Command("SgWeaponPopup.StartSelf");
		Host.Run(3.0f);
		Assert.Equal("Shotgun", Main.CurrentWeapon.name);
		Assert.Contains("--- Street", Host.Screen());
		Assert.Equal(10, Main.CurrentCoins);
	}

	[Fact]
	public void Buying_RefusedWhenCoinsShort()
	{
		Saved("Coins", 49);
		Boot();
		Host.Command("SgMain.NextWeapon");
		Host.Command("SgWeaponPopup.StartSelf");

		var screen = Host.Screen();
		Assert.Contains("Alert: You can't afford this gun!", screen);
		Assert.Contains("Mistake", screen);
		Assert.Contains("Played sound: Error", Printed());
		Assert.Equal(49, Main.CurrentCoins);
		Assert.False(Main.CurrentWeapon.Bought);
		Assert.False(Main.ScenarioEnabled);
	}

	[Fact]
	public void Options_SoundShadowsAndInvertSaved_ButtonsBehindThemBlocked()
	{
		Boot();
		// With options open, the weapon popup is hidden and a click on it starts nothing.
		Host.Command("SgMain.ShowOptions");
		Assert.DoesNotContain("WeaponTitle", Host.Screen());
		Host.Command("SgMain.ClickWeapon");
		Assert.False(Main.ScenarioEnabled);

		Host.Command("SgMain.ToggleSound");
		// Sound goes off first and the output is cleared, so the later toggles and HideOptions
		// must play no sound.
		Printed();
		Host.Command("SgMain.ToggleShadows");
		Host.Command("SgMain.ToggleInvert");
		Host.Command("SgMain.HideOptions");
		Assert.DoesNotContain("Played sound", Printed());
		Assert.Equal(1, QualitySettings.GetQualityLevel());

		Boot();
		var screen = Host.Screen();
		Assert.Contains("SOUND = OFF", screen);
		Assert.Contains("SHADOWS = ON", screen);
		Assert.Contains("INVERT CONTROLS = OFF", screen);
		Assert.Contains("WeaponTitle", screen);
	}

	[Fact]
	public void Options_ResetWipesDataOnTheSecondTapOnly_KeepsSettings()
	{
		Saved("Coins", 500); Saved("WeaponIndex", 1); Saved("Shotgun", 1); Saved("ScenarioIndex", 2); Saved("Sound", 0);
		Boot();
		Host.Command("SgMain.ShowOptions");
		Host.Command("SgMain.ToggleReset");
		Assert.Contains("Reset: ARE YOU SURE?", Host.Screen());
		Assert.Equal(500, Main.CurrentCoins);

		// The second tap wipes coins, bought weapons and both choices, but the restart shows Sound
		// kept.
		Host.Command("SgMain.ToggleReset");
		Assert.Contains("Log: Reset Everything!", Printed());
		Assert.Contains("Reset: DATA RESET!", Host.Screen());
		Host.Command("SgMain.HideOptions");
		Assert.Contains("Coins: 0\n", Host.Screen());
		Assert.Contains("WeaponTitle: RIFLE", Host.Screen());
		Assert.Contains("ScenarioTitle: WOMEN", Host.Screen());

		Boot();
		Host.Command("SgMain.NextWeapon");
		Assert.Equal(0, Main.CurrentCoins);
		Assert.False(Main.CurrentWeapon.Bought);
		Host.Command("SgMain.ShowOptions");
		Assert.Contains("Reset: RESET DATA?", Host.Screen());
		Assert.Contains("Sound: SOUND = OFF", Host.Screen());
	}

	[Fact]
	public void Video_OfferedAfterAMinute_FinishedVideoAddsCoins()
	{
		Boot();
		Host.Command("wait 60");
		var screen = Host.Screen();
		Assert.Contains("Alert: Watch videos for free stars!", screen);
		Assert.Contains("Video", screen);

		Host.Command("SgMain.ClickVideo");
		Assert.Contains("Ad: video showing", Printed());
		Assert.False(Main.EventSystem.enabled);
		Assert.Equal(0, Main.CurrentCoins);

		// The stub's ad lasts three seconds of game time, and only its finish adds coins and turns
		// the event system back on.
		Host.Command("wait 3");
		Assert.Contains("Ad: video finished", Printed());
		Assert.Equal(SgIntegration.RewardCoins, Main.CurrentCoins);
		Assert.True(Main.EventSystem.enabled);
		Assert.DoesNotContain("Video", Host.Screen());
	}

	[Fact]
	public void CoinCounter_CatchesUpWithEarnThenSpend()
	{
		Saved("Coins", 60);
		Boot();
		Host.Command("SgMain.NextWeapon");
		Printed();
		Host.Command("SgWeaponPopup.StartSelf");
		Assert.Contains("Played sound: Spend", Printed());
		Assert.Contains("Coins: 10\n", Host.Screen());

		// With LeftControl and M held, a tap adds 1000, so the counter jumps from 10 to 1010 and
		// stops wiggling.
		Host.Command("hold LeftControl M");
		Host.Command("tap 400 500");
		Assert.Contains("Played sound: Earn", Printed());
		Assert.Contains("Coins: 1010\n", Host.Screen());
		Assert.False(Main.Animator.GetBool("WiggleCoins"));
	}

	[Fact]
	public void Cheat_LeftControlMAndClickAdd1000OncePerClick()
	{
		Boot();
		// LeftControl alone gives nothing; coins change only once M is held too.
		Host.Command("hold LeftControl");
		Host.Command("tap 400 500");
		Assert.Equal(0, Main.CurrentCoins);

		Host.Command("hold M");
		// Keys stay held until release; the tap and the drag each count as one click, so 1000 each
		// gives 2000.
		Host.Command("tap 400 500");
		Host.Command("drag 400 500 400 550");
		Assert.Equal(2000, Main.CurrentCoins);

		// After release a tap adds nothing, and the restart reads the 2000 back.
		Host.Command("release");
		Host.Command("tap 400 500");
		Boot();
		Assert.Contains("Coins: 2000", Host.Screen());
	}
}
