/*
 * Fades a particle trail. The emission rate falls from 30 to 0 over one second as Emission runs
 * down, and the object is destroyed once emission is off and all particles have died. TrailCount
 * counts enabled trails.
 */
using UnityEngine;

public class SgTrail : MonoBehaviour
{
	public static int TrailCount;
	
	public Rigidbody Rigidbody;
	
	public ParticleSystem ParticleSystem;
	
	public float Emission = 1f;
	
	public static float SpeedThreshold = 2f;
	
	protected virtual void OnEnable()
	{
		TrailCount++;
	}
	
	protected virtual void OnDisable()
	{
		TrailCount--;
	}
	
	protected virtual void Update()
	{
		Emission -= Time.deltaTime;
		
		ParticleSystem.emissionRate = Mathf.Clamp01(Emission) * 30f;
		
		if (Emission < 0f && ParticleSystem.particleCount <= 0)
		{
			Destroy(gameObject);
		}
	}
}
