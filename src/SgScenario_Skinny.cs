/*
 * Runs a round where only skinny bots count: TargetCount skinny and ExtraCount fat bots are cloned
 * from the full bot set. A skinny bot's death adds a kill, while any other applies a penalty and
 * an alert. Every death spawns another skinny bot. The round is won once kills reach
 * KillsRequired.
 */
using UnityEngine;

public class SgScenario_Skinny : SgScenario
{
	public override void BeginRules()
	{
		base.BeginRules();
		
		for (var i = 0; i < TargetCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, false);
			
			bot.Build      = SgBot.BuildType.Skinny;
		}
		
		for (var i = 0; i < ExtraCount; i++)
		{
			var bot = SgBot.CloneBot(SgCache.Instance.AllBots, false, false);
			
			bot.Build      = SgBot.BuildType.Fat;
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
		
		if (bot.Build == SgBot.BuildType.Skinny)
		{
			CurrentKills++;
			
			AlertRemaining();
		}
		else
		{
			Penalty();
			
			SgAlertPopup.Create("Only shoot skinny people!", Color.red, 2f);
		}
		
		var newBot = SgBot.CloneBot(SgCache.Instance.AllBots, false, false);
		
		newBot.Build    = SgBot.BuildType.Skinny;
		newBot.Progress = 0f;
	}
}
