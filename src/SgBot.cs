using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A person walking along a spline. Build and Height set the scale, so the box collider follows them.
/// </summary>
public class SgBot : SimpleFollowSpline
{
	public enum BuildType  { Fat, Skinny }
	public enum HeightType { Short, Tall }

	public struct Variety
	{
		public int        Index;
		public BuildType  Build;
		public HeightType Height;
	}

	public static List<SgBot> AllBots = new List<SgBot>();

	public GameObject DeathPrefab;
	public float      RunSpeed = 4.0f;
	public bool       IsPanic;

	[SerializeField]
	private BuildType  build;
	[SerializeField]
	private HeightType height;

	private float walkSpeed;
	private bool  dead;

	public BuildType Build
	{
		get { return build; }
		set { build = value; UpdateScale(); }
	}

	public HeightType Height
	{
		get { return height; }
		set { height = value; UpdateScale(); }
	}

	/// <summary>
	/// For example "Short fat man": height, build and the prefab's name.
	/// </summary>
	public string Description
	{
		get { return Height + " " + Build.ToString().ToLower() + " " + name.ToLower(); }
	}

	public static SgBot CloneBot(SgBot prefab)
	{
		var bot = Instantiate(prefab);

		bot.name     = prefab.name;
		bot.Spline   = SgMain.Instance.RandomSpline;
		bot.Progress = Random.Range(0.0f, bot.Spline.LineCount);

		return bot;
	}

	/// <summary>
	/// A random prefab of the pool; a false flag keeps the prefab's height or build.
	/// </summary>
	public static SgBot CloneBot(List<SgBot> pool, bool randomHeight, bool randomBuild)
	{
		var bot = CloneBot(pool[Random.Range(0, pool.Count)]);

		if (randomBuild == true) bot.Build = (BuildType)Random.Range(0, 2);
		if (randomHeight == true) bot.Height = (HeightType)Random.Range(0, 2);

		return bot;
	}

	public static SgBot CloneBot(List<SgBot> pool, Variety variety)
	{
		var bot = CloneBot(pool[variety.Index]);

		bot.Build  = variety.Build;
		bot.Height = variety.Height;

		return bot;
	}

	/// <summary>
	/// Every prefab of SgCache.Instance.AllBots in every build and height.
	/// </summary>
	public static List<Variety> BuildVarieties()
	{
		var varieties = new List<Variety>();

		for (var i = 0; i < SgCache.Instance.AllBots.Count; i++)
		{
			foreach (BuildType b in System.Enum.GetValues(typeof(BuildType)))
			{
				foreach (HeightType h in System.Enum.GetValues(typeof(HeightType)))
				{
					varieties.Add(new Variety { Index = i, Build = b, Height = h });
				}
			}
		}

		return varieties;
	}

	public void Panic(bool scream)
	{
		IsPanic = true; Speed = RunSpeed;

		if (scream == true)
		{
			SgSoundCollection.Play("Scream", transform.position);
		}
	}

	public void Calm()
	{
		IsPanic = false; Speed = walkSpeed;
	}

	public void Kill()
	{
		// Several pellets can hit in one frame, but the bot dies once.
		if (dead == false)
		{
			dead = true; enabled = false;

			if (DeathPrefab != null)
			{
				Instantiate(DeathPrefab, transform.position, transform.rotation);
			}

			DeathRules();

			Destroy(gameObject);
		}
	}

	protected virtual void DeathRules()
	{
		SgMain.Instance.CurrentScenario.BotDeathRules(this);
	}

	protected virtual void Reposition()
	{
		Spline   = SgMain.Instance.RandomSpline;
		Progress = 0.0f;

		SgMain.Instance.CurrentScenario.BotRepositionRules(this);
	}

	protected virtual void Awake()
	{
		walkSpeed = Speed;
	}

	protected virtual void OnEnable()
	{
		AllBots.Add(this);
	}

	protected virtual void OnDisable()
	{
		AllBots.Remove(this);
	}

	protected override void Update()
	{
		base.Update();

		if (Spline != null && Progress >= Spline.LineCount)
		{
			Reposition();
		}
	}

	private void UpdateScale()
	{
		var width = build == BuildType.Fat ? 1.5f : 1.0f;

		transform.localScale = new Vector3(width, height == HeightType.Tall ? 1.25f : 0.8f, width);
	}
}
