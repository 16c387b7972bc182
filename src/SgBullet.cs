using UnityEngine;

/// <summary>
/// Flies forward, ray-casting each frame's step; a hit spawns HitPrefab at the point and kills the bot hit.
/// </summary>
public class SgBullet : MonoBehaviour
{
	public float      Speed = 150.0f;
	public float      Life  = 2.0f;
	public GameObject HitPrefab;

	protected virtual void Update()
	{
		var step = Speed * Time.deltaTime;
		var hit  = default(RaycastHit);

		if (Physics.Raycast(transform.position, transform.forward, out hit, step) == true)
		{
			Instantiate(HitPrefab, hit.point, Quaternion.identity);

			var bot = hit.collider.GetComponentInParent<SgBot>();

			if (bot != null)
			{
				bot.Kill();
			}

			Destroy(gameObject);
		}
		else
		{
			transform.position += transform.forward * step;

			// A bullet that hits nothing is gone after its life.
			Life -= Time.deltaTime;

			if (Life <= 0.0f)
			{
				Destroy(gameObject);
			}
		}
	}
}
