/*
 * Runs a round with eight bots and names one random living bot at a time as the target through a
 * popup. Each update with no current target does one of three things: it wins once kills reach
 * KillsRequired, picks a new target, or loses when no bots remain. Killing the target clears it
 * and closes its popup. No replacement bots are spawned.
 */
using UnityEngine;

public class SgScenario_Target : SgScenario
{
	[HideInInspector]
	public SgBot CurrentTarget;
	
	[HideInInspector]
	public SgTargetPopup CurrentPopup;
	
	public override void BeginRules()
	{
		base.BeginRules();
		
		CurrentTarget = null;
		CurrentPopup  = null;
		
		var varieties = SgBot.BuildVarieties();
		
		// Each pick removes its variety, so the eight bots all differ; this needs BuildVarieties
		// to return at least eight entries.
		for (var i = 0; i < 8; i++)
		{
			var index = Random.Range(0, varieties.Count);
			var variety = varieties[index];
			
			varieties.RemoveAt(index);
			
			SgBot.CloneBot(SgCache.Instance.AllBots, variety);
		}
	}
	
	public override void UpdateRules()
	{
		base.UpdateRules();
		
		if (CurrentTarget == null)
		{
			if (CurrentKills >= KillsRequired)
			{
				SgMain.Instance.WinScenario();
			}
			else if (SgBot.AllBots.Count > 0)
			{
				CurrentTarget = SgBot.AllBots[Random.Range(0, SgBot.AllBots.Count)];
				CurrentPopup  = SgTargetPopup.Create(TargetIcon, CurrentTarget.Description);
			}
			else
			{
				SgMain.Instance.LoseScenario();
			}
		}
	}
	
	public override void EndRules()
	{
		base.EndRules();
	}
	
	public override void BotDeathRules(SgBot bot)
	{
		base.BotDeathRules(bot);
		
		if (CurrentTarget == bot)
		{
			CurrentKills++;
			
			CurrentTarget = null;
			CurrentPopup.Close();
			
			AlertRemaining();
		}
		else
		{
			Penalty();
			
			SgAlertPopup.Create("Don't shoot innocent people!", Color.red, 2f);
		}
	}
}
