// Stand-in for the NGUI 3.x tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenWidth,
// TweenHeight). Only what the game calls. A tween runs in its Update while enabled: after
// its delay it moves a factor linearly between 0 and 1 over its duration (Time.deltaTime, or
// Time.unscaledDeltaTime when ignoreTimeScale is set), applies from..to at that factor to its
// object, and with style Once stops at the end and runs its onFinished delegates; Loop wraps
// around and PingPong turns back.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mDelayLeft;

	/// <summary>Applies the tweened value at the given factor (0 = from, 1 = to).</summary>
	protected abstract void OnUpdate(float factor);

	/// <summary>Makes the object's current value the start of the tween.</summary>
	public abstract void SetStartToCurrentValue();

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			return;
		}

		mFactor += mDirection * (duration > 0f ? delta / duration : 1f);

		if (style == Style.Loop)
		{
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
			mFactor = Mathf.Clamp01(mFactor);
		}

		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(mFactor);
		}
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>Runs the tween towards 1 (forward) or towards 0 from where it is.</summary>
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>Goes back to the start of the current direction, applying it; the delay runs again.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		OnUpdate(mFactor);
	}
}

/// <summary>Tweens the alpha of the UIWidget on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : 1f; }
		set { UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

	public override void SetStartToCurrentValue() { from = value; }
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor) { value = Vector3.Lerp(from, to, factor); }

	public override void SetStartToCurrentValue() { from = value; }
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor) { value = Vector3.Lerp(from, to, factor); }

	public override void SetStartToCurrentValue() { from = value; }
}

/// <summary>Tweens the width of the UIWidget on its object (rounded).</summary>
public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	public int value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.width : 0; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)); }

	public override void SetStartToCurrentValue() { from = value; }
}

/// <summary>Tweens the height of the UIWidget on its object (rounded).</summary>
public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	public int value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.height : 0; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.height = value; }
	}

	protected override void OnUpdate(float factor) { value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor)); }

	public override void SetStartToCurrentValue() { from = value; }
}
