/*
 * Serializable record of a scene's name, description and icon.
 */
using UnityEngine;

[System.Serializable]
public class SgScene
{
	public string Name;
	public string Desc;
	public Sprite Icon;
}
