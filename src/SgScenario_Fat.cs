/*
 * Runs a round where only fat bots count. At the start it clones TargetCount fat and ExtraCount
 * skinny bots from the full bot set. Each death adds a kill or applies a penalty, and every death
 * then spawns a fresh fat bot so targets keep coming. The round is won once kills reach
 * KillsRequired, which is checked on every update.
 */
using UnityEngine;

public class SgScenario_Fat : SgScenario
{
	public override void BeginRules()
	{
		base.BeginRules();
		
		for (var i = 0; i < TargetCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, false);
			
			bot.Build      = SgBot.BuildType.Fat;
		}
		
		for (var i = 0; i < ExtraCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, false);
			
			bot.Build      = SgBot.BuildType.Skinny;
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
		
		if (bot.Build == SgBot.BuildType.Fat)
		{
			CurrentKills++;
			
			AlertRemaining();
		}
		else
		{
			Penalty();
			
			SgAlertPopup.Create("Only shoot fat people!", Color.red, 2f);
		}
		
		var newBot = SgBot.CloneBot(SgCache.Instance.AllBots, false, false);
		
		newBot.Build    = SgBot.BuildType.Fat;
		newBot.Progress = 0f;
	}
}
