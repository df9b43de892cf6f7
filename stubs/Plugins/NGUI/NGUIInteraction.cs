// Stand-in for the NGUI 3.x interaction components (UIButtonColor, UIButton, UIProgressBar,
// UISlider, UIPopupList, UIInput, UIScrollView, SpringPanel, UIGrid). Only what the game calls.
// Nothing is drawn and no input is read: a button runs its onClick delegates when its object gets the
// OnClick message (the host sends it on a tap); bars, lists and inputs keep the values set on them;
// scroll views keep their positions, SpringPanel eases a panel to a target position over time, and
// UIGrid lays its children out in cells.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps the button state the game sets.</summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState = State.Normal;

	public State state { get { return mState; } }

	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}
}

/// <summary>A button: on the OnClick message, while enabled, it runs its onClick delegates.</summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mIsEnabled = true;

	/// <summary>Enabled and not switched off. Setting it also switches the collider (if any) and
	/// the state (Normal or Disabled).</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			if (collider != null) collider.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>A bar whose value is clamped to 0..1; a change runs onChange.</summary>
public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar { }

/// <summary>A list of items with a selected value; a change runs onChange with current set.</summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == mValue) return;
			mValue = value;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

/// <summary>A text field: its text and whether it has the focus.</summary>
public class UIInput : MonoBehaviour
{
	public string value = "";
	public bool isSelected;
}

/// <summary>
/// A scroll view moves its own transform. It remembers where it started; ResetPosition goes back
/// there. SetDragAmount moves nothing: the content size is not known.
/// onDragStarted/onDragFinished are called by whoever drags it (the host).
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	Vector3 mStartPosition;
	bool mHasStart;

	protected void Awake()
	{
		RememberStart();
	}

	void RememberStart()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPosition = transform.localPosition;
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		RememberStart();
	}

	/// <summary>Moves the view by an offset given in world space.</summary>
	public void MoveAbsolute(Vector3 absolute)
	{
		RememberStart();
		transform.position += absolute;
	}

	public void ResetPosition()
	{
		RememberStart();
		transform.localPosition = mStartPosition;
	}
}

/// <summary>Eases its object's local position to a target, in unscaled time, then disables itself.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	protected void Update()
	{
		Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}

/// <summary>
/// Reposition places the active children, in child order, in cells of cellWidth x cellHeight going
/// right then down (Horizontal) or down then right (Vertical), maxPerLine per line (0 = one line).
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
