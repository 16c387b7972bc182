using UnityEngine;
using System.Collections.Generic;
using Lean;

namespace Lean
{
	/// <summary>This component allows you to create splines.</summary>
	[AddComponentMenu("Lean/Spline")]
	public class LeanSpline : MonoBehaviour
	{
		/// <summary>This allows you to turn on the gizmo when the object is deselected.</summary>
		public bool AlwaysShowGizmo;

		/// <summary>This allows you to choose between curvy lines or straight lines.</summary>
		public LeanSplineType SplineType = LeanSplineType.Cubic;

		/// <summary>If this spline links back on itself?</summary>
		public bool ConnectEnds;

		/// <summary>The points that make up this spline.</summary>
		public List<LeanSplinePoint> Points = new List<LeanSplinePoint>();

		/// <summary>The number of pieces in this spline if the points were connected.</summary>
		public int LineCount
		{
			get
			{
				// A closed spline adds a segment from the last point back to the first: four
				// points give four lines, or three when open.
				var pointCount = Points.Count;

				if (pointCount > 1)
				{
					if (ConnectEnds == true)
					{
						return pointCount;
					}
					else
					{
						return pointCount - 1;
					}
				}

				return 0;
			}
		}

		/// <summary>This allows you to set the smoothing between connects if using the hermite spline type.
		/// -1 = Sharp
		///  0 = Smooth
		///  1 = Sharp</summary>
		public float Tension;

		/// <summary>This allows you to set the bias between connects if using the hermite spline type.
		/// -1 = Left
		///  0 = No Bias
		///  1 = Right</summary>
		public float Bias;

		/// <summary>Get the next progress value along this spline taking it's change in world space over the specified step.
		/// NOTE: When you pass in your progress, you should pass it in as a rigidbody position, because simply adding to this value over multiple iterations will cause the new value to grow unevenly.</summary>
		public float GetWorldProgressChange(float progress, float distance, float step = 0.1f)
		{
			var newProgress = progress;

			// Zero distance or a non-positive step returns progress unchanged; a negative distance
			// walks backwards.
			if (step > 0.0f && distance != 0.0f)
			{
				if (distance < 0.0f)
				{
					step = -step;
				}

				// Samples are at most step long and never cross a segment boundary, so each world
				// length is measured on one curve piece.
				var bestStep     = GetBestStep(progress, step);
				var worldStart   = GetWorldPosition(progress);
				progress        += bestStep;
				var worldEnd     = GetWorldPosition(progress);
				var safety       = 0;

				// safety counts zero-length samples in a row. At 50 the walk stops on coincident
				// points, and any real movement resets it.
				while (distance != 0.0f && safety < 50)
				{
					var worldDistance = Vector3.Distance(worldStart, worldEnd);

					if (worldDistance > 0.0f)
					{
						var absoluteDistance = Mathf.Abs(distance);

						if (worldDistance < absoluteDistance)
						{
							safety   = 0;
							distance = Mathf.MoveTowards(distance, 0.0f, worldDistance);
						}
						else
						{
							// The last sample is split linearly: 0.3 left over a 0.5-long sample
							// adds 60% of bestStep.
							newProgress += bestStep * (absoluteDistance / worldDistance);
							break;
						}
					}
					else
					{
						safety += 1;
					}
					
					// Zero-length samples also advance progress, skipping over the degenerate
					// span.
					newProgress += bestStep;
					bestStep     = GetBestStep(newProgress, step);
					worldStart   = worldEnd;
					progress    += bestStep;
					worldEnd     = GetWorldPosition(progress);
				}
			}

			return newProgress;
		}

		/// <summary>Given an existing progress value along the spline, this function will take a step over the new value and return it.
		/// You would typically use this for moving something along the spline over time by a certain distance.
		/// NOTE: When you pass in your progress, you should pass it in as a rigidbody position, because simply adding to this value over multiple iterations will cause the new value to grow unevenly.</summary>
		public float GetLocalProgressChange(float progress, float distance, float step = 0.1f)
		{
			var newProgress = progress;

			if (step > 0.0f && distance != 0.0f)
			{
				if (distance < 0.0f)
				{
					step = -step;
				}

				var bestStep     = GetBestStep(progress, step);
				var localStart   = GetLocalPosition(progress);
				progress        += bestStep;
				var localEnd     = GetLocalPosition(progress);
				var safety       = 0;

				while (distance != 0.0f && safety < 50)
				{
					var localDistance = Vector3.Distance(localStart, localEnd);

					if (localDistance > 0.0f)
					{
						var absoluteDistance = Mathf.Abs(distance);

						if (localDistance < absoluteDistance)
						{
							safety   = 0;
							distance = Mathf.MoveTowards(distance, 0.0f, localDistance);
						}
						else
						{
							newProgress += bestStep * (absoluteDistance / localDistance);
							break;
						}
					}
					else
					{
						safety += 1;
					}
					
					newProgress += bestStep;
					bestStep     = GetBestStep(newProgress, step);
					localStart   = localEnd;
					progress    += bestStep;
					localEnd     = GetLocalPosition(progress);
				}
			}

			return newProgress;
		}

