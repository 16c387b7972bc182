// Stand-in for the Unity engine: objects, game objects, components, transforms, coroutines and the frame loop that the host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Gives the bare name, where Unity's Object.ToString adds the type in brackets after it.
	/// </summary>
	public class Object
	{
		[NonSerialized] internal bool destroyed;

		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static T Instantiate<T>(T original) where T : Object => (T)Copy(original);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var copy = Copy(original);
			var t = copy is GameObject g ? g.transform : ((Component)copy).transform;
			t.position = position; t.rotation = rotation;
			return (T)copy;
		}

		public static void Destroy(Object o) => EngineHost.pending.Add(o);

		/// <summary>
		/// Climbs to the root and keeps that, where Unity keeps only root objects and gives a
		/// warning for a child.
		/// </summary>
		public static void DontDestroyOnLoad(Object o)
		{
			var t = (o as GameObject ?? ((Component)o).gameObject).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.keep = true;
		}

		/// <summary>
		/// Only components are searched, so FindObjectsOfType&lt;GameObject&gt; gives an empty
		/// array here, unlike Unity, which returns the active game objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.Components<T>().ToArray();

		// Copies the whole tree, then points references that lead inside it at the copies.
		static Object Copy(Object original)
		{
			var go = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var root = Clone(go, map);
			foreach (var pair in map) if (pair.Key is Component c) CopyFields(c, pair.Value, map);
			root.transform.parentT = null;
			root.name = go.name + "(Clone)";
			EngineHost.SyncTree(root);
			return (Object)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, false) { active = source.active };
			map[source] = go;
			foreach (var c in source.components)
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go; go.components.Add(copy); map[c] = copy;
				if (copy is Transform t) go.transform = t;
			}
			foreach (var child in source.transform.children) Clone(child.gameObject, map);
			return go;
		}

		// Every instance field of the type and its bases up to Object.
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}

		/// <summary>
		/// Copies every instance field not marked [NonSerialized], private and unserializable ones
		/// included, where Unity's Instantiate carries only public or [SerializeField] fields;
		/// plain class instances are shared with the original here instead of copied.
		/// </summary>
		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (var f in Fields(source.GetType()))
				if (f.IsDefined(typeof(NonSerializedAttribute)) == false) f.SetValue(target, Remap(f.GetValue(source), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				for (var i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, keep, dying;

		public Transform transform { get; internal set; }

		public GameObject(string name = "GameObject", params Type[] types) : this(name, false)
		{
			transform = types.Contains(typeof(RectTransform)) ? AddComponent<RectTransform>() : AddComponent<Transform>();
			foreach (var t in types) if (typeof(Transform).IsAssignableFrom(t) == false) AddComponent(t);
		}

		internal GameObject(string name, bool _) { this.name = name; EngineHost.objects.Add(this); }

		public bool activeSelf => active;
		public bool activeInHierarchy => !dying && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) { active = value; EngineHost.SyncTree(this); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this; components.Add(c);
			// As Unity's serializer does, null lists and arrays start empty.
			foreach (var f in Fields(type))
			{
				var ft = f.FieldType;
				if (f.GetValue(c) == null && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
					f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
			}
			EngineHost.Sync(c);
			return c;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			if (includeInactive || activeInHierarchy) found.AddRange(components.OfType<T>());
			foreach (var child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}

		/// <summary>
		/// Inactive objects are searched too, where Unity's GetComponentInParent without arguments
		/// skips components on inactive game objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.components.OfType<T>()) return c;
			return default(T);
		}

		/// <summary>
		/// A message that no component has does nothing here, where Unity's default options log an
		/// error for a message with no receiver.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (var c in components.ToArray()) EngineHost.Send(c, methodName);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		[NonSerialized] internal bool awoken, started, live;

		public bool enabled { get => m_Enabled; set { m_Enabled = value; EngineHost.Sync(this); } }
		public bool isActiveAndEnabled => live;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Every yielded value except WaitForEndOfFrame resumes on the next frame, and an inactive
		/// owner silently runs nothing, where Unity logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { EngineHost.Step(this, routine); return new Coroutine(); }
	}

	public sealed class Coroutine { }
	public sealed class WaitForEndOfFrame { }

	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3    localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3    localScale    = Vector3.one;

		public Transform parent => parentT;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}

		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			var p = Quaternion.Inverse(rotation) * (point - position); var s = lossyScale;
			return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
		}

		/// <summary>
		/// worldPositionStays is ignored: the local pose is kept, so the world pose follows the new
		/// parent, as Unity does only for false.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			parentT?.children.Remove(this);
			parentT = newParent;
			newParent?.children.Add(this);
			EngineHost.SyncTree(gameObject);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
	}

	/// <summary>What the host calls: it loads scenes, runs frames and resets the world.</summary>
	public static class EngineHost
	{
		/// <summary>Builds the named scene; called by Application.LoadLevel.</summary>
		public static Action<string> SceneLoader;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pending = new List<Object>();
		static List<(MonoBehaviour owner, IEnumerator routine, bool endOfFrame)> routines = new List<(MonoBehaviour, IEnumerator, bool)>();
		static List<(Animator animator, string message, float time)> events = new List<(Animator, string, float)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Runs one frame: Start, Update, coroutines, physics, animation events, end of frame, destroys.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime; Time.time += deltaTime;
			var live = Components<Behaviour>().Where(b => b.live).ToList();
			foreach (var b in live) if (b.live && b.started == false) { b.started = true; Send(b, "Start"); }
			foreach (var b in live) if (b.live && b.started) Send(b, "Update");
			Resume(false);
			foreach (var body in Components<Rigidbody>().ToList()) body.Step(deltaTime);
			var due = events.FindAll(e => e.time <= Time.time);
			foreach (var e in due) events.Remove(e);
			foreach (var e in due) if (e.animator != null) e.animator.SendMessage(e.message);
			Resume(true);
			while (pending.Count > 0) { var o = pending[0]; pending.RemoveAt(0); DestroyNow(o); }
			Input.EndFrame();
		}

		/// <summary>Destroys every object at once and clears time, input and the services, so a new world can be built.</summary>
		public static void Reset()
		{
			foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			pending.Clear(); routines.Clear(); events.Clear();
			Time.time = 0;
			Input.Clear(); Advertisements.Advertisement.Reset();
		}

		internal static IEnumerable<T> Components<T>() => objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<T>();

		internal static void Send(Component c, string message)
		{
			var key = (c.GetType(), message);
			if (methods.TryGetValue(key, out var m) == false)
			{
				for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			// As in Unity, an exception is logged and the frame goes on.
			try { m?.Invoke(c, null); } catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		internal static void Sync(Component c)
		{
			if (c is Behaviour b == false) return;
			var on = b.destroyed == false && b.gameObject.activeInHierarchy;
			if (on && b.awoken == false) { b.awoken = true; Send(b, "Awake"); }
			var want = on && b.enabled;
			if (want && b.live == false) { b.live = true; Send(b, "OnEnable"); }
			else if (want == false && b.live) { b.live = false; Send(b, "OnDisable"); }
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (var c in go.components.ToArray()) Sync(c);
			foreach (var t in go.transform.children.ToArray()) SyncTree(t.gameObject);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				go.dying = true; SyncTree(go);
				go.transform.parentT?.children.Remove(go.transform);
				Kill(go);
			}
			else if (o is Component c)
			{
				c.destroyed = true; Sync(c); c.gameObject.components.Remove(c);
			}
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true; objects.Remove(go);
			foreach (var c in go.components) c.destroyed = true;
			foreach (var t in go.transform.children) Kill(t.gameObject);
		}

		internal static void Step(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner != null && owner.gameObject.activeInHierarchy && routine.MoveNext())
				routines.Add((owner, routine, routine.Current is WaitForEndOfFrame));
		}

		static void Resume(bool endOfFrame)
		{
			var due = routines.FindAll(r => r.endOfFrame == endOfFrame);
			routines.RemoveAll(r => r.endOfFrame == endOfFrame);
			foreach (var r in due) Step(r.owner, r.routine);
		}

		internal static void Schedule(Animator animator, string message, float delay) => events.Add((animator, message, Time.time + delay));
	}

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
}
