/*
 * Fires a volley toward a screen point. It plays one sound and one camera shake, then spawns
 * ShotCount bullets at the player. Each bullet is aimed along the tap ray and offset by a random
 * amount up to Deviation degrees plus Radius degrees around a ring.
 */
using UnityEngine;

public class SgWeapon : MonoBehaviour
{
	public string Title;
	
	public bool Bought;
	
	public int Cost;
	
	public Sprite Icon;
	
	public GameObject ShroudRoot;
	
	public GameObject BulletPrefab;
	
	public float Deviation;
	
	public float Radius;
	
	public float SpeedAdd;
	
	public string ShotSound;
	
	public float MaxFov = 60f;
	
	public float MinFov = 10f;
	
	public float AngleStep;
	
	public int ShotCount = 1;
	
	public float ShootDelay;
	
	public float ShakeTime       = 0.25f;
	public float ShakePower      = 1f;
	
	public void ShootAt(Vector2 screenPoint)
	{
		var tapRay    = Camera.main.ScreenPointToRay(screenPoint);
		
		SgSoundCollection.Play(ShotSound);
		
		SgMain.Instance.Shake(ShakeTime, ShakePower);
		
		for (var i = 0; i < ShotCount; i++)
		{
			// Turns the player's forward vector onto the tap ray direction, with the player's
			// current rotation as the base.
			var shotRotation = Quaternion.FromToRotation(SgPlayer.Instance.transform.forward, tapRay.direction) * SgPlayer.Instance.transform.rotation;
			var scatterAngle = Random.insideUnitCircle * Deviation;
			var scatterTheta = Random.Range(-Mathf.PI, Mathf.PI);
			
			// With AngleStep set, shots spread evenly around the ring; for example, AngleStep 90
			// puts shots 0 to 3 at 0, 90, 180 and 270 degrees.
			if (AngleStep > 0f)
			{
				scatterTheta = AngleStep * i * Mathf.Deg2Rad;
			}
			
			scatterAngle += new Vector2(Mathf.Sin(scatterTheta), Mathf.Cos(scatterTheta)) * Radius;
			
			shotRotation *= Quaternion.Euler(scatterAngle.x, scatterAngle.y, 0f);
			var newBullet = Instantiate(BulletPrefab, SgPlayer.Instance.transform.position, shotRotation);
			
			if (SpeedAdd != 0f)
			{
				var bullet = newBullet.GetComponent<SgBullet>();
				
				// Later shots go faster: with SpeedAdd 2, shot 0 gains 0, shot 1 gains 2 and shot
				// 2 gains 4.
				bullet.Speed += i * SpeedAdd;
			}
		}
	}
}
