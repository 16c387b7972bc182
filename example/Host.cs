// The start: a console host that does Unity's part for the game's scripts. It builds the scenes in code, sends the
// animation events that Unity's animator would, runs frames at 30 a second, reads commands and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Lean;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Host
{
	/// <summary>
	/// Run turns seconds into a whole number of these frames, so the third of a second that Boot
	/// and Command run is 10 frames.
	/// </summary>
	public const float FrameTime = 1.0f / 30.0f;

	/// <summary>
	/// Parent of the templates; Popup and Bot put their objects under it, so Boot sets it before
	/// calling them.
	/// </summary>
	static Transform prefabs;
	static Sprite blank = new Sprite { name = "Blank" };

	public static void Main(string[] args)
	{
		// The prefs file defaults to prefs.txt and the Random seed to 0; int.Parse throws on a
		// seed that is not a whole number.
		Boot(args.Length > 0 ? args[0] : "prefs.txt", args.Length > 1 ? int.Parse(args[1]) : 0);
		Console.WriteLine(Screen());
		for (string line; (line = Console.ReadLine()) != null;) { Command(line); Console.WriteLine(Screen()); }
	}

	/// <summary>Builds the root object with SgMain and all it needs, then loads the menu.</summary>
	public static void Boot(string prefsPath, int seed)
	{
		EngineHost.Reset();
		Random.InitState(seed);
		PlayerPrefs.FilePath = prefsPath;
		// Set before the load at the end of Boot, which calls it to build the scene.
		EngineHost.SceneLoader = LoadScene;

		var root = new GameObject("SgMain"); root.SetActive(false);
		var r = root.transform;
		var main = root.AddComponent<SgMain>();
		var cache = root.AddComponent<SgCache>();
		root.AddComponent<LeanTouch>();
		main.EventSystem = root.AddComponent<EventSystem>();
		main.Animator = root.AddComponent<Animator>();
		// These play the part of animation events: ScenarioEnabled turning true sends LoadScenario
		// 0.5 s later, turning false sends ExitScenario after 1.5 s, and WiggleCoins turning true
		// sends UpdateCoinCount after 0.3 s.
		main.Animator.AddEvent("ScenarioEnabled", true, "LoadScenario", 0.5f);
		main.Animator.AddEvent("ScenarioEnabled", false, "ExitScenario", 1.5f);
		main.Animator.AddEvent("WiggleCoins", true, "UpdateCoinCount", 0.3f);
		main.ScenarioColors = new Gradient();

		prefabs = Make("Prefabs", r).transform; prefabs.gameObject.SetActive(false);
		var ps = Add<SgPotentialStar>("PotentialStar", prefabs, typeof(RectTransform));
		// The cast holds because Make gave RectTransform to the GameObject constructor in place of
		// a plain Transform.
		ps.Rect = (RectTransform)ps.transform; ps.Animator = Closing(ps.gameObject);
		cache.PotentialStarPrefab = ps;

		var wp = Popup<SgWeaponPopup>("WeaponPopup");
		wp.Icon = Add<Image>("WeaponIcon", wp.transform); wp.Title = Add<Text>("WeaponTitle", wp.transform);
		wp.CostFader = Add<SgFader>("CostFader", wp.transform); wp.CostText = Add<Text>("Cost", wp.CostFader.transform);
		cache.WeaponPopupPrefab = wp;
		var sp = Popup<SgScenarioPopup>("ScenarioPopup");
		sp.Polaroid = Add<Image>("Polaroid", sp.transform); sp.Icon = Add<Image>("ScenarioIcon", sp.transform);
		sp.Title = Add<Text>("ScenarioTitle", sp.transform); sp.EmptyStar = blank; sp.FullStar = new Sprite { name = "FullStar" };
		sp.Stars = new SgStar[3];
		for (var i = 0; i < 3; i++)
		{
			var star = sp.Stars[i] = Add<SgStar>("Star" + (i + 1), sp.transform);
			star.Image = star.gameObject.AddComponent<Image>(); star.Image.sprite = blank;
			star.Animator = star.gameObject.AddComponent<Animator>(); star.Animator.AddEvent("Pulse", true, "ChangeStar", 0.2f);
		}
		cache.ScenarioPopupPrefab = sp;
		var tp = cache.TargetPopupPrefab = Popup<SgTargetPopup>("TargetPopup");
		tp.Icon = Add<Image>("TargetIcon", tp.transform); tp.Description = Add<Text>("Target", tp.transform);
		var ap = cache.AlertPopupPrefab = Popup<SgAlertPopup>("AlertPopup");
		ap.Text = Add<Text>("Alert", ap.transform);

		var trail = cache.TrailPrefab = Add<SgTrail>("Trail", prefabs);
		trail.ParticleSystem = trail.gameObject.AddComponent<ParticleSystem>();
		var bullet = Add<SgBullet>("Bullet", prefabs);
		bullet.HitPrefab = Make("Hit", prefabs, typeof(SgPanicNearby), typeof(SgPushNearby));
		var death = Make("Death", prefabs);
		for (var i = 0; i < 4; i++)
		{
			// The pieces form a 2 by 2 grid: i % 2 - 0.5 gives x of -0.5 or 0.5, and the integer i
			// / 2 gives row 0 or 1, so i = 3 lands at (0.5, 0.5, 0).
			var piece = Make("Piece", death.transform, typeof(SgShrinkOut)).transform;
			piece.localPosition = new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0.0f); piece.localScale = Vector3.one * 0.4f;
		}
		// AllBots order matters: the Women scenario below takes index 1 as its target pool and
		// index 0 as extras.
		cache.AllBots.Add(Bot<SgBot>("Man", death, 1.5f));
		cache.AllBots.Add(Bot<SgBot>("Woman", death, 1.5f));
		cache.Alien = Bot<SgBot_Alien>("Alien", death, 3.0f);

		main.WeaponsGO = Make("Weapons", r);
		Weapon(main.WeaponsGO.transform, "Rifle", "RIFLE", 0, 1, 0.0f, 1.0f, 10.0f, 60.0f, bullet.gameObject);
		Weapon(main.WeaponsGO.transform, "Shotgun", "SHOTGUN", 50, 5, 1.5f, 1.5f, 30.0f, 70.0f, bullet.gameObject);
		Weapon(main.WeaponsGO.transform, "Sniper", "SNIPER", 200, 1, 0.0f, 2.0f, 5.0f, 40.0f, bullet.gameObject);

		main.ScenariosGO = Make("Scenarios", r);
		var women = Scenario<SgScenario_Generic>(main.ScenariosGO.transform, "Women", "WOMEN", "Shoot the women");
		women.TargetPool.Add(cache.AllBots[1]); women.ExtraPool.Add(cache.AllBots[0]);
		Scenario<SgScenario_Fat>(main.ScenariosGO.transform, "Fat", "FAT PEOPLE", "Shoot the fat people");
		Scenario<SgScenario_Skinny>(main.ScenariosGO.transform, "Skinny", "SKINNY PEOPLE", "Shoot the skinny people");
		Scenario<SgScenario_Short>(main.ScenariosGO.transform, "Short", "SHORT PEOPLE", "Shoot the short people");
		Scenario<SgScenario_Tall>(main.ScenariosGO.transform, "Tall", "TALL PEOPLE", "Shoot the tall people");
		Scenario<SgScenario_Runners>(main.ScenariosGO.transform, "Runners", "RUNNERS", "Shoot the running people");
		Scenario<SgScenario_Target>(main.ScenariosGO.transform, "Target", "TARGETS", "Shoot the named person");

		var ui = Make("UI", r).transform;
		main.CoinsText = Add<Text>("Coins", ui); main.SoundText = Add<Text>("Sound", ui); main.ShadowsText = Add<Text>("Shadows", ui);
		main.ResetText = Add<Text>("Reset", ui); main.InvertText = Add<Text>("Invert", ui);
		main.PrevWeaponFader = Add<SgFader>("PrevWeapon", ui); main.NextWeaponFader = Add<SgFader>("NextWeapon", ui);
		main.PrevScenarioFader = Add<SgFader>("PrevScenario", ui); main.NextScenarioFader = Add<SgFader>("NextScenario", ui);
		main.MistakeFader = Add<SgFader>("Mistake", ui); main.VideoFader = Add<SgFader>("Video", ui);
		main.ZoomInFader = Add<SgFader>("ZoomIn", ui); main.ZoomOutFader = Add<SgFader>("ZoomOut", ui);
		main.PopupRoot = Add<RectTransform>("Popups", ui); main.ProgressRect = Add<RectTransform>("Progress", ui);
		main.ProgressRoot = Add<RectTransform>("ProgressRoot", ui); main.ClockHand = Add<RectTransform>("ClockHand", ui);
		main.ShootTransform = Make("Shoot", ui).transform; main.ReloadingGroup = Add<CanvasGroup>("Reloading", ui);

		var sounds = Make("Sounds", r).transform;
		// Each sound is an SgSoundCollection with a same-named child holding an AudioSource, whose
		// Play prints that name, as in "Played sound: Shot".
		foreach (var n in new[] { "Click", "Error", "Win", "Misfire", "Reload", "Earn", "Spend", "Gone", "Star", "Scream", "Shot" })
			Make(n, Make(n, sounds, typeof(SgSoundCollection)).transform, typeof(AudioSource));

		root.SetActive(true);
		// LoadLevel destroys every root object not kept by DontDestroyOnLoad, which SgCache's
		// Awake calls for this root, and then builds the Select menu through LoadScene.
		Application.LoadLevel("Select");
		Run(1.0f / 3.0f);
	}

	/// <summary>The menu is a player with the camera; a street adds splines across its view.</summary>
	static void LoadScene(string name)
	{
		var player = new GameObject("Player");
		player.transform.position = new Vector3(0.0f, 1.6f, 0.0f);
		player.AddComponent<Camera>(); player.AddComponent<SgPlayer>();
		if (name == "Select") return;
		// Three straight splines cross the view at depths 15, 20 and 25; side flips sign with i,
		// so spline 0 runs from x -10 to 10, spline 1 from 10 to -10 and spline 2 from -10 to 10
		// again, all at height 1.
		for (var i = 0; i < 3; i++)
		{
			var spline = new GameObject("Spline" + i).AddComponent<LeanSpline>();
			var side = i % 2 == 0 ? 10.0f : -10.0f;
			spline.SplineType = LeanSplineType.Linear;
			spline.Points.Add(new LeanSplinePoint { Name = "Start", Position = new Vector3(-side, 1.0f, 15.0f + 5.0f * i) });
			spline.Points.Add(new LeanSplinePoint { Name = "End", Position = new Vector3(side, 1.0f, 15.0f + 5.0f * i) });
		}
	}

	public static void Run(float seconds)
	{
		// Rounds to whole frames, so 0.1 s gives 3 frames, and anything under half a frame, zero
		// or negative time included, runs none.
		for (var i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) EngineHost.Frame(FrameTime);
	}

	/// <summary>Carries out one typed command, then runs a third of a second so that its effects show.</summary>
	public static void Command(string line)
	{
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Numbers are parsed with the invariant culture, so 1.5 works under any locale; a missing
		// or bad number throws into the catch below.
		float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		if (w.Length == 0) return;
		try
		{
			switch (w[0])
			{
				// The button is down for one frame and released after the switch, so LeanTouch
				// sees a finger lifted at age 0 and reports a tap.
				case "tap": Input.mousePosition = new Vector3(F(1), F(2)); Input.SetKey(KeyCode.Mouse0, true); Run(FrameTime); break;
				case "drag":
					// Eleven frames move the held mouse from the first point to the second in
					// tenths, i = 5 being the midpoint; the finger ages 10 frames, a third of a
					// second, so its release is past the 0.2 s tap limit.
					for (var i = 0; i <= 10; i++) { Input.mousePosition = Vector3.Lerp(new Vector3(F(1), F(2)), new Vector3(F(3), F(4)), i / 10.0f); Input.SetKey(KeyCode.Mouse0, true); Run(FrameTime); }
					break;
				case "pinch":
					var c = new Vector2(UnityEngine.Screen.width / 2.0f, UnityEngine.Screen.height / 2.0f);
					for (var i = 0; i <= 10; i++)
					{
						// The two touches sit either side of the screen centre; their spacing
						// grows from 100 px to 100 × F(1), so pinch 2 spreads them from 100 to 200
						// px over 11 frames.
						var half = new Vector2(50.0f * Mathf.Lerp(1.0f, F(1), i / 10.0f), 0.0f);
						Input.SetTouches(new Touch { fingerId = 0, position = c - half }, new Touch { fingerId = 1, position = c + half }); Run(FrameTime);
					}
					Input.SetTouches();
					break;
				case "hold": foreach (var k in w.Skip(1)) Input.SetKey(Enum.Parse<KeyCode>(k), true); break;
				case "release": foreach (var k in Enum.GetValues<KeyCode>()) Input.SetKey(k, false); break;
				// Returns before the closing third of a second, so wait runs exactly the time
				// given.
				case "wait": Run(F(1)); return;
				default: Call(w[0]); break;
			}
		}
		catch (Exception e)
		{
			// Methods run through reflection throw wrapped in TargetInvocationException, so the
			// inner exception's message is the one shown.
			Console.WriteLine("Cannot do '" + line + "': " + (e.InnerException ?? e).Message);
		}
		// Every command but wait ends with the mouse button up, so hold Mouse0 does not keep it
		// held.
		Input.SetKey(KeyCode.Mouse0, false);
		Run(1.0f / 3.0f);
	}

	/// <summary>A UI button: Type.Method on the first active component of that type.</summary>
	static void Call(string word)
	{
		var parts = word.Split('.');
		// The word must be exactly Type.Method; the type is found by full name in the game's
		// assembly, and only a public method with no parameters is taken.
		var type = parts.Length == 2 ? typeof(SgMain).Assembly.GetType(parts[0]) : null;
		var method = type?.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, Type.EmptyTypes);
		// The first Behaviour of that type that is active in the hierarchy and enabled; a static
		// method needs none.
		var target = Object.FindObjectsOfType<Behaviour>().FirstOrDefault(b => type != null && type.IsInstanceOfType(b) && b.isActiveAndEnabled);
		if (method == null || target == null && method.IsStatic == false) { Console.WriteLine("Unknown command or no active " + word); return; }
		// With no enabled EventSystem the call is refused, as UI buttons would get no input.
		if (Object.FindObjectsOfType<EventSystem>().Any(e => e.enabled) == false) { Console.WriteLine("UI input is blocked"); return; }
		method.Invoke(method.IsStatic ? null : target, null);
	}

	public static string Screen()
	{
		var s = new StringBuilder($"--- {Application.loadedLevelName}, {Time.time:F1}s\n");
		foreach (var t in Object.FindObjectsOfType<Text>()) s.Append($"{t.name}: {t.text}\n");
		s.Append("Showing: " + string.Join(", ", Object.FindObjectsOfType<SgFader>().Where(f => f.Show || f.Alpha > 0.01f).Select(f => f.name)) + "\n");
		var cam = Camera.main; var player = SgPlayer.Instance;
		if (player != null) s.Append($"Camera fov {cam.fieldOfView:F1}, pitch {player.Pitch:F1}, yaw {player.Yaw:F1}\n");
		foreach (var b in Object.FindObjectsOfType<SgBot>())
		{
			var p = cam.WorldToScreenPoint(b.transform.position);
			s.Append($"Bot {b.Description}{(b.IsPanic ? " (running)" : "")} at {p.x:F0} {p.y:F0}\n");
		}
		var scenario = SgMain.Instance.CurrentScenario;
		if (SgMain.Instance.ScenarioEnabled) s.Append($"Scenario {scenario.name}: score {scenario.CurrentScore:F2}, kills {scenario.CurrentKills}/{scenario.KillsRequired}\n");
		return s.ToString();
	}

	static GameObject Make(string name, Transform parent, params Type[] types)
	{
		// A RectTransform has to go to the constructor because it takes the place of the
		// Transform; every other type is added after parenting, in the order given.
		var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
		go.transform.SetParent(parent, false);
		foreach (var t in types) if (t != typeof(RectTransform)) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// For RectTransform the object's transform itself is returned; otherwise T is added last,
	/// after the extra types, and then fetched.
	/// </summary>
	static T Add<T>(string name, Transform parent, params Type[] more) where T : Component =>
		typeof(T) == typeof(RectTransform) ? (T)(Component)Make(name, parent, typeof(RectTransform)).transform : Make(name, parent, more.Append(typeof(T)).ToArray()).GetComponent<T>();

	static Animator Closing(GameObject go)
	{
		var animator = go.AddComponent<Animator>();
		animator.AddEvent("Close", true, "DestroySelf", 0.3f);
		return animator;
	}

	static T Popup<T>(string name) where T : SgPopup
	{
		var popup = Add<T>(name, prefabs);
		popup.Animator = Closing(popup.gameObject);
		return popup;
	}

	static T Bot<T>(string name, GameObject death, float speed) where T : SgBot
	{
		var bot = Add<T>(name, prefabs, typeof(BoxCollider));
		// A 1 × 2 × 1 box that the bot's scale stretches: the Skinny and Tall set just below give
		// scale (1, 1.25, 1), so a box 2.5 high.
		bot.GetComponent<BoxCollider>().size = new Vector3(1.0f, 2.0f, 1.0f);
		bot.DeathPrefab = death; bot.Speed = speed;
		bot.Build = SgBot.BuildType.Skinny; bot.Height = SgBot.HeightType.Tall;
		return bot;
	}

	static void Weapon(Transform parent, string name, string title, int cost, int shots, float radius, float delay, float minFov, float maxFov, GameObject bullet)
	{
		var w = Add<SgWeapon>(name, parent);
		w.Title = title; w.Cost = cost; w.Icon = blank; w.ShotSound = "Shot"; w.BulletPrefab = bullet;
		// AngleStep spreads the shots round a full circle, so the shotgun's 5 shots are 72 degrees
		// apart.
		w.ShotCount = shots; w.Radius = radius; w.AngleStep = 360.0f / shots; w.ShootDelay = delay; w.MinFov = minFov; w.MaxFov = maxFov;
	}

	static T Scenario<T>(Transform parent, string name, string title, string task) where T : SgScenario
	{
		var scenario = Add<T>(name, parent);
		scenario.Title = title; scenario.ShortTask = scenario.TargetDescription = task;
		scenario.SceneName = "Street"; scenario.Icon = scenario.TargetIcon = blank;
		return scenario;
	}
}
