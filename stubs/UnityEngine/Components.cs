// Stand-in for the Unity engine: camera, physics, particles, audio, animator, UI and the engine's static services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60.0f;

		/// <summary>
		/// Takes the first enabled camera of any tag, where Unity's Camera.main takes only an
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => EngineHost.Components<Camera>().FirstOrDefault(c => c.enabled);

		float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		static float Aspect => Screen.width / (float)Screen.height;

		public Ray ScreenPointToRay(Vector3 point)
		{
			var d = new Vector3((2.0f * point.x / Screen.width - 1.0f) * TanHalf * Aspect, (2.0f * point.y / Screen.height - 1.0f) * TanHalf, 1.0f);
			return new Ray(transform.position, transform.rotation * d);
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			var p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
			return new Vector3((p.x / (p.z * TanHalf * Aspect) + 1.0f) * Screen.width / 2.0f, (p.y / (p.z * TanHalf) + 1.0f) * Screen.height / 2.0f, p.z);
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3  point;
		public float    distance;
	}

	public static class Physics
	{
		/// <summary>
		/// Tests only BoxColliders, as their world axis-aligned bounds, and counts a box the ray
		/// starts inside as hit at distance 0; Unity tests every collider type by its true shape
		/// and skips colliders that contain the origin.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = default(RaycastHit);
			var d = direction.normalized;
			float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
			foreach (var c in EngineHost.Components<BoxCollider>().ToList())
			{
				var b = c.Bounds();
				float near = 0.0f, far = maxDistance;
				for (var i = 0; i < 3 && near <= far; i++)
				{
					if (Math.Abs(v[i]) < 1e-8f) { if (o[i] < b[0][i] || o[i] > b[1][i]) near = far + 1.0f; continue; }
					float t1 = (b[0][i] - o[i]) / v[i], t2 = (b[1][i] - o[i]) / v[i];
					near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && (hitInfo.collider == null || near < hitInfo.distance))
					hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// Also only BoxColliders by their axis-aligned bounds, unlike Unity, which checks every
		/// collider by its shape.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			float[] p = { position.x, position.y, position.z };
			return EngineHost.Components<BoxCollider>().Where(c =>
			{
				var b = c.Bounds(); var sum = 0.0f;
				for (var i = 0; i < 3; i++) { var gap = Math.Clamp(p[i], b[0][i], b[1][i]) - p[i]; sum += gap * gap; }
				return sum <= radius * radius;
			}).ToArray<Collider>();
		}
	}

	public class Collider : Component
	{
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		// World axis-aligned bounds of the box's eight corners: [0] is the minimum, [1] the maximum.
		internal float[][] Bounds()
		{
			float[] lo = { float.MaxValue, float.MaxValue, float.MaxValue }, hi = { float.MinValue, float.MinValue, float.MinValue };
			for (var i = 0; i < 8; i++)
			{
				var p = transform.TransformPoint(Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f)));
				float[] a = { p.x, p.y, p.z };
				for (var k = 0; k < 3; k++) { lo[k] = Math.Min(lo[k], a[k]); hi[k] = Math.Max(hi[k], a[k]); }
			}
			return new[] { lo, hi };
		}
	}

	public enum RigidbodyInterpolation { None, Interpolate }

	public class Rigidbody : Component
	{
		const float Gravity = -9.81f;

		public Vector3 velocity;
		public RigidbodyInterpolation interpolation;

		/// <summary>An impulse away from the position, falling off to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			// Changes velocity directly, ignoring mass, where Unity applies a force to the body,
			// so there the effect depends on its mass.
			var d = transform.position - explosionPosition; var m = d.magnitude;
			if (explosionRadius > 0.0f && m > explosionRadius) return;
			var falloff = explosionRadius > 0.0f ? 1.0f - m / explosionRadius : 1.0f;
			velocity += (m > 0.0f ? d / m : Vector3.up) * explosionForce * falloff;
		}

		internal void Step(float deltaTime)
		{
			velocity.y += Gravity * deltaTime;
			transform.position += velocity * deltaTime;
		}
	}

	public class ParticleSystem : Behaviour
	{
		const float StartLifetime = 1.0f;

		public float emissionRate  = 10.0f;
		[NonSerialized] List<float> births = new List<float>();
		[NonSerialized] float owed;

		public int particleCount => births.Count;

		void Update()
		{
			births.RemoveAll(b => Time.time - b >= StartLifetime);
			for (owed += emissionRate * Time.deltaTime; owed >= 1.0f; owed--) births.Add(Time.time);
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary>Prints what played, when the listener can hear it.</summary>
		public void Play() { if (AudioListener.volume > 0.0f) Console.WriteLine("Played sound: " + name); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1.0f;
	}

	public class Animator : Behaviour
	{
		class Event { public string Parameter, Message; public bool Value; public float Delay; }

		List<Event> events = new List<Event>();
		[NonSerialized] Dictionary<string, bool> values = new Dictionary<string, bool>();

		/// <summary>For the host: when the bool changes to the value, the message is sent to this object after the delay.</summary>
		public void AddEvent(string parameter, bool value, string message, float delay = 0.0f) =>
			events.Add(new Event { Parameter = parameter, Value = value, Message = message, Delay = delay });

		public bool GetBool(string name) => values.TryGetValue(name, out var v) && v;

		public void SetBool(string name, bool value)
		{
			if (GetBool(name) == value) return;
			values[name] = value;
			foreach (var e in events) if (e.Parameter == name && e.Value == value) EngineHost.Schedule(this, e.Message, e.Delay);
		}

		/// <summary>
		/// Only stores true and never clears it, where Unity resets a trigger once a transition
		/// consumes it.
		/// </summary>
		public void SetTrigger(string name) => values[name] = true;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1.0f;
	}

	public class Sprite : Object { }

	public static class Time
	{
		public static float deltaTime, time;
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	/// <summary>
	/// Holds only three keys, so Host's hold command rejects any other key name, whereas Unity's
	/// KeyCode lists every key.
	/// </summary>
	public enum KeyCode { LeftControl, M, Mouse0 }

	public struct Touch
	{
		public int     fingerId;
		public Vector2 position;
	}

	/// <summary>Keys, mouse and touches as the host sets them.</summary>
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
		static List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition;

		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetTouches(params Touch[] current) => touches = current.ToList();

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && last.Contains(key) == false;
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];

		internal static void EndFrame() => last = new HashSet<KeyCode>(held);
		internal static void Clear() { held.Clear(); last.Clear(); touches.Clear(); }
	}

	public static class Application
	{
		public static bool isPlaying => true;
		public static string loadedLevelName;

		/// <summary>Destroys every root object not kept with DontDestroyOnLoad, then has the host build the scene.</summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			foreach (var g in EngineHost.objects.ToArray()) if (g.transform.parent == null && g.keep == false) EngineHost.DestroyNow(g);
			EngineHost.SceneLoader?.Invoke(name);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine("Log: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	/// <summary>Kept in memory and written to the file that the host names when saved.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		public static string FilePath
		{
			get => path;
			set { path = value; values = File.Exists(value) ? File.ReadAllLines(value).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>(); }
		}

		public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float value) => values[key] = value.ToString("R", CultureInfo.InvariantCulture);
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0.0f) => values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
		public static void DeleteAll() => values.Clear();
		public static void Save() { if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value)); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}
