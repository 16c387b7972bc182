/*
 * Builds a popup from the cached alert prefab with the given text and color, then counts Remaining
 * down each frame and closes it once when the time runs out; a time of zero or less never closes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SgAlertPopup : SgPopup
{
	public Text  Text;
	public float Remaining;

	public static SgAlertPopup Create(string text, Color color, float seconds)
	{
		var popup = Create<SgAlertPopup>(SgCache.Instance.AlertPopupPrefab);

		popup.Text.text  = text;
		popup.Text.color = color;
		popup.Remaining  = seconds;

		return popup;
	}

	protected virtual void Update()
	{
		// Closes once, on the frame the time runs out.
		if (Remaining > 0.0f)
		{
			Remaining -= Time.deltaTime;

			if (Remaining <= 0.0f)
			{
				Close();
			}
		}
	}
}
