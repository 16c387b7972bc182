/*
 * On spawn, pushes every rigidbody whose collider lies inside Radius outward with an explosion
 * force.
 */
using UnityEngine;

public class SgPushNearby : MonoBehaviour
{
	public float Radius = 5.0f;
	public float Force  = 10.0f;

	protected virtual void Start()
	{
		var cols = Physics.OverlapSphere(transform.position, Radius);

		foreach (var col in cols)
		{
			var rb = col.attachedRigidbody;

			if (rb != null)
			{
				rb.AddExplosionForce(Force, transform.position, Radius);
			}
		}
	}
}