		private float GetBestStep(float progress, float step)
		{
			var across = GetLineAcross(progress);

			if (step > 0.0f)
			{
				// Clamps so a step ends at the segment boundary: across 0.95 with step 0.1 gives
				// 0.05. The 0.0001 floor stops it stalling on a boundary, and going backwards at
				// across 0 the step is -0.0001, crossing into the previous segment.
				step = Mathf.Clamp(1.0f - across, 0.0001f, step);
			}
			else
			{
				step = Mathf.Clamp(0.0f - across, step, -0.0001f);
			}

			return step;
		}

		/// <summary>Given a world space progress value along this spline, this function will tell you the world space direction the spline is going.</summary>
		public Vector3 GetWorldDirection(float progress, float step = 0.001f)
		{
			return transform.TransformDirection(GetLocalDirection(progress, step));
		}

		/// <summary>Given a world space progress value along this spline, this function will tell you the local space direction the spline is going.</summary>
		public Vector3 GetLocalDirection(float progress, float step = 0.001f)
		{
			var p0 = GetLocalPosition(progress);
			var p1 = GetLocalPosition(progress + step);

			// Finite difference; returns zero if both samples coincide.
			return (p1 - p0).normalized;
		}

		/// <summary>Given a progress value along this spline, this function will tell you the world space position.</summary>
		public Vector3 GetWorldPosition(float progress)
		{
			return transform.TransformPoint(GetLocalPosition(progress));
		}

		/// <summary>Given a progress value along this spline, this function will tell you the local space position.</summary>
		public Vector3 GetLocalPosition(float progress)
		{
			var pointCount = Points.Count;

			if (pointCount > 1)
			{
				var index  = GetLineIndex(progress);
				var across = GetLineAcross(progress);

				switch (SplineType)
				{
					case LeanSplineType.Linear:
					{
						var p1 = GetPointPosition(index + 0);
						var p2 = GetPointPosition(index + 1);

						return LinearInterpolate(p1, p2, across);
					}

					case LeanSplineType.Cubic:
					{
						// Cubic and hermite read one neighbour on each side; GetPointPosition
						// supplies them past the ends.
						var p0 = GetPointPosition(index - 1);
						var p1 = GetPointPosition(index + 0);
						var p2 = GetPointPosition(index + 1);
						var p3 = GetPointPosition(index + 2);

						return CubicInterpolate(p0, p1, p2, p3, across);
					}

					case LeanSplineType.Hermite:
					{
						var p0 = GetPointPosition(index - 1);
						var p1 = GetPointPosition(index + 0);
						var p2 = GetPointPosition(index + 1);
						var p3 = GetPointPosition(index + 2);

						return HermiteInterpolate(p0, p1, p2, p3, across, Tension, Bias);
					}
				}
			}

			// Fewer than two points yields the local origin.
			return default(Vector3);
		}

		/// <summary>Given a progress value along this spline, this function will return the interpolated color.</summary>
		public Color GetColor(float progress)
		{
			var pointCount = Points.Count;

			if (pointCount > 1)
			{
				var index  = GetLineIndex(progress);
				var across = GetLineAcross(progress);
				var p1     = GetPointColor(index + 0);
				var p2     = GetPointColor(index + 1);

				return Color.Lerp(p1, p2, across);
			}

			return default(Color);
		}

