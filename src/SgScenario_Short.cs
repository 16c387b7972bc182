/*
 * Runs a round where only short bots count: TargetCount short and ExtraCount tall bots are cloned
 * from the full bot set. A short bot's death adds a kill, while any other death applies a penalty
 * and an alert. Every death spawns another short bot. Kills reaching KillsRequired win, and the
 * empty BotRepositionRules override keeps the base version from running.
 */
using UnityEngine;

public class SgScenario_Short : SgScenario
{
	public override void BeginRules()
	{
		base.BeginRules();
		
		for (var i = 0; i < TargetCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, true);
			
			bot.Height = SgBot.HeightType.Short;
		}
		
		for (var i = 0; i < ExtraCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, true);
			
			bot.Height = SgBot.HeightType.Tall;
		}
		
		SgTargetPopup.Create(TargetIcon, TargetDescription);
	}
	
	public override void UpdateRules()
	{
		base.UpdateRules();
		
		if (CurrentKills >= KillsRequired)
		{
			SgMain.Instance.WinScenario();
		}
	}
	
	public override void EndRules()
	{
		base.EndRules();
	}
	
	public override void BotDeathRules(SgBot bot)
	{
		base.BotDeathRules(bot);
		
		if (bot.Height == SgBot.HeightType.Short)
		{
			CurrentKills++;
			
			AlertRemaining();
		}
		else
		{
			Penalty();
			
			SgAlertPopup.Create("Only shoot short people!", Color.red, 2f);
		}
		
		var newBot = SgBot.CloneBot(SgCache.Instance.AllBots, false, true);
		
		newBot.Height   = SgBot.HeightType.Short;
		newBot.Progress = 0f;
	}
	
	public override void BotRepositionRules(SgBot bot)
	{
		// Leave as target
	}
}
