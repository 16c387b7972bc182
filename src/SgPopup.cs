/*
 * Keeps a registry of live popups: each adds itself to AllPopups while enabled, so CloseAll can
 * start every close animation and DestroyAll can remove them all at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SgPopup : MonoBehaviour
{
	public static List<SgPopup> AllPopups = new List<SgPopup>();

	public Animator Animator;

	public static T Create<T>(T prefab)
		where T : SgPopup
	{
		var clone = Instantiate(prefab);

		// Parented with worldPositionStays false, so the prefab keeps its UI layout under
		// PopupRoot.
		clone.transform.SetParent(SgMain.Instance.PopupRoot, false);

		return clone;
	}

	public static void CloseAll()
	{
		for (var i = AllPopups.Count - 1; i >= 0; i--)
		{
			AllPopups[i].Close();
		}
	}

	public static void DestroyAll()
	{
		for (var i = AllPopups.Count - 1; i >= 0; i--)
		{
			Destroy(AllPopups[i].gameObject);
		}
	}

	public void Close()
	{
		Animator.SetBool("Close", true);
	}

	public void DestroySelf()
	{
		Destroy(gameObject);
	}

	protected virtual void OnEnable()
	{
		AllPopups.Add(this);
	}

	protected virtual void OnDisable()
	{
		AllPopups.Remove(this);
	}
}
