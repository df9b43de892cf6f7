/*
 * Shakes this object's local position and rotation around a saved pose, shrinking the strength
 * each frame until it reaches zero and the pose is restored. GroundShake, reached through the
 * static action set in Start, may vibrate the device and then starts a soft shake.
 */
using UnityEngine;

public class BossIntroCameraShake : MonoBehaviour {
	public static BossIntroCameraShake action;

	private Vector3 originPosition;
	private Quaternion originRotation;

	private float shake_decay = 0.006f;
	private float shake_intensity = 0.09f;

	private bool shaking;
	private bool lockInX;

	private Transform _transform;

	void Start() {
		action = this;
	}

	void Update () {
		if (!shaking)
			return;

		if (shake_intensity > 0){
			_transform.localPosition = originPosition + Random.insideUnitSphere * shake_intensity;
			if(!lockInX)
				_transform.localRotation = new Quaternion(
					originRotation.x + Random.Range(-shake_intensity,shake_intensity) * .2f,
					originRotation.y + Random.Range(-shake_intensity,shake_intensity) * .2f,
					originRotation.z + Random.Range(-shake_intensity,shake_intensity) * .2f,
					originRotation.w + Random.Range(-shake_intensity,shake_intensity) * .2f);
			else
				_transform.localRotation = new Quaternion(
					originRotation.x + Random.Range(-shake_intensity,shake_intensity) * .2f,
					originRotation.y,
					originRotation.z + Random.Range(-shake_intensity,shake_intensity) * .2f,
					originRotation.w);

			// Decay is per frame, not per second: a soft shake of 0.045 falling by 0.003 lasts
			// about 15 frames.
			shake_intensity -= shake_decay;
		}else{
			shaking = false;
			_transform.localPosition = originPosition;
			_transform.localRotation = originRotation;
		}

	}

	public void GroundShake(){
		if (Data.action.isVibrating) {
                        Handheld.Vibrate();
                }
		SoftShake();
	}

	void OnEnable() {
		_transform = transform;
	}

	private void SoftShake() {
		shake_intensity = 0.045f;
		shake_decay = 0.003f;

		// The pose is saved only when idle, so a retrigger mid-shake restarts the strength without
		// saving a displaced pose as the origin.
		if (!shaking) {
			originPosition = _transform.localPosition;
			originRotation = _transform.localRotation;
		}

		lockInX = false;

		shaking = true;
	}
}
