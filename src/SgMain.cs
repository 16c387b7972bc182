/*
 * Central controller for the menu and the shooting game. It keeps one static Instance that other
 * scripts read. It holds coins, the selected weapon and scenario, and the options, and saves them
 * through SgData. Awake builds the weapon and scenario lists from two hierarchies, reloads the
 * saved values and refreshes the UI. Button handlers then change the selection, buy weapons or
 * start a scenario, and most of them do nothing while ScenarioEnabled is set. Update drives reload
 * feedback, zoom, popups and the coin counter, and runs the active scenario's rules once it is
 * ready.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using Lean;

public class SgMain : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable; SgPlayer, SgPopup, SgScenario and others reach the controller through this,
	/// so it is usable only after this component has been enabled.
	/// </summary>
	public static SgMain Instance;

	/// <summary>
	/// Loaded in Awake; AddCoin saves it under "Coins" after each change, and Update compares it
	/// with CoinsText to start the counter wiggle.
	/// </summary>
	public int CurrentCoins;
	/// <summary>
	/// Indexes into Weapons and is clamped to its range by UpdateWeapon; the saved value refers to
	/// the order in which LoadWeapons found the weapons.
	/// </summary>
	public int CurrentWeaponIndex;
	public int CurrentScenarioIndex;

	/// <summary>
	/// The weapon popup now on screen; Update closes it and creates a new one whenever
	/// CurrentWeapon no longer matches it.
	/// </summary>
	public SgWeaponPopup  WeaponPopup;
	public SgScenarioPopup ScenarioPopup;

	public SgScenario CurrentScenario;
	public SgWeapon CurrentWeapon;

	public Animator         Animator;
	public EventSystem    EventSystem;
	public RectTransform  PopupRoot;
	public RectTransform  ProgressRect;
	public RectTransform  ProgressRoot;
	public RectTransform  ClockHand;

	public SgFader        PrevWeaponFader;
	public SgFader        NextWeaponFader;

	public SgFader        PrevScenarioFader;
	public SgFader        NextScenarioFader;

	public SgFader        MistakeFader;

	public SgFader        ZoomInFader;
	public SgFader        ZoomOutFader;

	public float          ShakePower       = 1.0f;
	/// <summary>
	/// Seconds of camera shake left; Update lowers it by one per second, and SgPlayer uses it as
	/// the random rotation amplitude in degrees.
	/// </summary>
	public float          ShakeTime        =   0;

	public List<SgScenario> Scenarios;
	public List<SgWeapon>   Weapons;

	public GameObject     WeaponsGO;
	public GameObject     ScenariosGO;

	public Text           CoinsText;
	public Text           SoundText;
	public Text           ShadowsText;
	public Text           ResetText;
	public Text           InvertText;

	public Transform      ShootTransform;
	public CanvasGroup    ReloadingGroup;

	public bool           OptionsEnabled;
	public bool           ScenarioEnabled;
	public bool           SoundEnabled    = true;
	public bool           ShadowsEnabled;
	public bool           InvertEnabled;
	public int            ResetStage;

	public SgFader        VideoFader;
	/// <summary>
	/// Seconds until the free-video prompt may appear; UpdateVideo counts it down, and ClickVideo
	/// resets it to 60 after showing a video.
	/// </summary>
	public float          VideoCooldown   = 60.0f;

	/// <summary>
	/// Scale pulse of ShootTransform: set to 1.25 on each shot and dampened back to 1 in Update.
	/// </summary>
	public float          ShootScale        = 0.0f;
	/// <summary>
	/// Delay of the last shot, kept so Update can turn the remaining ShootCooldown into a reload
	/// fraction.
	/// </summary>
	public float          ShootCooldownMax  = 0.0f;
	public float          ShootCooldown     = 0.0f;

	public Gradient       ScenarioColors;

	/// <summary>
	/// Set by the zoom begin/end handlers; Update clears it by itself once the field of view
	/// reaches the weapon's limit.
	/// </summary>
	public bool           ZoomingIn;
	public bool           ZoomingOut;

	/// <summary>
	/// Static, so the cache outlives this instance; it is rebuilt when empty or when its first
	/// entry was destroyed, which Unity's null comparison reports as null, for example after a
	/// scene change.
	/// </summary>
	private static List<LeanSpline> splines = new List<LeanSpline>();

	/// <summary>
	/// Returns a random spline from the scene, and logs an error when the scene has none.
	/// </summary>
	public LeanSpline RandomSpline
	{
		get
		{
			if (splines.Count == 0 || splines[0] == null)
			{
				splines.Clear();
				splines.AddRange(FindObjectsOfType<LeanSpline>());

				if (splines.Count == 0)
				{
					Debug.LogError("Failed to find any splines in this scene!");
				}
			}

			return splines[UnityEngine.Random.Range(0, splines.Count)];
		}
	}

	/// <summary>
	/// Negative counts spend coins, as ClickWeapon does with a weapon's cost; the new total is
	/// saved straight away.
	/// </summary>
	public void AddCoin(int count = 1)
	{
		CurrentCoins += count; SgData.SaveInt("Coins", CurrentCoins);
	}

	/// <summary>
	/// Steps the selection back without wrapping; at index 0 the click still plays but the index
	/// stays 0.
	/// </summary>
	public void PrevWeapon()
	{
		if (ScenarioEnabled == false)
		{
			SgSoundCollection.Play("Click");

			CurrentWeaponIndex = Mathf.Max(CurrentWeaponIndex - 1, 0); UpdateWeapon();
		}
	}

	public void NextWeapon()
	{
		if (ScenarioEnabled == false)
		{
			SgSoundCollection.Play("Click");

			CurrentWeaponIndex = Mathf.Min(CurrentWeaponIndex + 1, Weapons.Count - 1); UpdateWeapon();
		}
	}

	/// <summary>
	/// Clamps the index, then switches CurrentWeapon and saves the index only when the weapon
	/// really changed, so repeated presses at either end of the list write nothing.
	/// </summary>
	private void UpdateWeapon()
	{
		CurrentWeaponIndex = Mathf.Clamp(CurrentWeaponIndex, 0, Weapons.Count - 1);

		var weapon = Weapons[CurrentWeaponIndex];

		if (weapon != CurrentWeapon)
		{
			CurrentWeapon = weapon;

			SgData.SaveInt("WeaponIndex", CurrentWeaponIndex);
		}
	}

	public void PrevScenario()
	{
		if (ScenarioEnabled == false)
		{
			SgSoundCollection.Play("Click");

			CurrentScenarioIndex = Mathf.Max(CurrentScenarioIndex - 1, 0);

			UpdateScenario();
		}
	}

	public void NextScenario()
	{
		if (ScenarioEnabled == false)
		{
			SgSoundCollection.Play("Click");

			CurrentScenarioIndex = Mathf.Min(CurrentScenarioIndex + 1, Scenarios.Count - 1);

			UpdateScenario();
		}
	}

	/// <summary>
	/// Unlike UpdateWeapon, this saves on every call, but only while no scenario runs, so the
	/// scenario cannot change in the middle of a game.
	/// </summary>
	private void UpdateScenario()
	{
		if (ScenarioEnabled == false)
		{
			CurrentScenarioIndex = Mathf.Clamp(CurrentScenarioIndex, 0, Scenarios.Count - 1);
			CurrentScenario      = Scenarios[CurrentScenarioIndex];

			SgData.SaveInt("ScenarioIndex", CurrentScenarioIndex);
		}
	}

	public void ShowOptions()
	{
		if (ScenarioEnabled == false && OptionsEnabled == false)
		{
			SgSoundCollection.Play("Click");

			OptionsEnabled = true;

			// Opening or closing the options returns the reset button to stage 0, which disarms
			// it.
			ResetStage = 0; UpdateReset();

			Animator.SetBool("OptionsEnabled", true);
		}
	}

	public void HideOptions()
	{
		if (OptionsEnabled == true)
		{
			SgSoundCollection.Play("Click");

			OptionsEnabled = false;

			ResetStage = 0; UpdateReset();

			Animator.SetBool("OptionsEnabled", false);
		}
	}

	public void ToggleShadows()
	{
		SgSoundCollection.Play("Click");

		ShadowsEnabled = !ShadowsEnabled;
		{
			SgData.SaveBool("Shadow", ShadowsEnabled);
		}
		UpdateGraphics();
	}

	public void ToggleInvert()
	{
		SgSoundCollection.Play("Click");

		InvertEnabled = !InvertEnabled;
		{
			SgData.SaveBool("Invert", InvertEnabled);
		}
		UpdateInvert();
	}

	public void ToggleSound()
	{
		SgSoundCollection.Play("Click");

		SoundEnabled = !SoundEnabled;
		{
			SgData.SaveBool("Sound", SoundEnabled);
		}
		UpdateSound();
	}

	/// <summary>
	/// Two-press confirmation: stage 0 arms the button, stage 1 wipes the data, and any later press
	/// in stage 2 wipes it again; UpdateReset then shows the matching label.
	/// </summary>
	public void ToggleReset()
	{
		SgSoundCollection.Play("Click");

		switch (ResetStage)
		{
			case 0: ResetStage = 1; break;
			case 1: ResetStage = 2; ResetEverything(); break;
			case 2: ResetEverything(); break;
		}

		UpdateReset();
	}

	/// <summary>
	/// Besides stored data, this clears progress held in memory: coins, both selections, every
	/// scenario's BestScore and every weapon's Bought flag.
	/// </summary>
	private void ResetEverything()
	{
		Debug.Log("Reset Everything!");

		// Wipes every stored key; the sound, shadow and invert settings keep their values and are
		// saved again.
		PlayerPrefs.DeleteAll();

		SgData.SaveBool("Sound", SoundEnabled); SgData.SaveBool("Shadow", ShadowsEnabled); SgData.SaveBool("Invert", InvertEnabled);

		CurrentCoins         = 0;
		CurrentWeaponIndex   = 0;
		CurrentScenarioIndex = 0;

		// Applies the zeroed indices to CurrentWeapon and CurrentScenario; UpdateWeapon writes its
		// index only if the weapon changed.
		UpdateWeapon();
		UpdateScenario();

		for (var i = Scenarios.Count - 1; i >= 0; i--)
		{
			Scenarios[i].BestScore = 0;
		}

		for (var i = Weapons.Count - 1; i >= 0; i--)
		{
			Weapons[i].Bought = false;
		}
	}

	private void UpdateSound()
	{
		if (SoundEnabled == true)
		{
			// Sound is switched through AudioListener.volume, which scales all audio the listener
			// hears.
			SoundText.text      = "SOUND = ON"; AudioListener.volume = 1.0f;
		}
		else
		{
			SoundText.text      = "SOUND = OFF"; AudioListener.volume = 0.0f;
		}
	}

	private void UpdateGraphics()
	{
		// Maps the shadows option onto quality level 0 (off) or 1 (on); the levels themselves come
		// from the project's quality settings.
		var quality = 0;

		if (ShadowsEnabled == true)
		{
			quality = quality + 1; ShadowsText.text      = "SHADOWS = ON";
		}
		else
		{
			ShadowsText.text = "SHADOWS = OFF";
		}

		QualitySettings.SetQualityLevel(quality);
	}

	private void UpdateInvert()
	{
		if (InvertEnabled == true)
		{
			InvertText.text = "INVERT CONTROLS = ON";
		}
		else
		{
			InvertText.text = "INVERT CONTROLS = OFF";
		}
	}

	private void UpdateReset()
	{
		switch (ResetStage)
		{
			case 0: ResetText.text = "RESET DATA?"; break;
			case 1: ResetText.text = "ARE YOU SURE?"; break;
			case 2: ResetText.text = "DATA RESET!"; break;
		}
	}

	/// <summary>
	/// With the current weapon owned, this starts the scenario by setting ScenarioEnabled and the
	/// animator flag. Otherwise it buys the weapon if CurrentCoins covers Cost, saves the purchase
	/// under the weapon's name and logs a BuyWeapon event; if the coins fall short, it signals a
	/// mistake and flashes the weapon popup. Example: 120 coins with Cost 100 leaves 20 coins and
	/// the weapon bought; 80 coins leaves it unbought.
	/// </summary>
	public void ClickWeapon()
	{
		if (ScenarioEnabled == false && OptionsEnabled == false)
		{
			if (CurrentWeapon.Bought == true)
			{
				SgSoundCollection.Play("Click");

				ScenarioEnabled = true;

				Animator.SetBool("ScenarioEnabled", ScenarioEnabled);
			}
			else
			{
				if (CurrentCoins >= CurrentWeapon.Cost)
				{
					AddCoin(-CurrentWeapon.Cost);
					{
						SgData.SaveBool(CurrentWeapon.name, true);

						CurrentWeapon.Bought = true;
					}
					SgIntegration.BeginEvent("BuyWeapon");
					SgIntegration.AddEventData("Name", CurrentWeapon.name);
					SgIntegration.EndEvent();
				}
				else
				{
					Mistake();

					SgAlertPopup.Create("You can't afford this gun!", Color.red, 2.0f); SgWeaponPopup.Flash();
				}
			}
		}
	}

	/// <summary>
	/// The scenario button runs the same buy-or-start logic as the weapon button.
	/// </summary>
	public void ClickScenario()
	{
		ClickWeapon();
	}

	/// <summary>
	/// Hides the prompt in every case; the cooldown restarts only when a video could actually be
	/// shown.
	/// </summary>
	public void ClickVideo()
	{
		VideoFader.Show = false;

		if (SgIntegration.IsReady() == true)
		{
			SgIntegration.Show();

			VideoCooldown = 60.0f;
		}
	}

	/// <summary>
	/// Win and loss each need both ScenarioEnabled and the animator flag, then clear the flag, so a
	/// second call does nothing until a new scenario starts.
	/// </summary>
	public void WinScenario()
	{
		if (ScenarioEnabled == true && Animator.GetBool("ScenarioEnabled") == true)
		{
			SgIntegration.BeginEvent("WinScenario");
			SgIntegration.AddEventData("Name", Instance.CurrentScenario.name);
			SgIntegration.AddEventData("Score", Instance.CurrentScenario.CurrentScore);
			SgIntegration.AddEventData("Weapon", Instance.CurrentWeapon.name);
			SgIntegration.AddEventData("Stars", Instance.CurrentCoins);
			SgIntegration.EndEvent();
			SgSoundCollection.Play("Win");

			Animator.SetBool("ScenarioEnabled", false);
		}
	}

	public void LoseScenario()
	{
		if (ScenarioEnabled == true && Animator.GetBool("ScenarioEnabled") == true)
		{
			SgIntegration.BeginEvent("LoseScenario");
			SgIntegration.AddEventData("Name", Instance.CurrentScenario.name);
			SgIntegration.AddEventData("Score", Instance.CurrentScenario.CurrentScore);
			SgIntegration.AddEventData("Weapon", Instance.CurrentWeapon.name);
			SgIntegration.AddEventData("Stars", Instance.CurrentCoins);
			SgIntegration.EndEvent();
			SgSoundCollection.Play("Error");

			// A loss zeroes the score; WinScenario leaves it as reached.
			CurrentScenario.CurrentScore = 0.0f;

			Animator.SetBool("ScenarioEnabled", false);
		}
	}

	/// <summary>
	/// Closes leftover popups, then starts the scenario's loading coroutine; Ready stays false
	/// until that finishes, which keeps Update from running the rules.
	/// </summary>
	public void LoadScenario()
	{
		SgPopup.DestroyAll();

		CurrentScenario.Begin();
	}

	/// <summary>
	/// EndRules runs before ScenarioEnabled is cleared; popups and progress stars are destroyed
	/// before the Select scene loads.
	/// </summary>
	public void ExitScenario()
	{
		CurrentScenario.EndRules(); ScenarioEnabled = false;

		SgPopup.DestroyAll();
		SgPotentialStar.DestroyAll();

		Application.LoadLevel("Select");
	}

	public void Shoot()
	{
		ShootAt(new Vector2(Screen.width / 2.0f, Screen.height / 2.0f));
	}

	/// <summary>
	/// Fires only once the previous cooldown has run out. Both ShootCooldown and ShootCooldownMax
	/// take the weapon's ShootDelay so Update can show reload progress; during the cooldown a shot
	/// only plays a misfire sound.
	/// </summary>
	public void ShootAt(Vector2 screenPosition)
	{
		if (ShootCooldown <= 0.0f)
		{
			ShootCooldown     = ShootCooldownMax = CurrentWeapon.ShootDelay;

			ShootScale = 1.25f;

			CurrentWeapon.ShootAt(screenPosition);
		}
		else
		{
			SgSoundCollection.Play("Misfire");
		}
	}

	public void ZoomInBegin()
	{
		ZoomingIn = true;
	}

	public void ZoomInEnd()
	{
		ZoomingIn = false;
	}

	public void ZoomOutBegin()
	{
		ZoomingOut = true;
	}

	public void ZoomOutEnd()
	{
		ZoomingOut = false;
	}

	public void Mistake()
	{
		MistakeFader.Alpha = 1.0f;
		{
			SgSoundCollection.Play("Error");
		}
		Shake(0.5f, 1.0f);
	}

	/// <summary>
	/// Overlapping shakes keep the longer time and the stronger power instead of replacing them; a
	/// running 0.2 s shake at power 2 followed by Shake(0.5, 1) becomes 0.5 s at power 2.
	/// </summary>
	public void Shake(float time, float power)
	{
		if (ShakeTime > 0.0f)
		{
			ShakeTime      = Mathf.Max(ShakeTime , time);
			ShakePower     = Mathf.Max(ShakePower, power);
		}
		else
		{
			ShakeTime      = time;
			ShakePower     = power;
		}
	}

	/// <summary>
	/// Compares the shown number with CurrentCoins to choose the earn or spend sound, then shows
	/// the new total and stops the wiggle that Update started. CoinsText must hold a plain integer
	/// for the parse.
	/// </summary>
	public void UpdateCoinCount()
	{
		if (CurrentCoins > int.Parse(CoinsText.text))
		{
			SgSoundCollection.Play("Earn");
		}
		else
		{
			SgSoundCollection.Play("Spend");
		}

		CoinsText.text = CurrentCoins.ToString();
		{
			Animator.SetBool("WiggleCoins", false);
		}
	}

	/// <summary>
	/// Order matters: the lists are filled before the saved indices are loaded and clamped. The
	/// Update calls then push the loaded values onto CurrentWeapon, CurrentScenario, the option
	/// labels, the audio volume and the quality level.
	/// </summary>
	protected virtual void Awake()
	{
		SgIntegration.Begin();

		LoadWeapons(WeaponsGO.transform);
		LoadScenarios(ScenariosGO.transform);

		CurrentCoins         = SgData.LoadInt("Coins", 0);
		CurrentWeaponIndex   = SgData.LoadInt("WeaponIndex", 0);
		CurrentScenarioIndex = SgData.LoadInt("ScenarioIndex", 0);
		SoundEnabled         = SgData.LoadBool("Sound", true);
		ShadowsEnabled       = SgData.LoadBool("Shadow", false);
		// Invert defaults to on when nothing is saved, shadows to off.
		InvertEnabled        = SgData.LoadBool("Invert", true);

		UpdateWeapon();
		UpdateScenario();
		UpdateSound();
		UpdateReset();
		UpdateGraphics();
		UpdateInvert();
	}

	protected virtual void OnEnable()
	{
		Instance = this;
	}

	protected virtual void Update()
	{
		if (ShootCooldown > 0.0f)
		{
			// A reload sound plays in the frame the countdown drops through 0.5 seconds left. For
			// example, 0.52 before and 0.49 after a 0.03 s frame triggers it; a ShootDelay of 0.5
			// or less never does.
			var wasAboveHalf = ShootCooldown > 0.5f;

			ShootCooldown -= Time.deltaTime;

			var isAboveHalf = ShootCooldown > 0.5f;

			if (wasAboveHalf != isAboveHalf)
			{
				SgSoundCollection.Play("Reload");
			}
		}

		if (ShootCooldown > 0.0f)
		{
			// The overlay fades on a cubic curve: with ShootCooldownMax 1 and 0.5 s left, alpha is
			// 1 - (1 - 0.5)^3 = 0.875, and with 0.1 s left it is 0.271, so it stays strong for
			// most of the reload.
			ReloadingGroup.alpha = 1.0f - Mathf.Pow(1.0f - (ShootCooldown / ShootCooldownMax), 3);
		}
		else
		{
			ReloadingGroup.alpha = 0.0f;
		}

		ShootScale = SgHelper.Dampen(ShootScale, 1.0f, 5.0f, Time.deltaTime, 0.1f);

		ShootTransform.localScale = new Vector3(ShootScale, ShootScale, ShootScale);

		// UI input is switched off while SgIntegration reports something showing, so buttons
		// underneath cannot be pressed.
		EventSystem.enabled = SgIntegration.IsShowing() == false;

		// Arrows show only when a step in that direction is possible.
		PrevScenarioFader.Show = CurrentScenarioIndex > 0;
		NextScenarioFader.Show = CurrentScenarioIndex < Scenarios.Count - 1;
		{
			PrevWeaponFader.Show = CurrentWeaponIndex > 0;
			NextWeaponFader.Show = CurrentWeaponIndex < Weapons.Count - 1;
		}

		if (SgPlayer.Instance != null)
		{
			// Zoom buttons show only while the field of view can still move toward the weapon's
			// MinFov or MaxFov; a held zoom stops by itself once its button hides.
			ZoomInFader.Show = SgPlayer.Instance.CurrentFov > CurrentWeapon.MinFov;
			ZoomOutFader.Show = SgPlayer.Instance.CurrentFov < CurrentWeapon.MaxFov;

			if (ZoomingIn == true && ZoomInFader.Show == true)
			{
				SgPlayer.Instance.CurrentFov = SgHelper.Dampen(SgPlayer.Instance.CurrentFov, CurrentWeapon.MinFov, 1.5f, Time.deltaTime, 10.0f);
			}
			else
			{
				ZoomingIn = false;
			}

			if (ZoomingOut == true && ZoomOutFader.Show == true)
			{
				SgPlayer.Instance.CurrentFov = SgHelper.Dampen(SgPlayer.Instance.CurrentFov, CurrentWeapon.MaxFov, 1.5f, Time.deltaTime, 10.0f);
			}
			else
			{
				ZoomingOut = false;
			}
		}

		// Ctrl+M with a left click adds 1000 coins.
		if (Input.GetKey(KeyCode.LeftControl) == true && Input.GetKey(KeyCode.M) == true && Input.GetKeyDown(KeyCode.Mouse0) == true)
		{
			AddCoin(1000);
		}

		// When the counter differs from CurrentCoins, an empty counter is set directly; otherwise
		// the WiggleCoins animation starts, and UpdateCoinCount clears it again.
		if (CoinsText.text != CurrentCoins.ToString())
		{
			if (string.IsNullOrEmpty(CoinsText.text) == true)
			{
				CoinsText.text = CurrentCoins.ToString();
			}
			else
			{
				Animator.SetBool("WiggleCoins", true);
			}
		}

		// During a scenario only its rules run, and only after LoadLevel has set Ready; in the
		// menu the popups follow the selection.
		if (ScenarioEnabled == true)
		{
			if (CurrentScenario.Ready == true)
			{
				CurrentScenario.UpdateRules();
			}
		}
		else
		{
			if (OptionsEnabled == false)
			{
				// A popup whose weapon or scenario no longer matches the selection is asked to
				// close and dropped, so the code below creates a fresh one in the same frame.
				if (WeaponPopup != null && WeaponPopup.Weapon != CurrentWeapon)
				{
					WeaponPopup.Animator.SetBool("Close", true);

					WeaponPopup = null;
				}

				if (ScenarioPopup != null && ScenarioPopup.Scenario != CurrentScenario)
				{
					ScenarioPopup.Animator.SetBool("Close", true);

					ScenarioPopup = null;
				}

				if (WeaponPopup == null)
				{
					WeaponPopup = SgWeaponPopup.Create(CurrentWeapon);
				}

				if (ScenarioPopup == null)
				{
					// The scenario colour follows its position in the list: index 2 of 5 scenarios
					// evaluates the gradient at 2 / 4 = 0.5.
					var color = ScenarioColors.Evaluate(CurrentScenarioIndex / (Scenarios.Count - 1.0f));

					ScenarioPopup = SgScenarioPopup.Create(CurrentScenario, color);
				}
			}
			else
			{
				SgPopup.CloseAll();
			}
		}

		SgIntegration.Update();

		// ShakeTime falls by one per second of frame time and stops at 0.
		UpdateVideo(); ShakeTime = Mathf.MoveTowards(ShakeTime, 0, Time.deltaTime);
	}

	/// <summary>
	/// The prompt appears once the cooldown has expired outside a scenario and a video is ready,
	/// with an alert only when it first appears; in every other case it is hidden.
	/// </summary>
	private void UpdateVideo()
	{
		VideoCooldown -= Time.deltaTime;

		if (VideoCooldown <= 0.0f && ScenarioEnabled == false)
		{
			if (SgIntegration.IsReady() == true)
			{
				if (VideoFader.Show == false)
				{
					SgAlertPopup.Create("Watch videos for free stars!", Color.green, 5.0f);

					VideoFader.Show = true;
				}
			}
			else
			{
				VideoFader.Show = false;
			}
		}
		else
		{
			VideoFader.Show = false;
		}
	}
	/// <summary>
	/// Depth-first walk that collects every SgWeapon under t, inactive objects included; the walk
	/// order sets the weapon indices.
	/// </summary>
	private void LoadWeapons(Transform t)
	{
		var w = t.GetComponent<SgWeapon>();

		if (w != null)
		{
			Weapons.Add(w);
		}

		for (var i = 0; i < t.childCount; i++)
		{
			LoadWeapons(t.GetChild(i));
		}
	}

	/// <summary>
	/// The same walk for scenarios, except a subtree is skipped when its own root object is
	/// inactive, so disabled scenarios get no index.
	/// </summary>
	private void LoadScenarios(Transform t)
	{
		if (t.gameObject.activeSelf == true)
		{
			var s = t.GetComponent<SgScenario>();

			if (s != null)
			{
				Scenarios.Add(s);
			}

			for (var i = 0; i < t.childCount; i++)
			{
				LoadScenarios(t.GetChild(i));
			}
		}
	}
}
