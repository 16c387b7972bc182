// Replaces the Lean Touch input asset: fingers read from the engine's Input each frame (touches, else the mouse as one finger), with taps, drags and pinch.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
	public class LeanTouch : MonoBehaviour
	{
		/// <summary>A finger lifted within this many seconds of going down is a tap.</summary>
		private const float TapThreshold = 0.2f;

		/// <summary>Two fingers' spacing this frame over last frame's, else 1.</summary>
		public static float PinchScale = 1.0f;

		public static event Action<LeanFinger> OnFingerTap;
		public static event Action<LeanFinger> OnFingerDrag;

		private List<LeanFinger> fingers = new List<LeanFinger>();

		protected virtual void Update()
		{
			var current = new List<LeanFinger>();

			if (Input.touchCount > 0)
			{
				for (var i = 0; i < Input.touchCount; i++) Track(Input.GetTouch(i).fingerId, Input.GetTouch(i).position, current);
			}
			else if (Input.GetMouseButton(0) == true)
			{
				Track(-1, Input.mousePosition, current);
			}

			foreach (var finger in fingers)
			{
				if (current.Contains(finger) == false && finger.Age <= TapThreshold) OnFingerTap?.Invoke(finger);
			}

			PinchScale = 1.0f;

			if (current.Count >= 2 && fingers.Contains(current[0]) && fingers.Contains(current[1]))
			{
				var last = Vector2.Distance(current[0].LastScreenPosition, current[1].LastScreenPosition);

				if (last > 0.0f) PinchScale = Vector2.Distance(current[0].ScreenPosition, current[1].ScreenPosition) / last;
			}

			fingers = current;

			foreach (var finger in fingers)
			{
				if (finger.DeltaScreenPosition != Vector2.zero) OnFingerDrag?.Invoke(finger);
			}
		}

		private void Track(int index, Vector2 position, List<LeanFinger> current)
		{
			var finger = fingers.Find(f => f.Index == index);

			if (finger == null)
			{
				finger = new LeanFinger { Index = index, StartScreenPosition = position, LastScreenPosition = position, ScreenPosition = position };
			}
			else
			{
				finger.Age                 += Time.deltaTime;
				finger.LastScreenPosition   = finger.ScreenPosition;
				finger.ScreenPosition       = position;
				finger.TotalDeltaMagnitude += finger.DeltaScreenPosition.magnitude;
			}

			current.Add(finger);
		}
	}

	/// <summary>One finger's history. There is no screen DPI here, so scaled values equal the pixel values.</summary>
	public class LeanFinger
	{
		public int     Index;
		public float   Age;
		public bool    StartedOverGui;
		public Vector2 StartScreenPosition;
		public Vector2 LastScreenPosition;
		public Vector2 ScreenPosition;
		public float   TotalDeltaMagnitude;

		public Vector2 DeltaScreenPosition       => ScreenPosition - LastScreenPosition;
		public Vector2 ScaledSwipeDelta          => ScreenPosition - StartScreenPosition;
		public float   ScaledTotalDeltaMagnitude => TotalDeltaMagnitude;
	}
}
