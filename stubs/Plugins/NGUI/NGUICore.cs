// Stand-in for NGUI 3.x helpers (EventDelegate, NGUIMath, Localization). Only what the game
// calls. EventDelegate really calls a callback, or a parameterless method found by name on a
// target; NGUIMath really computes the bounds of the widgets under a transform; Localization only
// keeps the language set on it (the game translates with its own Language class, not this one).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A callback, or a method name on a target behaviour, run by Execute. The target and method
/// name are serialized (a copy's target is the copy's own behaviour); a callback is not.</summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;

	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// <summary>Runs the callback, or the target's parameterless method of that name (public or not).
	/// Returns false when there is nothing to run.</summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo method = target.GetType().GetMethod(methodName,
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (method == null) return false;
		method.Invoke(target, null);
		return true;
	}

	/// <summary>Runs every delegate of the list, in order.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null) list[i].Execute();
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}

public static class NGUIMath
{
	/// <summary>Bounds, in the local space of trans, of the corners of the active enabled widgets
	/// on trans and below it; empty bounds at the origin when there are none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled || !w.gameObject.activeInHierarchy) continue;
			Vector3[] corners = w.localCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = trans.InverseTransformPoint(w.cachedTransform.TransformPoint(corners[j]));
				if (!any)
				{
					any = true;
					min = v;
					max = v;
				}
				else
				{
					min = Vector3.Min(min, v);
					max = Vector3.Max(max, v);
				}
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}

/// <summary>The NGUI localization's language setting only: no dictionaries are loaded.</summary>
public static class Localization
{
	public static string language = "English";
	public static string[] knownLanguages;
}
