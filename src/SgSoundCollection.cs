/*
 * Plays one random child AudioSource from an enabled collection found by GameObject name, moving
 * the source to the given position first. Each collection gathers its sources once in Awake and is
 * in the static list only while enabled. Disabled collections can't be found, and a name with no
 * match is logged as an error.
 */
using System.Collections.Generic;
using UnityEngine;

public class SgSoundCollection : MonoBehaviour
{
	public static SgSoundCollection Instance;
	public static List<SgSoundCollection> AllSoundCollections = new List<SgSoundCollection>();
	
	[HideInInspector]
	public AudioSource[] Variants;
	
	public static void Play(string collection)
	{
		Play(collection, Vector3.zero);
	}
	
	public static void Play(string collection, Vector3 position)
	{
		var foundCollection = AllSoundCollections.Find(c => c.name == collection);
		
		if (foundCollection != null)
		{
			var index = Random.Range(0, foundCollection.Variants.Length);
			var variant = foundCollection.Variants[index];
			
			variant.transform.position = position;
			variant.Play();
		}
		else
		{
			Debug.LogError("Failed to find sound collection: " + collection);
		}
	}
	
	protected virtual void Awake()
	{
		Variants = GetComponentsInChildren<AudioSource>();
	}
	
	protected virtual void OnEnable()
	{
		AllSoundCollections.Add(this);
	}
	
	protected virtual void OnDisable()
	{
		AllSoundCollections.Remove(this);
	}
}
