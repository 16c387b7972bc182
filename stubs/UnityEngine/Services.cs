// Stand-ins for the Unity ad and analytics services: a rewarded video that plays for a few seconds of game time, and events that are printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		const float VideoSeconds = 3.0f;

		static bool initialized;
		static ShowOptions showing;
		static float endTime;

		public static void Initialize(string gameId) => initialized = true;

		/// <summary>
		/// The finish callback fires only when isShowing is read, also through IsReady and Show,
		/// not on its own as in Unity Ads.
		/// </summary>
		public static bool isShowing { get { Poll(); return showing != null; } }

		public static bool IsReady() => initialized && isShowing == false;

		public static void Show(ShowOptions options)
		{
			if (IsReady() == false) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
			showing = options ?? new ShowOptions(); endTime = Time.time + VideoSeconds;
			Console.WriteLine("Ad: video showing");
		}

		static void Poll()
		{
			if (showing != null && Time.time >= endTime)
			{
				var done = showing; showing = null;
				Console.WriteLine("Ad: video finished");
				done.resultCallback?.Invoke(ShowResult.Finished);
			}
		}

		internal static void Reset() { initialized = false; showing = null; }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
			Console.WriteLine("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
	}
}
