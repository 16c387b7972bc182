/*
 * Wraps Unity Ads and Unity Analytics. An analytics event is built in steps: BeginEvent names it
 * and starts empty data, AddEventData fills it and EndEvent sends it. Show sets a flag when a
 * video finishes, and Update pays RewardCoins once the video is no longer showing.
 */
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

/// <summary>
/// Analytics events and the rewarded video.
/// </summary>
public static class SgIntegration
{
	public const string GameId = "SgGame";

	public const int RewardCoins = 10;

	private static string eventName;

	private static Dictionary<string, object> eventData;

	private static bool rewardEarned;

	public static void Begin()
	{
		Advertisement.Initialize(GameId);
	}

	public static void BeginEvent(string name)
	{
		eventName = name; eventData = new Dictionary<string, object>();
	}

	public static void AddEventData(string key, object value)
	{
		eventData[key] = value;
	}

	public static void EndEvent()
	{
		Analytics.CustomEvent(eventName, eventData);
	}

	public static bool IsReady()
	{
		return Advertisement.IsReady();
	}

	public static void Show()
	{
		var options = new ShowOptions();

		// The |= keeps an earned reward set until Update pays it, even if a later result is not
		// Finished.
		options.resultCallback = result => rewardEarned |= result == ShowResult.Finished;

		Advertisement.Show(options);
	}

	public static bool IsShowing()
	{
		return Advertisement.isShowing;
	}

	public static void Update()
	{
		// The reward is granted once, after the video has finished.
		if (IsShowing() == false && rewardEarned == true)
		{
			rewardEarned = false;

			SgMain.Instance.AddCoin(RewardCoins);
		}
	}
}
