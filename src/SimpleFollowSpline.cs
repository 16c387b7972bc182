/*
 * Snaps the object to its spline's world position every frame, in the editor too. Only in play
 * mode does Progress advance by Speed world units per second, through the spline's distance-based
 * stepping.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SimpleFollowSpline : MonoBehaviour
{
	[Tooltip("The spline you want this GameObject to snap to")]
	public Lean.LeanSpline Spline;
	
	[Tooltip("The [0..PointCount] progress along the selected spline")]
	public float Progress;
	
	[Tooltip("The speed of this GameObject as it moves along the spline")]
	public float Speed;
	
	protected virtual void Update()
	{
		if (Spline != null)
		{
			if (Application.isPlaying == true)
			{
				Progress = Spline.GetWorldProgressChange(Progress, Speed * Time.deltaTime);
			}
			
			var position = Spline.GetWorldPosition(Progress);
			
			if (transform.position != position)
			{
				transform.position = position;
			}
		}
	}
}
