/*
 * On spawn, makes every bot in SgBot.AllBots that is closer than Radius panic.
 */
using UnityEngine;

public class SgPanicNearby : MonoBehaviour
{
	public float Radius = 5.0f;

	protected virtual void Start()
	{
		for (var i = SgBot.AllBots.Count - 1; i >= 0; i--)
		{
			var bot = SgBot.AllBots[i];

			if (Vector3.Distance(bot.transform.position, transform.position) < Radius)
			{
				bot.Panic(true);
			}
		}
	}
}
