// Stand-in for the Unity engine: vector, quaternion, colour, gradient and random maths with Unity's conventions.
using System;

namespace UnityEngine;
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new(0, 0);
	public float sqrMagnitude => x*x + y*y;
	public float magnitude => MathF.Sqrt(sqrMagnitude);
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float d) => new(a.x*d, a.y*d);
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
	public override int GetHashCode() => HashCode.Combine(x, y);
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => Vector3.Lerp(a, b, t);
	public static Vector2 MoveTowards(Vector2 c, Vector2 t, float maxDelta) => Vector3.MoveTowards(c, t, maxDelta);
	public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
	public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1})");
}
public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) : this(x, y, 0) { }
	public static Vector3 zero => new(0, 0, 0);
	public static Vector3 one => new(1, 1, 1);
	public static Vector3 up => new(0, 1, 0);
	public static Vector3 forward => new(0, 0, 1);
	public static Vector3 right => new(1, 0, 0);
	public float sqrMagnitude => x*x + y*y + z*z;
	public float magnitude => MathF.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this/m : zero; } }
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new(a.x*d, a.y*d, a.z*d);
	public static Vector3 operator *(float d, Vector3 a) => a*d;
	public static Vector3 operator /(Vector3 a, float d) => new(a.x/d, a.y/d, a.z/d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && (x, y, z) == (v.x, v.y, v.z);
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static float Dot(Vector3 a, Vector3 b) => a.x*b.x + a.y*b.y + a.z*b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y*b.z - a.z*b.y, a.z*b.x - a.x*b.z, a.x*b.y - a.y*b.x);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a)*Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 c, Vector3 t, float maxDelta) {
		Vector3 d = t - c; float m = d.magnitude;
		return m <= maxDelta || m == 0 ? t : c + d/m*maxDelta;
	}
	public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x*b.x, a.y*b.y, a.z*b.z);
	public static float Angle(Vector3 a, Vector3 b) {
		float m = MathF.Sqrt(a.sqrMagnitude*b.sqrMagnitude);
		return m < 1e-15f ? 0 : MathF.Acos(Mathf.Clamp(Dot(a, b)/m, -1, 1))*Mathf.Rad2Deg;
	}
	public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
}
public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new(0, 0, 0, 1);
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up)*AngleAxis(x, Vector3.right)*AngleAxis(z, Vector3.forward);
	public static Quaternion operator *(Quaternion a, Quaternion b) => new(
		a.w*b.x + a.x*b.w + a.y*b.z - a.z*b.y, a.w*b.y + a.y*b.w + a.z*b.x - a.x*b.z,
		a.w*b.z + a.z*b.w + a.x*b.y - a.y*b.x, a.w*b.w - a.x*b.x - a.y*b.y - a.z*b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new(q.x, q.y, q.z), t = 2*Vector3.Cross(u, v);
		return v + q.w*t + Vector3.Cross(u, t);
	}
	public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
	public static float Dot(Quaternion a, Quaternion b) => a.x*b.x + a.y*b.y + a.z*b.z + a.w*b.w;
	public static float Angle(Quaternion a, Quaternion b) {
		float d = MathF.Abs(Dot(a, b));
		return d > 0.999999f ? 0 : MathF.Acos(d)*2*Mathf.Rad2Deg;
	}
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		Vector3 n = axis.normalized; float h = angle*Mathf.Deg2Rad/2, s = MathF.Sin(h);
		return n == Vector3.zero ? identity : new(n.x*s, n.y*s, n.z*s, MathF.Cos(h));
	}
	public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
		Vector3 a = from.normalized, b = to.normalized; float d = Vector3.Dot(a, b) + 1;
		if (d < 1e-6f) return AngleAxis(180, Vector3.Cross(a, MathF.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up));
		Vector3 c = Vector3.Cross(a, b); float m = MathF.Sqrt(c.sqrMagnitude + d*d);
		return new(c.x/m, c.y/m, c.z/m, d/m);
	}
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t); float d = Dot(a, b), s = d < 0 ? -1 : 1, u = 1 - t;
		if ((d *= s) < 0.99999f) { float h = MathF.Acos(d), n = MathF.Sin(h); u = MathF.Sin(u*h)/n; t = MathF.Sin(t*h)/n; }
		t *= s;
		Quaternion q = new(u*a.x + t*b.x, u*a.y + t*b.y, u*a.z + t*b.z, u*a.w + t*b.w);
		float m = MathF.Sqrt(Dot(q, q));
		return new(q.x/m, q.y/m, q.z/m, q.w/m);
	}
	/// <summary>
	/// Slerp clamps t to 0..1, so a negative maxDegreesDelta leaves from unchanged, where Unity's
	/// RotateTowards turns away from to.
	/// </summary>
	public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
		float a = Angle(from, to);
		return a == 0 ? to : Slerp(from, to, maxDegreesDelta/a);
	}
}
public static class Mathf {
	public const float PI = MathF.PI, Deg2Rad = PI/180, Rad2Deg = 180/PI, Infinity = float.PositiveInfinity;
	public static float Abs(float f) => MathF.Abs(f);
	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a)*Clamp01(t);
	public static float MoveTowards(float c, float t, float maxDelta) => Abs(t - c) <= maxDelta ? t : c + Sign(t - c)*maxDelta;
	public static float Pow(float f, float p) => MathF.Pow(f, p);
	public static float Sin(float f) => MathF.Sin(f);
	public static float Cos(float f) => MathF.Cos(f);
	public static float Tan(float f) => MathF.Tan(f);
	public static float Exp(float p) => MathF.Exp(p);
	public static int RoundToInt(float f) => (int)MathF.Round(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
}
public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1) { }
	public static Color red => new(1, 0, 0);
	public static Color green => new(0, 1, 0);
	public static Color white => new(1, 1, 1);
	public static Color operator *(Color c, float d) => new(c.r*d, c.g*d, c.b*d, c.a*d);
	public static Color operator +(Color c, Color d) => new(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
	public static Color Lerp(Color c, Color d, float t) => c + (d + c*-1)*Mathf.Clamp01(t);
	public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}
