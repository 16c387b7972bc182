/*
 * Fills the scenario result popup and then records the run's score. Star sprites are set from the
 * saved best score before it is updated. A star first reached in this run therefore starts empty
 * and gets a delayed pulse with the full sprite as its target. The current score is cleared
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class SgScenarioPopup : SgPopup
{
	public SgScenario Scenario;
	public Image      Polaroid;
	public Image      Icon;
	public Text       Title;
	public SgStar[]   Stars;
	public Sprite     EmptyStar;
	public Sprite     FullStar;
	
	public static SgScenarioPopup Create(SgScenario scenario, Color color)
	{
		scenario.BestScore = SgData.LoadFloat(scenario.name, 0f);
		
		var popup = Create<SgScenarioPopup>(SgCache.Instance.ScenarioPopupPrefab);
		popup.Scenario            = scenario;
		popup.Icon.sprite         = scenario.Icon;
		popup.Title.text          = scenario.Title;
		popup.Polaroid.color      = color;
		
		for (var i = 0; i < popup.Stars.Length; i++)
		{
			var star = popup.Stars[i];
			
			if (scenario.PotentialStars >= i + 1)
			{
				var requirement = scenario.GetRequirement(i);
				if (scenario.BestScore >= requirement) star.Image.sprite  = popup.FullStar;
				if (scenario.CurrentScore >= requirement)
				{
					// Pulses are staggered: star 0 at 0.5 s, star 1 at 0.75 s and star 2 at 1.0 s.
					star.PulseDelay = i * 0.25f + 0.5f;
					star.TargetSprite = popup.FullStar;
				}
			}
			else
			{
				star.gameObject.SetActive(false);
			}
		}
		
		if (scenario.CurrentScore > scenario.BestScore)
		{
			scenario.BestScore = scenario.CurrentScore;
			SgData.SaveFloat(scenario.name, scenario.BestScore);
		}
		
		scenario.CurrentScore = 0f;
		
		return popup;
	}
	
	public void StartSelf()
	{
		SgMain.Instance.ClickScenario();
	}
}
