using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the example's scene on a prefs file of its own and catches what the game prints.</summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();
	readonly string prefsPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	string earlier = "";

	protected GameTest()
	{
		Console.SetOut(output);
	}

	protected static SgMain Main => SgMain.Instance;

	protected void Boot(int seed = 1) => Host.Boot(prefsPath, seed);

	/// <summary>Leaves a value in the prefs file as an earlier run would have.</summary>
	protected void Saved(string key, int value)
	{
		PlayerPrefs.FilePath = prefsPath; PlayerPrefs.SetInt(key, value); PlayerPrefs.Save();
	}

	protected void StartMission(string scenario, int seed = 1)
	{
		Boot(seed);
		while (Main.CurrentScenario.name != scenario) Host.Command("SgMain.NextScenario");
		Host.Command("SgWeaponPopup.StartSelf");
		Host.Run(3.0f);
	}

	/// <summary>What was printed since the last call.</summary>
	protected string Printed()
	{
		var text = output.ToString(); output.GetStringBuilder().Clear(); earlier += text;
		return text;
	}

	protected static Vector3 ScreenPoint(Component thing) => Camera.main.WorldToScreenPoint(thing.transform.position);

	protected static void Tap(Component thing)
	{
		var point = ScreenPoint(thing);
		Host.Command(FormattableString.Invariant($"tap {point.x} {point.y}"));
	}

	/// <summary>The matching bot farthest on screen from the others and the screen's sides, and not about to leave its spline, so that a shot at it hits it alone.</summary>
	protected static SgBot Lone(Func<SgBot, bool> match)
	{
		var bots = UnityEngine.Object.FindObjectsOfType<SgBot>();
		float Gap(SgBot bot) => bots.Where(other => other != bot).Select(other => Vector2.Distance(ScreenPoint(other), ScreenPoint(bot)))
			.Append(Math.Min(ScreenPoint(bot).x, Screen.width - ScreenPoint(bot).x)).Min();
		var lone = SgBot.AllBots.Where(match).Where(bot => bot.Progress < bot.Spline.LineCount - 0.1f).OrderByDescending(Gap).First();
		Assert.True(Gap(lone) > 40.0f, "no lone bot to shoot at");
		return lone;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefsPath);
		Assert.DoesNotMatch("Error:|Cannot do|Unknown command", earlier + output);
	}
}
