/*
 * Star markers on the progress bar. Each watches the current scenario's score, and when the score
 * falls below its Requirement during an active scenario, it flashes red, plays a sound and starts
 * closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SgPotentialStar : MonoBehaviour
{
	public static List<SgPotentialStar> AllPotentialStars = new List<SgPotentialStar>();

	public float          Requirement;
	public RectTransform  Rect;
	public Animator       Animator;

	public static void DestroyAll()
	{
		for (var i = AllPotentialStars.Count - 1; i >= 0; i--)
		{
			Destroy(AllPotentialStars[i].gameObject);
		}
	}

	public void DestroySelf()
	{
		Destroy(gameObject);
	}

	protected virtual void OnEnable()
	{
		AllPotentialStars.Add(this);
	}

	protected virtual void OnDisable()
	{
		AllPotentialStars.Remove(this);
	}

	protected virtual void Update()
	{
		// The Close check makes this fire only once per star.
		if (SgMain.Instance.CurrentScenario.CurrentScore < Requirement && Animator.GetBool("Close") == false && SgMain.Instance.Animator.GetBool("ScenarioEnabled") == true)
		{
			SgMain.Instance.Animator.SetTrigger("FlashRed"); SgSoundCollection.Play("Gone");

			Animator.SetBool("Close", true);
		}
	}
}
