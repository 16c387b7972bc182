/*
 * Shows a weapon's icon, title and cost. Create marks free weapons as bought and loads the saved
 * bought flag for the others. Each frame the cost is shown only while the weapon is unbought, and
 * the popup pulses when it is unbought and affordable with current coins. Flash triggers the Error
 * animation on every open weapon popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SgWeaponPopup : SgPopup
{
	public static SgWeaponPopup CurrentWeaponPopup;
	
	public SgWeapon Weapon;
	public Image Icon;
	public Text Title;
	public Text CostText;
	public SgFader CostFader;
	
	public static void Flash()
	{
		for (var i = AllPopups.Count - 1; i >= 0; i--)
		{
			var popup = AllPopups[i];
			
			if (popup is SgWeaponPopup)
			{
				popup.Animator.SetTrigger("Error");
			}
		}
	}
	
	public static SgWeaponPopup Create(SgWeapon weapon)
	{
		if (weapon.Cost == 0)
		{
			weapon.Bought = true;
		}
		else
		{
			weapon.Bought = SgData.LoadBool(weapon.name, false);
		}
		
		var popup = Create<SgWeaponPopup>(SgCache.Instance.WeaponPopupPrefab);
		
		popup.Weapon          = weapon;
		popup.Icon.sprite     = weapon.Icon;
		popup.Title.text      = weapon.Title;
		popup.CostText.text   = weapon.Cost.ToString();
		
		return popup;
	}
	
	public void StartSelf()
	{
		SgMain.Instance.ClickWeapon();
	}
	
	protected virtual void Update()
	{
		CostFader.Show   = Weapon.Bought == false;
		Animator.SetBool("Pulse", Weapon.Bought == false && SgMain.Instance.CurrentCoins >= Weapon.Cost);
	}
}