		/// <summary>This returns the position at the specified index based on the <b>ConnectEnds</b> setting.
		/// NOTE: If <b>ConnectEnds</b> is false then the index will be clamped.</summary>
		public Vector3 GetPointPosition(int index)
		{
			var pointCount = Points.Count;

			if (ConnectEnds == true)
			{
				if (pointCount > 1)
				{
					// C# % keeps the dividend's sign: -1 % 4 is -1, so adding pointCount gives 3.
					index %= pointCount;

					if (index < 0)
					{
						index += pointCount;
					}

					return Points[index].Position;
				}
				else if (pointCount == 1)
				{
					return Points[0].Position;
				}
			}
			else
			{
				if (pointCount > 1)
				{
					// Past the ends, an open spline extends the end segment: index -2 gives
					// Points[0] + 2·(Points[0] − Points[1]).
					if (index < 0)
					{
						var p = Points[0].Position;
						var d = p - Points[1].Position;
						var n = 0 - index;

						return p + d * n;
					}
					else if (index >= pointCount)
					{
						var p = Points[pointCount - 1].Position;
						var d = p - Points[pointCount - 2].Position;
						var n = (index - (pointCount - 1));

						return p + d * n;
					}
					else
					{
						return Points[index].Position;
					}
				}
				else if (pointCount == 1)
				{
					return Points[0].Position;
				}
			}

			return default(Vector3);
		}

		/// <summary>This returns the color at the specified index based on the <b>ConnectEnds</b> setting.
		/// NOTE: If <b>ConnectEnds</b> is false then the index will be clamped.</summary>
		public Color GetPointColor(int index)
		{
			var pointCount = Points.Count;

			if (ConnectEnds == true)
			{
				if (pointCount > 1)
				{
					index %= pointCount;

					if (index < 0)
					{
						index += pointCount;
					}

					return Points[index].Color;
				}
				else if (pointCount == 1)
				{
					return Points[0].Color;
				}
			}
			else if (pointCount > 0)
			{
				// Unlike positions, colours are clamped to the end points.
				if (index < 0)
				{
					index = 0;
				}
				else if (index >= pointCount)
				{
					index = pointCount - 1;
				}

				return Points[index].Color;
			}

			return default(Color);
		}

		public static Vector3 LinearInterpolate(Vector3 a, Vector3 b, float across)
		{
			var na = 1.0f - across;

			return a * na + b * across;
		}

		public static Vector3 CubicInterpolate(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float across)
		{
			var across2 = across * across;

			// With d rewritten, across 0 returns b and across 1 returns c, so the curve passes
			// through the inner two points.
			d -= c + (a - b);

			return d * (across2 * across) + ((a - b) - d) * across2 + (c - a) * across + b;
		}

		public static Vector3 HermiteInterpolate(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float across, float tension, float bias)
		{
			var across2 = across * across;
			var across3 = across * across2;

			// Tangents blend the spans before and after. Tension 1 zeroes them, and bias shifts
			// weight between the two spans.
			var m0 = (b - a) * (1.0f + bias) * (1.0f - tension) / 2.0f;
			     m0 += (c - b) * (1.0f - bias) * (1.0f - tension) / 2.0f;

			var m1 = (c - b) * (1.0f + bias) * (1.0f - tension) / 2.0f;
			     m1 += (d - c) * (1.0f - bias) * (1.0f - tension) / 2.0f;

			var hp0 =  2.0f * across3 - 3.0f * across2 +       1.0f;
			var hm0 =         across3 - 2.0f * across2 + across;
			var hm1 =         across3 -        across2;
			var hp1 = -2.0f * across3 + 3.0f * across2;

			return hp0 * b + hm0 * m0 + hm1 * m1 + hp1 * c;
		}

		public static int GetLineIndex(float progress)
		{
			// Floors negative values: -0.25 gives -1. Whole negatives drop one lower, so -1.0
			// gives -2; paired with across 1, this names the same point.
			var i = (int)progress;

			if (progress < 0.0f)
			{
				i -= 1;
			}

			return i;
		}

		public static float GetLineAcross(float progress)
		{
			// Negative values wrap into the segment: -0.25 gives 0.75.
			var a = progress % 1.0f;

			if (progress < 0.0f)
			{
				a += 1.0f;
			}

			return a;
		}
	}

	[System.Serializable]
	public class LeanSplinePoint
	{
		public string  Name;
		public Vector3 Position;
		public Color   Color = Color.white;

		public LeanSplinePoint GetCopy()
		{
			var copy = new LeanSplinePoint();
			var name = Name;

			// The suffix is added once, so copies of copies keep a single " Copy". Name must not
			// be null.
			if (name.Contains(" Copy") == false)
			{
				name += " Copy";
			}

			copy.Name     = name;
			copy.Position = Position;
			copy.Color    = Color;

			return copy;
		}
	}
}
