/*
 * Runs a round where only panicking bots count. Targets are panicked as they spawn and bystanders
 * are left calm. Both come from the full bot set when UseAllPool is on, or from TargetPool and
 * ExtraPool otherwise. Each death adds a kill for a panicking bot or a penalty otherwise, then
 * spawns a new panicking target. Kills reaching KillsRequired win.
 */
using UnityEngine;

public class SgScenario_Runners : SgScenario
{
	public bool UseAllPool = true;
	
	public override void BeginRules()
	{
		base.BeginRules();
		
		for (var i = 0; i < TargetCount; i++)
		{
			var bot = SgBot.CloneBot(UseAllPool ? SgCache.Instance.AllBots : TargetPool, true, true);
			
			bot.Panic(false);
		}
		
		for (var i = 0; i < ExtraCount; i++)
		{
			SgBot.CloneBot(UseAllPool ? SgCache.Instance.AllBots : ExtraPool, true, true);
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
		
		if (bot.IsPanic == true)
		{
			CurrentKills++;
			
			AlertRemaining();
		}
		else
		{
			Penalty();
			
			SgAlertPopup.Create("Only shoot running people!", Color.red, 2f);
		}
		
		var newBot = SgBot.CloneBot(UseAllPool ? SgCache.Instance.AllBots : TargetPool, true, true);
		
		newBot.Progress = 0f;
		
		newBot.Panic(false);
	}
	
	public override void BotRepositionRules(SgBot bot)
	{
		// Leave as target
	}
}
