/*
 * Camera rig for the shooter view. Finger drags change Pitch and Yaw, pinches change the field of
 * view, and taps fire through SgMain.Instance. Update clamps the angles, eases the rotation and
 * field of view toward their targets and adds shake from SgMain's ShakeTime.
 */
using UnityEngine;
using Lean;

[ExecuteInEditMode]
public class SgPlayer : MonoBehaviour
{
	public static SgPlayer Instance;

	public Quaternion CurrentRotation;
	public Vector3    BaseRotation;
	public float       Pitch;
	public float       Yaw;
	public float       MinPitch = -20.0f;
	public float       MaxPitch =  20.0f;
	public float       MinYaw = -20.0f;
	public float       MaxYaw =  20.0f;

	[HideInInspector]
	public float       CurrentFov = 100;

	protected virtual void OnEnable()
	{
		Instance = this;

		CurrentRotation = transform.rotation;

		LeanTouch.OnFingerDrag += OnFingerDrag;
		LeanTouch.OnFingerTap  += OnFingerTap;
	}

	protected virtual void OnDisable()
	{
		LeanTouch.OnFingerDrag -= OnFingerDrag;
		LeanTouch.OnFingerTap  -= OnFingerTap;
	}

	protected virtual void Update()
	{
		Pitch = Mathf.Clamp(Pitch, MinPitch, MaxPitch);
		Yaw   = Mathf.Clamp(Yaw  , MinYaw  , MaxYaw  );

		var cam      = Camera.main;
		// Applies the base yaw first, then the player's offsets, then the base pitch, so drags
		// turn around the base heading.
		var targetRotation = Quaternion.Euler(0.0f, BaseRotation.y, 0.0f) * Quaternion.Euler(-Pitch, Yaw, 0.0f) * Quaternion.Euler(BaseRotation.x, 0.0f, 0.0f);
		var shake    = SgMain.Instance.ShakeTime;
		var weapon   = SgMain.Instance.CurrentWeapon;

		// Pinch zooms by the square of the scale: a pinch scale of 1.1 divides the field of view
		// by 1.21, from 60 to about 49.6, before the weapon's limits clamp it.
		CurrentFov = SgHelper.Divide(CurrentFov, Mathf.Pow(LeanTouch.PinchScale, 2.0f));
		CurrentFov = Mathf.Clamp(CurrentFov, weapon.MinFov, weapon.MaxFov);

		cam.fieldOfView = SgHelper.Dampen(cam.fieldOfView, CurrentFov, 10.0f, Time.deltaTime, 0.0f);

		CurrentRotation = SgHelper.Dampen(CurrentRotation, targetRotation, 10.0f, Time.deltaTime, 0.0f);

		transform.rotation = CurrentRotation * Quaternion.Euler(Random.Range(-1.0f, 1.0f) * shake, Random.Range(-1.0f, 1.0f) * shake, Random.Range(-1.0f, 1.0f) * shake);
	}

	private void OnFingerDrag(LeanFinger finger)
	{
		if (SgMain.Instance != null && SgMain.Instance.CurrentScenario != null && finger.StartedOverGui == false)
		{
			// Drags shorter than 50 scaled units in total don't turn the view, so a tap that moves
			// slightly still counts as a tap.
			if (finger.ScaledTotalDeltaMagnitude < 50.0f)
			{
				return;
			}

			// Turn rate follows the field of view: at 60 degrees on a 1200-pixel-high screen each
			// pixel turns 0.2 degrees, so zoomed-in views turn slower.
			var scale = Camera.main.fieldOfView / Screen.height * 4.0f;

			if (SgMain.Instance.InvertEnabled == true) scale *= -1.0f;

			Pitch += finger.DeltaScreenPosition.y * scale;
			Yaw   += finger.DeltaScreenPosition.x * scale;
		}
	}

	private void OnFingerTap(LeanFinger finger)
	{
		if (SgMain.Instance != null && SgMain.Instance.CurrentScenario != null && finger.StartedOverGui == false)
		{
			if (finger.ScaledSwipeDelta.magnitude < 20.0f)
			{
				SgMain.Instance.ShootAt(finger.ScreenPosition);
			}
		}
	}
}
