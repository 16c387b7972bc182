/*
 * Runs a round where only tall bots count: TargetCount tall and ExtraCount short bots are cloned
 * from the full bot set. A tall bot's death adds a kill, while any other death applies a penalty
 * and an alert. Every death spawns another tall bot. Kills reaching KillsRequired win, and the
 * empty BotRepositionRules override keeps the base version from running.
 */
using UnityEngine;

public class SgScenario_Tall : SgScenario
{
	public override void BeginRules()
	{
		base.BeginRules();
		
		for (var i = 0; i < TargetCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, true);
			
			bot.Height = SgBot.HeightType.Tall;
		}
		
		for (var i = 0; i < ExtraCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, true);
			
			bot.Height = SgBot.HeightType.Short;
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
		
		if (bot.Height == SgBot.HeightType.Tall)
		{
			CurrentKills++;
			
			AlertRemaining();
		}
		else
		{
			Penalty();
			
			SgAlertPopup.Create("Only shoot tall people!", Color.red, 2f);
		}
		
		var newBot = SgBot.CloneBot(SgCache.Instance.AllBots, false, true);
		
		newBot.Height   = SgBot.HeightType.Tall;
		newBot.Progress = 0f;
	}
	
	public override void BotRepositionRules(SgBot bot)
	{
		// Leave as target
	}
}
