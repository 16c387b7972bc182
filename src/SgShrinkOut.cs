/*
 * Gives an object physics and later shrinks it away. Enabling adds a Rigidbody and joins a static
 * list. Each new arrival cuts 0.1 s from the delay and adds 0.1 to the shrink speed of those
 * already listed, so older pieces clear sooner as more arrive. Once the delay runs out, the scale
 * drops by Speed per second and the object is destroyed at zero.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class SgShrinkOut : MonoBehaviour
{
	public static int ShrinkCount;
	public static List<SgShrinkOut> AllShrinkOuts = new List<SgShrinkOut>();
	
	public Rigidbody Rigidbody;
	public SgTrail Trail;
	
	public float Delay = 2f;
	public float Speed = 0.1f;
	
	protected virtual void OnEnable()
	{
		for (var i = AllShrinkOuts.Count - 1; i >= 0; i--)
		{
			var shrink = AllShrinkOuts[i];
			
			shrink.Delay -= 0.1f;
			shrink.Speed += 0.1f;
		}
		
		AllShrinkOuts.Add(this);
		
		Rigidbody = gameObject.AddComponent<Rigidbody>();
		
		Rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
	}
	
	protected virtual void OnDisable()
	{
		AllShrinkOuts.Remove(this);
	}
	
	protected virtual void Update()
	{
		Delay -= Time.deltaTime;
		
		if (Trail == null)
		{
			// A trail appears only above SgTrail.SpeedThreshold, while fewer than five exist, and
			// then with a 10% chance per frame.
			if (Rigidbody.velocity.magnitude > SgTrail.SpeedThreshold && SgTrail.TrailCount < 5 && Random.value < 0.1f)
			{
				Trail = Instantiate(SgCache.Instance.TrailPrefab);
				
				Trail.transform.SetParent(transform, false);
				
				Trail.Rigidbody = Rigidbody;
			}
		}
		
		if (Delay <= 0f)
		{
			var shrunkScale = Mathf.MoveTowards(transform.localScale.x, 0f, Speed * Time.deltaTime);
			
			if (shrunkScale <= 0f)
			{
				Destroy(gameObject);
			}
			else
			{
				transform.localScale = new Vector3(shrunkScale, shrunkScale, shrunkScale);
			}
		}
	}
}
