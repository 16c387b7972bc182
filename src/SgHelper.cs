using UnityEngine;

public static class SgHelper
{
	/// <summary>
	/// Eases current toward target at the given speed, moving at least minStep per second.
	/// </summary>
	public static float Dampen(float current, float target, float speed, float deltaTime, float minStep)
	{
		var eased = Mathf.Lerp(current, target, 1.0f - Mathf.Exp(-speed * deltaTime));

		return Mathf.MoveTowards(eased, target, minStep * deltaTime);
	}

	public static Quaternion Dampen(Quaternion current, Quaternion target, float speed, float deltaTime, float minStep)
	{
		var eased = Quaternion.Slerp(current, target, 1.0f - Mathf.Exp(-speed * deltaTime));

		return Quaternion.RotateTowards(eased, target, minStep * deltaTime);
	}

	public static Vector2 Dampen2(Vector2 current, Vector2 target, float speed, float deltaTime, float minStep)
	{
		var eased = Vector2.Lerp(current, target, 1.0f - Mathf.Exp(-speed * deltaTime));

		return Vector2.MoveTowards(eased, target, minStep * deltaTime);
	}

	/// <summary>
	/// a / b, or 0 where b is 0.
	/// </summary>
	public static float Divide(float a, float b)
	{
		return b != 0.0f ? a / b : 0.0f;
	}
}