public struct GradientColorKey {
	public Color color; public float time;
	public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
}
public struct GradientAlphaKey {
	public float alpha, time;
	public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
}
public class Gradient {
	public GradientColorKey[] colorKeys = { new(Color.white, 0), new(Color.white, 1) };
	public GradientAlphaKey[] alphaKeys = { new(1, 0), new(1, 1) };
	public Color Evaluate(float time) {
		Color F(float[] k, Func<int, Color> v) {
			int i = 0, n = k.Length - 1;
			while (i < n && !(time <= k[i + 1])) i++;
			return i == n || !(time > k[i]) ? v(i) : Color.Lerp(v(i), v(i + 1), (time - k[i])/(k[i + 1] - k[i]));
		}
		Color c = F(Array.ConvertAll(colorKeys, k => k.time), i => colorKeys[i].color);
		c.a = F(Array.ConvertAll(alphaKeys, k => k.time), i => new(alphaKeys[i].alpha, 0, 0)).r;
		return c;
	}
}
public static class Random {
	/// <summary>
	/// System.Random gives other numbers for a seed than Unity's generator, so InitState repeats a
	/// run only within this stub.
	/// </summary>
	static System.Random rng = new();
	public static void InitState(int seed) => rng = new(seed);
	public static int Range(int minInclusive, int maxExclusive) => rng.Next(minInclusive, System.Math.Max(minInclusive, maxExclusive));
	public static float Range(float min, float max) => min + (max - min)*value;
	public static float value => rng.Next(16777217)/16777216f;
	public static Vector2 insideUnitCircle { get {
		float a = value*2*Mathf.PI, d = MathF.Sqrt(value);
		return new(d*MathF.Cos(a), d*MathF.Sin(a));
	} }
}
public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}
