/*
 * Checks LeanSpline positions and distances on small splines in the XY plane, and checks that
 * SimpleFollowSpline advances along one. Spline builds a spline from flat x, y pairs, and Near
 * compares only x and y to three decimals.
 */
using Lean;
using UnityEngine;
using Xunit;

public class SplineTests : GameTest
{
	static LeanSpline Spline(LeanSplineType type, bool closed, params float[] xy)
	{
		var spline = new GameObject("Spline").AddComponent<LeanSpline>();
		spline.SplineType = type; spline.ConnectEnds = closed;
		// The pairs are read two at a time, so an odd trailing value would index past the array.
		for (var i = 0; i < xy.Length; i += 2) spline.Points.Add(new LeanSplinePoint { Name = "Point", Position = new Vector3(xy[i], xy[i + 1], 0.0f) });
		return spline;
	}

	static void Near(float x, float y, Vector3 actual)
	{
		Assert.Equal(x, actual.x, 3);
		Assert.Equal(y, actual.y, 3);
	}

	[Fact]
	public void LeanSpline_LinearCubicAndHermitePassThroughThePointsAndBendBetween()
	{
		var linear = Spline(LeanSplineType.Linear, false, 0, 0, 10, 0, 10, 10, 0, 10);
		var cubic = Spline(LeanSplineType.Cubic, false, 0, 0, 10, 0, 10, 10, 0, 10);
		var hermite = Spline(LeanSplineType.Hermite, false, 0, 0, 10, 0, 10, 10, 0, 10);

		foreach (var spline in new[] { linear, cubic, hermite }) Near(10, 10, spline.GetWorldPosition(2.0f));
		Near(10, 5, linear.GetWorldPosition(1.5f));
		// At progress 1.5, between (10,0) and (10,10), linear gives x 10, cubic bulges to 12.5 and
		// Hermite to 11.25; Hermite with tension 1 goes straight to 10.
		Near(12.5f, 5, cubic.GetWorldPosition(1.5f));
		Near(11.25f, 5, hermite.GetWorldPosition(1.5f));
		hermite.Tension = 1.0f;
		Near(10, 5, hermite.GetWorldPosition(1.5f));
	}

	[Fact]
	public void LeanSpline_OpenEndsCarryOnStraight_ClosedEndsJoinTheFirstPoint()
	{
		var open = Spline(LeanSplineType.Cubic, false, 0, 0, 10, 0, 10, 10, 0, 10);
		var closed = Spline(LeanSplineType.Cubic, true, 0, 0, 10, 0, 10, 10, 0, 10);

		// Four points give three lines when open and four when closed, the last line joining
		// (0,10) back to (0,0).
		Assert.Equal(3, open.LineCount);
		Assert.Equal(4, closed.LineCount);
		Near(6.25f, -1.25f, open.GetWorldPosition(0.5f));
		Near(5, -2.5f, closed.GetWorldPosition(0.5f));
		Near(-2.5f, 5, closed.GetWorldPosition(3.5f));
		Near(0, 0, closed.GetWorldPosition(4.0f));
	}

	[Fact]
	public void LeanSpline_ProgressChangeWalksAWorldDistance()
	{
		var spline = Spline(LeanSplineType.Linear, false, 0, 0, 10, 0, 10, 10);
		spline.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);

		// At scale 2 each segment is 20 long, so 15 units from 0 reach 0.75, from 0.5 (10 units)
		// reach 1.25, and back from 1.25 (25 units) reach 0.5.
		Assert.Equal(0.75f, spline.GetWorldProgressChange(0.0f, 15.0f), 3);
		Assert.Equal(1.25f, spline.GetWorldProgressChange(0.5f, 15.0f), 3);
		Assert.Equal(0.5f, spline.GetWorldProgressChange(1.25f, -15.0f), 3);
		Assert.Equal(1.25f, spline.GetWorldProgressChange(1.25f, 0.0f));
	}

	[Fact]
	public void SimpleFollowSpline_MovesAtItsSpeedAlongTheSpline()
	{
		Boot();
		var spline = Spline(LeanSplineType.Linear, false, 0, 0, 10, 0, 10, 10);
		var follower = new GameObject("Follower").AddComponent<SimpleFollowSpline>();
		follower.Spline = spline; follower.Speed = 3.0f; follower.Progress = 0.5f;

		Host.Run(2.0f);
		// At speed 3 for 2 seconds it walks 6 units from 5 along the first 10 unit segment,
		// reaching 11 units, which is progress 1.1 and position (10,1).
		Assert.Equal(1.1f, follower.Progress, 2);
		Near(10, 1, follower.transform.position);
	}
}
