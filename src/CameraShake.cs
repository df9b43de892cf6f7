using UnityEngine;

/// <summary>
/// Shakes the gameplay camera it sits on: impacts, boss steps and the nuke. Same shake as
/// BossIntroCameraShake, which does it for the boss intro camera. GameManager switches this object
/// off and on with the menus, so action is set in Awake, while the object is still active.
/// </summary>
public class CameraShake : MonoBehaviour {
	public static CameraShake action;

	private Vector3 originPosition;
	private Quaternion originRotation;

	private float shake_decay = 0.006f;
	private float shake_intensity = 0.09f;

	private bool shaking;

	private Transform _transform;

	void Awake() {
		action = this;
	}

	void OnEnable() {
		_transform = transform;
	}

	void Update () {
		if (!shaking)
			return;

		// Each frame lowers the intensity by shake_decay until it reaches zero, then the saved
		// pose is restored exactly.
		if (shake_intensity > 0){
			_transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
			_transform.localRotation = new Quaternion(
				originRotation.x + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.y + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.z + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.w + Random.Range(-shake_intensity,shake_intensity) * .2f);

			shake_intensity -= shake_decay;
		}else{
			shaking = false;
			_transform.localPosition = originPosition;
			_transform.localRotation = originRotation;
		}
	}

	/// <summary>
	/// Impacts: hits, crashes, explosions (about 15 frames).
	/// </summary>
	public void EnableShake(){
		Shake(0.09f, 0.006f);
	}

	/// <summary>
	/// Boss steps and thrown cars: a soft shake, with a vibration when the player allows it.
	/// </summary>
	public void GroundShake(){
		if (Data.action.isVibrating) {
			Handheld.Vibrate();
		}
		Shake(0.045f, 0.003f);
	}

	/// <summary>
	/// The nuke: the strongest and longest shake (40 frames).
	/// </summary>
	public void NukeShake(){
		Shake(0.2f, 0.005f);
	}

	private void Shake(float intensity, float decay) {
		shake_intensity = intensity;
		shake_decay = decay;

		// The origin is only captured when no shake is running, so a shake started mid-shake keeps
		// the true rest pose.
		if (!shaking) {
			originPosition = _transform.localPosition;
			originRotation = _transform.localRotation;
		}

		shaking = true;
	}
}
