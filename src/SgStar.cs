/*
 * Result star: when a positive PulseDelay counts down past zero, it plays the star sound and
 * starts the Pulse animation. ChangeStar swaps in TargetSprite and awards one coin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SgStar : MonoBehaviour
{
	public Animator Animator;
	public Image    Image;
	public Sprite   TargetSprite;
	public float    PulseDelay;
	
	public void ChangeStar()
	{
		Image.sprite = TargetSprite;
		SgMain.Instance.AddCoin(1);
	}
	
	protected virtual void Update()
	{
		if (PulseDelay > 0f)
		{
			PulseDelay -= Time.deltaTime;
			
			if (PulseDelay <= 0f)
			{
				SgSoundCollection.Play("Star");
				Animator.SetBool("Pulse", true);
			}
		}
	}
}
