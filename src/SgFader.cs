using UnityEngine;

/// <summary>
/// Each frame Alpha eases toward 1 while shown and 0 while not, onto the CanvasGroup beside it.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class SgFader : MonoBehaviour
{
	public bool  Show;
	public float Alpha;

	private CanvasGroup group;

	protected virtual void Awake()
	{
		group = GetComponent<CanvasGroup>();
	}

	protected virtual void Update()
	{
		Alpha = SgHelper.Dampen(Alpha, Show == true ? 1.0f : 0.0f, 10.0f, Time.deltaTime, 0.1f);

		group.alpha = Alpha;
	}
}
