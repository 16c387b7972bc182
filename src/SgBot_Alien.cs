using UnityEngine;

/// <summary>
/// The bonus alien: no person, so it is not in AllBots. Killing it grants more time, and at the end of its
/// spline it leaves.
/// </summary>
public class SgBot_Alien : SgBot
{
	public static SgBot_Alien CurrentAlien;

	protected override void OnEnable()
	{
		CurrentAlien = this;
	}

	protected override void OnDisable()
	{
		if (CurrentAlien == this)
		{
			CurrentAlien = null;
		}
	}

	protected override void DeathRules()
	{
		SgMain.Instance.CurrentScenario.GrantMoreTime();
	}

	protected override void Reposition()
	{
		Destroy(gameObject);
	}
}
