/*
 * Creates a popup from the cached prefab with the given icon and description and returns it to the
 * caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class SgTargetPopup : SgPopup
{
	public Image Icon;
	public Text  Description;
	
	public static SgTargetPopup Create(Sprite icon, string description)
	{
		var popup = Create<SgTargetPopup>(SgCache.Instance.TargetPopupPrefab);
		
		popup.Icon.sprite   = icon;
		popup.Description.text = description;
		
		return popup;
	}
}
