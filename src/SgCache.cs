using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs the scripts take; it keeps its root object, which also holds SgMain, across level loads.
/// </summary>
public class SgCache : MonoBehaviour
{
	public static SgCache Instance;

	public SgPotentialStar  PotentialStarPrefab;
	public SgBot_Alien      Alien;
	public List<SgBot>      AllBots;
	public SgTrail          TrailPrefab;
	public SgScenarioPopup  ScenarioPopupPrefab;
	public SgTargetPopup    TargetPopupPrefab;
	public SgWeaponPopup    WeaponPopupPrefab;
	public SgAlertPopup     AlertPopupPrefab;

	protected virtual void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	protected virtual void OnEnable()
	{
		Instance = this;
	}
}
