/*
 * Runs a round where targets are cloned from TargetPool and bystanders from ExtraPool, and
 * targetBots records which live bots count as targets. A tracked bot's death adds a kill and
 * removes it from the list. Any other death counts a mistake and multiplies the score by
 * DecayForPenalty.
 */
using UnityEngine;
using System.Collections.Generic;

public class SgScenario_Generic : SgScenario
{
	[SerializeField]
	[HideInInspector]
	private List<SgBot> targetBots = new List<SgBot>();
	
	public override void BeginRules()
	{
		base.BeginRules();
		
		// Cleared so that bots listed in an earlier round are not counted as targets.
		targetBots.Clear();
		
		for (var i = 0; i < TargetCount; i++)
		{
			var bot = SgBot.CloneBot(TargetPool, true, true);
			
			targetBots.Add(bot);
		}
		
		for (var i = 0; i < ExtraCount; i++)
		{
			SgBot.CloneBot(ExtraPool, true, true);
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
		
		if (targetBots.Contains(bot))
		{
			CurrentKills++;
			
			targetBots.Remove(bot);
			
			AlertRemaining();
		}
		else
		{
			SgMain.Instance.Mistake();
			
			CurrentScore *= DecayForPenalty;
			
			SgAlertPopup.Create("Don't shoot innocent people!", Color.red, 2f);
		}
		
		// Every death, hit or miss, adds one new tracked target, so the number of live targets
		// stays level after a kill.
		var newBot = SgBot.CloneBot(TargetPool, true, true);
		
		newBot.Progress = 0f;
		
		targetBots.Add(newBot);
	}
}
