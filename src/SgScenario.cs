/*
 * Base class for a level's rules. Begin loads the level's scene in a coroutine, calls BeginRules
 * and then sets Ready; after that SgMain calls UpdateRules each frame until ExitScenario calls
 * EndRules. CurrentScore starts at 1 and works as remaining time: it decays every second,
 * penalties cut it, GrantMoreTime adds to it, and star markers close as it falls below their
 * requirements.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Lean;

public abstract class SgScenario : MonoBehaviour
{
	public string         ShortTask;
	public string         ShortDescription;

	public string         Title;
	public Sprite         Icon;

	public string        SceneName;

	public Sprite        TargetIcon;
	public string         TargetDescription;

	public int            TargetCount      = 3;
	public int            ExtraCount       = 5;

	public int            KillsRequired    = 5;

	public int            PotentialStars   = 3;

	public float          DecayPerSecond   = 0.99f;
	public float          DecayForPenalty  = 0.75f;

	public List<SgBot>    TargetPool;
	public List<SgBot>    ExtraPool;

	[HideInInspector]
	public int            CurrentKills;
	[HideInInspector]
	public float          CurrentScore;
	[HideInInspector]
	public float          BestScore;

	[HideInInspector]
	public bool           Ready;

	private float         decay;

	public void Begin()
	{
		Ready = false;

		StartCoroutine(LoadLevel());
	}

	public void Penalty()
	{
		SgMain.Instance.Mistake();

		// With the default 0.75, a penalty turns a score of 0.8 into 0.6.
		CurrentScore *= DecayForPenalty; SgMain.Instance.Animator.SetTrigger("FlashRed");
	}

	public virtual void BotDeathRules(SgBot bot)
	{
	}

	public virtual void BotRepositionRules(SgBot bot)
	{
		bot.Calm();
	}

	/// <summary>
	/// Star thresholds spread between 0.5 and 0.1: with 3 stars, indices 0, 1 and 2 give 0.4, 0.3
	/// and 0.2.
	/// </summary>
	public float GetRequirement(int index)
	{
		return Mathf.Lerp(0.5f, 0.1f, (index + 1) / (PotentialStars + 1.0f));
	}

	public void AlertRemaining()
	{
		var remaining = KillsRequired - CurrentKills;

		if (remaining > 0)
		{
			if (remaining == 1)
			{
				SgAlertPopup.Create("1 target remains!", Color.white, 2.0f);
			}
			else
			{
				SgAlertPopup.Create(remaining + " targets remain!", Color.white, 2.0f);
			}
		}
	}

	/// <summary>
	/// Works only below a full score, and the result is capped at 1, so 0.95 plus 0.1 gives 1.
	/// </summary>
	public void GrantMoreTime(float amount = 0.1f)
	{
		if (CurrentScore < 1.0f)
		{
			SgMain.Instance.Animator.SetTrigger("FlashGreen");

			CurrentScore = Mathf.Clamp01(CurrentScore + amount);
		}
	}

	public virtual void BeginRules()
	{
		CurrentKills                              = 0;
		CurrentScore                              = 1.0f;
		SgMain.Instance.ShootCooldown             = 0;

		for (var i = 0; i < PotentialStars; i++)
		{
			var requirement         = GetRequirement(i);
			var clone               = Instantiate(SgCache.Instance.PotentialStarPrefab);
			{
				clone.Requirement   = requirement;
				clone.transform.SetParent(SgMain.Instance.ProgressRoot, false);
			}
			clone.Rect.anchorMin    = new Vector2(0.5f, requirement);
			clone.Rect.anchorMax    = new Vector2(0.5f, requirement);
		}

		SgMain.Instance.ProgressRect.anchorMax = new Vector2(1.0f, 1.0f);
	}

	public virtual void UpdateRules()
	{
		// decay collects frame time, capped at 2. In each frame where it reaches a whole second,
		// one second is taken off and the score is multiplied by DecayPerSecond, so with 0.99 a
		// score of 1 falls to about 0.9 after ten seconds. The clock hand turns once per second.
		decay = Mathf.Min(decay + Time.deltaTime, 2.0f);

		SgMain.Instance.ClockHand.localRotation = Quaternion.Euler(0.0f, 0.0f, decay * -360.0f);

		if (decay >= 1.0f)
		{
			decay--;

			CurrentScore *= DecayPerSecond;

			// Each such second has a 4% chance to spawn the alien when none is present.
			if (SgBot_Alien.CurrentAlien == null && Random.value < 0.04f)
			{
				SgAlertPopup.Create("Shoot the alien for bonus time!", Color.green, 2.0f);

				var alien   = SgBot.CloneBot(SgCache.Instance.Alien);

				alien.Progress = 0.0f;
			}
		}

		if (SgMain.Instance.Animator.GetBool("ScenarioEnabled") == true)
		{
			SgMain.Instance.ProgressRect.anchorMax = SgHelper.Dampen2(SgMain.Instance.ProgressRect.anchorMax, new Vector2(1.0f, CurrentScore), 2.0f, Time.deltaTime, 0.1f);
		}
	}

	public virtual void EndRules()
	{
		Ready = false;
	}

	private IEnumerator LoadLevel()
	{
		// Waits a frame before loading, one after it before BeginRules, and two more before Ready,
		// so SgMain's Update never runs the rules before BeginRules has reset them.
		yield return new WaitForEndOfFrame();

		Application.LoadLevel(SceneName);

		yield return new WaitForEndOfFrame(); BeginRules();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Ready = true;

		AlertRemaining();

		yield return null;
	}
}
