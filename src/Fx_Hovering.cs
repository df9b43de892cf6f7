/*
 * Bobs the target up from its starting local position along a curve, restarting each speed-second
 * cycle in fixed updates.
 */
using UnityEngine;

public class Fx_Hovering : JalnovexBehavior {
	
	public Transform target;

    [SerializeField]
    private AnimationCurve curve = new AnimationCurve(new Keyframe[] 
    { new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0) });
	

	public float speed = 0.5f;

    private Vector3 pos;
    private float current;
    private float ratio;

	void Start()
	{
		pos = target.localPosition;
    }

	void FixedUpdate()
    {
        current += Time.fixedDeltaTime;
        ratio = current / speed;
        // The wrap happens only after ratio passes 1, so that step evaluates the curve slightly
        // past its end.
        if(ratio > 1)
            current -= speed;
        target.localPosition = pos + (Vector3.up * curve.Evaluate(ratio));
    }
}
